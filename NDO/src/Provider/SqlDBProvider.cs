/*
 * Implements the SQL Server side of DBProvider. It creates SqlClient connections, commands,
 * adapters and parameters, maps SQL Server type names to DbType and SqlDbType, reads schema
 * metadata for tables, views, keys and stored procedures, and builds TOP-based paging SQL.
 * GetDbSchema opens one manager connection and runs the loaders in a fixed order: tables with
 * their columns, then views, then primary and foreign keys, which look up tables already loaded,
 * then procedures whose parameters are derived from the server. GetTableSchema, GetViewSchema and
 * GetSPSchema each load a single object on demand. Most loaders catch exceptions, log them through
 * the shared static logger and return whatever they had built so far.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using NDO.Common.Log;
using NDO.Provider;

namespace NDO.Provider
{
	/// <summary>
	/// The SQL Server provider. connectionString, Quote, UserParametersStartIndex and the name-only
	/// CreateParameter overload are used here without being declared, so they come from DBProvider;
	/// this class supplies the SqlClient-specific parts.
	/// </summary>
	public class SqlDBProvider:DBProvider
	{
        /// <summary>
        /// Indents each line of the column list that GetTableSchema builds into strColumns.
        /// </summary>
        private const string Tab = "\t";
        /// <summary>
        /// Used by GetTables and GetTableList. Each row carries Owner (the schema) and Name, and
        /// PrimaryName comes from a correlated subquery on TABLE_CONSTRAINTS that matches on table
        /// name. dtproperties is left out.
        /// </summary>
        private const string SqlForAllTables = "select a.Table_Schema as Owner,a.TABLE_NAME AS [Name], (select b.CONSTRAINT_NAME from INFORMATION_SCHEMA.TABLE_CONSTRAINTS b where b.CONSTRAINT_TYPE ='PRIMARY KEY' and a.Table_Name = b.Table_Name) as PrimaryName from INFORMATION_SCHEMA.TABLES a where a.table_name !='dtproperties' and a.table_type='BASE TABLE'";
        /// <summary>
        /// Used by GetViews and GetViewList. Views named syssegments or sysconstraints are left
        /// out, and each row carries Owner and Name.
        /// </summary>
        private const string SqlForAllViews = "select Table_Schema as Owner, TABLE_NAME AS [Name] from INFORMATION_SCHEMA.TABLES where table_name not in('syssegments','sysconstraints') and table_type='VIEW'";
        /// <summary>
        /// One row per procedure from INFORMATION_SCHEMA.ROUTINES, with or without parameters.
        /// </summary>
        private const string SqlForAllProcedures = "select b.SPECIFIC_SCHEMA as Owner,b.SPECIFIC_NAME as SpName from INFORMATION_SCHEMA.ROUTINES b where b.SPECIFIC_NAME not like 'dt_%' and b.ROUTINE_TYPE ='PROCEDURE' order by b.SPECIFIC_NAME";
        /// <summary>
        /// Returns one row per table, column and constraint type for every constraint. LoadPKs uses
        /// only TABLE_NAME, COLUMN_NAME and CONSTRAINT_TYPE and ignores the schema.
        /// </summary>
        private const string SqlForPKs = "SELECT a.TABLE_NAME,b.COLUMN_NAME,a.CONSTRAINT_TYPE FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS a INNER JOIN INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE b ON a.CONSTRAINT_NAME = b.CONSTRAINT_NAME";
        /// <summary>
        /// Returns each foreign key column together with its table. The referenced table is found
        /// through REFERENTIAL_CONSTRAINTS.UNIQUE_CONSTRAINT_NAME, which names the primary or
        /// unique constraint on the other side.
        /// </summary>
        private const string SqlForFKs = "SELECT FK_TABLE_NAME = a.TABLE_NAME,FK_COLUMN_NAME = b.COLUMN_NAME,PK_TABLE_NAME = (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_NAME = C.UNIQUE_CONSTRAINT_NAME) FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS a INNER JOIN INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE b ON a.CONSTRAINT_NAME = b.CONSTRAINT_NAME inner join INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS c on a.CONSTRAINT_NAME = c.CONSTRAINT_NAME and a.CONSTRAINT_TYPE = 'FOREIGN KEY'";
        private const string SqlForIndex = "SELECT KCU.TABLE_NAME as TableName, KCU.COLUMN_NAME as ColumnName, TC.CONSTRAINT_TYPE as ConstraintType FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU JOIN  INFORMATION_SCHEMA.TABLE_CONSTRAINTS TC ON KCU.CONSTRAINT_NAME=TC.CONSTRAINT_NAME WHERE KCU.TABLE_NAME=@tbName";
        /// <summary>
        /// Reads the catalog tables directly. Flags come back as the strings 'true' or 'false', so
        /// the loaders use bool.Parse. Length is syscolumns.length in bytes. Scale falls back to 0,
        /// and DefaultValue and Comment fall back to ''. The alias is spelled IsIndentity, and the
        /// loaders read it under that same name. The row is picked by object name alone.
        /// </summary>
        private const string SqlForColumnInfoList =
            @"SELECT
	                            [Order]=a.colorder,
	                            Name=a.name,
	                            ColumnType=b.name,
	                            Length=a.length,
	                            [Precision]=COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	                            Scale=isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	                            IsIndentity=case when COLUMNPROPERTY( a.id,a.name,'IsIdentity')=1 then 'true' else 'false' end,
	                            [IsNullable]=case when a.isnullable=1 then 'true' else 'false' end,
	                            DefaultValue=isnull(e.text,''),
	                            Comment=isnull(g.[value],'') 
                           FROM 
	                            syscolumns a 
	                            left join systypes b on a.xusertype=b.xusertype 
	                            inner join sysobjects d on a.id=d.id  and (d.xtype='U' or d.xtype='V') and  d.name<>'dtproperties' 
	                            left join syscomments e on a.cdefault=e.id 
	                            left join sysproperties g on a.id=g.id and a.colid=g.smallid 
                            WHERE d.name=@tbName
                            order by a.id,a.colorder";

        private const string SqlForViewColumnInfoList = @"SELECT
	                        [Order]=a.colorder,
	                        Name=a.name,
	                        ColumnType=b.name,
	                        Length=a.length,
	                        [Precision]=COLUMNPROPERTY(a.id,a.name,'PRECISION'),
	                        Scale=isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0),
	                        [IsNullable]=case when a.isnullable=1 then 'true'else 'false' end,
	                        DefaultValue=isnull(e.text,''),
	                        Comment=isnull(g.[value],'') 
                        FROM 
	                        syscolumns a 
	                        left join systypes b on a.xusertype=b.xusertype 
	                        inner join sysobjects d on a.id=d.id  and (d.xtype='U' or d.xtype='V') and  d.name<>'dtproperties' 
	                        left join syscomments e on a.cdefault=e.id 
	                        left join sysproperties g on a.id=g.id and a.colid=g.smallid 
                        where d.name=@vwName
                        order by a.id,a.colorder";

        /// <summary>
        /// Base tables other than sysdiagrams, with database, owner, name and type columns.
        /// </summary>
        private const string TABLE_SQL = "SELECT     TABLE_CATALOG AS [Database], TABLE_SCHEMA AS Owner, TABLE_NAME AS Name, TABLE_TYPE FROM         INFORMATION_SCHEMA.TABLES WHERE     (TABLE_TYPE = 'BASE TABLE') AND (TABLE_NAME <> N'sysdiagrams') ";
        private const string GET_TABLE_SQL = "SELECT KCU.TABLE_NAME as TableName FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU  JOIN  INFORMATION_SCHEMA.TABLE_CONSTRAINTS TC  ON KCU.CONSTRAINT_NAME=TC.CONSTRAINT_NAME WHERE KCU.COLUMN_NAME=@columnName AND TC.CONSTRAINT_TYPE='PRIMARY KEY' ";

        public override string GetNamedParameter(string parameterName)
        {
            if (!parameterName.StartsWith("@"))
            {
                return "@" + parameterName;
            }
            return parameterName;
        }

        /// <summary>
        /// The same "@" that GetNamedParameter adds.
        /// </summary>
        public override string NamedPrefix
        {
            get
            {
                return "@";
            }
        }

        /// <summary>
        /// Together with IdentitySelectString, this tells callers that the identity select can be
        /// run in the same batch as the INSERT.
        /// </summary>
        public override bool SupportsIdentitySelectInInsert
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// SCOPE_IDENTITY returns the last identity made in the current scope, so rows that
        /// triggers insert elsewhere do not change it. The CAST means the value always comes back
        /// as a BIGINT, which reaches .NET as Int64, even for int identity columns.
        /// </summary>
        public override string IdentitySelectString
        {
            get
            {
                return "select CAST( SCOPE_IDENTITY() AS BIGINT)";
            }
        }

        #region 创建对象和添加参数部分
        public override IDbDataAdapter CreateDataAdapter()
        {
            return new SqlDataAdapter();
        }


        public override IDbConnection CreateConnection()
        {
            // The connection is only constructed here, not opened; callers such as GetSPSchema
            // open it themselves.
            return new SqlConnection(connectionString);
        }


        public override IDbCommand CreateCommand()
        {
            return new SqlCommand();
        }

        /// <summary>
        /// Builds an input parameter for one column, using the column's SQL type name to pick the
        /// DbType and size. The name is matched in lower case, so "NVarChar" and "nvarchar" behave
        /// alike.
        /// </summary>
        public override void GenerateParameter(IStatement stmt, TableSchema.ColumnSchema col, object value)
        {
            switch (col.ColumnType.ToLower())
            {
                // Text columns keep the DbType the loader stored on the column, with size 0.
                case "ntext":
                case "text":
                    stmt.MakeInParam(col.Name, col.DbType, 0, value);
                    break;
                // Fixed-width numeric and date types get an explicit DbType and a constant size.
                case "int":
                    stmt.MakeInParam(col.Name, DbType.Int32, 4, value);
                    break;
                case "bigint":
                    stmt.MakeInParam(col.Name, DbType.Int64, 8, value);
                    break;
                case "bit":
                    stmt.MakeInParam(col.Name, DbType.Boolean, 1, value);
                    break;
                case "datetime":
                case "smalldatetime":
                    stmt.MakeInParam(col.Name, DbType.DateTime, 4, value);
                    break;
                case "smallint":
                    stmt.MakeInParam(col.Name, DbType.Int16, 2, value);
                    break;
                case "real":
                case "numeric":
                case "float":
                case "decimal":
                    stmt.MakeInParam(col.Name, DbType.Decimal, 9, value);
                    break;
                case "guid":
                    stmt.MakeInParam(col.Name, DbType.Guid, 18, value);
                    break;
                // char gets a fixed-length ANSI type with no explicit size, so NDOParameter's
                // default size applies.
                case "char":
                    stmt.MakeParam(new NDOParameter(col.Name, value, DbType.AnsiStringFixedLength));
                    break;
                case "varchar":
                    // syscolumns.length counts bytes, which for varchar are also characters.
                    stmt.MakeParam(new NDOParameter(col.Name, value, DbType.String, col.Length, ParameterDirection.Input));
                    break;
                case "nvarchar":
                // syscolumns.length counts bytes, and these types use two bytes per character, so
                // nvarchar(50) has length 100 and its parameter gets size 50.
                case "nchar":
                    stmt.MakeParam(new NDOParameter(col.Name, value, DbType.String, col.Length / 2, ParameterDirection.Input));
                    break;
                // Any other type name gets an untyped parameter, and IsPrepare is cleared on the
                // statement. SqlCommand.Prepare requires explicit sizes for variable-length
                // parameters, and this parameter has neither a type nor a size.
                default:
                    stmt.MakeInParam(col.Name, value);
                    stmt.IsPrepare = false;
                    break;
            }
        }

        public override IDataParameter CreateParameter()
        {
            return new SqlParameter();
        }


        /// <summary>
        /// Gets a named SqlParameter from the inherited name-only overload, then sets its direction
        /// and DbType. The DbType is set after the size.
        /// </summary>
        public override IDataParameter CreateParameter(String paramName, DbType dbType, int size, ParameterDirection direction)
        {
            SqlParameter param = CreateParameter(paramName) as SqlParameter;

            param.Direction = direction;
            // DefaultSizeValue means Size is left at its default.
            if (size != NDOParameter.DefaultSizeValue)
            {
                param.Size = size;
            }
            param.DbType = dbType;

            return param;
        }

        /// <summary>
        /// The inherited overload copies the NDOParameter into a new provider parameter. This
        /// override then also applies Size, but only when the caller gave one, so a default
        /// NDOParameter keeps SqlParameter's own size inference.
        /// </summary>
        public override IDataParameter CreateParameter(NDOParameter np)
        {
            SqlParameter param = base.CreateParameter(np) as SqlParameter;
            if (np.Size != NDOParameter.DefaultSizeValue)
            {
                param.Size = np.Size;
            }
            return param;
        }

        /// <summary>
        /// SqlCommandBuilder.DeriveParameters asks the server for the procedure's parameter list
        /// and replaces cmd.Parameters with it, including the return value parameter. The command
        /// must be a stored procedure command on an open connection. A non-SqlCommand becomes null
        /// here.
        /// </summary>
        public override void DeriveParameters(IDbCommand cmd)
        {
            SqlCommandBuilder.DeriveParameters(cmd as SqlCommand);
        }

        /// <summary>
        /// Same as the IDbCommand overload, for callers that already hold a SqlCommand.
        /// </summary>
        public void DeriveParameters(SqlCommand cmd)
        {
            SqlCommandBuilder.DeriveParameters(cmd);
        }

        /// <summary>
        /// Trims and lower-cases the name before matching. Any name without a case, for example
        /// "xml", returns the initial SqlDbType.Int.
        /// </summary>
        private SqlDbType ConvertSqlDbType(string strDbType)
        {
            SqlDbType dbType = SqlDbType.Int;
            strDbType = strDbType.Trim().ToLower();
            switch (strDbType)
            {
                case "bigint":
                    dbType = SqlDbType.BigInt;
                    break;
                case "binary":
                    dbType = SqlDbType.Binary;
                    break;
                case "bit":
                    dbType = SqlDbType.Bit;
                    break;
                case "char":
                    dbType = SqlDbType.Char;
                    break;
                case "datetime":
                    dbType = SqlDbType.DateTime;
                    break;
                case "decimal":
                    dbType = SqlDbType.Decimal;
                    break;
                case "float":
                    dbType = SqlDbType.Float;
                    break;
                case "image":
                    dbType = SqlDbType.Image;
                    break;
                case "int":
                    dbType = SqlDbType.Int;
                    break;
                case "money":
                    dbType = SqlDbType.Money;
                    break;
                case "nchar":
                    dbType = SqlDbType.NChar;
                    break;
                case "ntext":
                    dbType = SqlDbType.NText;
                    break;
                case "nvarchar":
                    dbType = SqlDbType.NVarChar;
                    break;
                case "real":
                    dbType = SqlDbType.Real;
                    break;
                case "smalldatetime":
                    dbType = SqlDbType.SmallDateTime;
                    break;
                case "smallint":
                    dbType = SqlDbType.SmallInt;
                    break;
                case "smallmoney":
                    dbType = SqlDbType.SmallMoney;
                    break;
                case "text":
                    dbType = SqlDbType.Text;
                    break;
                case "timestamp":
                    dbType = SqlDbType.Timestamp;
                    break;
                case "tinyint":
                    dbType = SqlDbType.TinyInt;
                    break;
                case "uniqueidentifier":
                    dbType = SqlDbType.UniqueIdentifier;
                    break;
                case "varbinary":
                    dbType = SqlDbType.VarBinary;
                    break;
                case "varchar":
                    dbType = SqlDbType.VarChar;
                    break;
                case "variant":
                    dbType = SqlDbType.Variant;
                    break;
            }
            return dbType;
        }

        /// <summary>
        /// Turns a systypes name into a DbType, for example "money" to Currency and
        /// "uniqueidentifier" to Guid. Unlike ConvertSqlDbType, it matches the exact text with no
        /// trimming or lower-casing, so "INT" goes to the default case. Unknown names map to
        /// DbType.String. The loaders rely on this value to choose default-value parsing.
        /// </summary>
        public DbType GetDbType(string sqlType)
        {
            switch (sqlType)
            {
                case "bigint":
                    return DbType.Int64;
                case "binary":
                    return DbType.Binary;
                case "bit":
                    return DbType.Boolean;
                case "char":
                    return DbType.AnsiStringFixedLength;
                case "datetime":
                    return DbType.DateTime;
                case "decimal":
                    return DbType.Decimal;
                case "float":
                    return DbType.Decimal;
                case "image":
                    return DbType.Binary;
                case "int":
                    return DbType.Int32;
                case "money":
                    return DbType.Currency;
                case "nchar":
                    return DbType.String;
                case "ntext":
                    return DbType.String;
                case "numeric":
                    return DbType.Decimal;
                case "nvarchar":
                    return DbType.String;
                case "real":
                    return DbType.Decimal;
                case "smalldatetime":
                    return DbType.DateTime;
                case "smallint":
                    return DbType.Int16;
                case "smallmoney":
                    return DbType.Currency;
                case "sql_variant":
                    return DbType.String;
                case "sysname":
                    return DbType.String;
                case "text":
                    return DbType.String;
                case "timestamp":
                    return DbType.Binary;
                case "tinyint":
                    return DbType.Int16;
                case "uniqueidentifier":
                    return DbType.Guid;
                case "varbinary":
                    return DbType.Binary;
                case "varchar":
                    return DbType.String;
                default:
                    return DbType.String;
            }
        }

        /// <summary>
        /// Accepts both C# type names ("string", "bool") and SQL type names, and returns
        /// SqlDbType-style names. Input is trimmed and lower-cased, so " Bool " returns "Bit".
        /// Unknown names return "VarChar".
        /// </summary>
        public override string CSToDbType(string cstype)
        {
            switch (cstype.Trim().ToLower())
            {
                case "varchar":
                case "string":
                    return "VarChar";
                case "nvarchar":
                    return "NVarChar";
                case "char":
                    return "Char";
                case "nchar":
                    return "NChar";
                case "text":
                    return "Text";
                case "ntext":
                    return "NText";
                case "datetime":
                    return "DateTime";
                case "smalldatetime":
                    return "SmallDateTime";
                case "smallint":
                    return "SmallInt";
                case "tinyint":
                    return "TinyInt";
                case "int":
                    return "Int";
                case "bigint":
                    return "BigInt";
                case "float":
                    return "Float";
                case "real":
                    return "Real";
                case "numeric":
                case "decimal":
                    return "Decimal";
                case "money":
                    return "Money";
                case "smallmoney":
                    return "SmallMoney";
                case "bool":
                case "bit":
                    return "Bit";
                case "binary":
                    return "Binary";
                case "varbinary":
                    return "VarBinary";
                case "image":
                    return "Image";
                case "uniqueidentifier":
                    return "UniqueIdentifier";
                case "timestamp":
                    return "Timestamp";
                default:
                    return "VarChar";
            }
        }

        #endregion

        #region 获取Schema
        /// <summary>
        /// Always returns a DbSchema. If a step throws, the exception is logged and the remaining
        /// steps are skipped, so the properties set before the failure are kept and the rest keep
        /// whatever the DbSchema constructor gave them.
        /// </summary>
        public override DbSchema GetDbSchema()
        {
            DbSchema db = new DbSchema(connectionString);
            INDOManager mgr = null;
            try
            {
                mgr = NDOManager.GetInstance(this);
                // Keeps the one connection open across the many statements below, including the
                // per-table column queries and the procedure command that uses mgr.Connection
                // directly; the finally block closes it.
                mgr.AutoClose = false;
                mgr.Open();
                log.Info("------------开始加载数据库Schema----");
                db.Tables = GetTables(mgr, db);
                db.Views = GetViews(mgr, db);
                // Must run after db.Tables is assigned, because LoadPKs and LoadFKs find tables
                // and columns by name in the collection already loaded.
                LoadPKs(mgr, db);
                LoadFKs(mgr, db);
                log.Info("------------加载存储过程-------------");
                db.Procedures = GetSPs(mgr, db);
                log.Info("------------加载数据库Schema完成-----");
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message, ex);
            }
            finally
            {
                if (mgr != null)
                {
                    mgr.Close();
                }
            }
            return db;
        }


        /// <summary>
        /// Runs one query for the table list and then one column query per table. A table is added
        /// before its columns load, so a failing column query still leaves the table in place. An
        /// error on a later row stops the loop and returns the tables collected so far.
        /// </summary>
        private TableSchemaCollection GetTables(INDOManager mgr, DbSchema database)
        {
            TableSchemaCollection tableSchemas = new TableSchemaCollection();
            try
            {
                DataTable dtbl = mgr.CreateStatement(SqlForAllTables).GetDataTable();
                foreach (DataRow dr in dtbl.Rows)
                {
                    //创建一个新对象
                    TableSchema table = new TableSchema(database, (string)dr["Owner"], (string)dr["Name"]);
                    tableSchemas.Add(table);
                    LoadTableColumns(mgr, table);
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message, ex);
            }
            return tableSchemas;
        }

        /// <summary>
        /// The casts follow the query's column types. Order and Length are smallint in syscolumns,
        /// so they unbox as short. Precision and Scale come from COLUMNPROPERTY as int. A DBNull in
        /// any of these throws on the cast, which stops the remaining rows of this table; columns
        /// already added stay. DefaultValue is not read here.
        /// </summary>
        private void LoadTableColumns(INDOManager mgr, TableSchema table)
        {
            try
            {
                DataTable dt = mgr.CreateStatement(SqlForColumnInfoList)
                    .MakeInParam("tbName", table.Name).GetDataTable();
                foreach (DataRow dr in dt.Rows)
                {
                    TableSchema.ColumnSchema col = new TableSchema.ColumnSchema();
                    col.Table = table; //把列属于哪个表
                    col.Name = (string)dr["Name"]; //列名
                    col.ColumnType = (string)dr["ColumnType"];//列的类型
                    col.Order = (short)dr["Order"];
                    col.Length = (short)dr["Length"];
                    col.IsIndentity = bool.Parse((string)dr["IsIndentity"]);
                    col.IsNullable = bool.Parse((string)dr["IsNullable"]);
                    col.Comment = (string)dr["Comment"];
                    col.Precision = (int)dr["Precision"];
                    col.Scale = (int)dr["Scale"];
                    // The DbType is derived from the type name and later steers
                    // GenerateParameter's text cases.
                    col.DbType = GetDbType(col.ColumnType);
                    table.Columns.Add(col);
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// Works the same way as GetTables, for views. Each view is added before its columns load,
        /// and an error returns the views collected so far.
        /// </summary>
        private ViewSchemaCollection GetViews(INDOManager mgr,DbSchema database)
        {
            ViewSchemaCollection viewSchemas = new ViewSchemaCollection();
            try
            {
                DataTable dtbl = mgr.CreateStatement(SqlForAllViews).GetDataTable();
                foreach (DataRow dr in dtbl.Rows)
                {
                    ViewSchema vw = new ViewSchema();
                    vw.Database = database;
                    vw.Owner = (string)dr["Owner"];
                    vw.Name = (string)dr["Name"];
                    viewSchemas.Add(vw);
                    LoadViewColumns(mgr,vw);
                }
            } catch (System.Exception ex)
            {
                log.Error(ex.Message, ex);
            }
            return viewSchemas;
        }

        /// <summary>
        /// Also called alone by GetViewSchema. The view name becomes the DataTable name. Unlike
        /// table columns, view columns get no identity flag and no DbType. Errors are logged and
        /// leave the columns added so far.
        /// </summary>
        private void LoadViewColumns(INDOManager mgr, ViewSchema view)
        {
            try
            {
                DataTable dtbl = mgr.CreateStatement(SqlForViewColumnInfoList)
                    .MakeInParam("vwName", view.Name).GetDataTable(view.Name);
                foreach (DataRow dr in dtbl.Rows)
                {
                    ViewSchema.ViewColumnSchema vwcol = new ViewSchema.ViewColumnSchema();
                    vwcol.View = view;
                    vwcol.Name = (string)dr["Name"];
                    vwcol.ColumnType = (string)dr["ColumnType"];
                    vwcol.Order = (short)dr["Order"];
                    vwcol.Length = (short)dr["Length"];
                    vwcol.IsNullable = bool.Parse((string)dr["IsNullable"]);
                    vwcol.Comment = (string)dr["Comment"];
                    vwcol.Precision = (int)dr["Precision"];
                    vwcol.Scale = (int)dr["Scale"];
                    view.Columns.Add(vwcol);
                }
            } catch (System.Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Applies key information to the tables already in the schema. Rows for tables that are
        /// not there are skipped. UNIQUE and CHECK only set flags. PRIMARY KEY rows mark the column
        /// and append it to the table's key in result order, and the query has no ORDER BY. FOREIGN
        /// KEY rows are left to LoadFKs, which also knows the referenced table.
        /// </summary>
        private void LoadPKs(INDOManager mgr, DbSchema database)
        {
            DataTable dtbl = mgr.CreateStatement(SqlForPKs).GetDataTable();
            if (dtbl == null || dtbl.Rows.Count < 0)
            {
                return;
            }
            foreach (DataRow dr in dtbl.Rows)
            {
                TableSchema tbl = database.Tables[(string)dr["TABLE_NAME"]];
                if (tbl != null)
                {
                    TableSchema.ColumnSchema col = tbl.Columns[(string)dr["COLUMN_NAME"]];
                    switch ((string)dr["CONSTRAINT_TYPE"])
                    {
                        case "UNIQUE":
                            col.IsUnique = true;
                            break;
                        case "CHECK":
                            col.IsCheck = true;
                            break;
                        case "PRIMARY KEY":
                            col.IsPK = true;
                            tbl.key.Columns.Add(col);
                            break;
                        case "FOREIGN KEY":
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// For each foreign key column whose table and referenced table were both loaded, this
        /// marks the column and points RelatedTable at the referenced table. All other rows are
        /// skipped.
        /// </summary>
        private void LoadFKs(INDOManager mgr, DbSchema database)
        {
            DataTable dtbl = mgr.CreateStatement(SqlForFKs).GetDataTable();
            if (dtbl == null || dtbl.Rows.Count < 0)
            {
                return;
            }
            foreach (DataRow dr in dtbl.Rows)
            {
                TableSchema fkTable = database.Tables[(string)dr["FK_TABLE_NAME"]];
                TableSchema pkTable = database.Tables[(string)dr["PK_TABLE_NAME"]];
                if (fkTable != null && pkTable != null)
                {
                    TableSchema.ColumnSchema col = fkTable.Columns[(string)dr["FK_COLUMN_NAME"]];
                    col.IsFK = true;
                    col.RelatedTable = pkTable;
                }
            }
        }

        /// <summary>
        /// Lists the procedures and then derives each one's parameters from the server, reusing one
        /// command. Only CommandText and CommandType change per procedure, and DeriveParameters
        /// replaces the previous parameter set each time. The catch logs only the message. An error
        /// keeps the procedures collected so far, including one added before its parameters were
        /// derived.
        /// </summary>
        private ProcedureSchemaCollection GetSPs(INDOManager mgr, DbSchema database)
        {
            ProcedureSchemaCollection spSchemas = new ProcedureSchemaCollection();
            try
            {
                DataTable dtbl = mgr.CreateStatement(SqlForAllProcedures).GetDataTable();
                // mgr.Connection is open here because GetDbSchema opened the manager with
                // AutoClose off. DeriveParameters needs an open connection.
                IDbCommand cmd = mgr.Connection.CreateCommand();//新建命令连接，获取存储过程参数
                foreach (DataRow dr in dtbl.Rows)
                {
                    //创建一个新对象
                    ProcedureSchema sp = new ProcedureSchema(database, (string)dr["Owner"], (string)dr["SpName"]);
                    spSchemas.Add(sp);
                    // The bare procedure name is used without its schema.
                    cmd.CommandText = sp.Name;
                    cmd.CommandType = CommandType.StoredProcedure;
                    DeriveParameters(cmd);
                    LoadParameters(cmd, sp);
                }

                return spSchemas;
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message);
            }
            return spSchemas;
        }

        /// <summary>
        /// Copies the derived parameters into the ProcedureSchema, starting at
        /// UserParametersStartIndex. Each parameter goes into Parameters and also into the one list
        /// that matches its direction. The type text is SqlParameter's SqlDbType name, for example
        /// "NVarChar", so cmd must hold SqlParameters.
        /// </summary>
        private void LoadParameters(IDbCommand cmd, ProcedureSchema ps)
        {
            if (null != cmd.Parameters && cmd.Parameters.Count > 0)
            {
                for (int i = UserParametersStartIndex; i < cmd.Parameters.Count; i++)
                {

                    IDbDataParameter dbdp = (cmd.Parameters[i] as IDbDataParameter);
                    ProcedureSchema.ParameterSchema pm = new ProcedureSchema.ParameterSchema(
                        ps,
                        dbdp.ParameterName,
                        (dbdp as SqlParameter).SqlDbType.ToString(),
                        dbdp.DbType,
                        dbdp.Direction,
                        dbdp.Size,
                        dbdp.Scale,
                        dbdp.Precision,
                        dbdp.IsNullable);
                    ps.Parameters.Add(pm);
                    if (pm.Direction == ParameterDirection.Input)
                    {
                        ps.InputParameters.Add(pm);
                    }
                    else if (pm.Direction == ParameterDirection.InputOutput)
                    {
                        ps.InputOutputParameters.Add(pm);
                    }
                    else if (pm.Direction == ParameterDirection.Output)
                    {
                        ps.OutputParameters.Add(pm);
                    }
                    else if (pm.Direction == ParameterDirection.ReturnValue)
                    {
                        ps.ReturnValueParameters.Add(pm);
                    }
                }
            }
        }

        /// <summary>
        /// A single static logger shared by every provider instance.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(SqlDBProvider));
        /// <summary>
        /// Shared by all instances. Keys include the connection string, so the same table name in
        /// different databases gets separate entries. Hashtable allows many readers and one writer
        /// at a time.
        /// </summary>
        static Hashtable Caches = new Hashtable();

        /// <summary>
        /// For a table named Orders, the key is connectionString + "_TABLE_Orders".
        /// </summary>
        private string TableCacheKey(string tableName)
        {
            return connectionString + "_TABLE_" + tableName;
        }
        /// <summary>
        /// When the table is already cached, that entry is returned. Otherwise the table's columns
        /// and its key constraints are read in one round trip. Errors are logged and the
        /// TableSchema built so far is returned, possibly with no columns.
        /// </summary>
        public override TableSchema GetTableSchema(string tableName)
        {
            if (Caches.Contains(TableCacheKey(tableName)))
            {
                return Caches[TableCacheKey(tableName)] as TableSchema;
            }
            StringBuilder strColumn = new StringBuilder();
            TableSchema tbl = new TableSchema();
            tbl.Name = tableName;

            // The two statements run as one batch with a shared @tbName, so the DataSet holds the
            // columns in table 0 and the constraints in table 1.
            string sql = SqlForColumnInfoList + ";" + SqlForIndex;
            try
            {
                INDOManager mgr = NDOManager.GetInstance(this);
                DataSet ds = mgr.CreateStatement(sql).MakeInParam("tbName", tableName).GetDataSet();

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    TableSchema.ColumnSchema col = new TableSchema.ColumnSchema();
                    col.Table = tbl;
                    col.Name = (string)dr["Name"];
                    col.ColumnType = (string)dr["ColumnType"];
                    col.DbType = GetDbType(col.ColumnType);
                    col.Order = (short)dr["Order"];
                    col.Length = (short)dr["Length"];
                    col.IsIndentity = bool.Parse((string)dr["IsIndentity"]);
                    col.IsNullable = bool.Parse((string)dr["IsNullable"]);
                    col.Comment = (string)dr["Comment"];
                    col.Precision = (int)dr["Precision"];
                    col.Scale = (int)dr["Scale"];

                    // SqlDefualtValue keeps the raw default text. The first and last characters
                    // are then cut off, so a stored "(0)" becomes "0" before it is parsed by
                    // DbType. Boolean treats "0" as false and anything else as true. Currency and
                    // Decimal are parsed as float. Types with no parsing case leave DefualtValue
                    // null. A value that fails to parse throws, and the catch below ends the whole
                    // load.
                    object value = dr["DefaultValue"];
                    if (value != null && value.ToString().Trim() != "")
                    {
                        object v = null;
                        string str = col.SqlDefualtValue = value.ToString();
                        str = str.Remove(0, 1);
                        str = str.Remove(str.Length - 1, 1);
                        switch (col.DbType)
                        {
                            case DbType.AnsiString:
                            case DbType.String:
                            case DbType.AnsiStringFixedLength:
                            case DbType.StringFixedLength:
                                v = str;
                                break;
                            case DbType.Boolean:
                                v = (str=="0"?false:true);
                                break;
                            case DbType.Int64:
                                v = Int64.Parse(str);
                                break;
                            case DbType.Int32:
                                v = Int32.Parse(str);
                                break;
                            case DbType.Currency:
                            case DbType.Decimal:
                                v = float.Parse(str);
                                break;
                            case DbType.Byte:
                            case DbType.Int16:
                                v = Int16.Parse(str);
                                break;
                            case DbType.Binary:
                            case DbType.Date:
                            case DbType.DateTime:
                            case DbType.Double:
                            case DbType.Guid:
                            case DbType.Object:
                            case DbType.SByte:
                            case DbType.Single:
                                break;
                        }
                        col.DefualtValue = v;
                    }
                    tbl.Columns.Add(col);
                    // Quote wraps the name for SQL Server. Each entry is followed by a comma, a
                    // newline and a tab, and the trailing set is removed after the loop.
                    strColumn.Append(Quote(col.Name)).Append(",").Append(Environment.NewLine).Append(Tab);
                }
                // Each column appended a comma, Environment.NewLine and a tab, which are cut from
                // the end. For example, "[Id],\r\n\t[Name],\r\n\t" becomes "[Id],\r\n\t[Name]".
                // With no columns the builder is empty, Remove throws, and the catch below logs it.
                strColumn.Remove(strColumn.Length - 2 - Environment.NewLine.Length, 2 + Environment.NewLine.Length);
                tbl.strColumns = strColumn.ToString();

                // Key rows find their column by name in the columns just loaded. Primary key
                // columns are added to the key in row order, while foreign key columns are only
                // flagged, with no related table set here.
                foreach (DataRow dr in ds.Tables[1].Rows)
                {
                    TableSchema.ColumnSchema col = tbl.Columns[(string)dr["ColumnName"]];
                    if (dr["ConstraintType"].ToString() == "PRIMARY KEY")
                    {
                        col.IsPK = true;
                        tbl.key.Columns.Add(col);
                    }
                    else if (dr["ConstraintType"].ToString() == "FOREIGN KEY")
                    {
                        col.IsFK = true;
                    }

                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message, ex);
            }
            return tbl;
        }

        /// <summary>
        /// Not cached. It uses a manager from NDOManager and does not open or close it here.
        /// Failures are logged inside LoadViewColumns and leave the view with the columns read so
        /// far.
        /// </summary>
        public override ViewSchema GetViewSchema(string vwName)
        {
            ViewSchema vs = new ViewSchema();
            vs.Name = vwName;
            LoadViewColumns(NDOManager.GetInstance(this),vs);
            return vs;
        }

        /// <summary>
        /// Uses its own new connection instead of a manager, opens it for DeriveParameters and
        /// closes it in finally. If CreateConnection throws, cmd stays null and finally skips the
        /// close. If Open throws, Close still runs on the unopened connection. The procedure schema
        /// returned has a name and parameters only.
        /// </summary>
        public override ProcedureSchema GetSPSchema(string spName)
        {
            ProcedureSchema sp = new ProcedureSchema();
            sp.Name=spName;
            IDbCommand cmd = null;
            try
            {
                cmd = CreateConnection().CreateCommand();//新建命令连接，获取存储过程参数
                cmd.CommandText = sp.Name;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection.Open();
                DeriveParameters(cmd);
                LoadParameters(cmd, sp);
            }
            catch (System.Exception ex)
            {
                log.Error(ex.Message, ex);
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Connection.Close();
                }
            }
            return sp;
        }

        /// <summary>
        /// Joins the names with '|' and then splits them: "Orders" and "Items" give
        /// "Orders|Items|", which is cut to "Orders|Items" and split into two entries. A name that
        /// itself contains '|' comes back as separate entries. With no rows, the result is an empty
        /// array.
        /// </summary>
        public override string[] GetTableList()
        {
            string str = "";

            using (IDataReader dr = NDOManager.GetInstance(this).CreateStatement(SqlForAllTables).GetReader())
            {
                while (dr.Read())
                {
                    str = str + dr["Name"].ToString() + "|";
                }
                // The reader is closed here and disposed again when using ends.
                dr.Close();
                if (str.Length == 0)
                {
                    return new string[0];
                }
                str = str.Remove(str.Length - 1, 1);

                return str.Split('|');
            }
        }

        /// <summary>
        /// Works the same way as GetTableList, over the view query.
        /// </summary>
        public override string[] GetViewList()
        {
            string str = "";

            using (IDataReader dr = NDOManager.GetInstance(this).CreateStatement(SqlForAllViews).GetReader())
            {
                while (dr.Read())
                {
                    str = str + dr["Name"].ToString() + "|";
                }
                dr.Close();
                if (str.Length == 0)
                {
                    return new string[0];
                }
                str = str.Remove(str.Length - 1, 1);

                return str.Split('|');
            }
        }

        /// <summary>
        /// Works the same way as GetTableList, over the procedure query's SpName column.
        /// </summary>
        public override string[] GetSPList()
        {
            string str = "";
            using (IDataReader dr = NDOManager.GetInstance(this).CreateStatement(SqlForAllProcedures).GetReader())
            {
                while (dr.Read())
                {
                    str = str + dr["SpName"].ToString() + "|";
                }
                dr.Close();
                if (str.Length == 0)
                {
                    return new string[0];
                }
                str = str.Remove(str.Length - 1, 1);

                return str.Split('|');
            }
        }

        public override string GetForeignKeyTableName(string fkColumnName)
        {
           // Returns the first table whose primary key has a column with this name, or null when
           // there is none. No ORDER BY decides between several such tables.
           object tbName = NDOManager.GetInstance(this).CreateStatement(GET_TABLE_SQL).MakeInParam("columnName",fkColumnName).GetScalar();
          
            return tbName == null ? null : tbName.ToString();
        }

        /// <summary>
        /// Brackets each dot-separated part. A part already in brackets has them removed and its
        /// "]]" turned back into "]" before it is escaped again, so the result is the same whether
        /// or not the caller quoted it. "dbo.[Order Items]" becomes "[dbo].[Order Items]", and
        /// "a]b" becomes "[a]]b]". A null name throws.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length >= 2 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Lets only an empty direction, ASC or DESC reach the generated SQL. Null gives "", and "
        /// desc " gives "DESC". Anything else throws ArgumentException.
        /// </summary>
        private static string SortDirection(string orderBy)
        {
            if (orderBy == null)
            {
                return "";
            }
            string dir = orderBy.Trim().ToUpper();
            if (dir == "" || dir == "ASC" || dir == "DESC")
            {
                return dir;
            }
            throw new ArgumentException("orderBy must be ASC or DESC.", "orderBy");
        }

        /// <summary>
        /// Both identifiers are bracketed and the direction is checked before they are placed into
        /// the SQL text. pageSize and the index are numbers and are formatted directly. An empty
        /// direction sorts ascending and uses "&gt;" with MAX, because only "DESC" switches them.
        /// </summary>
        public override string GenerateSqlForPageByTableName(string tableName, int currentPageIndex, int pageSize, string primaryKeyName, string orderBy)
        {
            tableName = QuoteIdentifier(tableName);
            primaryKeyName = QuoteIdentifier(primaryKeyName);
            orderBy = SortDirection(orderBy);
            // Page 0 needs no offset: TOP pageSize in key order.
            if (currentPageIndex == 0)
            {
                return string.Format("SELECT TOP {0} * FROM {1} ORDER BY {2} {3}", pageSize.ToString(), tableName, primaryKeyName, orderBy);
            }
            else
            {
                // Keyset paging with a zero-based page index. The inner query takes the first
                // page*size keys in the sort order and the outer one returns the next pageSize rows
                // beyond them: above their maximum, or below their minimum when descending. For
                // page 2 of size 10 ascending, rows are taken after the largest of the first 20
                // keys. The key column must be unique and sortable.
                int topCnt = currentPageIndex * pageSize;
                string strFormart = "SELECT TOP {0} *  FROM {1} WHERE {2} {5} (SELECT {6}({2}) FROM ( SELECT TOP {3} {2} FROM {1} ORDER BY {2} {4}) AS TMP) ORDER BY {2} {4}";
                return string.Format(strFormart, pageSize.ToString(), tableName, primaryKeyName, topCnt.ToString(), orderBy, orderBy == "DESC" ? "<" : ">", orderBy == "DESC" ? "MIN" : "MAX");
            }
        }


        /// <summary>
        /// Same keyset scheme as GenerateSqlForPageByTableName, with the caller's query used as the
        /// derived table TMP. The query is inserted unchanged, twice on later pages, and must be
        /// valid as a SQL Server derived table, which allows no ORDER BY without TOP. It must also
        /// return the key column, since that column is referenced as TMP.key. For page 1 of size 20
        /// with DESC, the result is the 20 rows whose key is below the smallest of the first 20
        /// keys.
        /// </summary>
        public override string GenerateSqlForPageBySql(string sql, int currentPageIndex, int pageSize,string primaryKeyName, string orderBy)
        {
            primaryKeyName = QuoteIdentifier(primaryKeyName);
            orderBy = SortDirection(orderBy);
            if (currentPageIndex == 0)
            {
                return string.Format("SELECT TOP {0} * FROM ( {1} ) AS TMP ORDER BY {2} {3}", pageSize.ToString(), sql, primaryKeyName, orderBy);
            }
            else
            {
                int topCnt = currentPageIndex * pageSize;
                string strFormart = "SELECT TOP {0} *  FROM ( {1} ) AS TMP WHERE TMP.{2} {5} (SELECT {6}(TMP3.{2}) FROM ( SELECT TOP {3} TMP2.{2} FROM ( {1} ) AS TMP2 ORDER BY TMP2.{2} {4}) AS TMP3) ORDER BY TMP.{2} {4}";
                return string.Format(strFormart, pageSize.ToString(), sql, primaryKeyName, topCnt.ToString(), orderBy, orderBy == "DESC" ? "<" : ">", orderBy == "DESC" ? "MIN" : "MAX");
            }


        }
        #endregion
    }
}
