/*
 * Runs raw SQL through IStatement. Parameters are given one by one, as an array or in a Hashtable.
 * Results are read as scalars, readers, data rows, tables, views and data sets, some of them
 * paged. Other tests check the errors for empty or missing SQL and parameters. They also check
 * that a statement run twice uses the value given for each run, whether or not the manager caches
 * parameters.
 */
using System;
using System.Collections;
using System.Data;
using NDO;
using Xunit;

namespace NDO.Tests
{
	public class StatementTests
	{
		[Fact]
		public void StatementsRunWithEveryKindOfParameter()
		{
			INDOManager db = Db.Reset();
			Assert.Equal(1, db.CreateStatement("INSERT INTO Customers (CustomerID, CompanyName, City) VALUES (@id, @name, @city)")
				.MakeInParam("id", "ALFKI").MakeInParam("name", "Alfreds").MakeInParam("city", "Berlin").Update());
			Db.Customer(db, "BONAP", "Bon app", "Marseille");
			// The test expects true when the update changes the ALFKI row.
			Assert.True(db.CreateStatement().NonQueryBool("UPDATE Customers SET Phone = @phone WHERE CustomerID = @id",
				new NDOParameter[] { new NDOParameter("phone", "030"), new NDOParameter("id", "ALFKI", DbType.String) }));
			Assert.Equal("030", db.CreateStatement("SELECT Phone FROM Customers WHERE CustomerID = @id").MakeInParam("id", "ALFKI").GetScalar());

			Hashtable ps = new Hashtable();
			ps["id"] = "BONAP";
			Assert.Equal("Marseille", db.CreateStatement().GetDataRowByParams("SELECT City FROM Customers WHERE CustomerID = @id", ps)["City"]);

			IStatement all = db.CreateStatement("SELECT CustomerID FROM Customers ORDER BY CustomerID");
			IDataReader reader = all.GetReader();
			Assert.True(reader.Read());
			Assert.Equal("ALFKI", reader.GetString(0));
			// The reader is closed before the same statement runs again for the table, view and
			// data sets below.
			reader.Close();
			Assert.Equal(2, all.GetDataTable().Rows.Count);
			Assert.Equal(2, all.GetDataView().Count);
			Assert.Equal(2, all.GetDataSet().Tables[0].Rows.Count);
			// Page index 1 of size 1 over ALFKI and BONAP leaves one row, BONAP, in a table named
			// Customers.
			DataTable page = all.GetDataSet("Customers", 1, 1).Tables["Customers"];
			Assert.Equal("BONAP", page.Rows[0]["CustomerID"]);
			Assert.Single(page.Rows);
			DataTable filled = new DataTable();
			all.FillDataTable(filled);
			Assert.Equal(2, filled.Rows.Count);
			DataSet ds = new DataSet();
			ds.Tables.Add("Customers");
			// FillDataSet loads the rows into the existing Customers table of ds.
			all.FillDataSet(ds, "Customers");
			Assert.Equal(2, ds.Tables["Customers"].Rows.Count);
		}

		[Fact]
		public void EmptyOrMissingTextIsRefused()
		{
			INDOManager db = NDOManager.Instance;
			Assert.Throws<ArgumentException>(() => db.CreateStatement(""));
			Assert.Throws<ArgumentNullException>(() => db.CreateStatement((string)null));
			// A statement created without text refuses parameters.
			Assert.Throws<ArgumentException>(() => db.CreateStatement().MakeInParam("id", 1));
			Assert.Throws<ArgumentNullException>(() => db.CreateStatement("SELECT 1").MakeParam(null));
		}

		[Fact]
		public void CachedParametersTakeTheValuesOfEachRun()
		{
			INDOManager db = Db.Reset();
			Db.Customer(db, "ALFKI", "Alfreds", "Berlin");
			Db.Customer(db, "BONAP", "Bon app", "Marseille");
			foreach (bool cache in new bool[] { true, false })
			{
				db.IsEnableParamCache = cache;
				IStatement stmt = db.CreateStatement("SELECT City FROM Customers WHERE CustomerID = @id");
				Assert.Equal("Berlin", stmt.MakeInParam("id", "ALFKI").GetScalar());
				// MakeInParam with the same name replaces the value, so the second run finds
				// Marseille.
				Assert.Equal("Marseille", stmt.MakeInParam("id", "BONAP").GetScalar());
				// No customer has the ID NONE, so GetScalar returns null.
				Assert.Null(stmt.MakeInParam("id", "NONE").GetScalar());
			}
		}
	}
}
