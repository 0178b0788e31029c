/*
 * Keeps one database connection from a DBProvider and the transaction currently held in tran, and
 * routes opening, transactions and closing through them. The constructor creates the connection
 * without opening it; Open opens it on demand, and both BeginTransaction overloads call Open when
 * the connection is not open. Commit and RollBack end the transaction, dispose it and close the
 * connection, while Close on its own commits any transaction still pending before closing. Dispose
 * rolls back a pending transaction on a connection that is not closed, and otherwise goes through
 * Close.
 */
namespace NDO
{
	///----------------------Using
	using System;
	using System.Data;
	using NDO.Provider;
	using NDO.Common;
	using NDO.Common.Log;

	///
	///<summary>
	/// DBManger接口用来管理数据连接
	///得到数据集，IDataReader;得到标量结构，Object
	///支持事务操作。
	/// </summary>
	public class DbManager :IDbManager
	{
		#region 构造函数
		/// <summary>
		/// 构造函数，使用Default Provider
		/// </summary>
		public DbManager() : this (DBProvider.Instance){}
		#endregion
		#region Fields
        /// <summary>
        /// Static, so one logger is shared by every instance; each Debug call below is guarded by
        /// IsDebugEnabled so its message string is only built when debug output is on.
        /// </summary>
        private static ILog _logger = LogManager.GetLogger( typeof( NDOManager ) );

		/// <summary>
		/// Exposed through AutoClose for callers; no method in this class reads it.
		/// </summary>
		private bool isAutoClose = true;

		/// <summary>
		/// Starting value for CommandTimeout; the setter accepts any value from 0 upward.
		/// </summary>
		private int commandTimeout = 30;

		private bool isEnableParamCache = true;

		internal IDbConnection conn = null;
		internal IDbTransaction tran = null;	
		internal	DBProvider provider = null;
		#endregion

		#region 构造函数
		///<summary>
		/// 构造函数
		///</summary>
		///<param name="provider">数据提供者</param>
		public DbManager(DBProvider provider)
		{
			try
			{
				// The provider is validated before it is used, and the connection is created here
				// but not opened.
				ArgumentValidation.CheckForNullReference(provider,"db");
				this.provider = provider;
				conn =  provider.CreateConnection();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion
		///--------------------Public Property
		#region 属性
		///<summary>
		/// 命令超时
		///</summary>
		public  int CommandTimeout
		{
			get{ return commandTimeout;}
			set{ 
				// Negative values throw ArgumentException; zero is accepted and stored as is.
				if (value < 0)
				{
					throw  new ArgumentException("设置命令超时时间必须是大于或等于0！");
				}
				else
					this.commandTimeout = value;
			}
		}

		///<summary>
		/// 数据库联接
		///</summary>
		public IDbConnection Connection
		{
			get{return conn;}
		}

		///<summary>
		/// 事务
		///</summary>
		public IDbTransaction Transaction
		{
			get{return tran;}
		}

		///<summary>
		/// 自动关闭，默认为true
		///</summary>
		public bool AutoClose
		{
			get{return isAutoClose;}
			set{isAutoClose = value;}
		}
		
		///<summary>
		/// 启用参数值缓存，默认将启用
		///</summary>
		public bool IsEnableParamCache
		{
			get{return isEnableParamCache;}
			set{isEnableParamCache = value;}
		}

		///<summary>
		/// 关联的DBProvider
		///</summary>
		public DBProvider DBProvider
		{
			get{return this.provider;}
		}
		#endregion

		#region Public Methods
		//---------------------------Public Methods

		/// <summary>
		/// 判断数据库连接是否打开，如果连接未打开则返回False，否则返回True
		/// </summary>
		/// <returns>如果连接打开则为True,否则为False。</returns>
		public  bool IsOpen()
		{
			if( conn == null )
				return false;
			
			if( conn.State != ConnectionState.Open )
				return false;

			return true;
		}

		/// <summary>
		/// 打开数据库联接，如果相应的Command使用事务,默认使用事务，则先开启事务
		/// </summary>
		public  void Open()
		{
			// The constructor already creates a connection, so this branch runs only when conn has
			// since been set back to null; the new connection is opened at once.
			if( conn == null )	//如果数据库连接未初始化
			{
				conn =  this.provider.CreateConnection();
				try
				{
					conn.Open();	//打开一个连接
                
				    if( _logger.IsDebugEnabled )
					    _logger.Debug(String.Format("Open Connection \"{0}\"",   conn.GetHashCode().ToString()) );
				}
				catch(Exception ex)
				{
					// Any failure while opening is rethrown as DataAccessException with the
					// original as its inner exception.
					throw new DataAccessException("Unable to open connection",ex);
				}
			}
			else if( conn.State != ConnectionState.Open)	//联接未打开时
			{
				try
				{
					//如果连接字符串未初始化
					if( conn.ConnectionString == null || conn.ConnectionString.Trim() == "" )
					{
						// A connection with a blank connection string takes the provider's, which
						// must itself be non-empty. A connection that is already open matches
						// neither branch, so Open then does nothing.
						ArgumentValidation.CheckForEmptyString(this.provider.ConnectionString,"ConnectionString");
						// 使用DBProvider提供的连接字符串
						this.conn.ConnectionString = this.provider.ConnectionString;
					}
					conn.Open();	//打开一个连接

					if( _logger.IsDebugEnabled )
						_logger.Debug(String.Format("Open Connection \"{0}\"", conn.GetHashCode().ToString()) );
				}
				catch(Exception ex)
				{
					throw new DataAccessException("Unable to open connection",ex);
				}
			}
		}

		/// <summary>
		/// 关闭数据库联接
		/// </summary>
		public  void Close()
		{
			try
			{
				try
				{
					// 提交没有提交的事务
					if( this.tran != null )
					{
						// Closing commits a pending transaction rather than rolling it back;
						// disposing it and clearing tran keeps a later Close from committing
						// again.
						this.tran.Commit();

						if( _logger.IsDebugEnabled )
							_logger.Debug("Commit Transaction");

						this.tran.Dispose();
						this.tran = null;
					}
				}
				catch(Exception ex)
				{
					// This wrapper is wrapped again by the outer catch, so callers see "Unable to
					// Close Connection!" with the commit error inside it, and the connection stays
					// open in that case.
					throw new DataAccessException("Unable to Commit Transaction!", ex);
				}

				// Skipping a connection that is already closed makes repeated Close calls
				// harmless.
				if (this.conn != null && this.conn.State != ConnectionState.Closed)
				{
					this.conn.Close();

					if( _logger.IsDebugEnabled )
						_logger.Debug(String.Format("Close Connection \"{0}\" ", this.conn.GetHashCode().ToString()));
				}
			}
			catch(Exception ex)
			{
				throw new DataAccessException("Unable to Close Connection!", ex);
			}
		}

		/// <summary>
		/// IDataReader对象要先关闭，然后IDataReader不在一有效值。
		/// -- <I>关闭IDataReader,并将引用置为空。</I>
		/// </summary>
		/// <param name="reader">要关闭的IDataReader对象</param>
		public void CloseReader(ref IDataReader reader)
		{
			try
			{
				// Close is called on reader directly, so it must not be null; the finally clears
				// the caller's variable through ref even when Close throws.
				reader.Close();
				_logger.Info( "Close DataReader" );          
			}
			finally
			{
				reader = null;  // 关闭后置引用为空
			}
		}

		/// <summary>
		/// 开始一个事务，如果没有特定指出Isolation Level
		/// 则采用Datebase的Default Isolation Level 
		/// </summary>
		/// <returns>当前的IDbTransaction接口实现</returns>
		public  IDbTransaction BeginTransaction()
		{
			try
			{
				if ((this.conn == null) || (this.conn.State != ConnectionState.Open))
				{
					this.Open();
				}

				// The new transaction is stored in tran, which Commit, RollBack, Close and Dispose
				// all act on.
				this.tran = this.conn.BeginTransaction();
                
				if( _logger.IsDebugEnabled )
					_logger.Debug("Begin Transaction");
			}
			catch(Exception e)
			{
				throw new DataAccessException("unable to begin Transaction!", e);
			}

			return this.tran;
		}

		/// <summary>
		/// 开始一个事务
		/// </summary>
		/// <param name="il">IsolationLevel枚举</param>
		/// <returns>当前的IDbTransaction接口实现</returns>
		public  IDbTransaction BeginTransaction(IsolationLevel il)
		{
			try
			{
				if ((this.conn == null) || (this.conn.State != ConnectionState.Open))
				{
					this.Open();
				}

				this.tran = this.conn.BeginTransaction(il);

				if( _logger.IsDebugEnabled )
					_logger.Debug("Begin Transaction");
			}
			catch(Exception e)
			{
				throw new DataAccessException("unable to begin Transaction!", e);
			}

			return this.tran;
		}

		/// <summary>
		/// 提交事务。关闭数据库连接。
		/// </summary>
		public  void Commit()
		{
			try
			{
				// With no transaction held, this only closes the connection.
				if (this.tran != null)
				{
					this.tran.Commit();
             
					if( _logger.IsDebugEnabled )
						_logger.Debug("Commit Transaction");

					this.tran.Dispose();
					this.tran = null;
				}
				this.Close();
			}
			catch(Exception e)
			{
				throw new DataAccessException("unable to Commit Transaction", e);
			}
		}

		///<summary>
		///回滚事务。关闭数据库连接。
		///</summary>
		///
		public void RollBack()
		{
			try
			{
				// With no transaction held, nothing happens and the connection stays open, unlike
				// Commit, which closes it in both cases.
				if (this.tran != null)
				{
					this.tran.Rollback();

					if( _logger.IsDebugEnabled )
						_logger.Debug("Rollback Transaction");

					this.tran.Dispose();
					this.tran = null;
					this.Close();
				}
			}
			catch(Exception e)
			{
				throw new DataAccessException("unable to rollback Transaction", e);
			}
		}

		///<summary>
		///释放资源
		///</summary>
		public void Dispose()
		{
			//释放资源
			Dispose(true);

			//通知垃圾回收器不再调用终结器
			GC.SuppressFinalize(this);
		}

		///<summary>
		///释放资源
		///</summary>
		protected virtual void Dispose(bool disposing)
		{
			// With disposing false nothing is released. Otherwise a pending transaction on a
			// connection that is not closed is rolled back, and every other case goes to Close,
			// which commits a transaction if one is still held.
			if(disposing)
			{
				// Dispose使用的资源。
				if((this.tran != null) && (this.conn.State != ConnectionState.Closed))
				{
					this.RollBack();
				}
				else
				{
					this.Close();
				}
			}
		}
		#endregion

	}
	
}
