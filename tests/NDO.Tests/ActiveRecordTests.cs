/*
 * Exercises the Customer, Product and Region record classes against the Customers, Products and
 * Region tables. Each test starts from Db.Reset, so the counts are exact. The first test walks one
 * set of customers through save, load by key, load from a reader, finds, paging, lookups by id and
 * deletes. The second checks that Save inserts a new record once and updates it after that, and
 * that it refuses records missing required columns.
 */
using System;
using System.Collections;
using System.Data;
using NDO;
using NDOTest;
using Xunit;

namespace NDO.Tests
{
	public class ActiveRecordTests
	{
		private static Customer NewCustomer(string id, string name, string city)
		{
			Customer c = new Customer();
			c.CustomerID = id;
			c.CompanyName = name;
			c.City = city;
			return c;
		}

		[Fact]
		public void RecordsSaveLoadFindAndDelete()
		{
			INDOManager db = Db.Reset();
			Assert.Equal(1, NewCustomer("ALFKI", "Alfreds", "Berlin").Save());
			NewCustomer("BLAUS", "Blauer See", "Mannheim").Save();
			NewCustomer("BONAP", "Bon app", "Berlin").Save();

			Customer c = new Customer();
			c.LoadByKey("BLAUS");
			Assert.False(c.IsNew);
			Assert.Equal("Mannheim", c.City);
			Assert.Contains("City: Mannheim", c.Inspect(false));
			IDataReader reader = db.CreateStatement("SELECT 'x' AS Extra, City FROM Customers WHERE CustomerID = 'BONAP'").GetReader();
			reader.Read();
			Customer extra = new Customer();
			// The reader carries an extra column that Customer has no field for; the test expects
			// Load to skip it and still set City to Berlin.
			extra.Load(reader);
			reader.Close();
			Assert.Equal("Berlin", extra.City);
			// c was loaded as BLAUS, yet Find and Count give all three rows, so loaded field
			// values do not act as filters.
			Assert.Equal(3, c.Find().Count);
			Assert.Equal(3L, c.Count());

			Customer finder = new Customer();
			finder.Query.Where(finder._City == "Berlin");
			Assert.Equal(2, finder.Find().Count);
			// A fresh record counts 3 again, so the Berlin condition set on finder's Query stays
			// with that instance.
			Assert.Equal(3L, new Customer().Count());
			Assert.Equal(3, db.CreateActiveRecord("Customers").Find().Count);
			Assert.Throws<ArgumentException>(() => finder.PopulateList(db.CreateQuery("Customers").Select("CustomerID").GetDataTable()));
			// With ALFKI, BLAUS and BONAP, page index 1 of size 2 holds only the third row, BONAP.
			IList page = new Customer().Find(1, 2);
			Assert.Equal("BONAP", ((Customer)Assert.Single(page)).CustomerID);
			((Customer)page[0]).City = "Paris";
			Assert.Equal(1, ((Customer)page[0]).Save());

			Customer found = (Customer)ActiveRecord.FindById(typeof(Customer), "ALFKI");
			Assert.Equal("Alfreds", found.CompanyName);
			Assert.Equal("Bon app", ((ActiveRecord)ActiveRecord.FindById("Customers", "BONAP"))["CompanyName"]);
			Assert.Equal(1, ActiveRecord.DeleteById(typeof(Customer), "ALFKI"));
			// c still holds BLAUS from LoadByKey; deleting it after ALFKI leaves only BONAP, so
			// the count is 1.
			Assert.Equal(1, c.Delete());
			Assert.Equal(1L, new Customer().Count());

			ActiveRecord region = db.CreateActiveRecord("Region");
			region["RegionID"] = 1;
			region["RegionDescription"] = "Eastern";
			region.Save();
			Region loaded = new Region();
			loaded.LoadByKey(1);
			// Region's Description property reads the RegionDescription column that the untyped
			// record wrote.
			Assert.Equal("Eastern", loaded.Description);
			Assert.Equal(1, new Region().DeleteAll());
		}

		[Fact]
		public void SaveInsertsOnceThenUpdatesAndRefusesMissingRequiredColumns()
		{
			INDOManager db = Db.Reset();
			Customer c = NewCustomer("ALFKI", "Alfreds", "Berlin");
			c.Save();
			c.CompanyName = "Alfreds Futterkiste";
			c.City = "Leipzig";
			Assert.Equal(1, c.Save());
			Assert.Equal(1L, Db.Count(db, "SELECT COUNT(*) FROM Customers WHERE City = 'Leipzig'"));
			Assert.Equal(1L, Db.Count(db, "SELECT COUNT(*) FROM Customers"));

			Customer noName = new Customer();
			noName.CustomerID = "NONAM";
			Assert.Throws<ColumnValueNullException>(() => noName.Save());
			// Save threw because CompanyName is null, and the record stays new, so a later Save
			// would still insert.
			Assert.True(noName.IsNew);
			Customer changed = new Customer();
			changed.LoadByKey("ALFKI");
			changed.City = "Bonn";
			Assert.Equal(1, changed.Save());

			Product p = new Product();
			p.ProductName = "Chai";
			Assert.Throws<ColumnValueNullException>(() => p.Save());
			p.Discontinued = false;
			p.Save();
			// ProductID is never set by the test, so ProductID > 0 checks that the database gave
			// the inserted row a key.
			Assert.Equal(1L, Db.Count(db, "SELECT COUNT(*) FROM Products WHERE ProductID > 0 AND Discontinued = 0"));

			NewCustomer("BONAP", "Bon app", "Berlin").Save();
			Assert.Equal(1, new Customer().Delete("BONAP"));
			Assert.Equal(1L, Db.Count(db, "SELECT COUNT(*) FROM Customers"));
		}
	}
}
