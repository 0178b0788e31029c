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
				+ "SELECT COUNT(*) INTO p_total FROM Customers WHERE City = p_city").Update();

			IProcedure sp = db.CreateProcedure("ndo_city_count");
			sp.MakeInParam("p_city", "Berlin").MakeOutParam("p_total", DbType.Int32, 4);
			sp.Update();
			Assert.Equal(2, sp.GetInt32("p_total"));
			Assert.Equal(2L, sp.GetInt64("p_total"));
			Assert.Equal("2", sp.GetString("p_total"));
			Assert.Equal(2, Convert.ToInt32(sp["p_total"]));
			Assert.Equal(0, sp.GetInt32("no_such"));

			// Positional values need DeriveParameters, which MySqlDBProvider does not give.
			Assert.Throws<NotSupportedException>(() => db.CreateProcedure("ndo_city_count").Update("Berlin", null));
		}
	}
}
