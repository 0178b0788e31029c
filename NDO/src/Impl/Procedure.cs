using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

using NDO.Common;

namespace NDO.Impl
{
	/// <summary>
	/// Procedure 实现了 IProcedure 接口。
	/// </summary>
	public class Procedure : AbstractStatement, IProcedure
	{
		/// <summary>
		/// Filled by PostExecuted from the non-Input parameters, and cleared on every refill.
		/// </summary>
		private IDictionary outParameters = new HybridDictionary();
		/// <summary>
		/// 输出参数列表
		/// </summary>
		public IDictionary OutParams
		{
			get
			{
				// After GetReader the output values arrive only when the reader closes, so they
				// are read again from the parameters still attached to the command.
				if (cmd.Parameters.Count > 0)
				{
					PostExecuted();
				}
				return outParameters;
			}
		}

		/// <summary>
		/// 创建 IDbCommand 时从工厂对象（DatabaseFactory）里获取 CommandType 属性。
		/// </summary>
		public override CommandType CommandType
        {
            get { return CommandType.StoredProcedure;}
        }

		/// <summary>
		/// 根据给定数据库管理器构造一个 IStatement 的实例。
		/// </summary>
		public Procedure()
		{}

		/// <summary>
		/// 根据给定数据库管理器构造一个 Procedure 的实例。
		/// </summary>
		/// <param name="db"></param>
		public Procedure(IDbManager db):base(db)
		{}

		/// <summary>
		/// 根据给定数据库管理器和存储过程名构造一个 Procedure 的实例。
		/// </summary>
		/// <param name="db"></param>
		/// <param name="commandText"></param>
		public Procedure(IDbManager db,string commandText):base(db,commandText)
		{}

		/// <summary>
		/// 根据指定的数据库连接字符串构造一个 Procedure 的实例。
		/// </summary>
		/// <param name="connectionString"></param>
		public Procedure(string connectionString):base(connectionString)
		{}

		/// <summary>
		/// 根据指定的数据库连接构造一个包含指定的Sql语句的 Procedure。
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="commandText"></param>
		public Procedure(string connectionString,string commandText):base(connectionString,commandText)
		{}

		/// <summary>
		/// 构造SP参数的缓存的key
		/// </summary>
		/// <returns></returns>
		string GetSPCacheKey()
		{
			// The key includes the connection string, so one procedure name on two databases gets
			// separate cache entries.
			return new StringBuilder().Append(conn.ConnectionString).Append(":").Append(CommandText).ToString();
		} 

		/// <summary>
		/// 从缓存添加参数到Command
		/// </summary>
		void AddParametersFromCache()
		{
			string cacheKey = GetSPCacheKey();
			IDataParameter[] ps = paramCache[cacheKey] as IDataParameter[];

			if (ps == null || ps.Length<1)
			{
				return;
			}

			// The command receives the result of CloneParameters, not the cached array itself.
			IDataParameter[] parameters = CloneParameters(ps);
			foreach(IDataParameter param in parameters)
			{
				cmd.Parameters.Add(param);
			}
		}

		/// <summary>
		/// 给 sql 语句参数赋值
		/// </summary>
		/// <param name="values">object[]</param>
		void AssignParameterValues(object[] values)
		{			
			// Provider parameters below this index come before the user's values. With a start
			// index of 1, values {a, b} go to parameters 1 and 2.
			int idx = Db.DBProvider.UserParametersStartIndex;

			// Assign the provided values to these parameters based on parameter order
			for (int i = 0; i < values.Length; i++)
			{
				// Convert the current Index to the Discorved Index
				int j = i + idx;

                //GoF Adapter模式
				//设置参数值
				IDataParameter p = cmd.Parameters[j] as IDataParameter;
				Db.DBProvider.SetParameterValue(p, values[i]);
			}
		}

		/// <summary>
		/// Plain values are bound by position to the parameter list derived for the procedure. With
		/// the cache enabled, the list is derived only on the first call for a key and copied from
		/// the cache afterwards.
		/// </summary>
		void PrepareSPParameter(object[] ps)
		{
			if (ps == null || ps.Length<1)
			{
				return;
			}

			if (Db.IsEnableParamCache)
			{
				string cacheKey = GetSPCacheKey();
				if (!paramCache.Contains(cacheKey))
				{
					Db.DBProvider.DeriveParameters(cmd);
					IDataParameter[] parameters = new IDataParameter[cmd.Parameters.Count];
					cmd.Parameters.CopyTo(parameters, 0);
					CacheParameters(cacheKey, parameters);
				}
				else
				{
					AddParametersFromCache();
				}
			}
			else
			{
				Db.DBProvider.DeriveParameters(cmd);
			}

			// Three values with a start index of 1 need exactly four command parameters. Any other
			// count throws.
			if (cmd.Parameters.Count != ps.Length + Db.DBProvider.UserParametersStartIndex)
			{
				throw new ArgumentException("Sql Parameter count does not match Parameter count.");
			}

			AssignParameterValues(ps);
		}

		void PrepareSPCommand(object[] ps)
		{			
			// Clears what the previous call left, since both the cache path and DeriveParameters
			// add to this collection.
			cmd.Parameters.Clear();
			if (ps == null || ps.Length == 0)
			{
				PrepareCommand();
				return;
			}
			
			// Only the first element decides the mode. A mixed array makes the cast to
			// NDOParameter throw InvalidCastException.
			if (ps[0] is NDOParameter)
			{
				ConvertNDOParameters(Array.ConvertAll(ps, p => (NDOParameter) p));
				PrepareCommand();
			}
			else
			{
				ArgumentValidation.CheckForEmptyString(cmd.CommandText,"CommandText");

				// The connection is attached and opened, or a transaction begun, before
				// PrepareSPParameter, which may derive parameters from the database through cmd.
				cmd.Connection = conn;
				cmd.CommandTimeout = Db.CommandTimeout;	

				if (autoTrans)
				{
					Db.BeginTransaction();
				}
				else
				{
					Db.Open();
				}

				if (Db.Transaction != null)
				{
					cmd.Transaction = Db.Transaction;
				}

				PrepareSPParameter(ps);
				// Prepare runs only after the parameters are bound.
				if (isPrepare)
				{
					cmd.Prepare();
				}
			}
		}

		/// <summary>
		/// Same two modes as PrepareSPCommand. A null adapter makes every caller return null or do
		/// nothing.
		/// </summary>
		IDbDataAdapter PrepareSPAdapter(object[] ps)
		{
			if (ps == null || ps.Length == 0)
			{
				return PrepareAdapter();
			}

			if (ps[0] is NDOParameter)
			{
				ConvertNDOParameters(Array.ConvertAll(ps, p => (NDOParameter) p));
				return PrepareAdapter();
			}
			
			IDbDataAdapter adpater = null;
			try
			{
				adpater = Db.DBProvider.CreateDataAdapter();
				if (adpater == null)
				{
					return null;
				}

				PrepareSPCommand(ps);	

				if (cmd == null)
				{
					return null;
				}
				adpater.SelectCommand = cmd;
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return adpater;
		}

		/// <summary>
		/// Copies Output, InputOutput and ReturnValue parameters under the names they carry on the
		/// command. The collection is cleared first because Add would throw on a name that is
		/// already present.
		/// </summary>
		protected override void PostExecuted()
		{
			outParameters.Clear();

			foreach (IDataParameter p in cmd.Parameters)
			{
				if (p.Direction != ParameterDirection.Input)
				{
					outParameters.Add(p.ParameterName, p.Value);
				}
			}
		}		

        public IProcedure MakeInParam(string parameterName,System.Data.DbType dbType,int size,object value)
        {
            return this.MakeParam(new NDOParameter(parameterName, value, dbType, size, System.Data.ParameterDirection.Input));
        }

		/// <summary>
		/// The raw value is stored under its name, and CommandText must already be set.
		/// </summary>
		public IProcedure MakeInParam(string parameterName,object value)
		{
			ArgumentValidation.CheckForEmptyString(parameterName,"parameterName");
			ArgumentValidation.CheckForEmptyString(CommandText,"CommandText");

			parameters.Add(parameterName,value);
            
			return this;
		}

        public IProcedure MakeParam(NDOParameter parameter)
        {
            ArgumentValidation.CheckForNullReference(parameter, "paramter");
			ArgumentValidation.CheckForEmptyString(parameter.ParameterName,"parameterName");
			ArgumentValidation.CheckForEmptyString(CommandText,"CommandText");

            this.parameters.Add(parameter.ParameterName, parameter);

            return this;
        }

        public IProcedure MakeOutParam(string parameterName, System.Data.DbType dbType, int size)
		{
			ArgumentValidation.CheckForEmptyString(parameterName,"parameterName");
			ArgumentValidation.CheckForEmptyString(CommandText,"CommandText");

            this.Parameters.Add(parameterName, new NDOParameter(parameterName, dbType, size, System.Data.ParameterDirection.Output));

			return this;
		}

		/// <summary>
		/// 获取指定参数名的Output参数值
		/// </summary>
		public object this[string parameterName]
		{
			get
			{
				return GetOutValue(parameterName);
			}
		}

		/// <summary>
		/// 获取指定参数名的Output参数值
		/// </summary>
		/// <param name="parameterName">参数名</param>
		/// <returns>参数值对象</returns>
		public object GetOutValue(string paramterName)
		{
			// Reading OutParams may refresh the values from the command. Callers pass the bare
			// name, and the provider prefix is added here when the provider stores names with it.
			// An unknown name returns null.
			if (OutParams.Count >= 1)
			{
				if (Db.DBProvider.UseNamedPrefixInParameter)
					paramterName = Db.DBProvider.FormatParameterNameForParameter(paramterName);

				if (outParameters.Contains(paramterName))
				{
					return outParameters[paramterName];
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the Output parameter value as type bool
		/// </summary>
		public bool GetBoolean(string name)
		{
			// These getters map null and DBNull to the type's default (false, 0,
			// DateTime.MinValue, Guid.Empty or null). Any other value goes through Convert and
			// throws if it cannot be converted.
			object val = this.GetOutValue(name);
			if (val == null || val == System.DBNull.Value)
			{
				return false;
			}
			return Convert.ToBoolean(val);
		}

		/// <summary>
		/// Gets the Output parameter value as type byte
		/// </summary>
		public byte GetByte(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToByte(val);
			}
			return 0;
		}

		/// <summary>
		/// Gets the Output parameter value as type byte array
		/// </summary>
		public byte[] GetBytes(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				// A non-null value that is not a byte[] also yields null.
				return val as byte[];
			}
			return null;
		}

		/// <summary>
		/// Gets the Output parameter value as type char
		/// </summary>
		public char GetChar(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToChar(val);
			}
			return new char();
		}

		/// <summary>
		/// Gets the Output parameter value as type DateTime
		/// </summary>
		public DateTime GetDateTime(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToDateTime(val);
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Gets the Output parameter value as type decimal
		/// </summary>
		public decimal GetDecimal(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToDecimal(val);
			}
			return 0;
		}

		/// <summary>
		/// Gets the Output parameter value as type double
		/// </summary>
		public double GetDouble(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToDouble(val);
			}
			return 0;
		}

		/// <summary>
		/// Gets the Output parameter value as type float
		/// </summary>
		public float GetFloat(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToSingle(val);
			}
			return 0;
		}

		/// <summary>
		/// Gets the Output parameter value as type Guid
		/// </summary>
		public Guid GetGuid(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				// Parses the value's string form, so a Guid, or a string in a format Guid accepts,
				// both work.
				return new Guid(val.ToString());
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Gets the Output parameter value as type short
		/// </summary>
		public short GetInt16(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToInt16(val);
			}
			return 0;
		}

		/// <summary>
		/// Gets the Output parameter value as type int
		/// </summary>
		public int GetInt32(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToInt32(val);
			}
			return 0;
		}

		/// <summary>
		/// Gets the Output parameter value as type long
		/// </summary>
		public long GetInt64(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToInt64(val);
			}
			return 0;
		}

		/// <summary>
		/// Gets the Output parameter value as type string
		/// </summary>
		public string GetString(string name)
		{
			object val = this.GetOutValue(name);
			if (val != null && val != System.DBNull.Value)
			{
				return Convert.ToString(val);
			}
			return null;
		}

		/// <summary>
		/// 返回影响的行数以及输出参数
		/// </summary>
		/// <returns>影响的行数</returns>
		public int Update(params object[] ps)
		{
			// Returns -1 if no command was prepared.
			int rows = -1;
			try	
			{
				PrepareSPCommand(ps);
				
				if (cmd == null)
				{
					return rows;
				}		
	
				rows = cmd.ExecuteNonQuery();

				if (Db.AutoClose)
				{
					Db.Close();
				}
				// PostExecuted copies the output values before the finally block clears the
				// parameters. This order is what keeps them available in OutParams.
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
			}
			return rows;
		}

		/// <summary>
		/// 返回是否成功（影响的行数大于0）
		/// </summary>
		/// <returns>影响的行数大于0:true,否则false</returns>
		public bool NonQueryBool(params object[] ps)
		{
			return Update(ps) > 0;
		}		

		/// <summary>
		/// 返回当前对象的IDataReader的实现
		/// </summary>
		/// <returns>IDataReader实现</returns>
		public IDataReader GetReader(params object[] ps)
		{
			IDataReader reader = null;
			try
			{		
				PrepareSPCommand(ps);

				if (cmd == null)
				{
					return null;
				}

				// The reader leaves this method still open. CloseConnection makes closing it also
				// close the connection when AutoClose is set.
				if (Db.AutoClose)
				{
					reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
				}
				else
				{
					reader = cmd.ExecuteReader();
				}
				PostExecuted();
			}
			catch(Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				// On success the parameters stay on the command until the reader closes.
				if (reader == null)
				{
					cmd.Parameters.Clear();
				}
			}
			return reader;
		}

		/// <summary>
		/// 返回首行首列
		/// </summary>
		/// <returns>第一个影响对象、从0开始</returns>
		public object GetScalar(params object[] ps)
		{			
			object val = null;
			try
			{				
				PrepareSPCommand(ps);

				if (cmd == null)
				{
					return null;
				}				
				
				//执行
				val = cmd.ExecuteScalar();

				if (Db.AutoClose)
				{
					Db.Close();
				}
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
			}
			return val;
		}		

		/// <summary>
		/// 返回当前对象的DataSet对象
		/// </summary>
		/// <returns>填充的DataSet实现</returns>
		public DataSet GetDataSet(params object[] ps)
		{
			DataSet ds = null;
			IDbDataAdapter adpater = null;
			try
			{							
				// The NDOParameter and empty-argument paths go through PrepareAdapter instead of
				// the stored-procedure binding.
				adpater = PrepareSPAdapter(ps);	

				if (adpater == null)
				{
					return null;
				}				

				ds	= new DataSet();
				adpater.Fill(ds);

				if (Db.AutoClose)
				{
					Db.Close();
				}
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				adpater = null;
				cmd.Parameters.Clear();
			}
			return ds;
		}

		/// <summary>
		/// 返回当前对象的DataSet对象
		/// </summary>
		/// <returns>填充的DataSet实现</returns>
		public DataSet GetDataSet(string tableName, int startRecord, int length, params object[] ps)
		{
			DataSet ds = null;
			IDbDataAdapter adpater = null;
			try
			{							
				adpater = PrepareSPAdapter(ps);	

				if (adpater == null)
				{
					return null;
				}				

				ds = new DataSet(tableName);
				(adpater as DbDataAdapter).Fill(ds,startRecord,length,tableName);

				if (Db.AutoClose)
				{
					Db.Close();
				}
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				adpater = null;
				cmd.Parameters.Clear();
			}
			return ds;
		}

		/// <summary>
		/// 返回当前对象的DataTable对象
		/// </summary>
		/// <returns>填充的DataTable实现</returns>
		public DataTable GetDataTable(params object[] ps)
		{
			DataTable dt = null;
			IDbDataAdapter adpater = null;
			try
			{							
				adpater = PrepareSPAdapter(ps);		
				
				if (adpater == null)
				{
					return null;
				}
				
				//填充DataTable
				dt	= new DataTable();
				(adpater as DbDataAdapter).Fill(dt);

				if (Db.AutoClose)
				{
					Db.Close();
				}
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				adpater = null;
				cmd.Parameters.Clear();
			}
			return dt;
		}

		/// <summary>
		/// 返回当前对象的DataView对象
		/// </summary>
		/// <returns>填充的DataView实现</returns>
		public DataView GetDataView(params object[] ps)
		{
			DataTable dt = GetDataTable(ps);
			if (dt != null)
			{
				return dt.DefaultView;
			}
			return null;
		}

		/// <summary>
		/// 返回当前对象的GetDataRow对象
		/// </summary>
		/// <returns></returns>
		public DataRow GetDataRow(params object[] ps)
		{
			DataTable dt = GetDataTable(ps);			
			// Only the first row is returned. An empty result gives null.
			if (dt != null && dt.Rows.Count >=1 )
			{
				return dt.Rows[0];
			}
			return null;
		}

		/// <summary>
		/// 填充DataSet
		/// </summary>
		/// <param name="commandText">sql语句</param>
		/// <param name="ds">typed DataSet</param>
		/// <param name="tableName">tableName</param>
		public void FillDataSet(string commandText, DataSet ds, string tableName, params object[] ps)
		{
			// The new CommandText stays on this instance for later calls.
			CommandText = commandText;
			FillDataSet(ds,tableName,ps);
		}

		/// <summary>
		/// 填充DataSet
		/// </summary>
		/// <param name="tableName">默认恒定为：Table</param>
		public void FillDataSet(DataSet ds, string tableName, params object[] ps)
		{
			// Does nothing unless ds already contains a table with this name, as a typed DataSet
			// does.
			if (ds == null || ds.Tables[tableName] == null)
			{
				return;
			}

			IDbDataAdapter adpater = null;
			try
			{					
				adpater = PrepareSPAdapter(ps);		

				if (adpater == null)
				{
					return;
				}				

				//填填充DataSet
				(adpater as DbDataAdapter).Fill(ds,tableName);

				if (Db.AutoClose)
				{
					Db.Close();
				}
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				adpater = null;
				cmd.Parameters.Clear();
			}
		}

		/// <summary>
		/// 填充DataSet
		/// </summary>
		/// <param name="ds">typed DataSet</param>
		/// <param name="tableName">tableName</param>
		public void FillDataSet(DataSet ds, string tableName, int startRecord, int length, params object[] ps)
		{
			if (ds == null || ds.Tables[tableName] == null)
			{
				return;
			}

			IDbDataAdapter adpater = null;
			try
			{					
				adpater = PrepareSPAdapter(ps);		

				if (adpater == null)
				{
					return;
				}				
				
				//填填充DataSet
				(adpater as DbDataAdapter).Fill(ds,startRecord,length,tableName);

				if (Db.AutoClose)
				{
					Db.Close();
				}
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				adpater = null;
				cmd.Parameters.Clear();
			}
		}

		/// <summary>
		/// 填充DataSet
		/// </summary>
		/// <param name="commandText">SQL命令</param>
		/// <param name="ds">typed DataSet</param>
		/// <param name="tableName">tableName</param>
		/// <param name="startRecord">开始行索引</param>
		/// <param name="length">查询行数大小</param>
		/// <param name="ps">CommandParameters</param>
		public void FillDataSet(string commandText, DataSet ds, string tableName, int startRecord, int length, params object[] ps)
		{
			CommandText = commandText;
			FillDataSet(ds,tableName,startRecord,length,ps);
		}		

		/// <summary>
		/// 填充DataTable
		/// </summary>
		/// <param name="commandText">sql语句</param>
		/// <param name="tb">强类型DataTable</param>
		public void FillDataTable(string commandText, DataTable tb, params object[] ps)
		{
			CommandText = commandText;
			FillDataTable(tb, ps);
		}

		/// <summary>
		/// 填充DataTable
		/// </summary>
		/// <param name="tb">typed DataTable</param>
		public void FillDataTable(DataTable tb,params object[] ps)
		{
			if (tb == null)
			{
				return;
			}

			IDbDataAdapter adpater = null;
			try
			{					
				adpater = PrepareSPAdapter(ps);		

				if (adpater == null)
				{
					return;
				}				

				//填填充DataTable
				(adpater as DbDataAdapter).Fill(tb);

				if (Db.AutoClose)
				{
					Db.Close();
				}
				PostExecuted();
			}
			catch (Exception ex)
			{
				if (Db.AutoClose)
				{
					Db.Close();
				}
				throw ex;
			}
			finally
			{
				adpater = null;
				cmd.Parameters.Clear();
			}
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="ps">Command Paramters</param>
		/// <returns>IList列表对象</returns>
		public IList ForList(Type entityType, params object[] ps)
		{
			// The open reader from GetReader is handed to FillObjectSet. GetReader returns null
			// when no command was prepared.
			IDataReader reader = GetReader(ps);
			IList list = new ArrayList();
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader, true);
			return list;
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="ps">Command Paramters</param>
		/// <returns>IList列表对象</returns>
		public IList ForList(Type entityType, string commandText, params object[] ps)
		{
			CommandText = commandText;
			IDataReader reader = GetReader(ps);
			IList list = new ArrayList();
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader, true);
			return list;
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="ps">Command Paramters</param>
		/// <returns>IList列表对象</returns>
		public IList ForList(Type entityType, int startRecord, int length, params object[] ps)
		{
			IDataReader reader = GetReader(ps);
			IList list = new ArrayList();
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length, true);
			return list;
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="ps">Command Paramters</param>
		/// <returns>IList列表对象</returns>
		public IList ForList(Type entityType, string commandText, int startRecord, int length, params object[] ps)
		{
			CommandText = commandText;
			IDataReader reader = GetReader(ps);
			IList list = new ArrayList();
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
			return list;
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="list">IList列表对象</param>
		/// <param name="ps">Command Paramters</param>
		public void FillList(IList list, Type entityType, params object[] ps)
		{
			IDataReader reader = GetReader(ps);
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader,true);
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="list">IList列表对象</param>
		/// <param name="commandText">SQL命令</param>
		public void FillList(IList list, Type entityType, string commandText, params object[] ps)
		{
			CommandText = commandText;
			IDataReader reader = GetReader(ps);
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader,true);
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="list">IList列表对象</param>
		public void FillList(IList list, Type entityType, int startRecord, int length, params object[] ps)
		{
			IDataReader reader = GetReader(ps);
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length, true);
		}

		/// <summary>
		/// 填充IList列表对象以及NDO对象缓存
		/// </summary>
		/// <param name="list">IList列表对象</param>
		/// <param name="commandText">SQL命令</param>
		/// <param name="startRecord">开始行索引</param>
		/// <param name="length">查询行大小</param>
		public void FillList(IList list, Type entityType, string commandText, int startRecord, int length, params object[] ps)
		{
			CommandText = commandText;
			IDataReader reader = GetReader(ps);
			NDO.DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
		}

		/// <summary>
		/// 填充当前对象并完成NDO对象缓存
		/// </summary>
		/// <param name="entityType">entityType</param>
		/// <param name="ps">Command Paramters</param>
		/// <returns>entityType</returns>
		public object ForEntity(Type entityType, params object[] ps)
		{
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			IDataReader reader = GetReader(ps);
			// Reads the first row into a new entityType instance through PopulateObjectByManaged.
			return NDO.DataHelper.PopulateObjectByManaged(reader,entityType,true,true);
		}

		/// <summary>
		/// 填充当前对象并完成NDO对象缓存
		/// </summary>
		/// <param name="entityType">entityType</param>
		/// <param name="commandText">SQL命令</param>
		/// <returns>entityType</returns>
		public object ForEntity(Type entityType, string commandText, params object[] ps)
		{
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			CommandText = commandText;
			IDataReader reader = GetReader(ps);
			return NDO.DataHelper.PopulateObjectByManaged(reader,entityType,true,true);
		}
	}

	/// <summary>
	/// Statement 的摘要说明。
	/// </summary>
	public class Statement : AbstractStatement
	{
		/// <summary>
		/// 创建 IDbCommand 时从工厂对象（DatabaseFactory）里获取 CommandType 属性。
		/// </summary>
		public override CommandType CommandType
        {
            // Plain SQL text. Stored-procedure handling is in Procedure.
            get { return CommandType.Text; }
        }

		/// <summary>
		/// 根据给定数据库管理器构造一个 IStatement 的实例。
		/// </summary>
		/// <param name="db">数据库管理器</param>
		public Statement(IDbManager db):base(db)
		{}

		/// <summary>
		/// 根据给定数据库管理器构造一个包含指定的Sql语句的 IStatement 的实例。
		/// </summary>
		/// <param name="db">数据库管理器</param>
		/// <param name="commandText">Sql语句</param>
		public Statement(IDbManager db, string commandText):base(db, commandText)
		{}

		/// <summary>
		/// 根据指定的数据库连接字符串构造一个 IStatement 的实例。
		/// </summary>
		/// <param name="connectionString">数据库连接字符串</param>
		public Statement(string connectionString):base(connectionString)
		{}

		/// <summary>
		/// 根据指定的数据库连接构造一个包含指定的Sql语句的 IStatement 的实例。
		/// </summary>
		/// <param name="connectionString">数据库连接</param>
		/// <param name="commandText">Sql语句</param>
		public Statement(string connectionString, string commandText):base(connectionString, commandText)
		{}

		/// <summary>
		/// 默认初始化一个 IStatement 的实例。
		/// </summary>
		public Statement()
		{}		
	}
}
