/*
 * Runs SQL commands through a database manager and returns the results as row counts, readers,
 * DataSets, DataTables, views, rows, scalars or entity lists. A caller sets CommandText and then
 * adds named parameters to the pending dictionary, through MakeInParam, MakeParam, or the ByParams
 * and NDOParameter[] overloads. Every run goes through PrepareCommand, which binds the connection,
 * opens it or begins a transaction, builds provider parameters (fresh or cloned from the static
 * cache) and assigns their values; adapter-based runs reach it through PrepareAdapter. After a
 * run, Db.AutoClose decides whether the connection is closed, PostExecuted is called on success,
 * and the pending dictionary is emptied, so parameters must be added again before each run.
 */
using System;
using System.Collections;
using System.Data;

using NDO;
using NDO.Common;

namespace NDO.Impl
{
	/// <summary>
	/// DbCommand SQL语句命令 类，实现 [IStatement] 接口
	/// { NDO , 一个OR-Mapping框架 }
	/// </summary>
	public abstract class AbstractStatement : IStatement,IDisposable
	{
		/// <summary>
		/// Shared by every statement instance. It maps a key from GetCachedKey to a template array
		/// of provider parameters. Once added, an entry is not replaced until ClearCache empties
		/// the whole cache. Templates are cloned before use, so they are never attached to a
		/// command or given values.
		/// </summary>
		protected static IDictionary paramCache = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// Supplies the connection, provider, transaction, timeout, AutoClose and cache settings
		/// used by each run; Dispose disposes it too.
		/// </summary>
		protected IDbManager Db = null;
		protected IDbCommand cmd = null;
		protected IDbConnection conn = null;
		/// <summary>
		/// Pending parameters for the next run, keyed by parameter name. A value is either a plain
		/// object or an NDOParameter carrying type, size and direction. Every run empties this
		/// dictionary in its finally block. The ByParams overloads replace it with the caller's
		/// dictionary, which is then emptied in turn.
		/// </summary>
		protected IDictionary parameters = Hashtable.Synchronized(new Hashtable());
		/// <summary>
		/// When true and the provider supports it, PrepareCommand calls Prepare on the command
		/// after parameters are attached.
		/// </summary>
		protected bool isPrepare = false;
		/// <summary>
		/// When true, PrepareCommand begins a transaction on the manager instead of only opening
		/// the connection.
		/// </summary>
		protected bool autoTrans = false;

		/// <summary>
		/// Read by every constructor to set the command type, so it runs before a derived class's
		/// constructor body and must not depend on fields that body sets.
		/// </summary>
		public abstract CommandType CommandType{get;}

		/// <summary>
		/// Uses the given manager, taking its connection and creating a command from its provider;
		/// a null manager throws.
		/// </summary>
		public AbstractStatement(IDbManager db)
		{
			ArgumentValidation.CheckForNullReference(db,"db");

			this.Db = db;
			conn = db.Connection;
			cmd = db.DBProvider.CreateCommand();
			cmd.CommandType = this.CommandType;
		}

		public AbstractStatement(IDbManager db,string commandText)
			:this(db)
		{
			ArgumentValidation.CheckForEmptyString(commandText,"commandText");
			cmd.CommandText = commandText;
		}

		/// <summary>
		/// Looks the manager up by connection string. The result must be an NDOManager; otherwise
		/// the as-cast yields null and the null check throws.
		/// </summary>
		public AbstractStatement(string connectionString)
		{
			ArgumentValidation.CheckForEmptyString(connectionString,"connectionString");

			this.Db = NDOManager.GetInstance(connectionString) as NDOManager;
			ArgumentValidation.CheckForNullReference(Db,"db");

			conn = Db.Connection;
			cmd = Db.DBProvider.CreateCommand();
			cmd.CommandType = this.CommandType;
		}

		public AbstractStatement(string connectionString,string commandText)
			:this(connectionString)
		{
			ArgumentValidation.CheckForEmptyString(commandText,"commandText");
			cmd.CommandText = commandText;
		}

		/// <summary>
		/// Uses the default NDOManager.Instance, which must not be null.
		/// </summary>
		public AbstractStatement()
		{
			Db = NDOManager.Instance;
			ArgumentValidation.CheckForNullReference(Db,"db");

			conn = Db.Connection;
			cmd = Db.DBProvider.CreateCommand();
			cmd.CommandType = this.CommandType;
		}

		/// <summary>
		/// Hook called only after a run succeeds, after any AutoClose close and before the finally
		/// block clears parameters; the base does nothing.
		/// </summary>
		protected virtual void PostExecuted()
		{
		}

		/// <summary>
		/// Merges NDOParameter objects into the pending dictionary by name. Unlike MakeParam, a
		/// repeated name overwrites the earlier entry. A null or empty array adds nothing.
		/// </summary>
		protected void ConvertNDOParameters(NDOParameter[] parameters)
		{
			if(parameters != null && parameters.Length > 0)
			{
				foreach(NDOParameter parameter in parameters)
				{
					this.parameters[parameter.ParameterName] = parameter;
				}
			}
		}

		/// <summary>
		/// Stores the array only when the key is absent; a call with a key already present is
		/// ignored.
		/// </summary>
		protected void CacheParameters(string key,IDataParameter[] cachedParameters)
		{
			if(!paramCache.Contains(key))
			{
				paramCache[key] = cachedParameters;
			}
		}

		private string GetCachedKey()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(conn.ConnectionString).Append(":").Append(CommandText).Append(parameters.Count.ToString());
			foreach (DictionaryEntry o in parameters)
			{
				sb.Append(":" + o.Key.ToString());
				NDOParameter np = o.Value as NDOParameter;
				if(np != null)
					sb.Append(":" + np.DbType + ":" + np.Size + ":" + np.Direction);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Returns clones of the cached template for the current key, building and caching it first
		/// on a miss. The entry read back from the cache is what gets used, not the locally built
		/// one. The key lists names in the same enumeration order CreateParamterSet uses, so on a
		/// hit, position i of the template matches position i of the dictionary's values.
		/// </summary>
		protected virtual IDataParameter[] GetCachedParameterSet()
		{
			string hashKey = GetCachedKey();
			IDataParameter[] cmdParms = null;
			if(!paramCache.Contains(hashKey))
			{
				//如果缓存中不存在该键值，那就创建参数
				cmdParms = CreateParamterSet();

				CacheParameters(hashKey,cmdParms);
			}

			cmdParms = paramCache[hashKey] as IDataParameter[];

			// An empty or non-array entry gives null, which PrepareCommand reports as a failure to
			// create parameters.
			if(cmdParms == null || cmdParms.Length < 1)
				return null;
			return CloneParameters(cmdParms);
		}

		/// <summary>
		/// Builds one provider parameter per dictionary entry, in enumeration order. An
		/// NDOParameter hands its type, size and direction to the provider. A plain value yields a
		/// parameter created from its name alone, whose value AssignParameterValues sets later.
		/// </summary>
		private IDataParameter[] CreateParamterSet()
		{
			IDataParameter[] parameterArray = new IDataParameter[parameters.Count];
			int index = 0;
			foreach (DictionaryEntry o in parameters)
			{
				if(o.Value is NDOParameter)
				{
					NDOParameter parameterObj = o.Value as NDOParameter;
					parameterArray[index] = Db.DBProvider.CreateParameter(parameterObj);
				}
				else
				{
					parameterArray[index] = Db.DBProvider.CreateParameter(o.Key.ToString());
				}
				index++;
			}
			return parameterArray;
		}

		/// <summary>
		/// 深拷贝，把原来的参数克隆一次
		/// </summary>
		protected IDataParameter[] CloneParameters(IDataParameter[] originalParameters)
		{
			IDataParameter[] clonedParameters = new IDataParameter[originalParameters.Length];
			for (int i = 0; i < originalParameters.Length; i++)
			{
				// Each provider parameter must implement ICloneable, otherwise this cast throws
				// InvalidCastException.
				clonedParameters[i] = (IDataParameter)((ICloneable)originalParameters[i]).Clone();
			}
			return clonedParameters;
		}

		/// <summary>
		/// Empties the cache shared by every statement, not only the entries made by this one.
		/// </summary>
		protected void ClearCache()
		{
			paramCache.Clear();
		}

		/// <summary>
		/// 把参数添加到Command对象中，忽略为null的参数
		/// </summary>
		private void AttachParameters(IDataParameter[] commandParameters)
		{
			if (cmd == null)
			{
				throw new ArgumentNullException("command");
			}
			if (commandParameters != null)
			{
				foreach (IDataParameter p in commandParameters)
				{
					if (p != null)
					{
						cmd.Parameters.Add(p);
					}
				}
			}
		}

		/// <summary>
		/// Copies values by position: null becomes DBNull.Value, an NDOParameter gives its own
		/// Value unless its direction is Output, and any other object is assigned as is. If either
		/// array is null, nothing is assigned.
		/// </summary>
		private void AssignParameterValues(IDataParameter[] commandParameters,object[] parameterValues)
		{
			if ((commandParameters == null) || (parameterValues == null))
			{
				return;
			}

			// We must have the same number of values as we pave parameters to put them in
			if (commandParameters.Length != parameterValues.Length)
			{
				throw new ArgumentException("Parameter count does not match Parameter Value count.");
			}

			// Iterate through the IDataParameters, assigning the values from the corresponding position in the 
			// value array
			for (int i = 0, j = commandParameters.Length; i < j; i++)
			{
				if (parameterValues[i] == null)
				{
					commandParameters[i].Value = System.DBNull.Value;
				}
				else if(parameterValues[i] is NDOParameter)
				{
					if((parameterValues[i] as NDOParameter).Direction != ParameterDirection.Output)
					{
						//输出参数（如游标）不进行赋值
						commandParameters[i].Value = ((NDOParameter) parameterValues[i]).Value;
					}
				}
				else
				{
					commandParameters[i].Value = parameterValues[i];
				}
			}
		}

		/// <summary>
		/// Readies the command for exactly one run and must precede every execution. An empty
		/// CommandText throws before anything is opened.
		/// </summary>
		protected virtual void PrepareCommand()
		{
			ArgumentValidation.CheckForEmptyString(cmd.CommandText,"CommandText");

			// GetReader leaves its parameters on the command, so they are dropped here.
			cmd.Parameters.Clear();
			// The timeout is read from the manager on every run, so a change to Db.CommandTimeout
			// applies from the next run.
			cmd.Connection = conn;
			cmd.CommandTimeout = Db.CommandTimeout;

			// With autoTrans the manager begins a transaction, which the next check attaches.
			// Otherwise the manager only opens, and a transaction already on it is still attached.
			if(autoTrans)
				Db.BeginTransaction();
			else
				Db.Open();

			if(Db.Transaction != null)
				cmd.Transaction = Db.Transaction;

			// A null or empty dictionary skips parameter binding entirely.
			if ((parameters != null) && (parameters.Count > 0))
			{
				IDataParameter[] parmArray = null;

				// With the cache enabled, parameters are clones of a shared template; otherwise a
				// fresh set is built on each run.
				if(Db.IsEnableParamCache)
					parmArray = GetCachedParameterSet();
				else
					parmArray = CreateParamterSet();

				if(parmArray == null)
					throw new ArgumentException("创建 Sql Parameter 失败！");

				// Guards the position-by-position pairing below, where the values array is sized
				// from parmArray and filled from the dictionary.
				if (parmArray.Length != parameters.Count)
				{
					throw new ArgumentException("Sql Parameter count does not match Parameter count.");
				}

				object[] parameterValues = new object[parmArray.Length];
				// Values are copied in the dictionary's enumeration order, the same order used to
				// build parmArray, so slot i of both arrays refers to the same name. For example,
				// if names @a and @b enumerate as @b, @a, then parmArray is [@b, @a] and the
				// values are [value of @b, value of @a].
				parameters.Values.CopyTo(parameterValues,0);

				AssignParameterValues(parmArray,parameterValues);
				AttachParameters(parmArray);
			}

			if (isPrepare && Db.DBProvider.SupportPrepareCommand)
			{
				cmd.Prepare();
			}
		}

		/// <summary>
		/// Prepares the command and sets it as the SelectCommand of a new provider adapter. If the
		/// provider gives no adapter, this returns null before the command is prepared, and callers
		/// then return null or nothing.
		/// </summary>
		protected virtual IDbDataAdapter PrepareAdapter()
		{
			IDbDataAdapter adapter =null;
			try
			{
				adapter = Db.DBProvider.CreateDataAdapter();
				if (adapter == null)
				{
					return null;
				}
				PrepareCommand();
				if (cmd == null)
				{
					return null;
				}
				adapter.SelectCommand = cmd;
			}
			catch(Exception e)
			{
				throw e;
			}
			return adapter;
		}

		public bool IsPrepare
		{
			get{ return isPrepare;}
			set{ isPrepare = value;}
		}
		public bool AutoTrans
		{
			get{ return autoTrans;}
			set{ autoTrans = value;}
		}
		public IDbManager DbManager
		{
			get { return Db;}
		}

		/// <summary>
		/// Setting this replaces the pending dictionary; the next run enumerates and then clears
		/// the assigned object itself.
		/// </summary>
		public IDictionary Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}
		/// <summary>
		/// The getter reads straight from the command; setting an empty value throws.
		/// </summary>
		public string CommandText
		{
			get { return cmd.CommandText; }
			set
			{
				ArgumentValidation.CheckForEmptyString(value,"CommandText");
				cmd.CommandText = value;
			}
		}

		/// <summary>
		/// Runs the command as a non-query and returns ExecuteNonQuery's affected row count, or -1
		/// if cmd is null. On failure the connection is closed when AutoClose is set, and the
		/// exception is rethrown. On every path, the command's parameters and the pending
		/// dictionary are cleared.
		/// </summary>
		public int Update()
		{
			int rows = -1;
			try
			{
				PrepareCommand();
				if (cmd == null)
				{
					return rows;
				}
				rows = cmd.ExecuteNonQuery();

				// Closing comes before PostExecuted, so with AutoClose the hook runs with the
				// connection already closed.
				if(Db.AutoClose)
					Db.Close();

				PostExecuted();
			}
			catch(Exception e)
			{
				if(Db.AutoClose)
					Db.Close();
				throw e;
			}
			finally
			{
				cmd.Parameters.Clear();
				parameters.Clear();
			}
			return rows;
		}

		public int Update(string commandText)
		{
			this.CommandText = commandText;
			return Update();
		}

		/// <summary>
		/// The caller's dictionary becomes the pending one and is emptied after the run.
		/// </summary>
		public int UpdateByParams(IDictionary parameters)
		{
			this.parameters = parameters;
			return Update();
		}

		public int UpdateByParams(string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return Update();
		}

		/// <summary>
		/// True only when more than zero rows are reported as affected, so a provider result of -1
		/// or 0 yields false.
		/// </summary>
		public bool NonQueryBool(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return Update() > 0;
		}

		public bool NonQueryBool(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return Update() > 0;
		}

		public int Update(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return Update();
		}

		public int Update(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return Update();
		}

		public IDataReader GetReader(string commandText)
		{
			this.CommandText = commandText;
			return GetReader();
		}

		/// <summary>
		/// With AutoClose, the reader is opened with CloseConnection, so the connection closes when
		/// the reader is closed. The caller then owns the reader and must close it. Without
		/// AutoClose, the connection stays open after the reader closes. The command parameters
		/// stay attached while the reader is open, because output values arrive only when it
		/// closes; the next run clears them.
		/// </summary>
		public IDataReader GetReader()
		{
			//使用CommandBehavior.CloseConnection参数，使DataReader自己控制自己的关闭
			IDataReader reader = null;
			try
			{
				PrepareCommand();
				if (cmd == null)
				{
					return null;
				}
				if(Db.AutoClose)
					reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
				else
					reader = cmd.ExecuteReader();

				PostExecuted();
			}
			catch (Exception ex)
			{
				if(Db.AutoClose)
					Db.Close();
				throw ex;
			}
			finally
			{
				if(reader == null)
					cmd.Parameters.Clear();
				// The pending dictionary is cleared even when a reader is returned, while the
				// command keeps its parameters.
				parameters.Clear();
			}
			return reader;
		}

		public IDataReader GetReaderByParams(IDictionary parameters)
		{
			this.parameters = parameters;
			return GetReader();
		}

		/// <summary>
		/// Merges the array into the pending dictionary, so entries added earlier through MakeParam
		/// stay unless a name repeats.
		/// </summary>
		public IDataReader GetReaderByParams(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return GetReader();
		}

		public IDataReader GetReaderByParams(string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return GetReader();
		}

		public IDataReader GetReaderByParams(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return GetReader();
		}

		/// <summary>
		/// Fills a new DataSet with one page of rows. The cast to DbDataAdapter gives the Fill
		/// overload that skips startRecord rows (zero-based) and adds at most length rows to the
		/// table named tableName. For example, startRecord 20 and length 10 load rows 21 to 30 of
		/// the result, and length 0 takes every row from startRecord on. The provider's adapter
		/// must derive from DbDataAdapter.
		/// </summary>
		public DataSet GetDataSet(string tableName,int startRecord,int length)
		{
			DataSet ds = null;
			try
			{
				IDbDataAdapter adapter = PrepareAdapter();
				if (adapter == null)
				{
					return null;
				}
				ds = new DataSet();
				//采用分页查询
				(adapter as System.Data.Common.DbDataAdapter).Fill(ds,startRecord,length,tableName);

				if(Db.AutoClose)
					Db.Close();

				PostExecuted();
			}
			catch (Exception ex)
			{
				if(Db.AutoClose)
					Db.Close();
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
				parameters.Clear();
			}

			return ds;
		}

		public DataSet GetDataSet(string commandText,string tableName,int startRecord,int length)
		{
			this.CommandText = commandText;
			return GetDataSet(tableName,startRecord,length);
		}

		/// <summary>
		/// Fills a new DataSet through the IDbDataAdapter interface, with no paging.
		/// </summary>
		public DataSet GetDataSet()
		{
			DataSet ds = null;
			IDbDataAdapter adapter = null;
			try
			{
				adapter = PrepareAdapter();
				if (adapter == null)
				{
					return null;
				}
				ds = new DataSet();
				adapter.Fill(ds);
				if(Db.AutoClose)
					Db.Close();
				PostExecuted();
			}
			catch (Exception ex)
			{
				if(Db.AutoClose)
					Db.Close();
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
				parameters.Clear();
			}
			return ds;
		}

		public DataSet GetDataSet(string commandText)
		{
			this.CommandText = commandText;
			return GetDataSet();
		}

		public DataSet GetDataSetByParams(string commandText,IDictionary parameters,string tableName,int startRecord,int length)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return GetDataSet(tableName,startRecord,length);
		}

		public DataSet GetDataSetByParams(IDictionary parameters,string tableName,int startRecord,int length)
		{
			this.parameters = parameters;
			return GetDataSet(tableName,startRecord,length);
		}

		public DataSet GetDataSetByParams(string commandText,NDOParameter[] parameters,string tableName,int startRecord,int length)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return GetDataSet(tableName,startRecord,length);
		}

		public DataSet GetDataSetByParams(NDOParameter[] parameters,string tableName,int startRecord,int length)
		{
			ConvertNDOParameters(parameters);
			return GetDataSet(tableName,startRecord,length);
		}

		/// <summary>
		/// Virtual, so a derived statement can change how a parameter dictionary is run into a
		/// DataSet.
		/// </summary>
		public virtual DataSet GetDataSetByParams(IDictionary parameters)
		{
			this.parameters = parameters;
			return GetDataSet();
		}
		public DataSet GetDataSetByParams(string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return GetDataSet();
		}
		public virtual DataSet GetDataSetByParams(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return GetDataSet();
		}
		public DataSet GetDataSetByParams(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return GetDataSet();
		}

		public DataTable GetDataTable(string commandText)
		{
			this.CommandText = commandText;
			return GetDataTable();
		}

		/// <summary>
		/// Loads the result into a new DataTable. The DbDataAdapter cast provides the
		/// Fill(DataTable) overload, which IDbDataAdapter lacks.
		/// </summary>
		public DataTable GetDataTable()
		{
			DataTable dt = null;
			IDbDataAdapter adapter = null;
			try
			{
				adapter = PrepareAdapter();
				if (adapter == null)
				{
					return null;
				}
				dt = new DataTable();
				(adapter as System.Data.Common.DbDataAdapter).Fill(dt);
				if(Db.AutoClose)
					Db.Close();

				PostExecuted();
			}
			catch (Exception ex)
			{
				if(Db.AutoClose)
					Db.Close();
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
				parameters.Clear();
			}

			return dt;
		}

		public DataTable GetDataTableByParams(string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return GetDataTable();
		}

		public DataTable GetDataTableByParams(IDictionary parameters)
		{
			this.parameters = parameters;
			return GetDataTable();
		}

		public DataTable GetDataTableByParams(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return GetDataTable();
		}

		public DataTable GetDataTableByParams(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return GetDataTable();
		}

		public DataView GetDataView(string commandText)
		{
			this.CommandText = commandText;
			return GetDataView();
		}

		/// <summary>
		/// Returns the DefaultView of a freshly loaded table, or null when the provider gave no
		/// adapter.
		/// </summary>
		public DataView GetDataView()
		{
			DataTable dt = GetDataTable();
			if(dt != null)
				return dt.DefaultView;

			return null;
		}

		public DataView GetDataViewByParams(IDictionary parameters)
		{
			this.parameters = parameters;
			return GetDataView();
		}

		public DataView GetDataViewByParams(string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return GetDataView();
		}

		public DataView GetDataViewByParams(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return GetDataView();
		}

		public DataView GetDataViewByParams(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return GetDataView();
		}

		public DataRow GetDataRow(string commandText)
		{
			this.CommandText = commandText;
			return GetDataRow();
		}

		/// <summary>
		/// Returns the first row of a freshly loaded table; an empty result or a missing adapter
		/// gives null. The row stays part of its DataTable.
		/// </summary>
		public DataRow GetDataRow()
		{
			DataTable dt = GetDataTable();
			if(dt !=null && dt.Rows.Count >= 1)
				return dt.Rows[0];

			return null;
		}

		public DataRow GetDataRowByParams(IDictionary parameters)
		{
			this.parameters = parameters;
			return GetDataRow();
		}

		public DataRow GetDataRowByParams(string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return GetDataRow();
		}

		public DataRow GetDataRowByParams(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return GetDataRow();
		}

		public DataRow GetDataRowByParams(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return GetDataRow();
		}

		public object GetScalar(string commandText)
		{
			this.CommandText = commandText;
			return GetScalar();
		}

		/// <summary>
		/// Returns the value from ExecuteScalar, following the same close, hook and clearing rules
		/// as Update; a null cmd gives null.
		/// </summary>
		public object GetScalar()
		{
			object obj =null;
			try
			{
				PrepareCommand();
				if (cmd == null)
				{
					return null;
				}

				obj = cmd.ExecuteScalar();
				if(Db.AutoClose)
					Db.Close();
				PostExecuted();
			}
			catch(Exception ex)
			{
				if(Db.AutoClose)
					Db.Close();
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
				parameters.Clear();
			}
			return obj;
		}

		public object GetScalarByParams(IDictionary parameters)
		{
			this.parameters = parameters;
			return GetScalar();
		}

		public object GetScalarByParams(string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			return GetScalar();
		}

		public object GetScalarByParams(NDOParameter[] parameters)
		{
			ConvertNDOParameters(parameters);
			return GetScalar();
		}

		public object GetScalarByParams(string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			return GetScalar();
		}

		public void FillDataSet(string commandText,DataSet ds,string tableName)
		{
			this.CommandText = commandText;
			FillDataSet(ds,tableName);
		}

		/// <summary>
		/// Fills only an existing table. A null DataSet, or one without a table named tableName,
		/// returns without running the command, and the pending parameters are kept because the
		/// finally block is never entered.
		/// </summary>
		public void FillDataSet(DataSet ds,string tableName)
		{
			if(ds == null || ds.Tables[tableName] == null)
				return;

			IDbDataAdapter adapter = null;
			try
			{
				adapter = PrepareAdapter();
				
				if (adapter == null)
				{
					return;
				}
				(adapter as System.Data.Common.DbDataAdapter).Fill(ds,tableName);

				if(Db.AutoClose)
					Db.Close();

				PostExecuted();
			}
			catch (System.Exception ex)
			{
				if(Db.AutoClose)
					Db.Close();
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
				parameters.Clear();
			}
		}

		public void FillDataSetByParams(IDictionary parameters,DataSet ds,string tableName)
		{
			this.parameters = parameters;
			FillDataSet(ds,tableName);
		}

		public void FillDataSetByParams(string commandText,IDictionary parameters,DataSet ds,string tableName)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			FillDataSet(ds,tableName);
		}

		public void FillDataSetByParams(NDOParameter[] parameters,DataSet ds,string tableName)
		{
			ConvertNDOParameters(parameters);
			FillDataSet(ds,tableName);
		}

		public void FillDataSetByParams(string commandText,NDOParameter[] parameters,DataSet ds,string tableName)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			FillDataSet(ds,tableName);
		}

		public void FillDataTable(string commandText,DataTable tb)
		{
			this.CommandText = commandText;
			FillDataTable(tb);
		}

		/// <summary>
		/// A null table returns without running and leaves the pending parameters in place;
		/// otherwise rows are added to the given table.
		/// </summary>
		public void FillDataTable(DataTable tb)
		{
			if(tb == null)
				return;

			IDbDataAdapter adapter = null;
			try
			{
				adapter = PrepareAdapter();

				if (adapter == null)
				{
					return;
				}

				(adapter as System.Data.Common.DbDataAdapter).Fill(tb);

				if(Db.AutoClose)
					Db.Close();

				PostExecuted();
			}
			catch (System.Exception ex)
			{
				if(Db.AutoClose)
					Db.Close();
				throw ex;
			}
			finally
			{
				cmd.Parameters.Clear();
				parameters.Clear();
			}
		}

		public void FillDataTableByParams(IDictionary parameters,DataTable tb)
		{
			this.parameters = parameters;
			FillDataTable(tb);
		}

		public void FillDataTableByParams(string commandText,IDictionary parameters,DataTable tb)
		{
			this.CommandText = commandText;
			this.parameters = parameters;
			FillDataTable(tb);
		}

		public void FillDataTableByParams(NDOParameter[] parameters,DataTable tb)
		{
			ConvertNDOParameters(parameters);
			FillDataTable(tb);
		}

		public void FillDataTableByParams(string commandText,NDOParameter[] parameters,DataTable tb)
		{
			this.CommandText = commandText;
			ConvertNDOParameters(parameters);
			FillDataTable(tb);
		}

		/// <summary>
		/// Adds a plain value under the name, to be bound as a parameter created from the name
		/// alone. CommandText must already be set, so the text comes before any parameters. A name
		/// already pending keeps its first value. Returns this, so calls can be chained.
		/// </summary>
		public  virtual IStatement MakeInParam(string parameterName, object value)
		{
			ArgumentValidation.CheckForEmptyString(parameterName,"parameterName");
			ArgumentValidation.CheckForEmptyString(this.CommandText,"CommandText");

			if(!parameters.Contains(parameterName))
			{
				this.parameters.Add(parameterName,value);
			}
			return this;
		}

		/// <summary>
		/// Adds a typed parameter under the same rules as the name-value overload: CommandText must
		/// be set first, and the first entry for a name wins.
		/// </summary>
		public IStatement MakeParam(NDOParameter parameter)
		{
			ArgumentValidation.CheckForNullReference(parameter,"paramter");
			ArgumentValidation.CheckForEmptyString(parameter.ParameterName,"parameterName");
			ArgumentValidation.CheckForEmptyString(this.CommandText,"CommandText");

			if(!this.parameters.Contains(parameter.ParameterName))
			{
				this.parameters.Add(parameter.ParameterName,parameter);
			}
			
			return this;
		}

		public IStatement MakeParam(string parameterName, object value, System.Data.DbType dbType,int size, System.Data.ParameterDirection direction)
		{
			return this.MakeParam(new NDOParameter(parameterName,value,dbType,size,direction));
		}

		/// <summary>
		/// Direction is always Input, and the value comes last in this overload's argument list.
		/// </summary>
		public IStatement MakeInParam(string parameterName, System.Data.DbType dbType,int size, object value)
		{
			return this.MakeParam(new NDOParameter(parameterName,value,dbType,size,ParameterDirection.Input));
		}

		/// <summary>
		/// 注意值类型字段的为 null时的问题
		/// </summary>
		public  IStatement MakeInParam(TableSchema.ColumnSchema col,object value)
		{
			// Delegates entirely to the provider, passing this statement together with the column
			// schema and value.
			Db.DBProvider.GenerateParameter(this,col,value);
			return this;
		}

		/// <summary>
		/// DataHelper always closes the reader. AutoClose, through the behaviour GetReader opened it
		/// with, decides whether closing the reader also closes the connection.
		/// </summary>
		public IList ForList(Type entityType)
		{
			IDataReader reader = GetReader();
			return DataHelper.PopulateObjectSet(entityType,ref reader,true);
		}

		public IList ForList(Type entityType,string commandText)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReader();
			return DataHelper.PopulateObjectSet(entityType,ref reader,true);
		}

		public IList ForList(Type entityType,NDOParameter[] parameters)
		{
			IDataReader reader = GetReaderByParams(parameters);
			return DataHelper.PopulateObjectSet(entityType,ref reader,true);
		}

		public IList ForList(Type entityType,string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReaderByParams(parameters);
			return DataHelper.PopulateObjectSet(entityType,ref reader,true);
		}

		public IList ForList(Type entityType,IDictionary parameters)
		{
			IDataReader reader = GetReaderByParams(parameters);
			return DataHelper.PopulateObjectSet(entityType,ref reader,true);
		}

		public IList ForList(Type entityType,string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReaderByParams(parameters);
			return DataHelper.PopulateObjectSet(entityType,ref reader,true);
		}

		/// <summary>
		/// The paging arguments go to DataHelper along with the open reader, so rows are taken from
		/// the reader rather than paged by an adapter as in the paged GetDataSet.
		/// </summary>
		public IList ForList(Type entityType,int startRecord,int length)
		{
			IDataReader reader = GetReader();
			IList list = new ArrayList();
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
			return list;
		}

		public IList ForList(Type entityType,string commandText,int startRecord,int length)
		{
			this.CommandText = commandText;
			return ForList(entityType,startRecord,length);
		}

		public IList ForList(Type entityType,NDOParameter[] parameters,int startRecord,int length)
		{
			IDataReader reader = GetReaderByParams(parameters);
			IList list = new ArrayList();
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
			return list;
		}

		public IList ForList(Type entityType,string commandText,NDOParameter[] parameters,int startRecord,int length)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReaderByParams(parameters);
			IList list = new ArrayList();
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
			return list;
		}

		public IList ForList(Type entityType,IDictionary parameters,int startRecord,int length)
		{
			IDataReader reader = GetReaderByParams(parameters);
			IList list = new ArrayList();
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
			return list;
		}

		public IList ForList(Type entityType,string commandText,IDictionary parameters,int startRecord,int length)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReaderByParams(parameters);
			IList list = new ArrayList();
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
			return list;
		}


		/// <summary>
		/// Checks list and entityType before running, so a null argument throws before the
		/// connection is touched. The paged FillList overloads further down do not make these
		/// checks.
		/// </summary>
		public void FillList(IList list,Type entityType)
		{
			ArgumentValidation.CheckForNullReference(list,"list");
			ArgumentValidation.CheckForNullReference(entityType,"entityType");

			IDataReader reader = GetReader();
			DataHelper.FillObjectSet(list,entityType,ref reader,true);
		}

		public void FillList(IList list,Type entityType,string commandText)
		{
			this.CommandText = commandText;
			FillList(list,entityType);
		}

		public void FillList(IList list,Type entityType,NDOParameter[] parameters)
		{
			ArgumentValidation.CheckForNullReference(list,"list");
			ArgumentValidation.CheckForNullReference(entityType,"entityType");

			IDataReader reader = GetReaderByParams(parameters);
			DataHelper.FillObjectSet(list,entityType,ref reader,true);
		}

		public void FillList(IList list,Type entityType,string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			FillList(list,entityType,parameters);
		}

		public void FillList(IList list,Type entityType,IDictionary parameters)
		{
			ArgumentValidation.CheckForNullReference(list,"list");
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			IDataReader reader = GetReaderByParams(parameters);
			DataHelper.FillObjectSet(list,entityType,ref reader,true);
		}

		public void FillList(IList list,Type entityType,string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			FillList(list,entityType,parameters);
		}

		public void FillList(IList list,Type entityType,int startRecord,int length)
		{
			IDataReader reader = GetReader();
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
		}

		public void FillList(IList list,Type entityType,string commandText,int startRecord,int length)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReader();
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
		}

		public void FillList(IList list,Type entityType,NDOParameter[] parameters,int startRecord,int length)
		{
			IDataReader reader = GetReaderByParams(parameters);
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
		}

		public void FillList(IList list,Type entityType,string commandText,NDOParameter[] parameters,int startRecord,int length)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReaderByParams(parameters);
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
		}

		public void FillList(IList list,Type entityType,IDictionary parameters,int startRecord,int length)
		{
			IDataReader reader = GetReaderByParams(parameters);
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
		}

		public void FillList(IList list,Type entityType,string commandText,IDictionary parameters,int startRecord,int length)
		{
			this.CommandText = commandText;
			IDataReader reader = GetReaderByParams(parameters);
			DataHelper.FillObjectSet(list,entityType,ref reader,startRecord,length,true);
		}

		/// <summary>
		/// Hands the reader from a new run to DataHelper to build one object of entityType; the
		/// null check on entityType comes before the run starts.
		/// </summary>
		public object ForEntity(Type entityType)
		{
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			return DataHelper.PopulateObjectByManaged(GetReader(),entityType,true,true);
		}

		public object ForEntity(Type entityType,string commandText)
		{
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			this.CommandText = commandText;
			return DataHelper.PopulateObjectByManaged(GetReader(),entityType,true,true);
		}

		public object ForEntity(Type entityType,NDOParameter[] parameters)
		{
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			return DataHelper.PopulateObjectByManaged(GetReaderByParams(parameters),entityType,true,true);
		}

		public object ForEntity(Type entityType,string commandText,NDOParameter[] parameters)
		{
			this.CommandText = commandText;
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			return DataHelper.PopulateObjectByManaged(GetReaderByParams(parameters),entityType,true,true);
		}

		public object ForEntity(Type entityType,IDictionary parameters)
		{
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			return DataHelper.PopulateObjectByManaged(GetReaderByParams(parameters),entityType,true,true);
		}

		public object ForEntity(Type entityType,string commandText,IDictionary parameters)
		{
			this.CommandText = commandText;
			ArgumentValidation.CheckForNullReference(entityType,"entityType");
			return DataHelper.PopulateObjectByManaged(GetReaderByParams(parameters),entityType,true,true);
		}

		/// <summary>
		/// Dispose pattern; this class declares no finalizer, so SuppressFinalize only matters for
		/// a derived class that adds one.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the manager, the connection taken from it and the command, so the manager given
		/// to or found by the constructor is disposed with this statement. The manager must be a
		/// DbManager, or the cast throws.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(Db != null)
					((DbManager)Db).Dispose();
				conn.Dispose();
				cmd.Dispose();
				Db = null;
			}
		}
	}
}
