/*
 * Builds SQL SELECT, INSERT, UPDATE and DELETE text for one main table from chained calls, then
 * runs it on a statement obtained from the manager. The constructors fetch the provider, the table
 * schema, a filter parser and one statement that every later execution reuses. Builder methods
 * store their parts in the instance's fields and return either this query or a child part (Join,
 * Where, Condition, SelectCase) that points back to it. The Generate...Sql methods assemble those
 * parts into commandText. The executing methods bind the parameters, run the statement and then
 * call Clear, so an instance holds the parts of one statement at a time.
 */
namespace NDO{
	using System;
    using System.Data;
    using System.Collections;
    using System.Text;
	using NDO.Provider;
	using NDO.Common;
	using NDO.Sql;

	public class Query
	{
		/// <summary>
		/// Unaliased table name, always passed through Quote for the FROM, INSERT INTO, UPDATE and
		/// DELETE targets.
		/// </summary>
		protected string tableName;
		/// <summary>
		/// Schema used to check columns in Set, to type parameters in PrepareParameter and to
		/// supply the first key column for Delete(key) and paging.
		/// </summary>
		protected internal TableSchema table;
		/// <summary>
		/// Null until the first Asc or Desc call creates it; while null no ORDER BY is emitted.
		/// </summary>
		protected internal OrderBy orderBy;
		/// <summary>
		/// When non-blank, MainTable returns it and GenerateSelectSql writes it after the quoted
		/// table name.
		/// </summary>
		private string tableAlias;
		/// <summary>
		/// Source query for INSERT ... SELECT; when set, GenerateInsertSql ignores insertColumns'
		/// VALUES form and values.
		/// </summary>
		private Query select;

		protected internal DBProvider provider = null;
		protected INDOManager Db = null;
		/// <summary>
		/// One statement per Query; every Save and Get... call overwrites its CommandText.
		/// </summary>
		protected IStatement stmt = null;
		/// <summary>
		/// In the code shown this flag is only read and written through IsParamQuery.
		/// </summary>
		protected bool isParamQuery = true;
		/// <summary>
		/// Name to value map; a key that matches a schema column is bound as a typed column
		/// parameter in PrepareParameter.
		/// </summary>
		protected internal IDictionary parameters = null;
		protected string commandText = String.Empty;
		/// <summary>
		/// Third and last WHERE source in ParseWhere, used only when neither a filter string nor a
		/// Where object is set.
		/// </summary>
		protected internal Condition conditon = null;
		/// <summary>
		/// Second WHERE source; each Where(...) overload replaces it instead of combining with it.
		/// </summary>
		protected internal Where where = null;
		/// <summary>
		/// Holds the filter text, the first WHERE source; a non-blank filter wins over where and
		/// conditon.
		/// </summary>
		internal FilterParser filterParser = null;
	
		/// <summary>
		/// Aggregate expressions, emitted before the plain select columns.
		/// </summary>
		private FuncCollection funcs = new FuncCollection();
		private JoinCollection joins = new JoinCollection();
		/// <summary>
		/// Mixed list of QueryColumn, SelectCase and nested Query items, written in insertion
		/// order.
		/// </summary>
		private ArrayList columns = new ArrayList();
		private Hashtable groupColumns = new Hashtable();
		/// <summary>
		/// Keyed by column name, so setting the same column twice keeps one assignment holding the
		/// latest value.
		/// </summary>
		private IDictionary setts = new Hashtable();
		/// <summary>
		/// Emitted as DISTINCT only when no aggregates are present.
		/// </summary>
		private bool distinct = false;

		internal Columns insertColumns = null;
		protected internal Values values = null;

		/// <summary>
		/// Replaced as a whole on each GroupBy call.
		/// </summary>
		private GroupBy groupBy = null;
        /// <summary>
        /// 构造查询类的新实例
        /// </summary>
        public Query(string tableName)
		 
        {             
            // Null, empty and whitespace-only names are all rejected before any provider work
            // starts.
            if (tableName == null || tableName.Trim() == "")
            {
                throw new ArgumentNullException("tableName", "表名不允许为空！");
            }
            this.tableName = tableName;
            // This overload always uses the shared manager instance.
            this.Db = NDOManager.Instance; 
			 
            provider = Db.DBProvider;
            // The schema is looked up by the unaliased name.
            table = provider.GetTableSchema(tableName);
			filterParser = new FilterParser(table,provider);


            // The statement comes from the same manager that supplied the provider.
            stmt = Db.CreateStatement();
            parameters = new ParameterDictionary();
			 

		}

		/// <summary>
        /// 构造查询类的新实例
        /// </summary>
		public Query(string tableName,string tableAlias)
			:this(tableName)
		{
			// The alias is set after the chained constructor has loaded the schema for the real
			// table name.
			this.tableAlias = tableAlias;
		}



        /// <summary>
        /// 构造查询类的新实例
        /// </summary>
        public Query(string tableName, INDOManager db)
        {
            if (tableName == null || tableName.Trim() == "")
            {
                throw new ArgumentNullException("tableName", "表名不允许为空！");
            }
            this.tableName = tableName;
            // A null manager falls back to the shared instance.
            this.Db = db == null ? NDOManager.Instance : db;

            provider = Db.DBProvider;
            table = provider.GetTableSchema(tableName);
            filterParser = new FilterParser(table, provider);

            stmt = Db.CreateStatement();
            parameters = new ParameterDictionary();


        }

        /// <summary>
        /// 构造查询类的新实例
        /// </summary>
        public Query(string tableName, string tableAlias, INDOManager db)
            : this(tableName, db)
        {
            this.tableAlias = tableAlias;
        }


		/// <summary>
        /// 构造查询类的新实例
        /// </summary>
        public Query(TableSchema table, INDOManager db)
        {
            // This overload takes the schema directly, so no GetTableSchema lookup happens and the
            // table name is read from the schema.
            if (table == null)
            {
                throw new ArgumentNullException("table", "表Schema不允许为空！");
            }
            this.tableName = table.Name;
			this.table=table;
            this.Db = db == null ? NDOManager.Instance : db;

            provider = Db.DBProvider;
			filterParser = new FilterParser(table,provider);

            stmt = Db.CreateStatement();
            parameters = new ParameterDictionary();


        }


		/// <summary>
		/// 因为外部某些类可能需要访问 Query 的内部成员，所以产增此属性
		/// </summary>
		public virtual TableSchema Table
		{
			get{ return this.table; }
		}

		/// <summary>
		/// Whitespace-only strings count as empty here.
		/// </summary>
		protected internal bool IsNullOrEmpty(string str)
		{
			return str == null || str.Trim() == "";
		}

		protected bool Contains(string source , string dist)
		{
			// True when dist occurs anywhere in source.
			return (source.IndexOf(dist) == -1 ? false : true );
		}


		/// <summary>
		/// 用于控制生成的 Sql 是否为参数化语句
		/// </summary>
		public bool IsParamQuery
		{
			get{return this.isParamQuery ; }
			set{this.isParamQuery = value ; }
		}

        /// <summary>
		///  读取请求的数据 Quote(the `,[,")
		/// </summary>
		public string Quote(string name){
			// Delegates identifier quoting to the provider, so the quoting characters depend on
			// the database in use.
			return provider.Quote(name);
		}
		/// <summary>
		/// 读取查询的参数集合
		/// </summary>
		public IDictionary Params
		{
			get{return this.parameters;}
		}


        /// <summary>
		/// 读取查询的数据库提供者对象
		/// </summary>
		public DBProvider Provider
		{
			get{return this.provider;}
		}


		internal String FilterExpression
		{
			get{
				// The filter is parsed again on every read.
				return filterParser.Parse();
			}
		}


		protected internal string ValidateParamToken(string sql)
		{
			// With no parameters there is nothing to rewrite, and with an "@" prefix the tokens
			// are already in native form.
			if(Params.Count<1) return sql;
			if(provider.NamedPrefix=="@") return sql;

			foreach(DictionaryEntry entry in Params)
			{
				string key = entry.Key.ToString();
				string tokenKey = key.StartsWith("@") ? key : "@"+key;
				sql = sql.Replace(tokenKey,provider.GetNamedParameter(key));
			}
            return sql;
		}
        /// <summary>
        /// 准备参数
        /// </summary>
        protected internal void PrepareParameter()
        {
            ///将_queryParams集合中的参数对象的值，设置在指定的SqlStatement对象上相应的参数中上去。
            if (this.parameters.Count > 0)
            {
				// Keys that match a schema column are bound through the column overload; any other
				// key is bound by name and turns off statement preparation.
				foreach(DictionaryEntry entry in parameters)
				{
					TableSchema.ColumnSchema column = table.Columns[entry.Key.ToString()];  
					if(column !=null)
					{
						stmt.MakeInParam(column,entry.Value);
					}
					else
					{						
						stmt.MakeInParam(entry.Key.ToString(),entry.Value);
						stmt.IsPrepare = false; /// prepare 必须在MakeInParam方式后面 ,
					}
				}
            }
        }


		public QueryColumn this[string columnName]
		{ 
			// q["col"] is shorthand for Column("col"), including the main-table default.
			get{ return this.Column(columnName);}
		} 

		public QueryColumn this[string columnName ,string alias]
		{ 
			get
			{ 
				QueryColumn col =  this.Column(columnName);
				// The alias is set on a freshly created column, so no earlier column is affected.
				col.ColumnAlias = alias;
				return col;
			}
			 
		} 

		public QueryColumn this[string tableName ,string columnName ,string alias]
		{ 		
			get{ 		
				// This indexer sets the table exactly as given, with no main-table default.
				QueryColumn col =  new QueryColumn(tableName,columnName,alias);
				col.Query = this;
				return col;
			}				
		} 

		public QueryColumn Column(string column)
		{ 
			QueryColumn queryColumn = new QueryColumn(column);

			/// 如果限定的表名为空则,设置为主表的表名
			if(queryColumn.TableName == null || queryColumn.TableName.Trim() == ""){
				// Fills in MainTable, which is the alias when one is set; for example, with alias
				// "u", Column("name") gets table "u".
				queryColumn.TableName = this.MainTable;
			}	
			queryColumn.Query = this;
			return queryColumn;
		}

		public QueryColumn Column(string tableName , string column)
		{ 
			// Here the table is taken exactly as given, even if blank.
			QueryColumn queryColumn = new QueryColumn(tableName,column);
			queryColumn.Query = this;
			return queryColumn;
		}

		public QueryColumn Column(string tableName , string column ,string alias)
		{ 
			QueryColumn queryColumn = new QueryColumn(tableName,column,alias);
			queryColumn.Query = this;
			return queryColumn;
		}
		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query SelectColumn(string column)
		{ 
			// Goes through Column, so an unqualified name gets the main table.
			QueryColumn queryColumn = this.Column(column);
			/// 将选择列添加到集合中保存
			columns.Add(queryColumn);
			return this;
		}

		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query _(string column)
		{ 
			/// 将选择列添加到集合中保存
			columns.Add(this.Column(column));
			// Same as SelectColumn(string), in short form.
			return this;
		}


		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query SelectColumn(string tableName , string column)
		{ 
			// Unlike the single-argument overload, no main-table default is applied.
			QueryColumn queryColumn = new QueryColumn(tableName,column);
			queryColumn.Query = this;
			/// 将选择列添加到集合中保存
			columns.Add(queryColumn);
			return this;
		}

		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query _(string tableName , string column)
		{ 
			QueryColumn queryColumn = new QueryColumn(tableName,column);
			queryColumn.Query = this;
			/// 将选择列添加到集合中保存
			columns.Add(queryColumn);
			return this;
		}

		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query SelectColumn(string tableName ,string column ,string columnAlias)
		{ 
			QueryColumn queryColumn = new QueryColumn(tableName,column,columnAlias);
			queryColumn.Query = this;
			/// 将选择列添加到集合中保存
			columns.Add(queryColumn);
			return this;
		}

		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query _(string tableName ,string column ,string columnAlias)
		{ 
			QueryColumn queryColumn = new QueryColumn(tableName,column,columnAlias);
			queryColumn.Query = this;
			/// 将选择列添加到集合中保存
			columns.Add(queryColumn);
			return this;
		}
		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query SelectColumn(QueryColumn col)
		{ 
			// The column is rebound to this query even if another query built it.
			col.Query = this;
			/// 将选择列添加到集合中保存
			columns.Add(col);
			return this;
		}

		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query _(QueryColumn col)
		{ 
			col.Query = this;
			/// 将选择列添加到集合中保存
			columns.Add(col);
			return this;
		}

		/// <summary>
		/// 添加子查询列
		/// </summary>
		public Query _(Query query)
		{ 
			// A null subquery is ignored; otherwise it is later rendered in parentheses as a
			// scalar select item.
			if( query != null)
				/// 将选择列添加到集合中保存
				columns.Add(query);
			return this;
		}

		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query __(params object[] selectList)
		{ 
			// Short form of Select.
			return this.Select(selectList);		
		}

		/// <summary>
		/// 添加选择列
		/// </summary>
		public Query Select(params object[] selectList)
		{ 
			// A null or empty list is a no-op. Items are handled one at a time, so a bad item
			// throws only after the earlier items have already been added.
			if(selectList != null && selectList.Length>0)
			{
				foreach(object o in selectList){
					if(o is string) {
						columns.Add(this.Column((string)o)); 
					}else if(o is QueryColumn){
						((QueryColumn)o).Query = this; 
						columns.Add(o);
					} else if(o is SelectCase){
						((SelectCase)o).Query = this; 
						columns.Add(o);
					} else if(o is Query){
						columns.Add(o);
					} else {
						// Integers, dates and other objects are rejected; only string,
						// QueryColumn, SelectCase and Query are accepted.
						throw new ArgumentException("selectList 中的成员必须是字符串或QueryColumn类型!","selectList"); 
					}					
				}				
			}
			return this;		
		}

		public Query AddFunc(Func func)
		{
			/// 如果限定的表名为空则,设置为主表的表名
			if(	func.TableName == null || 
				func.TableName.Trim() == "")
			{
				// Aggregates without a table get MainTable, matching the default used for columns.
				func.TableName = this.MainTable;
			}	
			func.Query = this;
			this.funcs.Add(func);
			return this;
		}

		public Query Count(string column)
		{
			// This adds a COUNT aggregate to the select list; the parameterless Count() instead
			// runs a row count.
			return this.AddFunc(Func.Count(column));
		}

		public Query Sum(string column)
		{
			return AddFunc(Func.Sum(column));
		}

		public Query Avg(string column)
		{
			return AddFunc(Func.Avg(column));
		}

		public Query Min(string column)
		{
			return AddFunc(Func.Min(column));
		}

		public Query Max(string column)
		{
			return AddFunc(Func.Max(column));
		}

		public Query Count(string tableName,string column)
		{
			return AddFunc(Func.Count(tableName,column));
		}

		public Query Sum(string tableName, string column)
		{
			return AddFunc(Func.Sum(tableName,column));
		}

		public Query Avg(string tableName, string column)
		{
			return AddFunc(Func.Avg(tableName,column));
		}

		public Query Min(string tableName, string column)
		{
			return AddFunc(Func.Min(tableName, column));
		}

		public Query Max(string tableName, string column)
		{
			return AddFunc(Func.Max(tableName, column));
		}


		public Query Count(string tableName,string column ,string alias)
		{
			return AddFunc(Func.Count(tableName,column ,alias));
		}

		public Query Sum(string tableName, string column ,string alias)
		{
			return AddFunc(Func.Sum(tableName,column ,alias));
		}

		public Query Avg(string tableName, string column ,string alias)
		{
			return AddFunc(Func.Avg(tableName,column,alias));
		}

		public Query Min(string tableName, string column ,string alias)
		{
			return AddFunc(Func.Min(tableName, column,alias));
		}

		public Query Max(string tableName, string column ,string alias)
		{
			return AddFunc(Func.Max(tableName, column,alias));
		}

		public Join InnerJoin(string joinTable)
		{
			// The join is registered before it is returned, so chaining continues on the Join and
			// its condition is set there.
			Join join = new Join(joinTable).InnerJoin;
			join.Query = this;
			this.joins.Add(join);
			return join;
		}

		public Join FullJoin(string joinTable)
		{
			Join join = new Join(joinTable).FullJoin;
			join.Query = this;
			this.joins.Add(join);
			return join;
		}

		public Join LeftJoin(string joinTable)
		{
			Join join = new Join(joinTable).LeftJoin;
			join.Query = this;
			this.joins.Add(join);
			return join;
		}

		public Join RightJoin(string joinTable)
		{
			Join join = new Join(joinTable).RightJoin;
			join.Query = this;
			this.joins.Add(join);
			return join;
		}

		/// <summary>
		/// Builds a Where bound to this query but does not attach it; pass it to Where(Where) to
		/// use it.
		/// </summary>
		public Where NewWhere(string columnName , object value)
		{

			return new Where(this,new SimpleCriteria(Op.Equals,columnName,value));
		}


		public Where NewWhere(string columnName ,Op op, object value)
		{
			return new Where(this,new SimpleCriteria(op,columnName,value));

		}

		public Where NewWhere(ICriteria criteria )
		{
			return new Where(this,criteria);
		}


		public Where NewWhere(string tableName,string columnName , object value)
		{
			return new Where(this,new SimpleCriteria(Op.Equals,tableName,columnName,value));
		}


		public Where NewWhere(string tableName ,string columnName ,Op op, object value)
		{
			return new Where(this,new SimpleCriteria(op,tableName,columnName,value));

		}

		public Condition NewCondition(string columnName)
		{
			Condition condition = new Condition(columnName);
			// An unqualified condition defaults to MainTable, as Column does.
			if (condition.TableName == null || condition.TableName.Trim() == "")
			{
				condition.TableName = this.MainTable;
			}
			condition.Query = this;
			return condition;
		}

		public Condition NewCondition(string tableName , string columnName)
		{
			Condition condition = new Condition(tableName,columnName);
			condition.Query = this;
			return condition;
		}

		public Query Where(string columnName , object value)
		{
			// Replaces any earlier Where object; filter text, if set, still takes precedence at
			// SQL time.
			this.where = new Where(this,new SimpleCriteria(Op.Equals,columnName,value));
			return this;
		}


		public Query Where(string columnName ,Op op, object value)
		{
			this.where = new Where(this,new SimpleCriteria(op,columnName,value));
			return this;
		}

		public Query Where(ICriteria criteria )
		{
			this.where = new Where(this,criteria);
			return this;
		}


		public Query Where(string tableName,string columnName , object value)
		{
			this.where = new Where(this,new SimpleCriteria(Op.Equals,tableName,columnName,value));
			return this;
		}


		public Query Where(string tableName ,string columnName ,Op op, object value)
		{
			this.where = new Where(this,new SimpleCriteria(op,tableName,columnName,value));
			return this;
		}

		public Query Where(Where where)
		{
			this.where = where;
			return this;
		}


		public Query Where(Condition con)
		{
			// Unqualified conditions get MainTable.
			if(!con.Equals(null)){
			if(con.TableName == null || con.TableName.Trim().Length == 0)con.TableName = this.MainTable;
			}
			// A condition built by another Query carries that query's parameters, so they are
			// copied here before the condition is rebound to this one.
			if(!con.Query.Equals(this))
			{
				foreach(DictionaryEntry p in con.Query.parameters)
				{ 
					this.parameters.Add(p.Key,p.Value);
				}
				con.Query = this;
			}
			conditon = con;
			return this;
		}

		public Query Filter(string filter)
		{
			// A non-blank filter overrides both Where and Condition in ParseWhere and in Count.
			this.filterParser.Filter = filter;
			return this;
		}

		public SelectCase Case(string column)
		{
			// The returned case expression is bound to this query but not selected until it is
			// passed to Select.
			SelectCase st = new SelectCase(column);
			st.Query = this;
			return st;
		}

		public Query AddParam(string parmaName ,object value)
		{
			// A name equal to a schema column is bound with that column's type when the statement
			// is prepared.
			parameters.Add(parmaName,value);
			return this;
		}

		public string MainTable
		{
			get{
				// Blank aliases fall back to the table name.
				if(tableAlias == null || tableAlias.Trim() == "")
				{
					return this.tableName;
				}
				return this.tableAlias;
			}
		}
        internal FuncCollection Funcs
        {
            get { return funcs; }
        }

        internal JoinCollection Joins
        {
            get { return joins; }
        }

		#region 基于操作
		/// <summary>
		/// A property with a side effect: reading it sets the DISTINCT flag, and Clear does not
		/// reset it.
		/// </summary>
		public Query Distinct{
			get{
				this.distinct = true;
				return this;			
			}				
		}

		public Query Set(string columnName , object value)
		{			
			ArgumentValidation.CheckForNullReference(columnName,"columnName");
			// Only columns present in the schema can be assigned; others throw before anything is
			// stored.
			if(this.Table.Columns[columnName] == null)
			{
				throw new ActiveRecordException("列:"+columnName+" 不存在!");
			}
			if(setts.Contains(columnName))
			{
				UpdateSet upd = setts[columnName] as UpdateSet;
				upd.ParamValue = value;
			}else
			{
				// The assignment uses the unaliased table name.
				UpdateSet upd = new UpdateSet(this.tableName,columnName,value);
				upd.Query = this;
				setts[columnName] = upd;
			}
			return this;
		}

 

		public Query Columns(params string[] columns)
		{ 
			// Replaces the column list of the INSERT.
			insertColumns = new Columns(columns);
			return this;
		}

 
		public Query Values(params object[] values)
		{
			// Values are bound to this query so they can add parameters to it.
			this.values = new Values(this,values);
			return this;
		}


		public Query Select(Query selectQuery)
		{
			// This sets the INSERT source query; to add a subquery as a select item, use _(Query)
			// or Select(params object[]).
			this.select = selectQuery;
			return this;
		}


		public Query Desc(params string[] columns)
		{
			// The first Asc or Desc creates the shared OrderBy, and later calls add to the same
			// one.
			if(orderBy == null)
			orderBy = new OrderBy();
			orderBy.Desc(columns);
			return this;
		}

		public Query Asc(params string[] columns)
		{
			if(orderBy == null)
			orderBy = new OrderBy();
			orderBy.Asc(columns);
			return this;
		}


		public Query GroupBy(params string[] columns)
		{
			// Each call discards the previous group list.
			groupBy = new GroupBy(columns);
			return this;
		}

		#endregion 基于操作

 
		public bool IsSingleTableQuery
		{
			get{
					// True when no joins have been added.
					return joins.Count == 0;
			}
		}


		public void Clear()
		{
			where = null;
			orderBy = null;
			parameters.Clear();
			this.filterParser.Filter = "";
			joins.Clear();
			funcs.Clear();
			columns.Clear();
			groupColumns.Clear();
			values = null;
			insertColumns = null;
			setts.Clear();
		}
		#region 基于执行
		private int Save(string sql)
		{
			// The text is set first, then parameters are bound. Clear runs after the update, so
			// this statement's parameters do not leak into the next one.
			stmt.CommandText = sql;
			PrepareParameter();
			int returnValue =  stmt.Update();
			Clear();
			return returnValue;
		}


		/// <summary>
		/// Appends at most one WHERE clause, from the first non-empty source in the order filter,
		/// Where, Condition. Only the filter path rewrites parameter tokens for the provider.
		/// </summary>
		protected void ParseWhere(ref StringBuilder sql, string whereOperator)
		{
			if(!IsNullOrEmpty(filterParser.Filter)){
				sql.Append(whereOperator)
				   .Append(Cons.NewLineTab+ValidateParamToken(this.filterParser.Parse()));
				return;
			}
			if(this.where != null){
				sql.Append(whereOperator)
				   .Append(Cons.NewLineTab+where.SqlString);
				return;
			}
			if(!Condition.Equals(conditon,null) && !IsNullOrEmpty(conditon.GenerateSqlString())){
				sql.Append(whereOperator)
				   .Append(Cons.NewLineTab+conditon);
				return;
			}
		}

		/// <summary>
		/// 生成插入语句。
		/// </summary>
		public virtual string GenerateInsertSql()
		{
			// Two shapes: INSERT INTO t [(cols)] SELECT ... when a source query is set, or INSERT
			// INTO t [(cols)] VALUES (...) otherwise.
			StringBuilder insertSql = new StringBuilder("INSERT INTO ")
				.Append(Quote(this.tableName));
			if(this.select != null)
			{
				if(insertColumns != null)
				{
					insertSql.Append(" (").Append(insertColumns.SqlString).Append(")");
				}
				insertSql.Append(Environment.NewLine)
				.Append(select.GenerateSelectSql());
				// Only this query's statement runs, so the source query's parameters are merged
				// into this one.
				if(select.parameters.Count > 0)
				{
					foreach(DictionaryEntry p in select.parameters)
					{ 
						this.parameters.Add(p.Key,p.Value);
					}
				}
			}else {
			if(insertColumns != null)
			{
				insertSql.Append(" (")
					.Append(Environment.NewLine)
					.Append("\t")
					.Append(insertColumns.SqlString)
					.Append(Environment.NewLine)
					.Append(") VALUES (");
			}else{
				// Without a column list, the values are matched to the table's columns by
				// position.
				insertSql.Append(" VALUES ")
					.Append("( ");
			}

			insertSql.Append(Environment.NewLine)
				.Append("\t")
				.Append(values.SqlString)
				.Append(Environment.NewLine)
				.Append(")");
			}

			commandText = insertSql.ToString();
			return commandText;
		}
		/// <summary>
		/// 生成删除语句。
		/// </summary>
		public virtual string GenerateDeleteSql()
		{
			// With no filter, Where or Condition, no WHERE clause is written and the statement
			// targets every row.
			StringBuilder sql = new StringBuilder("DELETE FROM ")
				.Append(Quote(this.tableName))
				.Append(Environment.NewLine);
			ParseWhere(ref sql,"WHERE ");
			commandText = sql.ToString();
			return commandText;
			
		}
		/// <summary>
		/// 生成更新语句。
		/// </summary>
		public virtual string GenerateUpdateSql()
		{
			// Returns null when Set was never called.
			if(setts.Count < 1){
				return null;}

			StringBuilder sql = new StringBuilder("UPDATE ")
				.Append(Quote(this.tableName))
				.Append(" SET ")
				.Append(Cons.NewLineTab);
			
			foreach(DictionaryEntry entry in setts)
			{
				UpdateSet us = entry.Value as UpdateSet;
				sql.Append(us.SqlString);
			}
			// Removes the trailing character after the last assignment; this relies on each
			// UpdateSet.SqlString ending in a one-character separator.
			sql.Remove(sql.Length-1,1);
			sql.Append(Environment.NewLine);			
			ParseWhere(ref sql,"WHERE ");

			commandText = sql.ToString();
			return commandText;
			
		}
		/// <summary>
		/// 生成分页查询语句。
		/// </summary>
		public string GenerateSqlForPage(int currentPageIndex , int pageSize)
		{
			// Wraps the full SELECT in the provider's paging SQL, ordered ascending by the first
			// key column, so the table must have a key. Both stmt.CommandText and commandText
			// receive the result.
			stmt.CommandText= commandText = Db.DBProvider.GenerateSqlForPageBySql(this.GenerateSelectSql(),
				                                            currentPageIndex,
															pageSize,
															this.Table.key.Columns[0].Name,
															"ASC");
         
			return commandText;
		}

        /// <summary>
        /// 生成分页查询语句。
        /// </summary>
        public string GenerateSqlForPage(string keyName, int currentPageIndex, int pageSize)
        {
			// Same as the overload above, but the caller names the ordering column.
			stmt.CommandText= commandText = Db.DBProvider.GenerateSqlForPageBySql(this.GenerateSelectSql(),
                                                            currentPageIndex,
                                                            pageSize,
                                                            keyName,
                                                            "ASC");

            return commandText;
        }

		/// <summary>
        /// 生成查询语句。
        /// </summary>
        public virtual string GenerateSelectSql()
        {
            if (tableName == null || tableName.Trim() == "")
            {
                throw new ArgumentNullException("tableName", "表名不允许为空！");
            } 
  
            // Order of parts: aggregates, or DISTINCT when there are none, then columns, then "*"
            // only when both lists are empty. For example, Count("id") plus SelectColumn("name")
            // gives SELECT COUNT(...), name, where the aggregate's comma is kept and the last
            // column's comma is removed.
            StringBuilder sql = new StringBuilder("SELECT ");

            //基于操作查询 
			if(funcs.Count > 0)
			{ 
				foreach(Func func in funcs){ 
					sql.Append(Cons.NewLineTab).Append(func.SqlString+",");  
				}
				// The aggregate's trailing comma is kept when columns follow, and removed when
				// they do not.
				if(columns.Count == 0)sql.Remove(sql.Length-1,1);
			}else if(distinct){
				sql.Append("DISTINCT ");
			}
			 
			if(columns.Count !=0){ 
				foreach(object column in columns){ 
					if(column is QueryColumn){
						// The column's text comes from its string conversion.
						sql.Append(Cons.NewLineTab+(string)(column as QueryColumn)+",");	
					}else if(column is SelectCase){
						sql.Append(Cons.NewLineTab+ (column as SelectCase).GenerateSqlString() + ",");	
					} else if(column is Query){
						// A nested query is generated inline, which also overwrites that query's
						// own commandText.
						sql.Append(Cons.NewLineTab+"("+ (column as Query).GenerateSelectSql() + "),");	
					}
				}
				// Removes the comma left after the last select item.
				sql.Remove(sql.Length-1,1);
			}else if(funcs.Count == 0){
				sql.Append(" * ");
			}
			sql.Append(Environment.NewLine +"FROM "+ Quote(tableName) +" ");
			if(!IsNullOrEmpty(tableAlias)){
				// The alias follows the quoted table name, which lets joins and columns refer to
				// it.
				sql.Append(tableAlias + " ");
			}
			if(joins.Count > 0){ 
				foreach(Join join in joins){ 
					sql.Append(Environment.NewLine + join.SqlString);
				}				
			}
			sql.Append(Cons.NewLine);
			// ParseWhere runs after the joins, so any join conditions are written before the WHERE
			// clause.
			ParseWhere(ref sql , "WHERE ");
			if(groupBy != null){ 
				sql.Append(Environment.NewLine + groupBy.SqlString );	 
			}
 
			if(orderBy != null)
			{
				sql.Append(Environment.NewLine + orderBy.SqlString );
			}
			 
            commandText = sql.ToString();
			return commandText;
		}
		
		/// <summary>
		/// Copies every parameter by name onto the statement's collection, without the column-based
		/// typing PrepareParameter applies.
		/// </summary>
		private void PrepareSelectSql()
		{ 
			stmt.CommandText = this.GenerateSelectSql();
			foreach(DictionaryEntry p in this.parameters) 
			{ 
				stmt.Parameters.Add(p.Key,p.Value);
			}
		}

		private void PrepareSqlForPage(int currentPageIndex , int pageSize)
		{ 
			// GenerateSqlForPage has already set stmt.CommandText; this assignment sets it again
			// to the same text.
			stmt.CommandText = this.GenerateSqlForPage(currentPageIndex,pageSize);
			foreach(DictionaryEntry p in this.parameters) 
			{ 
				stmt.Parameters.Add(p.Key,p.Value);
			}		
		}

        private void PrepareSqlForPage(string keyName,int currentPageIndex, int pageSize)
        {
            stmt.CommandText = this.GenerateSqlForPage(keyName,currentPageIndex, pageSize);
            foreach (DictionaryEntry p in this.parameters)
            {
                stmt.Parameters.Add(p.Key, p.Value);
            }
        }

		/// <summary>
		/// 插入数据库。
		/// </summary>
		public virtual int Insert()
		{
			// Save clears the builder afterwards, so Values and Columns must be given again before
			// the next Insert.
			return Save(this.GenerateInsertSql());
		}
		
		/// <summary>
		/// 更新数据库。
		/// </summary>
		public virtual int Update()
		{
			// A null from GenerateUpdateSql (no Set calls) is passed to Save unchanged.
			return Save(this.GenerateUpdateSql());
		}

		/// <summary>
		/// 删除数据库。
		/// </summary>
		public virtual int Delete()
		{
			return Save(this.GenerateDeleteSql());
		}

		/// <summary>
		/// 按主键删除记录
		/// </summary>
		/// <returns></returns>
		public virtual int Delete(object key)
		{
			//查找key
			this.Where(this.Table.key.Columns[0].Name,key);
			return Save(this.GenerateDeleteSql());
		}

		/// <summary>
		/// 删除表中的全部记录
		/// </summary>
		/// <returns></returns>
		public virtual int DeleteAll()
		{
			// Bypasses Save, so no parameters are bound and the builder state is not cleared.
			this.stmt.CommandText = "DELETE FROM "+this.Quote(this.tableName);
			return this.stmt.Update();
		}


		public object GetScalar()
		{ 
			// Clear runs after execution, so the next query on this instance starts with empty
			// columns, joins and parameters.
			PrepareSelectSql();
			object returnValue = stmt.GetScalar();
			Clear();//清除执行过的Columns
			return returnValue;
		}

		public IDataReader GetReader()
		{ 
			PrepareSelectSql();
			// Only the builder is cleared; the reader stays open and belongs to the caller.
			IDataReader returnValue = stmt.GetReader();
			Clear();//清除执行过的Columns
			return returnValue;
		}

        /// <summary>
        /// 返回可以向后滚动，不可以更新的结果集。
        /// </summary> 
        public IDataReader GetReader(int currentPageIndex, int pageSize)
        {
            // Pages by the first key column.
            PrepareSqlForPage(currentPageIndex, pageSize);
            IDataReader returnValue = stmt.GetReader();
            Clear();//清除执行过的Columns
            return returnValue;
        }

		/// <summary>
		/// 返回可以向后滚动，不可以更新的结果集。
		/// </summary> 
		public IDataReader GetReader(string keyName,int currentPageIndex, int pageSize)
		{
			PrepareSqlForPage(keyName, currentPageIndex, pageSize);
			IDataReader returnValue = stmt.GetReader();
			Clear();//清除执行过的Columns
			return returnValue;
		}

		/// <summary>
		/// 返回DataTable对象。
		/// </summary>
		public DataTable GetDataTable()
		{
			// Same flow as GetScalar, but it returns the full result table.
			PrepareSelectSql();
			DataTable returnValue = stmt.GetDataTable();
			Clear();//清除执行过的Columns
			return returnValue;
		}


		/// <summary>
		/// 返回DataTable对象。
		/// </summary> 
		public DataTable GetDataTable(int currentPageIndex, int pageSize)
		{
			// The page is cut by the provider's SQL, not in memory.
			PrepareSqlForPage(currentPageIndex, pageSize);
			DataTable returnValue = stmt.GetDataTable();
			Clear();//清除执行过的Columns
			return returnValue;
		}

		/// <summary>
		/// 返回DataTable对象。
		/// </summary> 
		public DataTable GetDataTable(string keyName, int currentPageIndex, int pageSize)
		{
			PrepareSqlForPage(keyName, currentPageIndex, pageSize);
			DataTable returnValue = stmt.GetDataTable();
			Clear();//清除执行过的Columns
			return returnValue;
		}

		/// <summary>
		/// 返回多个结果集DataSet对象。
		/// </summary>
		public DataSet GetDataSet()
		{
			PrepareSelectSql();
			// Returns every result set the statement produces.
			DataSet returnValue	= stmt.GetDataSet();
			Clear();//清除执行过的Columns
			return returnValue;
		}

		/// <summary>
		/// 返回分页的DataSet对象。
		/// </summary> 
		public DataSet GetDataSet(int currentPageIndex, int pageSize)
		{
			PrepareSqlForPage(currentPageIndex, pageSize);
			DataSet returnValue = stmt.GetDataSet();
			Clear();//清除执行过的Columns
			return returnValue;
		}

        /// <summary>
        /// 返回分页的DataSet对象。
        /// </summary> 
        public DataSet GetDataSet(string keyName, int currentPageIndex, int pageSize)
        {
            PrepareSqlForPage(keyName, currentPageIndex, pageSize);
            DataSet returnValue = stmt.GetDataSet();
            Clear();//清除执行过的Columns
            return returnValue;
        }

		/// <summary>
		/// 返回满足条件的记录数。
		/// </summary>
        public long Count()
        {
            // Builds its own COUNT(*) statement without the alias, joins, columns, GROUP BY or
            // ORDER BY, so only the WHERE source affects the result.
            StringBuilder sql = new StringBuilder("SELECT COUNT(*) FROM ").Append(Quote(tableName));
            if (filterParser.Filter != null && filterParser.Filter.Trim() != "")
            {
                sql.Append(Environment.NewLine)
                   .Append("WHERE")
                   .Append(Cons.NewLineTab)
                   .Append(this.FilterExpression);
                // Only the filter path needs token rewriting, as in ParseWhere.
                stmt.CommandText = this.ValidateParamToken(sql.ToString());
            }
            else if (where != null)
            {
                sql.Append(Environment.NewLine)
                   .Append("WHERE")
                   .Append(Cons.NewLineTab)
                   .Append(where.SqlString);

                stmt.CommandText = sql.ToString();
            }
            else
            {
                // A Condition given to Where is added here, as the other statements add it.
                ParseWhere(ref sql, Environment.NewLine + "WHERE");
                stmt.CommandText = sql.ToString();
            }

            // Binds typed parameters exactly as Save does.
            PrepareParameter();
            object obj = stmt.GetScalar();
            this.Clear();
            // The scalar is converted through its string form, so an integer 42 becomes 42L; a
            // null result returns -1.
            if (obj != null) return long.Parse(obj.ToString());
            return -1;
        }
		#endregion 基于执行 
		
	}
}
