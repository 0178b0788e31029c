// Stand-in for the Oracle client (System.Data.OracleClient): no Oracle server or client can
// run on these machines and no registry serves this assembly for .NET. It keeps the objects'
// properties and a command's parameters; whatever needs a server throws OracleException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace System.Data.OracleClient
{
	public enum OracleType
	{
		BFile, Blob, Byte, Char, Clob, Cursor, DateTime, Double, Float, Int16, Int32,
		IntervalDayToSecond, IntervalYearToMonth, LongRaw, LongVarChar, NChar, NClob, Number,
		NVarChar, Raw, RowId, SByte, Timestamp, TimestampLocal, TimestampWithTZ, UInt16, UInt32, VarChar
	}

	public class OracleException : DbException
	{
		public OracleException() : base("No Oracle server is reachable here: System.Data.OracleClient is a stand-in.")
		{
		}
	}

	public class OracleConnection : DbConnection
	{
		private string connectionString;

		public OracleConnection(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}
		public override string Database { get { return ""; } }
		public override string DataSource { get { return ""; } }
		public override string ServerVersion { get { throw new OracleException(); } }
		public override ConnectionState State { get { return ConnectionState.Closed; } }
		public override void ChangeDatabase(string databaseName) { throw new OracleException(); }
		/// <summary>
		/// Does nothing, since no connection is ever opened here.
		/// </summary>
		public override void Close() { }
		/// <summary>
		/// Always throws OracleException, where the real OracleConnection opens a session on an
		/// Oracle server, so State stays Closed here.
		/// </summary>
		public override void Open() { throw new OracleException(); }
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new OracleException(); }
		protected override DbCommand CreateDbCommand() { OracleCommand cmd = new OracleCommand(); cmd.Connection = this; return cmd; }
	}

	public class OracleCommand : DbCommand
	{
		private OracleParameterCollection parameters = new OracleParameterCollection();

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbTransaction DbTransaction { get; set; }
		protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
		public override void Cancel() { }
		public override void Prepare() { throw new OracleException(); }
		/// <summary>
		/// Every execute path throws OracleException in this stub, while the real OracleCommand
		/// runs the text on the server.
		/// </summary>
		public override int ExecuteNonQuery() { throw new OracleException(); }
		public override object ExecuteScalar() { throw new OracleException(); }
		protected override DbParameter CreateDbParameter() { return new OracleParameter(); }
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { throw new OracleException(); }
	}

	public class OracleParameter : DbParameter, ICloneable
	{
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }
		public override void ResetDbType() { DbType = DbType.String; }
		public object Clone() { return MemberwiseClone(); }
	}

	public class OracleParameterCollection : DbParameterCollection
	{
		private List<DbParameter> items = new List<DbParameter>();

		public override int Count { get { return items.Count; } }
		public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }
		public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
		public override void AddRange(Array values) { foreach (object v in values) Add(v); }
		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((DbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
		public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
		public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
		public override void Remove(object value) { items.Remove((DbParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
	}

	public class OracleDataAdapter : DbDataAdapter
	{
	}

	public sealed class OracleCommandBuilder
	{
		/// <summary>
		/// Throws here, where the real method fills the command's parameters from the procedure's
		/// definition on the server.
		/// </summary>
		public static void DeriveParameters(OracleCommand command)
		{
			throw new OracleException();
		}
	}
}
