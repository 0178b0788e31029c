/*
 * Builds Condition objects from a Product or Customer record's column fields, using C# operators
 * and methods, then runs them as SELECT, UPDATE or DELETE. Seed loads four products with known
 * prices, categories and stock. Names turns a condition's result into sorted product names, so the
 * assertions do not depend on row order. Each condition is built on a new Product instance.
 */
using System;
using System.Collections;
using System.Data;
using NDO;
using NDOTest;
using Xunit;

namespace NDO.Tests
{
	public class ConditionTests
	{
		private static INDOManager Seed()
		{
			INDOManager db = Db.Reset();
			Db.Product(db, "Chai", 18m, 1, 39);
			Db.Product(db, "Chang", 19m, 2, 17);
			Db.Product(db, "Aniseed Syrup", 10m, 2, 13);
			Db.Product(db, "Chef Anton", 22m, 3, 0);
			return db;
		}

		private static string[] Names(Condition condition)
		{
			DataTable t = condition.GetDataTable();
			string[] names = new string[t.Rows.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = (string)t.Rows[i]["ProductName"];
			}
			Array.Sort(names);
			return names;
		}

		[Fact]
		public void OperatorsSelectTheMatchingRows()
		{
			Seed();
			Product p = new Product();
			Assert.Equal(new string[] { "Chai" }, Names(p._ProductName == "Chai"));
			p = new Product();
			// Chang (19, category 2) and Chef Anton (22, category 3) pass; Chai fails because its
			// price of 18 is not above 18.
			Assert.Equal(new string[] { "Chang", "Chef Anton" }, Names(p._UnitPrice > 18 & p._CategoryID != 1));
			p = new Product();
			// The | operator is OR: Chai (18) and Aniseed Syrup (10) pass on price, and no stock
			// value is negative.
			Assert.Equal(new string[] { "Aniseed Syrup", "Chai" }, Names(p._UnitPrice <= 18 | p._UnitsInStock < 0));
			p = new Product();
			// Price at least 18 keeps Chai, Chang and Chef Anton, and their stocks of 39, 17 and 0
			// are all below 40.
			Assert.Equal(new string[] { "Chai", "Chang", "Chef Anton" }, Names(p._UnitPrice >= 18 & p._UnitsInStock < 40));
			p = new Product();
			Assert.Equal(new string[] { "Aniseed Syrup", "Chang", "Chef Anton" }, Names(!(p._ProductName == "Chai")));
			p = new Product();
			// The % operator between a column and a string is LIKE; "Ch%" matches three of the
			// four names.
			Assert.Equal(new string[] { "Chai", "Chang", "Chef Anton" }, Names(p._ProductName % "Ch%"));
			p = new Product();
			Assert.Equal(new string[] { "Aniseed Syrup" }, Names(p._ProductName.NotLike("Ch%")));
			p = new Product();
			// Stock plus 3 gives Chai 42, Chang 20, Syrup 16 and Chef Anton 3, so only the first
			// two exceed 19.
			Assert.Equal(new string[] { "Chai", "Chang" }, Names(p._UnitsInStock + 3 > 19));
			p = new Product();
			// Price times 2 minus 1 gives Chai 35, Chang 37, Syrup 19 and Chef Anton 43; the odd
			// categories 1 and 3 keep Chai and Chef Anton, and Chang drops out on category 2.
			Assert.Equal(new string[] { "Chai", "Chef Anton" }, Names(p._UnitPrice * 2 - 1 >= 35 & p._CategoryID % 2 == 1));
			p = new Product();
			Assert.Equal(new string[] { "Aniseed Syrup" }, Names(p._UnitPrice / 2 == 5));
		}

		[Fact]
		public void InBetweenNullAndIgnoreCase()
		{
			Seed();
			Product p = new Product();
			Assert.Equal(new string[] { "Chai", "Chef Anton" }, Names(p._CategoryID.In(1, 3)));
			p = new Product();
			Assert.Equal(new string[] { "Aniseed Syrup", "Chang" }, Names(p._CategoryID.NotIn(1, 3)));
			p = new Product();
			Assert.Equal(new string[] { "Chai", "Chang" }, Names(p._ProductName.In("Chai", "Chang")));
			Query q = p.Query;
			// A Condition made by name has no query until one is assigned; here it joins the
			// Product query q, which returns the 2 rows in categories 1 and 3.
			Condition plain = new Condition("CategoryID");
			plain.Query = q;
			Assert.Equal(2, q.Where(plain.In(1, 3)).GetDataTable().Rows.Count);
			p = new Product();
			Assert.Equal(new string[] { "Chai", "Chang" }, Names(p._UnitPrice.Between(18, 19)));
			p = new Product();
			Assert.Equal(new string[] { "Aniseed Syrup", "Chef Anton" }, Names(p._UnitPrice.NotBetween(18, 19)));
			p = new Product();
			// Seed never sets SupplierID, so all four rows are NULL there.
			Assert.Equal(4, Names(p._SupplierID.IsNull()).Length);
			p = new Product();
			Assert.Empty(Names(p._ProductName.IsNotNull() & p._UnitPrice == 99));
			p = new Product();
			Condition name = p._ProductName;
			// After IgnoreCase, the comparison with "CHAI" still finds Chai.
			name.IgnoreCase();
			Assert.Equal(new string[] { "Chai" }, Names(name == "CHAI"));
		}

		[Fact]
		public void ConditionRunsItsOwnStatements()
		{
			INDOManager db = Seed();
			Customer c = new Customer();
			Db.Customer(db, "ALFKI", "Alfreds", "Berlin");
			Db.Customer(db, "BLAUS", "Blauer See", "Berlin");
			Db.Customer(db, "BONAP", "Bon app", "Marseille");
			Assert.Equal(2, c._City.EQ("Berlin").GetDataSet().Tables[0].Rows.Count);

			c = new Customer();
			c.CompanyName = "Berliner";
			c.Phone = "030";
			// The record's set fields, CompanyName and Phone, become the values written; the
			// condition picks the two Berlin rows.
			Assert.Equal(2, c._City.EQ("Berlin").Update());
			Assert.Equal(2L, Db.Count(db, "SELECT COUNT(*) FROM Customers WHERE Phone = '030' AND CompanyName = 'Berliner'"));

			c = new Customer();
			Assert.Equal(1, c._City.EQ("Marseille").Delete());
			Assert.Equal(2L, Db.Count(db, "SELECT COUNT(*) FROM Customers"));

			Query q = db.CreateQuery("Products");
			Assert.Equal(2, q.Where(q.NewCondition("CategoryID") == 2).GetDataTable().Rows.Count);
			Assert.Equal(2L, q.Where(q.NewCondition("CategoryID") == 2).Count());
		}
	}
}
