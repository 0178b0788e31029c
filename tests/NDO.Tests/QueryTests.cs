/*
 * Builds SELECT, INSERT, UPDATE and DELETE statements through the Query builder on the Customers,
 * Products and Region tables, and checks the rows they return or change. Seed adds five customers:
 * two in Berlin and one each in Bern, Marseille and Nantes. Column reads one column of a result as
 * strings, and Convert.ToString turns NULL into an empty string. One test only generates SQL text
 * to see which words get quoted.
 */
using System;
using System.Data;
using NDO;
using NDO.Sql;
using Xunit;

namespace NDO.Tests
{
	public class QueryTests
	{
		private static INDOManager Seed()
		{
			INDOManager db = Db.Reset();
			Db.Customer(db, "ALFKI", "Alfreds", "Berlin");
			Db.Customer(db, "BLAUS", "Blauer See", "Berlin");
			Db.Customer(db, "BONAP", "Bon app", "Marseille");
			Db.Customer(db, "CHOPS", "Chop-suey", "Bern");
			Db.Customer(db, "DUMON", "Du monde", "Nantes");
			return db;
		}

		private static string[] Column(DataTable table, string column)
		{
			string[] values = new string[table.Rows.Count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = Convert.ToString(table.Rows[i][column]);
			}
			return values;
		}

		[Fact]
		public void SelectBuildsColumnsAliasesCaseDistinctAndOrder()
		{
			INDOManager db = Seed();
			Query q = db.CreateQuery("Customers");
			// The CASE has a single WHEN, so cities other than Berlin get NULL in Land.
			SelectCase land = q.Case("City").As("Land");
			land.When("Berlin").Then("DE");
			// q["City", "Town"] selects City under the alias Town; descending IDs put the Berlin
			// rows, BLAUS and ALFKI, last.
			DataTable t = q.Select("CustomerID", q["City", "Town"], land).Desc("CustomerID").GetDataTable();
			Assert.Equal(new string[] { "DUMON", "CHOPS", "BONAP", "BLAUS", "ALFKI" }, Column(t, "CustomerID"));
			Assert.Equal("Berlin", t.Rows[4]["Town"]);
			Assert.Equal(new string[] { "", "", "", "DE", "DE" }, Column(t, "Land"));

			t = db.CreateQuery("Customers").Distinct.Select("City").Asc("City").GetDataTable();
			Assert.Equal(new string[] { "Berlin", "Bern", "Marseille", "Nantes" }, Column(t, "City"));

			Query inner = db.CreateQuery("Customers", "c2");
			inner.Count("c2", "CustomerID", "n");
			// The _ call adds the inner query as a column that counts all five customers of c2, so
			// row 0 carries 5 in its second column.
			t = db.CreateQuery("Customers").Select("CustomerID")._(inner).Asc("CustomerID").GetDataTable();
			Assert.Equal(5L, Convert.ToInt64(t.Rows[0][1]));
		}

		[Fact]
		public void AggregatesGroupAndJoin()
		{
			INDOManager db = Seed();
			Query q = db.CreateQuery("Customers");
			DataTable t = q.Select("City").Count("Customers", "CustomerID", "n").GroupBy("City").Asc("City").GetDataTable();
			// Grouped by city in ascending order, the counts are Berlin 2, Bern 1, Marseille 1 and
			// Nantes 1.
			Assert.Equal(new string[] { "2", "1", "1", "1" }, Column(t, "n"));
			Assert.Equal(5L, Convert.ToInt64(db.CreateQuery("Customers").Count("CustomerID").GetScalar()));

			Db.Product(db, "Chai", 18m, 1, 39);
			Db.Product(db, "Chang", 19m, 2, 17);
			Db.Product(db, "Syrup", 10m, 2, 13);
			db.CreateStatement("INSERT INTO Region (RegionID, RegionDescription) VALUES (2, 'Western')").Update();
			// Stock of 39 + 17 + 13 gives 69, and prices range from 10 to 19.
			Assert.Equal(69m, Convert.ToDecimal(db.CreateQuery("Products").Sum("UnitsInStock").GetScalar()));
			Assert.Equal(10m, Convert.ToDecimal(db.CreateQuery("Products").Min("UnitPrice").GetScalar()));
			Assert.Equal(19m, Convert.ToDecimal(db.CreateQuery("Products").Max("UnitPrice").GetScalar()));

			Query join = db.CreateQuery("Products", "p");
			// Only category 2 matches RegionID 2, so Chang and Syrup join Western; the left join
			// below keeps Chai too, giving 3 rows.
			join.InnerJoin("Region r").On("CategoryID", "RegionID").Select("p.ProductName", "r.RegionDescription").Asc("p.ProductName");
			t = join.GetDataTable();
			Assert.Equal(new string[] { "Chang", "Syrup" }, Column(t, "ProductName"));
			Assert.Equal("Western", t.Rows[0]["RegionDescription"]);
			Assert.Equal(3, db.CreateQuery("Products", "p").LeftJoin("Region r").On("CategoryID", "RegionID").Select("p.ProductName").GetDataTable().Rows.Count);
		}

		[Fact]
		public void FilterWithParametersCountAndPages()
		{
			INDOManager db = Seed();
			Query q = db.CreateQuery("Customers");
			DataTable t = q.Filter("City = @City AND Region IS NULL").AddParam("City", "Berlin").GetDataTable();
			Assert.Equal(2, t.Rows.Count);
			// Count runs the same filter and parameter as a COUNT, giving 2.
			Assert.Equal(2L, q.Filter("City = @City").AddParam("City", "Berlin").Count());
			// The result of 5 shows that the filters used by earlier runs no longer apply to this
			// count.
			Assert.Equal(5L, q.Count());
			// "Bern%" matches Bern but not Berlin, whose fourth letter is l.
			Assert.Equal(1L, q.Where("City", Op.Like, "Bern%").Count());
			// Generating the SQL text does not clear the condition, so the next GetDataTable still
			// finds the two Berlin rows.
			q.Where("City", "Berlin").GenerateSelectSql();
			Assert.Equal(2, q.GetDataTable().Rows.Count);
			q.IsParamQuery = false;
			Assert.Equal(2, q.Where("City", "Berlin").GetDataTable().Rows.Count);
			// A result of 1 row means this Where replaces the Berlin condition rather than adding
			// to it.
			Assert.Equal(1, q.Where(q.NewCondition("City") == "Bern").GetDataTable().Rows.Count);

			// Page index 1 of size 2 over the five IDs holds the third and fourth rows, BONAP and
			// CHOPS.
			Assert.Equal(new string[] { "BONAP", "CHOPS" }, Column(db.CreateQuery("Customers").GetDataTable(1, 2), "CustomerID"));
			// Page index 2 of size 2, ordered by CustomerID, holds only the fifth row, DUMON.
			IDataReader reader = db.CreateQuery("Customers").GetReader("CustomerID", 2, 2);
			Assert.True(reader.Read());
			Assert.Equal("DUMON", reader["CustomerID"]);
			Assert.False(reader.Read());
			reader.Close();
		}

		[Fact]
		public void FilterQuotesColumnWordsOnly()
		{
			Query q = NDOManager.Instance.CreateQuery("Customers");
			string sql = q.Filter("City = @City AND Phone <> 'City' AND NoColumn = 1").GenerateSelectSql();
			// Only words that name Customers columns get backquotes; the 'City' string literal and
			// the unknown NoColumn stay as written.
			Assert.Contains("`City` = @City AND `Phone` <> 'City' AND NoColumn = 1", sql);
			Assert.Contains("FROM `Customers`", sql);
		}

		[Fact]
		public void InsertUpdateAndDelete()
		{
			INDOManager db = Seed();
			Assert.Equal(1, db.CreateQuery("Customers").Columns("CustomerID", "CompanyName", "City").Values("ERNSH", "Ernst", "Graz").Insert());
			// Setting Phone twice leaves 556, which both Berlin rows receive.
			Assert.Equal(2, db.CreateQuery("Customers").Set("Phone", "555").Set("Phone", "556").Where("City", "Berlin").Update());
			Assert.Equal(2L, Db.Count(db, "SELECT COUNT(*) FROM Customers WHERE Phone = '556'"));
			Assert.Equal(1, db.CreateQuery("Customers").Delete("ERNSH"));
			Assert.Equal(1, db.CreateQuery("Customers").Where("City", "Nantes").Delete());

			Db.Product(db, "Chai", 18m, 1, 39);
			Query source = db.CreateQuery("Products").Select("CategoryID", "ProductName");
			// Without Columns, the selected CategoryID and ProductName fill Region's columns in
			// order, so Chai lands with RegionID 1.
			Assert.Equal(1, db.CreateQuery("Region").Select(source).Insert());
			Assert.Equal("Chai", db.CreateStatement("SELECT RegionDescription FROM Region WHERE RegionID = 1").GetScalar());
			source = db.CreateQuery("Products").Select("ProductName", "UnitsInStock");
			// Columns lists the target columns in the source's order, so UnitsInStock 39 becomes
			// RegionID.
			Assert.Equal(1, db.CreateQuery("Region").Columns("RegionDescription", "RegionID").Select(source).Insert());
			Assert.Equal("Chai", db.CreateStatement("SELECT RegionDescription FROM Region WHERE RegionID = 39").GetScalar());
			// Five seeded customers plus ERNSH, minus ERNSH and DUMON, leaves 4.
			Assert.Equal(4, db.CreateQuery("Customers").DeleteAll());
		}
	}
}
