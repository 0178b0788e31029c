/*
 * Provides the helpers the test classes use to reach the database named in the application
 * settings. Reset empties the three tables and returns NDOManager.Instance, Customer and Product
 * insert rows through named parameters, and Count reads a single number. Parallel test runs are
 * switched off because every test works on the same tables.
 */
using System.Configuration;
using NDO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NDO.Tests
{
	/// <summary>
	/// Test data on the MariaDB that scripts/start-db.sh starts; each test begins with empty tables.
	/// </summary>
	internal static class Db
	{
		public static string Setting(string key)
		{
			return ConfigurationManager.AppSettings[key];
		}

		public static INDOManager Reset()
		{
			INDOManager db = NDOManager.Instance;
			foreach (string table in new string[] { "Customers", "Products", "Region" })
			{
				db.CreateStatement("DELETE FROM " + table).Update();
			}
			return db;
		}

		public static void Customer(INDOManager db, string id, string name, string city)
		{
			db.CreateStatement("INSERT INTO Customers (CustomerID, CompanyName, City) VALUES (@id, @name, @city)")
				.MakeInParam("id", id).MakeInParam("name", name).MakeInParam("city", city).Update();
		}

		public static void Product(INDOManager db, string name, decimal price, int category, short stock)
		{
			// stock is a short to match UnitsInStock, which the schema test expects to map to
			// Int16.
			db.CreateStatement("INSERT INTO Products (ProductName, UnitPrice, CategoryID, UnitsInStock) VALUES (@name, @price, @category, @stock)")
				.MakeInParam("name", name).MakeInParam("price", price).MakeInParam("category", category).MakeInParam("stock", stock).Update();
		}

		public static long Count(INDOManager db, string sql)
		{
			// Convert.ToInt64 accepts the COUNT(*) result whatever numeric type the driver
			// returns.
			return System.Convert.ToInt64(db.CreateStatement(sql).GetScalar());
		}
	}
}
