/*
 * Base class for database providers. The static GetInstance factory picks a subclass by type name,
 * taken from appSettings or an argument, and sets its connection string. The subclass supplies
 * connection, command, adapter and parameter objects. The parameter overloads build on each other,
 * each calling a simpler one, and the naming properties decide whether SQL text carries prefixed
 * names or positional '?' markers. GetTableSchema reads columns from a schema-only reader over a
 * SELECT that returns no rows. The paging methods emit LIMIT/OFFSET text, and the schema listing
 * methods throw NotSupportedException unless a subclass overrides them.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;

namespace NDO.Provider
{
	/// <summary>
	/// 数据库提供者的基类：创建连接、命令、适配器和参数，给对象名加引用，读取表结构，生成分页语句。
	/// 默认的提供者与连接字符串取自应用程序配置 appSettings 的 DBProvider 与 ConnectionString。
	/// </summary>
	public abstract class DBProvider : ISchemaProvider
	{
		/// <summary>
		/// Protected so subclasses can use it. GetInstance sets it through ConnectionString right
		/// after creating the provider.
		/// </summary>
		protected string connectionString;

		public DBProvider()
		{
		}

		public string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}

		#region 工厂
		/// <summary>
		/// The provider and connection string named in the application's settings.
		/// </summary>
		public static DBProvider Instance
		{
			// Reads both settings on every access, so each read builds a new provider. A missing
			// DBProvider key arrives as null and falls back to SqlDBProvider.
			get { return GetInstance(ConfigurationManager.AppSettings["DBProvider"], ConfigurationManager.AppSettings["ConnectionString"]); }
		}

		public static DBProvider GetInstance(string connectionString)
		{
			return GetInstance(ConfigurationManager.AppSettings["DBProvider"], connectionString);
		}

		/// <summary>
		/// providerType is a full type name, or a short name in NDO.Provider such as MySqlDBProvider;
		/// none gives SqlDBProvider.
		/// </summary>
		public static DBProvider GetInstance(string providerType, string connectionString)
		{
			// A null, empty or blank type name falls back to SqlDBProvider.
			if (providerType == null || providerType.Trim() == "")
			{
				providerType = typeof(SqlDBProvider).FullName;
			}
			// First tries the name as given: without an assembly name, Type.GetType looks only in
			// this assembly and mscorlib. Then it tries the name prefixed with this namespace, so
			// 'MySqlDBProvider' becomes 'NDO.Provider.MySqlDBProvider'.
			Type type = Type.GetType(providerType.Trim()) ?? Type.GetType(typeof(DBProvider).Namespace + "." + providerType.Trim());
			// A name that resolves to a type not derived from DBProvider is rejected just like an
			// unknown name.
			if (type == null || !typeof(DBProvider).IsAssignableFrom(type))
			{
				throw new DataAccessException("未找到数据库提供者：" + providerType);
			}
			// The subclass needs a public parameterless constructor, or Activator throws.
			DBProvider provider = (DBProvider)Activator.CreateInstance(type);
			provider.ConnectionString = connectionString;
			return provider;
		}
		#endregion

		#region 创建对象和参数
		/// <summary>
		/// The parameter overloads below all start from the parameterless CreateParameter that each
		/// subclass supplies.
		/// </summary>
		public abstract IDbConnection CreateConnection();

		public abstract IDbCommand CreateCommand();

		public abstract IDbDataAdapter CreateDataAdapter();

		public abstract IDataParameter CreateParameter();

		public virtual IDataParameter CreateParameter(string paramName)
		{
			IDataParameter param = CreateParameter();
			// With the prefix in use, 'Id' becomes '@Id' and '@Id' stays '@Id'. Otherwise the name
			// is used bare.
			param.ParameterName = UseNamedPrefixInParameter ? FormatParameterNameForParameter(paramName) : paramName;
			return param;
		}

		public virtual IDataParameter CreateParameter(string paramName, DbType dbType, ParameterDirection direction)
		{
			IDataParameter param = CreateParameter(paramName);
			param.DbType = dbType;
			param.Direction = direction;
			return param;
		}

		public virtual IDataParameter CreateParameter(string paramName, DbType dbType, int size, ParameterDirection direction)
		{
			IDataParameter param = CreateParameter(paramName, dbType, direction);
			// Size is applied only when it differs from NDOParameter.DefaultSizeValue and the
			// parameter type has a Size property.
			if (size != NDOParameter.DefaultSizeValue && param is IDbDataParameter)
			{
				((IDbDataParameter)param).Size = size;
			}
			return param;
		}

		public virtual IDataParameter CreateParameter(NDOParameter np)
		{
			// Copies name, type and direction through the overload above, then the value, with
			// null sent as DBNull.Value.
			IDataParameter param = CreateParameter(np.ParameterName, np.DbType, np.Direction);
			param.Value = np.Value == null ? DBNull.Value : np.Value;
			return param;
		}

		public virtual void SetParameterValue(IDataParameter param, object value)
		{
			// An NDOParameter given as a value is unwrapped to its own Value. Null becomes
			// DBNull.Value, which the provider sends as SQL NULL.
			if (value is NDOParameter)
			{
				value = ((NDOParameter)value).Value;
			}
			param.Value = value == null ? DBNull.Value : value;
		}

		public virtual void DeriveParameters(IDbCommand cmd)
		{
			// The base always throws. Only a subclass that overrides this can read a procedure's
			// parameters.
			throw new NotSupportedException(GetType().Name + " 不支持获取存储过程的参数。");
		}

		/// <summary>
		/// 按列生成参数：带列的类型与长度
		/// </summary>
		public virtual void GenerateParameter(IStatement stmt, TableSchema.ColumnSchema col, object value)
		{
			// The statement receives the column's name, DbType and length as an input parameter.
			stmt.MakeInParam(col.Name, col.DbType, col.Length, value);
		}
		#endregion

		#region 参数名与引用
		public virtual string NamedPrefix
		{
			get { return "@"; }
		}

		/// <summary>
		/// The parameter as written in SQL: the prefixed name, or "?" where markers are positional.
		/// </summary>
		public virtual string GetNamedParameter(string parameterName)
		{
			// By default GetNamedParameter("Id") gives "@Id". Where UseNamedPrefixInSql is false
			// it gives "?", and markers are bound by position.
			return UseNamedPrefixInSql ? FormatParameterNameForParameter(parameterName) : "?";
		}

		public virtual string FormatParameterNameForParameter(string parameterName)
		{
			// Adds the prefix only once, so formatting an already formatted name gives the same
			// name.
			return parameterName.StartsWith(NamedPrefix) ? parameterName : NamedPrefix + parameterName;
		}

		public virtual bool UseNamedPrefixInSql
		{
			get { return true; }
		}

		public virtual bool UseNamedPrefixInParameter
		{
			get { return true; }
		}

		/// <summary>
		/// Index of the first caller parameter after DeriveParameters (SQL Server puts the return
		/// value first).
		/// </summary>
		public virtual int UserParametersStartIndex
		{
			get { return 1; }
		}

		public virtual bool SupportPrepareCommand
		{
			get { return true; }
		}

		/// <summary>
		/// By default no identity select is added to an INSERT, and IdentitySelectString gives
		/// null.
		/// </summary>
		public virtual bool SupportsIdentitySelectInInsert
		{
			get { return false; }
		}

		public virtual string IdentitySelectString
		{
			get { return null; }
		}

		/// <summary>
		/// The base maps each C# type name to itself.
		/// </summary>
		public virtual string CSToDbType(string cstype)
		{
			return cstype;
		}

		/// <summary>
		/// Quoting uses brackets by default. A subclass changing one quote character overrides both
		/// properties.
		/// </summary>
		public virtual char OpenQuote
		{
			get { return '['; }
		}

		public virtual char CloseQuote
		{
			get { return ']'; }
		}

		/// <summary>
		/// Quotes each dot-separated part; a part already quoted is left as it is.
		/// </summary>
		public virtual string Quote(string name)
		{
			string[] parts = name.Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i].Trim();
				// Parts are trimmed before the test, and a part shorter than two characters is
				// always wrapped. For example, ' [dbo] . Orders' gives '[dbo].[Orders]'.
				if (part.Length < 2 || part[0] != OpenQuote || part[part.Length - 1] != CloseQuote)
				{
					part = OpenQuote + part + CloseQuote;
				}
				parts[i] = part;
			}
			return String.Join(".", parts);
		}
		#endregion

		#region 获取Schema
		/// <summary>
		/// Reads the columns through this provider's own connection and command, from the schema
		/// of an empty result.
		/// </summary>
		public virtual TableSchema GetTableSchema(string tableName)
		{
			TableSchema tbl = new TableSchema();
			tbl.Name = tableName;
			StringBuilder strColumn = new StringBuilder();
			// Column names are joined with a comma, line break and tab. The trailing separator is
			// cut after the loop.
			string separator = "," + Environment.NewLine + "\t";

			IDbConnection conn = CreateConnection();
			try
			{
				IDbCommand cmd = CreateCommand();
				cmd.Connection = conn;
				// WHERE 1=0 matches no rows, so only the result's metadata comes back.
				cmd.CommandText = "SELECT * FROM " + Quote(tableName) + " WHERE 1=0";
				conn.Open();
				// KeyInfo asks the provider to fill key information such as IsKey in the schema
				// table. SchemaOnly returns column information without running the query for data.
				using (IDataReader dr = cmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
				{
					DataTable schema = dr.GetSchemaTable();
					for (int i = 0; i < schema.Rows.Count; i++)
					{
						DataRow row = schema.Rows[i];
						TableSchema.ColumnSchema col = new TableSchema.ColumnSchema();
						col.Table = tbl;
						col.Name = (string)row["ColumnName"];
						// ColumnType is the database's own type name from the reader, while DbType
						// is derived from the column's .NET type.
						col.ColumnType = dr.GetDataTypeName(i);
						col.DbType = GetDbType((Type)row["DataType"]);
						// Schema values that are missing or DBNull read as 0 or false through
						// GetInt and GetBool, since providers fill different schema columns.
						col.Order = (short)GetInt(row, "ColumnOrdinal");
						// The size is capped so it fits a short: a ColumnSize of 2147483647
						// becomes 32767.
						col.Length = (short)Math.Min(GetInt(row, "ColumnSize"), short.MaxValue);
						col.Precision = GetInt(row, "NumericPrecision");
						col.Scale = GetInt(row, "NumericScale");
						col.IsNullable = GetBool(row, "AllowDBNull");
						col.IsIndentity = GetBool(row, "IsAutoIncrement");
						col.IsPK = GetBool(row, "IsKey");
						tbl.Columns.Add(col);
						// A key column goes into both Columns and the key's column list, in schema
						// order.
						if (col.IsPK)
						{
							tbl.key.Columns.Add(col);
						}
						strColumn.Append(Quote(col.Name)).Append(separator);
					}
				}
			}
			finally
			{
				conn.Close();
			}
			if (strColumn.Length > 0)
			{
				// Removes the last separator. A table with no columns leaves an empty string.
				strColumn.Remove(strColumn.Length - separator.Length, separator.Length);
			}
			tbl.strColumns = strColumn.ToString();
			return tbl;
		}

		private static int GetInt(DataRow row, string column)
		{
			// A column absent from this provider's schema table reads as null, and so as 0.
			object value = row.Table.Columns.Contains(column) ? row[column] : null;
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		private static bool GetBool(DataRow row, string column)
		{
			object value = row.Table.Columns.Contains(column) ? row[column] : null;
			return value != null && value != DBNull.Value && Convert.ToBoolean(value);
		}

		/// <summary>
		/// DbType from the column's .NET type, e.g. Int32 for int, Binary for byte[].
		/// </summary>
		private static DbType GetDbType(Type type)
		{
			DbType dbType;
			// The .NET type name is matched against DbType member names. Int32 and Guid match
			// their members, byte[] (named Byte[]) becomes Binary, and TimeSpan becomes Object.
			if (!Enum.TryParse(type.Name, out dbType))
			{
				dbType = type == typeof(byte[]) ? DbType.Binary : DbType.Object;
			}
			return dbType;
		}

		public virtual DbSchema GetDbSchema()
		{
			// This and the other schema readers below throw in the base. A provider supports each
			// one only by overriding it.
			throw new NotSupportedException(GetType().Name + " 不支持读取数据库结构。");
		}

		public virtual ViewSchema GetViewSchema(string vwName)
		{
			throw new NotSupportedException(GetType().Name + " 不支持读取视图结构。");
		}

		public virtual ProcedureSchema GetSPSchema(string sp)
		{
			throw new NotSupportedException(GetType().Name + " 不支持读取存储过程结构。");
		}

		public virtual string GetForeignKeyTableName(string fkColumnName)
		{
			throw new NotSupportedException(GetType().Name + " 不支持读取外键。");
		}

		public virtual string[] GetTableList()
		{
			throw new NotSupportedException(GetType().Name + " 不支持读取表列表。");
		}

		public virtual string[] GetViewList()
		{
			throw new NotSupportedException(GetType().Name + " 不支持读取视图列表。");
		}

		public virtual string[] GetSPList()
		{
			throw new NotSupportedException(GetType().Name + " 不支持读取存储过程列表。");
		}
		#endregion

		#region 分页
		/// <summary>
		/// LIMIT/OFFSET paging with a zero-based page index: page 1 of size 10 is rows 10 to 19 in key
		/// order.
		/// </summary>
		public virtual string GenerateSqlForPageBySql(string sql, int currentPageIndex, int pageSize, string primaryKeyName, string orderBy)
		{
			// The inner query is wrapped as the derived table TMP so ordering and limits apply to
			// its result. For example, page index 2 with size 20 gives LIMIT 20 OFFSET 40.
			return String.Format("SELECT * FROM ( {0} ) AS TMP ORDER BY {1} {2} LIMIT {3} OFFSET {4}",
				sql, Quote(primaryKeyName), Direction(orderBy), pageSize, currentPageIndex * pageSize);
		}

		public virtual string GenerateSqlForPageByTableName(string tableName, int currentPageIndex, int pageSize, string primaryKeyName, string orderBy)
		{
			return String.Format("SELECT * FROM {0} ORDER BY {1} {2} LIMIT {3} OFFSET {4}",
				Quote(tableName), Quote(primaryKeyName), Direction(orderBy), pageSize, currentPageIndex * pageSize);
		}

		/// <summary>
		/// Only ASC, DESC or blank reach the SQL text.
		/// </summary>
		private static string Direction(string orderBy)
		{
			// Checked because orderBy goes straight into the SQL text. Case and surrounding spaces
			// are ignored, so ' desc ' gives 'DESC', and null gives an empty direction.
			string dir = orderBy == null ? "" : orderBy.Trim().ToUpper();
			if (dir != "" && dir != "ASC" && dir != "DESC")
			{
				throw new ArgumentException("orderBy must be ASC or DESC.", "orderBy");
			}
			return dir;
		}
		#endregion
	}
}
