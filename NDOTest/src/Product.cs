/*
 * Maps a Products record onto typed properties that read and write the inherited string-keyed
 * indexer. Each one is paired with an underscore-prefixed property that requests an NDO.Condition
 * on the same key. The constructor passes "Products" to the base class. Most getters here unbox
 * value types, so the runtime type of the stored object must match the property type exactly.
 */
namespace NDOTest
{
	/// <summary>
	/// NDO declaration for table Products
	/// </summary>
	public class Product : NDO.ActiveRecord
	{
		public Product() : base("Products")
		{
		}
	
		public int ProductID
		{
			// Unboxing with (int) throws NullReferenceException on a null value and
			// InvalidCastException on a boxed value of another type, such as a long.
			get { return (int)this["ProductID"]; }
			set { this["ProductID"] = value; }
		}
		public string ProductName
		{
			get { return (string)this["ProductName"]; }
			set { this["ProductName"] = value; }
		}
		public int SupplierID
		{
			get { return (int)this["SupplierID"]; }
			set { this["SupplierID"] = value; }
		}
		public int CategoryID
		{
			get { return (int)this["CategoryID"]; }
			set { this["CategoryID"] = value; }
		}
		public string QuantityPerUnit
		{
			get { return (string)this["QuantityPerUnit"]; }
			set { this["QuantityPerUnit"] = value; }
		}
		public decimal UnitPrice
		{
			get { return (decimal)this["UnitPrice"]; }
			set { this["UnitPrice"] = value; }
		}
		public short UnitsInStock
		{
			// This unbox needs a boxed Int16. A value stored as a boxed int 5 throws
			// InvalidCastException even though it fits in a short.
			get { return (short)this["UnitsInStock"]; }
			set { this["UnitsInStock"] = value; }
		}
		public short UnitsOnOrder
		{
			get { return (short)this["UnitsOnOrder"]; }
			set { this["UnitsOnOrder"] = value; }
		}
		public short ReorderLevel
		{
			get { return (short)this["ReorderLevel"]; }
			set { this["ReorderLevel"] = value; }
		}
		public bool Discontinued
		{
			get { return (bool)this["Discontinued"]; }
			set { this["Discontinued"] = value; }
		}

		public NDO.Condition _ProductID
		{
			get { return base.NewCondition("ProductID");}
		}
		public NDO.Condition _ProductName
		{
			get { return base.NewCondition("ProductName");}
		}
		public NDO.Condition _SupplierID
		{
			get { return base.NewCondition("SupplierID");}
		}
		public NDO.Condition _CategoryID
		{
			get { return base.NewCondition("CategoryID");}
		}
		public NDO.Condition _QuantityPerUnit
		{
			get { return base.NewCondition("QuantityPerUnit");}
		}
		public NDO.Condition _UnitPrice
		{
			get { return base.NewCondition("UnitPrice");}
		}
		public NDO.Condition _UnitsInStock
		{
			get { return base.NewCondition("UnitsInStock");}
		}
		public NDO.Condition _UnitsOnOrder
		{
			get { return base.NewCondition("UnitsOnOrder");}
		}
		public NDO.Condition _ReorderLevel
		{
			get { return base.NewCondition("ReorderLevel");}
		}
		public NDO.Condition _Discontinued
		{
			// As with every condition property, this key is the same literal that the matching
			// data property uses.
			get { return base.NewCondition("Discontinued");}
		}
	}
}
