namespace NDO
{
	///----------------------Using
    using NDO.Provider;
	using NDO.Impl;

	///<summary>
	///NDOManager类用来从DBM数据创建Factory
	///和用户交互的接口
	/// </summary>
	public class NDOManager :DbManager, INDOManager
	{
		#region 构造函数
		///<summary>
		///构造函数
		///</summary>
		///
		public NDOManager():base(){}

		///<summary>
		///构造函数
		///</summary>
		///<param name="provider">数据库提供者</param>
		public NDOManager(DBProvider provider):base(provider){}
		#endregion

		#region Public methods
		///--------------------Public methods
		
		///<summary>
		/// 创建Sql语句，定义一条有变参数的语句，用于较四简单的数据更新操作
		///<example>using方式创建时使用的代码片段。
		///			string sql = "select * from table where table.field like "%@paramName%"";
		///			using(IStatement stmt = man.CreateStatement(sql))
		///			{
		///				stmt.AddParameter(new StatementParameter("@paramName","a kind of parameter name"));
		///				.......
		///			}
		///</example>
		///</summary>
		///<param name="commandText">SQL语句</param>
		///<returns>IStatement接口实现</returns>
		public IStatement CreateStatement(string commandText)
		{
			// The statement is built on this manager instance, not on a separate connection.
			return new Statement(this, commandText);
		}

		///<summary>
		///用于创建或生成<SELECT>语句。<SELECT>语句可用有值变参数、列和表别名、子查询、移动（范围控制）、排序、三种类型的连接。
		///该语句只能返回Xml数据流。
		///<example>
		///using方式创建时使用的代码片段。
		///			using(IStatement stmt = man.CreateStatment())
		///			{
		///				stmt.SetSelect("name");
		///				stmt.SetFrom("table");
		///				stmt.AddConstraint(exp);
		///				.......
		///			}
		///</example>
		///</summary>
		///<returns>IStatement接口实现</returns>
		public IStatement CreateStatement()
		{
			return new Statement(this);
		}

		///<summary>
		///定义一个存储过程
		///</summary>
		///<param name="commandText">存储过程的名字</param>
		///<returns>IProcedure接口实现</returns>
		public IProcedure CreateProcedure(string commandText)
		{
			// Procedures are built on this manager in the same way as statements.
			return new Procedure(this,commandText);
		}

		///<summary>
		///定义一个存储过程
		///</summary>
		///<returns>IProcedure接口实现</returns>
		public IProcedure CreateProcedure()
		{
			return new Procedure(this);
		}

		///<summary>
		/// 根据表名及NDOManager对象获得对应的Query对象
		///</summary>
		///<param name="tableName">数据对象中对应的表名</param>
		///<returns>Query对象</returns>
		public Query CreateQuery(string tableName)
		{
			// The query receives this manager along with the table name.
			return new Query (tableName,this);
		}

		/// <summary>
		///  根据表名、表的别名及NDOManager对象获得对应的Query对象
		/// </summary>
		/// <param name="tableName">数据对象中对应的表名</param>
		/// <param name="tableAlias">表的别名</param>
		/// <returns>Query对象</returns>
		/// <remarks>建议：如果表名还在用Alias，即在其它字段中要参考到这个表。
		/// 坚持用这个方法!~但表还会有“+”限制,如“B +A”
		/// </remarks>
		public Query CreateQuery(string tableName, string tableAlias)
		{
			return new Query (tableName,tableAlias,this);
		}

		/// <summary>
		///  根据表名及NDOManager对象获得对应的ActiveRecord
		/// </summary>
		/// <param name="tableName">数据对象中对应的表名</param>
		/// <returns>ActiveRecord对象</returns>
		public ActiveRecord CreateActiveRecord(string tableName)
		{
			return new ActiveRecord(tableName,this);
		}

		///<summary>
		/// 使用默认的Provider和默认的ConnectionString创建NDOManager实例
		///</summary>
		///<returns>NDOManager实例</returns>
		public static INDOManager Instance{ get{ return new NDOManager();}}

		///<summary>
		/// 使用上定的连接字符串构建NDOManager。
		/// 数据库类型通过配置文件定义
		///</summary>
		///<param name="connectionString">数据库连接字符串</param>
		///<returns>NDOManager对象实例</returns>
		public static INDOManager GetInstance(string connectionString)
		{
			// Each call creates a new manager and, through the base constructor, a new connection.
			// Nothing is cached between calls.
			return new NDOManager(DBProvider.GetInstance(connectionString));
		}

		///<summary>
		/// 根据传入的提供者名称和连接字符串创建NDOManager的实例
		///</summary>
		///<param name="providerType">数据库提供者型号：由名称空间和提供者名组成 如SqlClient.SqlDBProvder</param>
		///<param name="connectionString">数据库连接字符串：Server=localhost;Database=DataBaseName;user id=sa;password=sa</param>
		///<returns>NDOManager对象实例</returns>
		public static INDOManager GetInstance(string providerType, string connectionString)
		{
			// providerType is the namespace plus the provider name, as described in the doc
			// comment above.
			return new NDOManager(DBProvider.GetInstance(providerType, connectionString));
		}
		///<summary>
		///根据传入的提供者名称和连接字符串创建NDOManager的实例
		///</summary>
		///<param name="provider">数据库提供者：DBProvider对象</param>
		///<returns>NDOManager对象实例</returns>
		public static INDOManager GetInstance(DBProvider provider)
		{
			return new NDOManager(provider);
		}
		#endregion
	}
}
