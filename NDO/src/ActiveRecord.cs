using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using NDO.Provider;

namespace NDO
{
	/// <summary>
    ///ActiveRecord类实现了ActiveRecord模式中的所有需要功能(读操作、写操作)
	/// </summary>
    public class ActiveRecord
    {
        /// <summary>
        /// Set only by the TableName setter, which loads the schema into table at the same time, so
        /// the two always describe the same table.
        /// </summary>
        private string tableName;
        private TableSchema table;
        internal NDO.Provider.DBProvider provider = null;
        protected void Init(string tableName)
		{
            // A record built without an explicit manager uses the shared NDOManager.Instance.
            Init(tableName, NDOManager.Instance);
		}

        /// <summary>
        /// The order matters. TableName needs the provider to fetch the schema. SetDefaults needs
        /// that schema. The query is built last so it sees a fully set up record.
        /// </summary>
        protected void Init(string tableName, INDOManager db)
        {
            // A null manager falls back to the shared instance, so the provider below is never
            // read from a null Db.
            this.Db = null == db ? NDOManager.Instance : db;
            this.provider = this.Db.DBProvider;
            this.TableName = tableName;
            // This fills every column with its type default and then clears the dirty state, so a
            // fresh record starts out clean.
            this.SetDefaults();
            this.query = new ARQuery(this);
            // A freshly built record counts as new, so its first Save inserts.
            this.MarkNew();
        }

		/// <summary>
		/// This hashtable holds the dirty state of columns
		/// </summary>
		internal IDictionary dirtyColumnSettings = new Hashtable();
		/// <summary>
		/// A particular class can have its own DB connection
		/// </summary>
		internal INDOManager Db = null;
		/// <summary>
		/// The query object of this record
		/// </summary>
		protected Query query = null;
		private bool IsLoaded = false;
		/// <summary>
		/// flag for a new object
		/// </summary>
		private bool isNew = true;
		/// <summary>
		/// flag for a dirty object
		/// </summary>
		private bool isDirty = false;
		
		/// <summary>
		/// Class private 
		/// </summary>
		private ColumnSettingCollection settings = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ActiveRecord()
        {
            // The runtime class name is used as the table name, so a subclass maps to the table
            // that has the same name as the subclass.
            this.Init(this.GetType().Name);
        }
        /// <summary>
        /// 提供指定DBManager的构造函数
        /// </summary>
        /// <param name="db"></param>
        public ActiveRecord(INDOManager db)
        {
            this.Init(this.GetType().Name, db);
        }

        /// <summary>
        /// 提供指定TableName的构造函数
        /// </summary>
        /// <param name="tableName"></param>
        public ActiveRecord(string tableName)
        {
           Init(tableName);
        }

        public ActiveRecord(string tableName, INDOManager db)
        {
            Init(tableName, db);
        }

        public ActiveRecord(string tableName, string connectionString)
		{
			// Each connection string gets its manager from NDOManager.GetInstance rather than from
			// the shared default.
			this.Init(tableName, NDOManager.GetInstance(connectionString));
		}

        /// <summary>
        /// 将所有列设置为默认值
        /// </summary>
        protected void SetDefaults()
        {
            // SetValue marks the record and each column dirty, so both flags are reset after the
            // loop.
            for (int i = 0; i < table.Columns.Count; i++)
            {
                this.SetValue(table.Columns[i].Name, this.GetDefaultValue(table.Columns[i]));
            }
            this.isDirty = false;
            this.dirtyColumnSettings.Clear();
        }
		
		/// <summary>
		/// Creates a condition
		/// </summary>
		/// <param name="columnName"></param>
		/// <returns></returns>
		public Condition NewCondition(String columnName)
		{
            // The condition is tied to this record's query, so it narrows what the later Load,
            // Find, Count and Delete calls act on.
            Condition condition = new Condition(tableName, columnName);
			condition.Query = this.query;
			return condition; 
		}

		/// <summary>
		/// The query object
		/// </summary>
		public Query Query
		{
			get{return query;}
		}

		/// <summary>
        /// 得到此类信息
        /// </summary>
        /// <returns></returns>
        public string Inspect()
		{
			return this.Inspect(true);
		}
        /// <summary>
        ///得到此类信息
        /// </summary>
        /// <param name="useHtml">是否输出为 HTML格式</param>
        /// <returns></returns>
        public string Inspect(bool useHtml)
        {
            StringBuilder b = new StringBuilder();
            string buffer = "";


            if (useHtml)
            {
                b.Append("<table><tr><td colspan=2><h3>" + this.Table.Name + " Inspection</h3></td></tr>");

                //写语句
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    //加列名
                    object columnValue = this.GetValue(table.Columns[i].Name);
                    // A column that was never set, or was skipped as a database null when loading,
                    // is shown as the text NULL.
                    string columnValueStr = ((columnValue == null) ? "NULL" : columnValue.ToString());
                    b.Append("<tr><td><b>" + table.Columns[i].Name + "</b></td>"
                        + "<td>" + columnValueStr + "</td></tr>");

                }
                b.Append("</table>");
                buffer = b.ToString();
            }
            else
            {
                b.Append("#################" + this.Table.Name + " Inspection ####################\r\n");

                //写语句
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    //加列名
                    object columnValue = this.GetValue(table.Columns[i].Name);
                    string columnValueStr = ((columnValue == null) ? "NULL" : columnValue.ToString());

                    b.Append(table.Columns[i].Name + ": " + columnValueStr + "\r\n");
                }
                b.Append("#############################################################################\r\n");
                buffer = b.ToString();
            }
            return buffer;
        }

        /// <summary>
        /// 得到 被修改的数据库列的信息
        /// </summary>
        /// <param name="useHtml"></param>
        /// <returns></returns>
        public string InspectDirtyColumn(bool useHtml)
        {
            StringBuilder b = new StringBuilder();
            string buffer = "";
            if (useHtml)
            {
                b.Append("<table><tr><td colspan=2><h3>" + this.Table.Name + " Dirty Columns Inspection</h3></td></tr>");

                // Only columns set since the last load or default reset appear here. Their values
                // are never null because SetValue ignores nulls.
                foreach (DictionaryEntry d in this.dirtyColumnSettings)
                {
                    b.Append("<tr><td><b>" + d.Key.ToString() + "</b></td>"
                        + "<td>" + d.Value.ToString() + "</td></tr>");

                }
                b.Append("</table>");
                buffer = b.ToString();
            }
            else
            {
                b.Append("#################" + this.Table.Name + "  Dirty Columns Inspection ####################\r\n");

                foreach (DictionaryEntry d in this.dirtyColumnSettings)
                {
                    b.Append(d.Key.ToString() + ": " + d.Value.ToString() + "\r\n");
                }
                b.Append("#############################################################################\r\n");
                buffer = b.ToString();
            }
            return buffer;
        }
        /// <summary>
        /// 是否仍然为新对象（此类尚未保存到数据库中）
        /// </summary>
		public bool IsNew
		{
			get { return isNew; }
		}

        /// <summary>
        /// 此类是否在创建之后已经被修改过
        /// </summary>
		public bool IsDirty
		{
			get { return isDirty; }
		}

		private void MarkNew()
		{ 
			isNew = true;
		}

		private void MarkDirty()
		{ 
			isDirty = true;
		}

        /// <summary>
        /// 当此类需要保存或重新保存时，调用此方法，以指示此类已经不属于新创建的类，以遵循先创建后保存同一个类不会出错的原则。
        /// </summary>
		private void MarkOld()
		{ 
			isNew = false;
		}

        /// <summary>
        /// 用于装载或卸载此类表中相应的列信息。
        /// </summary>
		public string TableName
		{
            get { return tableName; }
            set
            { 
				// The schema is fetched again only when the name actually changes, so assigning
				// the same name costs nothing.
				if(tableName != value)
				{
                    table = provider.GetTableSchema(value);
                    tableName = value;
				}
			}
		}

		/// <summary>
		/// The default depends only on the column's DbType. Any type not listed, numerics included,
		/// gets a boxed int 0.
		/// </summary>
		public object GetDefaultValue(TableSchema.ColumnSchema column)
		{
			switch(column.DbType)
			{
				case DbType.AnsiString:
				case DbType.AnsiStringFixedLength:
				case DbType.String:
				case DbType.StringFixedLength:
					return String.Empty;
				case DbType.Date:
				case DbType.DateTime:
					return new DateTime(1900,1,1);
				case DbType.Boolean:
					return false;
				case DbType.Guid:
					// This creates a new Guid on every call, so two fresh records never share a
					// default Guid key.
					return Guid.NewGuid();
				default:
					return 0;
			}
		}
		
		public object GetDefaultValue(string columnName)
		{
			return GetDefaultValue(table.Columns[columnName]);
		}

        /// <summary>
        /// 属性 : 返回此类对应数据库表的Schema结构描述对象
        /// </summary>
		public TableSchema Table
		{
			get{return table;}
			set{table = value;}
		}


        /// <summary>
        /// 设置某一列的值
        /// </summary>
        /// <param name="columnName">要设置的数据库列名</param>
        /// <param name="oValue">要设置的值</param>
		public void SetValue(string columnName, object oValue)
		{
			//Someone used the class by overloading the columns
			//but did not set the DefaultValue
			if(settings == null)
			{
				// The collection is created on first use, because SetValue can run from
				// SetDefaults before anything else has touched settings.
				settings = new ColumnSettingCollection();
			}

			// For columns missing from the schema, GetDefaultValue runs before the null check, so
			// any failure there happens before anything is stored.
			GetDefaultValue(columnName);

			// A null value is ignored. Setting a column to null leaves its previous value in place
			// and does not mark anything dirty.
			if (oValue != null)
			{
				//Mark the class as dirty
				this.MarkDirty();
				//Store the setting of the column
				this.settings[columnName] = oValue;
				//Store the dirtied columns
				this.dirtyColumnSettings[columnName] = oValue;
			}
		}

        /// <summary>
        /// 由列名取得 此类的某个对象值
        /// </summary>
        /// <param name="columnName">表的列名</param>
        /// <returns>此类的某个对象值</returns>
        public object GetValue(string columnName)
        {
            object rVal = null;

            // The schema lookup runs first, so an unknown column name fails here just as it does
            // in SetValue.
            TableSchema.ColumnSchema column = this.Table.Columns[columnName];

            //If the column was not overloaded, we can send in 
            //the default value
            if (this.settings != null)
            {
                rVal = this.settings[columnName];
            }
            return rVal;
        }

        /// <summary>
        /// 索引器：根据字段（列）名设置或得到字段的值
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public object this[string columnName]
		{
			get	{	return GetValue(columnName); }
			set	{	SetValue(columnName, value);    }
		}

        /// <summary>
        /// 索引器：根据主建名设置或得到主建来索引表得值。
        /// </summary>
		public object ID
		{
			// Only the first key column is used, so a composite key is read and written through
			// its first column alone.
			get { return this.GetPrimaryKeyValue(); }
			set { this.SetPrimaryKey(value); }
		}
		
		
		private void SetPrimaryKey(object oValue)
		{
			GetDefaultValue(table.key.Columns[0]);

			if (oValue != null)
			{
				//Mark the class as dirty
				this.MarkDirty();
				//Store the setting of the column
				settings[this.Table.key.Columns[0].Name] = oValue;
				//Store the dirtied columns
				dirtyColumnSettings[this.Table.key.Columns[0].Name] = oValue;
			}

		}
		
		private object GetPrimaryKeyValue()
		{
            return this.settings[this.Table.Key.Columns[0].Name];	
		}

        /// <summary>
        /// 此方法用于从数据库里面装载此类的所有信息（如果保存的话就保存此类的所有信息，）。
        /// </summary>
        public void Load()
        {
            //we'll need to set this to an old class
            MarkOld();

            //now load the class
            IDataReader dr = null;
            try
            {
                dr = this.GetReader();
                // Only the first row is used. Any further rows the query returns are ignored.
                if (dr.Read())
                {
                    this.Load(dr);
                }
                else
                {
                    this.MarkNew();
                }
            }
            finally
            {
                if (dr != null)
                {
                    // The reader is closed even when Load throws, which frees the connection.
                    dr.Close();
                }
            }
        }
		
		
        /// <summary>
        /// 根据给定的主建来装载数据库中对应的表的对象信息。
        /// </summary>
        /// <param name="key">主建名</param>
        public void LoadByKey(object key)
        {
            this.MarkOld();
            IDataReader dr = null;
            try
            {
                // The key condition is added to this record's own query object, on the first key
                // column only.
                this.query.Where(this.Table.key.Columns[0].Name, key);
                dr = this.query.GetReader();
                if (dr.Read())
                {
                    this.Load(dr);
                }
                else
                {
                    this.MarkNew();
                }
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
        }
        /// <summary>
        /// 此方法用于从数据库里面装载此类的所有信息（如果保存的话就保存此类的所有信息，）。
        /// </summary>
        /// <param name="dr">数据库阅读器IDataReader</param>
        public void Load(IDataReader dr)
        {
            // Both collections are cleared, so columns absent from this row do not keep values
            // from an earlier load.
            this.dirtyColumnSettings.Clear();
            this.settings.Clear();

            try
            {
                for (int i = 0; i < dr.FieldCount; i++)
                {
                    //check the column,and hard coded null check on native data
                    // A reader column the schema does not have is skipped, so the others still load.
                    if (!dr.IsDBNull(i) && table.Columns[dr.GetName(i)] != null)
                    {
                        this.SetValue(dr.GetName(i), dr[i]);
                    }
                        
                }
            }
            catch (Exception) { throw; }

            //Clear out any changes.
            this.dirtyColumnSettings.Clear();

            //Mark the class as loaded
            this.IsLoaded = true;

            //It's neither dirty nor new if it's loaded from the DB.
            this.isDirty = false;
            this.MarkOld();
        }
		
		/// <summary>
		/// Only the first row of the table is loaded. An empty table leaves the record unchanged.
		/// </summary>
		public void Load(DataTable tbl)
		{
			if(tbl.Rows.Count>0)
			{
				DataRow dr=tbl.Rows[0];
				Load(dr);
				IsLoaded = true;
			}
		}

        /// <summary>
        /// 此方法用于从数据库里面装载此类的所有信息（如果保存的话就保存此类的所有信息，）。
        /// </summary>
        /// <param name="dr"></param>
        public void Load(DataRow dr)
        {
            //setup the settings
            this.settings.Clear();
            this.dirtyColumnSettings.Clear();

            // This walks the schema columns, not the row's columns, so the row must contain every
            // schema column by name. DataRow.IsNull throws for a column it does not have.
            for (int i = 0; i < table.Columns.Count; i++)
            {
                TableSchema.ColumnSchema col = table.Columns[i];
                //find the column and set the value
                if (!dr.IsNull(col.Name))
                {
                    this.SetValue(table.Columns[i].Name, dr[table.Columns[i].Name]);
                }
            }

            //Clear out the dirty columns
            this.dirtyColumnSettings.Clear();

            //Mark the class as loaded.
            this.IsLoaded = true;

            //It's neither dirty nor new if it's loaded.
            this.isDirty = false;
            this.MarkOld();
        }

        public System.Data.DataTable GetDataTable()
	    {
		    return query.GetDataTable();
	    }
		
        public System.Data.DataTable GetDataTable(int currentPageIndex, int pageSize)
		{
			return query.GetDataTable(currentPageIndex, pageSize);
		}
		
		public IDataReader GetReader()
		{
			return query.GetReader();
		}

        /// <summary>
        /// 分页获取此类对象列表
        /// </summary>
        /// <param name="currentPageIndex">当前页索引</param>
        /// <param name="pageSize">分页的大小</param>
        /// <returns>返回此类对象列表</returns>
        public IList Find(int currentPageIndex, int pageSize)
		{
			// Each row becomes its own record of the same runtime type, table, schema and manager as
			// this one.
			return PopulateList(query.GetDataTable(currentPageIndex, pageSize));
		}
		
		public IList Find()
		{
			using (IDataReader dr = this.GetReader())
			{
				return PopulateList(dr);
			}
		}
		
		/// <summary>
		/// A record for one row: a copy of this record with its own values and query, so it keeps
		/// this record's table, schema and manager.
		/// </summary>
		private ActiveRecord NewRowRecord()
		{
			ActiveRecord ar=(ActiveRecord)this.MemberwiseClone();
			ar.settings=null;
			ar.dirtyColumnSettings=new Hashtable();
			ar.Init(tableName, Db);
			return ar;
		}

		/// <summary>
		/// The reader is read to the end but is not closed here, so the caller owns it.
		/// </summary>
		public IList PopulateList(IDataReader dr)
		{
			IList rList = new ArrayList();
			try
			{
				while (dr.Read())
				{
					ActiveRecord ar=NewRowRecord();
					ar.Load(dr);
					rList.Add(ar);
				}
			}
			catch
			{	throw;	}
			return rList;
		}
		
		/// <summary>
		/// 将数据集转换为 IList 集合
		/// </summary>
		/// <param name="tb"></param>
		/// <returns></returns>
		public IList PopulateList(DataTable tb)
		{
			// A null table returns null. An empty table returns an empty list.
			if (tb==null || tb.Rows.Count < 0 ) return null;
			IList rList = new ArrayList();
			try
			{
				foreach (DataRow dr in tb.Rows)
				{
					ActiveRecord ar=NewRowRecord();
					ar.Load(dr);
					rList.Add(ar);
				}
			}
			catch
			{	throw;	}
			return rList;
		}

	    /// <summary>
	    /// insert or update
	    /// </summary>
	    /// <returns></returns>
	    public int Save()
	    {
		    // The result is whatever Insert or Update returns. The -1 is never returned as it
		    // stands, because one of the two branches always assigns it.
		    int result = -1;
		    if(this.IsNew)
		    {
			    result = query.Insert();
		    }
		    else
		    {
			    result = query.Update();
		    }
		    // After a successful insert the record is old, so a second Save updates the same row.
		    // If Insert or Update throws, this line is skipped and the state is kept.
		    this.MarkOld();
		    return result;
	    }

		public int Delete()
		{
			return query.Delete();
		}
		
		public int Delete(object id)
		{
			// This adds a key condition on the first key column to the shared query and then
			// deletes.
			return this.query.Where(this.table.key.Columns[0].Name, id).Delete();
		}

        /// <summary>
        /// 根据条件删除表的数据
        /// </summary>
        /// <returns></returns>
        public int DeleteAll()
		{
			return this.query.DeleteAll();
		}
		
		public long Count()
		{
			return this.query.Count();
		}

        /// <summary>
        /// 通过类型名称和ID得到此类型下对应的数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">表里面的主键</param>
        /// <returns></returns>
        public static object FindById(string tableName, object id)
        {
            try
            {
                // This builds a plain ActiveRecord for the named table, not a subclass, so any
                // subclass members are not available on the result.
                ActiveRecord ar = new ActiveRecord(tableName);
                ar.LoadByKey(id);
                return ar;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 通过类型名称和ID得到此类型下对应的数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">表里面的主键</param>
        /// <returns></returns>
        public static object FindById_(string tableName, object id)
        {
            try
            {
                ActiveRecord ar = new ActiveRecord(tableName);
                ar.LoadByKey(id);
                return ar;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 通过类型和ID得到此对象
        /// </summary>
        /// <param name="targetType">类型</param>
        /// <param name="id">类型对应表的主键</param>
        /// <returns></returns>
        ///  <exception cref="ActiveRecordException" caption="activerecord initial error">无法初化始实体对象</exception>

        public static object FindById(Type targetType, object id)
        {
            // The type check runs outside the try, so a non-ActiveRecord type raises
            // ActiveRecordException instead of being logged and turned into null.
            EnsureActiveRecordType(targetType);
            
            try
            {
                ActiveRecord ar = Activator.CreateInstance(targetType) as ActiveRecord;
                ar.LoadByKey(id);
                return ar;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 通过类型和ID得到此对象
        /// </summary>
        /// <param name="targetType">类型</param>
        /// <param name="id">类型对应表的主键</param>
        /// <returns></returns>
        ///  <exception cref="ActiveRecordException" caption="activerecord initial error">无法初化始实体对象</exception>
        public static object FindById_(Type targetType, object id)
        {
            EnsureActiveRecordType(targetType);

            try
            {
                ActiveRecord ar = Activator.CreateInstance(targetType) as ActiveRecord;
                ar.LoadByKey(id);
                return ar;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                // Unlike FindById, this rethrows after logging, so callers see the failure.
                throw ex;
            }
        }

		/// <summary>
		/// 确定类型是否为 ActiveRecord
		/// </summary>
		/// <param name="type"></param>

        private static void EnsureActiveRecordType(Type type)
        {
            // This accepts ActiveRecord itself and any subclass of it.
            if (!typeof(ActiveRecord).IsAssignableFrom(type))
            {
                throw new ActiveRecordException(type.Name + " ,不是ActiveRecord类型!");
            }
        }
		

		private static NDO.Common.Log.ILog log=NDO.Common.Log.LogManager.GetLogger(typeof(ActiveRecord));

        /// <summary>
        /// 通过类型名称和ID删除此类型下对应的数据
        /// </summary>
        /// <param name="tableName">类型 表格名称</param>
        /// <param name="id">其中对应的 id 编码</param>
        /// <returns></returns>
        public static int DeleteById(string tableName, object id)
        {
            try
            {
                ActiveRecord ar = new ActiveRecord(tableName);
                return ar.Delete(id);
            }
            catch (Exception ex)
            {
                // A failure is logged and reported as -1, so callers must treat -1 as an error and
                // not as a row count.
                log.Error(ex.Message, ex);
                return -1;
            }
        }

        /// <summary>
        /// 通过类型名称和ID删除此类型下对应的数据
        /// </summary>
        /// <param name="tableName">类型 表格数据类型</param>
        /// <param name="id">表内数据所在的列 id </param>
        /// <returns></returns>
        public static int DeleteById_(string tableName, object id)
        {
            try
            {
                ActiveRecord ar = new ActiveRecord(tableName);
                return ar.Delete(id);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
               return -1;
            }
        }

        /// <summary>
        /// 通过类型和ID删除此对象
        /// </summary>
        /// <param name="targetType">类型</param>
        /// <param name="id">类型对应表的主键</param>
        /// <returns></returns>
        public static int DeleteById(Type targetType, object id)
        {
            EnsureActiveRecordType(targetType);

            try
            {
                ActiveRecord ar = Activator.CreateInstance(targetType) as ActiveRecord;
                return ar.Delete(id);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                 return -1;
            }
        }

        /// <summary>
        /// 通过类型和ID删除此对象
        /// </summary>
        /// <param name="targetType">类型</param>
        /// <param name="id">类型对应表的主键</param>
        /// <returns></returns>
        public static int DeleteById_(Type targetType, object id)
        {
            EnsureActiveRecordType(targetType);

            try
            {
                ActiveRecord ar = Activator.CreateInstance(targetType) as ActiveRecord;
                return ar.Delete(id);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                // Unlike DeleteById, this rethrows after logging.
                throw ex;
            }
        }
	}
}
