/*
 * Creates a MySQL procedure that writes the number of customers in a city to an OUT parameter and
 * also returns their IDs, then calls it through IProcedure in several ways. Output values are read
 * back by name after Update, after a reader is closed, and when NDOParameter objects are passed in
 * directly.
 */
using System;
using System.Data;
using NDO;
using Xunit;

namespace NDO.Tests
{
	public class ProcedureTests
	{
		[Fact]
		public void ProcedureReturnsItsOutParameter()
		{
			INDOManager db = Db.Reset();
			Db.Customer(db, "ALFKI", "Alfreds", "Berlin");
			Db.Customer(db, "BLAUS", "Blauer See", "Berlin");
			Db.Customer(db, "BONAP", "Bon app", "Marseille");
			db.CreateStatement("DROP PROCEDURE IF EXISTS ndo_city_count").Update();
			db.CreateStatement("CREATE PROCEDURE ndo_city_count(IN p_city VARCHAR(15), OUT p_total INT) "
				+ "BEGIN SELECT COUNT(*) INTO p_total FROM Customers WHERE City = p_city; SELECT CustomerID FROM Customers WHERE City = p_city; END").Update();
			// A failed first call with plain values must not fix the parameters' direction for later calls.
			Assert.ThrowsAny<Exception>(() => db.CreateProcedure("ndo_city_count").MakeInParam("p_city", "Berlin").MakeInParam("p_total", 0).Update());

			IProcedure sp = db.CreateProcedure("ndo_city_count");
			sp.MakeInParam("p_city", "Berlin").MakeOutParam("p_total", DbType.Int32, 4);
			sp.Update();
			// Two customers are in Berlin, so p_total reads as 2 through each typed getter.
			Assert.Equal(2, sp.GetInt32("p_total"));
			Assert.Equal(2L, sp.GetInt64("p_total"));
			Assert.Equal("2", sp.GetString("p_total"));
			Assert.Equal(2, Convert.ToInt32(sp["p_total"]));
			// A name with no matching parameter yields 0 rather than an error.
			Assert.Equal(0, sp.GetInt32("no_such"));

			IProcedure rp = db.CreateProcedure("ndo_city_count");
			// The OUT value is read only after the reader is closed, since ADO.NET fills output
			// parameters at that point.
			rp.MakeInParam("p_city", "Berlin").MakeOutParam("p_total", DbType.Int32, 4).GetReader().Close();
			Assert.Equal(2, rp.GetInt32("p_total"));
			NDOParameter city = new NDOParameter("p_city", "Berlin"), total = new NDOParameter("p_total", DbType.Int32, 4, ParameterDirection.Output);
			IProcedure np = db.CreateProcedure("ndo_city_count");
			np.Update(city, total);
			Assert.Equal(2, np.GetInt32("p_total"));
			// The same two NDOParameter objects are reused; GetDataTable returns the procedure's
			// result set, the two Berlin customer IDs.
			Assert.Equal(2, db.CreateProcedure("ndo_city_count").GetDataTable(city, total).Rows.Count);

			// Positional values need DeriveParameters, which MySqlDBProvider does not give.
			Assert.Throws<NotSupportedException>(() => db.CreateProcedure("ndo_city_count").Update("Berlin", null));
		}
	}
}
