/*
 * Maps query rows onto plain classes by matching column names to property names, and checks
 * DataHelper's cloning, initializing and XML serializing. CustomerRow and ProductRow take only
 * some of their tables' columns. TaggedRow holds a list and a dictionary so the test can check
 * that a clone copies its collections. Seed adds three customers whose IDs sort as ALFKI, BONAP,
 * CHOPS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using NDO;
using Xunit;

namespace NDO.Tests
{
	/// <summary>
	/// Takes three of the Customers columns; Db.Customer leaves Fax NULL, so this class shows how a
	/// NULL string column is mapped.
	/// </summary>
	public class CustomerRow
	{
		public string CustomerID { get; set; }
		public string City { get; set; }
		public string Fax { get; set; }
	}

	/// <summary>
	/// SupplierID is a nullable int so that a NULL column can stay null, while the NULL
	/// QuantityPerUnit string becomes empty.
	/// </summary>
	public class ProductRow
	{
		public string ProductName { get; set; }
		public int? SupplierID { get; set; }
		public decimal UnitPrice { get; set; }
		public short UnitsInStock { get; set; }
		public string QuantityPerUnit { get; set; }
	}

	public class TaggedRow
	{
		public List<string> Tags { get; set; }
		public Dictionary<string, string> Notes { get; set; }
	}

	public class MappingTests
	{
		private static INDOManager Seed()
		{
			INDOManager db = Db.Reset();
			Db.Customer(db, "ALFKI", "Alfreds", "Berlin");
			Db.Customer(db, "BONAP", "Bon app", "Marseille");
			Db.Customer(db, "CHOPS", "Chop-suey", "Bern");
			return db;
		}

		[Fact]
		public void RowsBecomeObjects()
		{
			INDOManager db = Seed();
			const string sql = "SELECT * FROM Customers ORDER BY CustomerID";
			IList all = db.CreateStatement(sql).ForList(typeof(CustomerRow));
			Assert.Equal(3, all.Count);
			Assert.Equal("Berlin", ((CustomerRow)all[0]).City);

			// Page index 1 of size 1 over the three sorted rows yields only BONAP.
			IList page = db.CreateStatement(sql).ForList(typeof(CustomerRow), 1, 1);
			Assert.Equal("BONAP", ((CustomerRow)Assert.Single(page)).CustomerID);

			IList filled = new ArrayList();
			db.CreateStatement().FillList(filled, typeof(CustomerRow), sql);
			Assert.Equal(3, filled.Count);

			CustomerRow one = (CustomerRow)db.CreateStatement("SELECT * FROM Customers WHERE CustomerID = @id").MakeInParam("id", "CHOPS").ForEntity(typeof(CustomerRow));
			Assert.Equal("Bern", one.City);
			// Fax is NULL in the table and arrives as an empty string.
			Assert.Equal("", one.Fax);
		}

		[Fact]
		public void PagedFillKeepsOnlyTheAskedRowsAndNullsBecomeEmptyValues()
		{
			INDOManager db = Seed();
			Db.Product(db, "Chai", 18m, 1, 39);
			const string sql = "SELECT * FROM Customers ORDER BY CustomerID";
			IList list = new ArrayList();
			// The test expects the rows after the first, up to five of them; with three rows that
			// leaves BONAP and CHOPS.
			db.CreateStatement(sql).FillList(list, typeof(CustomerRow), 1, 5);
			Assert.Equal(new string[] { "BONAP", "CHOPS" }, new string[] { ((CustomerRow)list[0]).CustomerID, ((CustomerRow)list[1]).CustomerID });
			// Positions past the three rows, and a size of 0, both give an empty list.
			Assert.Empty(db.CreateStatement(sql).ForList(typeof(CustomerRow), 3, 2));
			Assert.Empty(db.CreateStatement(sql).ForList(typeof(CustomerRow), 0, 0));

			ProductRow p = (ProductRow)db.CreateStatement("SELECT * FROM Products").ForEntity(typeof(ProductRow));
			Assert.Null(p.SupplierID);
			Assert.Equal("", p.QuantityPerUnit);
			Assert.Equal(18m, p.UnitPrice);
			Assert.Equal((short)39, p.UnitsInStock);
			// ForEntity returns null when the query yields no row.
			Assert.Null(db.CreateStatement("SELECT * FROM Products WHERE 1=0").ForEntity(typeof(ProductRow)));
		}

		[Fact]
		public void DataHelperClonesInitializesAndSerializes()
		{
			CustomerRow source = new CustomerRow { CustomerID = "ALFKI", City = "Berlin" };
			CustomerRow copy = (CustomerRow)DataHelper.CloneObject(source);
			Assert.NotSame(source, copy);
			Assert.Equal("Berlin", copy.City);
			TaggedRow tagged = new TaggedRow { Tags = new List<string> { "a", null }, Notes = new Dictionary<string, string> { { "k", "v" }, { "n", null } } };
			TaggedRow twin = (TaggedRow)DataHelper.CloneObject(tagged);
			// The cloned list keeps the null entry, is a List<string> again and is a separate
			// instance; the dictionary is copied the same way.
			Assert.Equal(tagged.Tags, Assert.IsType<List<string>>(twin.Tags));
			Assert.NotSame(tagged.Tags, twin.Tags);
			Assert.Equal(tagged.Notes, twin.Notes);
			Assert.NotSame(tagged.Notes, twin.Notes);

			ProductRow empty = (ProductRow)DataHelper.NewAndInitializeObject(typeof(ProductRow));
			// NewAndInitializeObject gives strings an empty value and numbers zero, and leaves
			// nullable types null.
			Assert.Equal("", empty.ProductName);
			Assert.Equal(0m, empty.UnitPrice);
			Assert.Null(empty.SupplierID);

			XmlDocument xml = DataHelper.Serialize(source);
			Assert.Equal("Berlin", xml.SelectSingleNode("//City").InnerText);
		}
	}
}
