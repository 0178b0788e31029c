/*
 * Exposes a Customers record as typed string properties over the string-keyed indexer inherited
 * from NDO.ActiveRecord. Each column also gets an underscore-prefixed property that asks the base
 * class for an NDO.Condition on the same key. The constructor hands "Customers" to the base class
 * before any property can be used. Every getter and setter goes through this[...] with a literal
 * key, so the key text, not the property name, decides which value is read or written.
 */
namespace NDOTest
{
	/// <summary>
	/// NDO declaration for table Customers
	/// </summary>
	public class Customer : NDO.ActiveRecord
	{
		public Customer() : base("Customers")
		{
		}

		public string CustomerID
		{
			// The string cast lets a stored null through unchanged, but it throws
			// InvalidCastException if the indexer returns any non-string object.
			get { return (string)this["CustomerID"]; }
			set { this["CustomerID"] = value; }
		}
		public string CompanyName
		{
			get { return (string)this["CompanyName"]; }
			set { this["CompanyName"] = value; }
		}
		public string ContactName
		{
			get { return (string)this["ContactName"]; }
			set { this["ContactName"] = value; }
		}
		public string ContactTitle
		{
			get { return (string)this["ContactTitle"]; }
			set { this["ContactTitle"] = value; }
		}
		public string Address
		{
			get { return (string)this["Address"]; }
			set { this["Address"] = value; }
		}
		public string City
		{
			get { return (string)this["City"]; }
			set { this["City"] = value; }
		}
		public string Region
		{
			get { return (string)this["Region"]; }
			set { this["Region"] = value; }
		}
		public string PostalCode
		{
			get { return (string)this["PostalCode"]; }
			set { this["PostalCode"] = value; }
		}
		public string Country
		{
			get { return (string)this["Country"]; }
			set { this["Country"] = value; }
		}
		public string Phone
		{
			get { return (string)this["Phone"]; }
			set { this["Phone"] = value; }
		}
		public string Fax
		{
			get { return (string)this["Fax"]; }
			set { this["Fax"] = value; }
		}

		public NDO.Condition _CustomerID
		{
			// Each read calls NewCondition again with the CustomerID key, so a data property and
			// its condition property must keep identical key strings.
			get { return base.NewCondition("CustomerID");}
		}
		public NDO.Condition _CompanyName
		{
			get { return base.NewCondition("CompanyName");}
		}
		public NDO.Condition _ContactName
		{
			get { return base.NewCondition("ContactName");}
		}
		public NDO.Condition _ContactTitle
		{
			get { return base.NewCondition("ContactTitle");}
		}
		public NDO.Condition _Address
		{
			get { return base.NewCondition("Address");}
		}
		public NDO.Condition _City
		{
			get { return base.NewCondition("City");}
		}
		public NDO.Condition _Region
		{
			get { return base.NewCondition("Region");}
		}
		public NDO.Condition _PostalCode
		{
			get { return base.NewCondition("PostalCode");}
		}
		public NDO.Condition _Country
		{
			get { return base.NewCondition("Country");}
		}
		public NDO.Condition _Phone
		{
			get { return base.NewCondition("Phone");}
		}
		public NDO.Condition _Fax
		{
			get { return base.NewCondition("Fax");}
		}
	}
}
