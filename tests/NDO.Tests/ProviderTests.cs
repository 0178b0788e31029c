/*
 * Tests the provider classes on their own: table schemas read from the live database, identifier
 * quoting and parameter naming for each provider, SQL Server's TOP-based paging SQL and type maps,
 * Oracle's prefix and connection failure, and an ODBC query with a positional marker. Several
 * tests build providers directly and call them without opening a connection.
 */
using System;
using System.Data;
using System.IO;
using NDO;
using NDO.Provider;
using Xunit;

namespace NDO.Tests
{
	public class ProviderTests
	{
		/// <summary>
		/// Used only to see how ReflectionBaseProvider's constructor fails with the names given
		/// here.
		/// </summary>
		private class NoSuchDriverProvider : ReflectionBaseProvider
		{
			public NoSuchDriverProvider() : base("NoSuch.Driver", "C", "P", "M", "A") { }
		}

		[Fact]
		public void TableSchemaIsReadFromTheDatabase()
		{
			DBProvider provider = NDOManager.Instance.DBProvider;
			TableSchema customers = provider.GetTableSchema("Customers");
			Assert.Equal(11, customers.Columns.Count);
			Assert.Equal("CustomerID", customers.Key.Columns[0].Name);
			Assert.False(customers.Columns["CompanyName"].IsNullable);
			Assert.True(customers.Columns["City"].IsNullable);
			Assert.Equal(DbType.String, customers.Columns["City"].DbType);
			// strColumns lists backquoted names joined by a comma, a newline and a tab, from
			// CustomerID through Fax.
			Assert.StartsWith("`CustomerID`," + Environment.NewLine + "\t`CompanyName`", customers.strColumns);
			Assert.EndsWith("`Fax`", customers.strColumns);

			TableSchema products = provider.GetTableSchema("Products");
			// ProductID is an identity column, and UnitsInStock maps to Int16, which is why
			// Db.Product takes a short.
			Assert.True(products.Key.Columns[0].IsIndentity);
			Assert.Equal(DbType.Int16, products.Columns["UnitsInStock"].DbType);
			Assert.Throws<NotSupportedException>(() => provider.GetDbSchema());
			Assert.Throws<NotSupportedException>(() => provider.GetTableList());
			// A provider made by name keeps the given connection string in the connection it
			// creates.
			Assert.Contains("elsewhere", DBProvider.GetInstance("MySqlDBProvider", "Server=127.0.0.1;Database=elsewhere").CreateConnection().ConnectionString);
			string native = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "native.dll");
			// The file is written beside the test binaries, and the finally block removes it
			// whatever the outcome.
			File.WriteAllText(native, "not an assembly");
			try { Assert.Throws<NullReferenceException>(() => new NoSuchDriverProvider()); } finally { File.Delete(native); }
		}

		[Fact]
		public void ParameterNamesAndQuotesFollowTheProvider()
		{
			DBProvider sql = new SqlDBProvider();
			// Each dot-separated part gets brackets; a part already in brackets, as in [Order].Id,
			// is kept as it is.
			Assert.Equal("[dbo].[Customers]", sql.Quote("dbo.Customers"));
			Assert.Equal("[Order].[Id]", sql.Quote("[Order].Id"));
			Assert.Equal("`Customers`", new MySqlDBProvider().Quote("Customers"));
			Assert.Equal("@Id", sql.FormatParameterNameForParameter("Id"));
			Assert.Equal("@Id", sql.CreateParameter("Id").ParameterName);

			DBProvider odbc = new OdbcProvider();
			// ODBC uses the positional ? marker, so the name is left out of the SQL and kept bare
			// on the parameter.
			Assert.Equal("?", odbc.GetNamedParameter("Id"));
			Assert.Equal("Id", odbc.CreateParameter("Id").ParameterName);
			// A null value becomes DBNull.Value.
			Assert.Equal(DBNull.Value, odbc.CreateParameter(new NDOParameter("Id", null)).Value);
			IDataParameter p = odbc.CreateParameter();
			odbc.SetParameterValue(p, new NDOParameter("Id", 7));
			Assert.Equal(7, p.Value);
		}

		[Fact]
		public void SqlServerProviderBuildsTopPagingTypeMapsAndTypedParameters()
		{
			SqlDBProvider sql = new SqlDBProvider();
			// Page index 0 needs only TOP over the wrapped query.
			Assert.Equal("SELECT TOP 10 * FROM ( SELECT * FROM T ) AS TMP ORDER BY [Id] ASC",
				sql.GenerateSqlForPageBySql("SELECT * FROM T", 0, 10, "Id", "ASC"));
			// Page index 2 of size 10 skips 20 rows: it takes the 10 rows whose Id exceeds the
			// largest Id among the first 20, and descending order uses < and MIN instead.
			Assert.Contains("SELECT TOP 10 *  FROM ( SELECT * FROM T ) AS TMP WHERE TMP.[Id] > (SELECT MAX(TMP3.[Id]) FROM ( SELECT TOP 20 TMP2.[Id]",
				sql.GenerateSqlForPageBySql("SELECT * FROM T", 2, 10, "Id", "ASC"));
			Assert.Contains("WHERE TMP.[Id] < (SELECT MIN(TMP3.[Id])", sql.GenerateSqlForPageBySql("SELECT * FROM T", 2, 10, "Id", "DESC"));
			Assert.Contains("WHERE [Id] < (SELECT MIN([Id])", sql.GenerateSqlForPageByTableName("Orders", 1, 5, "Id", "desc"));
			Assert.Equal("SELECT TOP 5 * FROM [Orders] ORDER BY [Id] DESC", sql.GenerateSqlForPageByTableName("Orders", 0, 5, "Id", "desc"));
			// A direction that is neither ascending nor descending is refused, while the lowercase
			// desc above is accepted.
			Assert.Throws<ArgumentException>(() => sql.GenerateSqlForPageByTableName("Orders", 0, 5, "Id", "1; DROP"));
			Assert.Equal(DbType.Int32, sql.GetDbType("int"));
			Assert.Equal(DbType.String, sql.GetDbType("nvarchar"));
			Assert.Equal("Bit", sql.CSToDbType("bool"));
			Assert.Equal("WChar", new OledbProvider().CSToDbType("nchar"));
			Assert.Equal("Boolean", new OledbProvider().CSToDbType("bit"));

			// GetInstance on the provider alone gives a manager for building parameters; nothing
			// here opens a connection.
			IStatement stmt = NDOManager.GetInstance(sql).CreateStatement("UPDATE T SET Id = @Id, Name = @Name");
			TableSchema.ColumnSchema id = new TableSchema.ColumnSchema();
			id.Name = "Id";
			id.ColumnType = "int";
			TableSchema.ColumnSchema name = new TableSchema.ColumnSchema();
			name.Name = "Name";
			name.ColumnType = "nvarchar";
			name.Length = 100;
			stmt.MakeInParam(id, 5).MakeInParam(name, "x");
			NDOParameter idParam = (NDOParameter)stmt.Parameters["Id"];
			Assert.Equal(DbType.Int32, idParam.DbType);
			Assert.Equal(4, idParam.Size);
			// For nvarchar the column length of 100 becomes size 50, while varchar below keeps 100
			// and the int column gets size 4.
			Assert.Equal(50, ((NDOParameter)stmt.Parameters["Name"]).Size);
			name.Name = "Code";
			name.ColumnType = "varchar";
			Assert.Equal(100, ((NDOParameter)stmt.MakeInParam(name, "y").Parameters["Code"]).Size);
			Assert.Equal(4, ((IDbDataParameter)sql.CreateParameter(idParam)).Size);
		}

		[Fact]
		public void OracleProviderRunsOnItsStandIn()
		{
			OracleDBProvider oracle = new OracleDBProvider();
			Assert.Equal(":", oracle.NamedPrefix);
			Assert.Equal(":Id", oracle.GetNamedParameter("Id"));
			Assert.Equal("\"Name\"", oracle.Quote("Name"));
			IDbDataParameter p = (IDbDataParameter)oracle.CreateParameter("Id", DbType.Int32, 4, ParameterDirection.Input);
			Assert.Equal(4, p.Size);
			Assert.Equal(":Id", p.ParameterName);
			oracle.ConnectionString = "Data Source=nowhere";
			// Opening against an unreachable data source wraps the driver's error in a
			// DataAccessException, whose inner message names the missing server.
			DataAccessException e = Assert.Throws<DataAccessException>(() => NDOManager.GetInstance(oracle).Open());
			Assert.Contains("No Oracle server", e.InnerException.Message);
		}

		[Fact]
		public void OdbcStatementBindsAPositionalMarker()
		{
			Db.Customer(Db.Reset(), "ALFKI", "Alfreds", "Berlin");
			// Uses the separate OdbcConnectionString setting; the ? marker is bound from the
			// parameter named id.
			INDOManager odbc = NDOManager.GetInstance("OdbcProvider", Db.Setting("OdbcConnectionString"));
			Assert.Equal("Alfreds", odbc.CreateStatement("SELECT CompanyName FROM Customers WHERE CustomerID = ?").MakeInParam("id", "ALFKI").GetScalar());
		}
	}
}
