/*
 * Checks how NDOManager picks its database provider and connection string from the application
 * settings. It also checks how the connection opens and closes around statements depending on
 * AutoClose, and how transactions end. The transaction test reads through a second manager, check,
 * so it sees only committed rows.
 */
using System;
using System.Data;
using NDO;
using NDO.Provider;
using NDOTest;
using Xunit;

namespace NDO.Tests
{
	public class ConnectionTests
	{
		[Fact]
		public void DefaultManagerAndRecordsUseTheSettings()
		{
			Db.Reset();
			INDOManager db = NDOManager.Instance;
			Assert.IsType<MySqlDBProvider>(db.DBProvider);
			Assert.Equal(Db.Setting("ConnectionString"), db.DBProvider.ConnectionString);
			Assert.Equal(0L, new Customer().Count());
			Assert.Equal(1L, Db.Count(NDOManager.GetInstance("MySqlDBProvider", Db.Setting("ConnectionString")), "SELECT 1"));
		}

		[Fact]
		public void ProviderTypeIsFoundByShortOrFullNameAndDefaultsToSqlServer()
		{
			// A null provider name falls back to SqlDBProvider; names resolve in short or
			// namespace-qualified form, and unknown ones throw DataAccessException.
			Assert.IsType<SqlDBProvider>(DBProvider.GetInstance(null, "x"));
			Assert.IsType<OdbcProvider>(DBProvider.GetInstance("NDO.Provider.OdbcProvider", "x"));
			Assert.Equal("x", DBProvider.GetInstance("OdbcProvider", "x").ConnectionString);
			Assert.Throws<DataAccessException>(() => DBProvider.GetInstance("NoSuchProvider", "x"));
		}

		[Fact]
		public void ConnectionOpensClosesAndStaysOpenWithoutAutoClose()
		{
			INDOManager db = NDOManager.Instance;
			Assert.False(db.IsOpen());
			db.Open();
			Assert.True(db.IsOpen());
			db.Close();
			Assert.False(db.IsOpen());

			// With AutoClose on by default, the connection is closed again once the scalar has
			// been read.
			db.CreateStatement("SELECT 1").GetScalar();
			Assert.False(db.IsOpen());
			db.AutoClose = false;
			Assert.Single(db.CreateStatement("SELECT 1").ForList(typeof(CustomerRow)));
			IDataReader reader = db.CreateStatement("SELECT 1").GetReader();
			// CloseReader closes the reader and nulls the caller's variable, but with AutoClose
			// off the connection stays open until Dispose.
			db.CloseReader(ref reader);
			Assert.Null(reader);
			Assert.True(db.IsOpen());
			db.Dispose();
			Assert.False(db.IsOpen());
		}

		[Fact]
		public void RollBackLeavesNoRowAndCommitKeepsIt()
		{
			INDOManager check = Db.Reset();
			INDOManager db = NDOManager.Instance;
			db.AutoClose = false;
			db.BeginTransaction();
			Db.Customer(db, "TX001", "Rolled back", "Oslo");
			db.RollBack();
			Assert.Equal(0L, Db.Count(check, "SELECT COUNT(*) FROM Customers"));

			db.BeginTransaction(IsolationLevel.ReadCommitted);
			Db.Customer(db, "TX002", "Committed", "Oslo");
			// check does not see the uncommitted TX002 row, so it must run on its own connection.
			Assert.Equal(0L, Db.Count(check, "SELECT COUNT(*) FROM Customers"));
			db.Commit();
			// Commit leaves the connection closed even though AutoClose is off.
			Assert.False(db.IsOpen());
			Assert.Equal(1L, Db.Count(check, "SELECT COUNT(*) FROM Customers"));

			// Inserting TX002 again fails on the duplicate key; leaving the using block disposes
			// db, and the count staying at 1 shows that TX003 was not kept.
			Assert.ThrowsAny<Exception>(() => { using (db) { db.BeginTransaction(); Db.Customer(db, "TX003", "Failed", "Oslo"); Db.Customer(db, "TX002", "Twice", "Oslo"); } });
			Assert.Equal(1L, Db.Count(check, "SELECT COUNT(*) FROM Customers"));
		}
	}
}
