/*
 * Models database tables. TableSchema holds an owner, a name, a primary key description and
 * columns keyed by name, and TableSchemaCollection groups tables with lookup by position or name.
 * Columns live in ColumnSchemaCollection, a NameObjectCollectionBase, so they keep insertion order
 * and can be read by index or by name. ColumnSchema carries the per-column type, size, defaults
 * and constraint flags, and PrimaryKeySchema keeps its own separate column collection. Nothing
 * here links these pieces automatically: table back-references, key columns and related tables
 * must all be set by whoever builds the schema.
 */
using System;
using System.Data;
using NDO;
using NDO.Provider;
using System.Collections;
using System.Collections.Specialized;

namespace NDO
{
	/// <summary>
	/// 数据表结构描述类
	/// </summary>
    public class TableSchema
    {
        /// <summary>
        /// Back-reference to the owning database, set only by the three-argument constructor or the
        /// setter.
        /// </summary>
        private DbSchema database;
        private string owner;
        private string name;
        private string fullName;

        /// <summary>
        /// Declared internal, so code in the same assembly can replace the key object even though
        /// Key has no setter. It starts as an empty PrimaryKeySchema whose Table and Name are null.
        /// </summary>
        internal PrimaryKeySchema key = new PrimaryKeySchema();
        private ColumnSchemaCollection columns = new ColumnSchemaCollection();
        private IList indexes = new ArrayList();

        //存储该表有关系的另个表的表名
        private ArrayList hasRelation = new ArrayList();
        public string strColumns;//存储数据列字符串

        public TableSchema()
        {
        }

        /// <summary>
        /// Stores only the three values; the key's Table stays null and no columns are created.
        /// </summary>
        public TableSchema(DbSchema database, string owner, string name)
        {
            this.database = database;
            this.owner = owner;
            this.name = name;
        }

        public DbSchema Database
        {
            get { return database; }
            set { database = value; }
        }

        /// <summary>
        /// Read-only, but the returned PrimaryKeySchema is mutable, so its Name, Table and Columns
        /// can still be changed through it.
        /// </summary>
        public PrimaryKeySchema Key
        {
            get { return key; }
        }

        public string Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Owner 'dbo' and name 'Orders' give 'dbo.Orders', while a null, empty or blank owner
        /// gives 'Orders'. The owner is used untrimmed.
        /// </summary>
        public string FullName
        {
            get
            {
                if (owner != null && owner.Trim() != "")
                {
                    fullName = owner + "." + name;
                }
                else
                {
                    fullName = name;
                }
                return fullName;
            }
        }

        public ColumnSchemaCollection Columns
        {
            get
            {
                return columns;
            }
            set
            {
                columns = value;
            }
        }

        /// <summary>
        /// 数据表列结构描述集合类
        /// </summary>
        public class ColumnSchemaCollection : NameObjectCollectionBase
        {
            /// <summary>
            /// Keys the entry by col.Name at the moment of adding. So Name must be set first, and
            /// renaming the column later does not re-key it. A null col throws
            /// NullReferenceException here.
            /// </summary>
            public void Add(ColumnSchema col)
            {
                // NameObjectCollectionBase keeps duplicate keys: a second column with the same
                // name is stored and reachable by position, but the string indexer returns only
                // the first.
                this.BaseAdd(col.Name, col);
            }

            /// <summary>
            /// Positions follow insertion order; an index outside 0 to Count-1 throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public ColumnSchema this[int index]
            {
                get
                {
                    return this.BaseGet(index) as ColumnSchema;
                }
            }

            /// <summary>
            /// Uses NameObjectCollectionBase's default case-insensitive comparison, so 'ID' and
            /// 'Id' reach the same column, unlike the case-sensitive table lookup below. A missing
            /// key returns null. The setter overwrites the first entry with that key, or adds one
            /// if none exists.
            /// </summary>
            public ColumnSchema this[string key]
            {
                get { return this.BaseGet(key) as ColumnSchema; }
                set { this.BaseSet(key, value); }
            }

            /// <summary>
            /// Returns one key per stored entry in insertion order, duplicates included; a column
            /// keyed by a null name contributes a null key.
            /// </summary>
            public string[] AllKeys
            {
                get { return this.BaseGetAllKeys(); }
            }

            public Array AllValues
            {
                get { return this.BaseGetAllValues(); }
            }

            /// <summary>
            /// True only if at least one entry has a non-null key.
            /// </summary>
            public bool HasKeys
            {
                get { return this.BaseHasKeys(); }
            }

            /// <summary>
            /// The key can differ from value.Name, in which case looking the column up by its own
            /// Name misses it.
            /// </summary>
            public void Add(string key, ColumnSchema value)
            {
                this.BaseAdd(key, value);
            }

            public void Remove(string key)
            {
                // Removes every entry with this key, not only the first.
                this.BaseRemove(key);
            }

            public void Remove(int index)
            {
                this.BaseRemoveAt(index);
            }

            public void Clear()
            {
                this.BaseClear();
            }
           
        }


        /// <summary>
        /// 数据表列结构描述类
        /// </summary>
        public class ColumnSchema
        {
            /// <summary>
            /// Owning table. ColumnSchemaCollection.Add sets neither this nor relatedTable, so both
            /// stay null unless assigned.
            /// </summary>
            private TableSchema table;

            private TableSchema relatedTable;

            private short order;

            private string columnType;

            private string name;

            /// <summary>
            /// Declared short, so a length above 32767 cannot be stored; order is short as well.
            /// </summary>
            private short length;

            private int precision;

            private int scale;

            private string comment;

            private DbType dbType;

            /// <summary>
            /// Two separate default-value fields, one text and one object, exposed as
            /// SqlDefualtValue and DefualtValue; neither is derived from the other.
            /// </summary>
            private string sqlDefaultValue;

            private object defaultValue;

            /// <summary>
            /// All flags start false and are set only through their properties.
            /// </summary>
            private bool isIndentity = false;

            private bool isPK = false;

            private bool isFK = false;

            private bool isUnique = false;

            private bool isNullable = false;

            private bool isCheck = false;


            public ColumnSchema() { }

            #region public properties

            public TableSchema Table
            {
                get { return this.table; }
                set { this.table = value; }
            }

            /// <summary>
            /// 另一个表对应的对象
            /// </summary>
            public TableSchema RelatedTable
            {
                get { return this.relatedTable; }
                set { this.relatedTable = value; }
            }

            public short Order
            {
                get { return this.order; }
                set { this.order = value; }
            }

            public string ColumnType
            {
                get { return this.columnType; }
                set { this.columnType = value; }
            }

            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            /// <summary>
            /// 第一个字母小写
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public string LowerNameForFirstCharacter
            {
                get
                {
                    if (this.name == null || this.name.Trim() == "")
                    {
                        return null;
                    }
                    else
                    {
                        // Lowercases just the first character with the current culture and keeps
                        // the rest: 'UserName' gives 'userName', and 'X' gives 'x'. A blank name
                        // returns null. A leading space, as in ' Id', stays first, so the name
                        // comes back unchanged.
                        return this.name[0].ToString().ToLower() + this.name.Remove(0, 1);
                    }
                }
            }

            /// <summary>
            /// 第一个字母大写
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public string UpperNameForFirstCharacter
            {
                get
                {
                    if (this.name == null || this.name.Trim() == "")
                    {
                        return null;
                    }
                    else
                    {
                        // Applies the same rule upward: 'userName' gives 'UserName'.
                        return this.name[0].ToString().ToUpper() + this.name.Remove(0, 1);
                    }
                }
            }

            public short Length
            {
                get { return this.length; }
                set { this.length = value; }
            }

            public bool IsIndentity
            {
                get { return this.isIndentity; }
                set { this.isIndentity = value; }
            }

            /// <summary>
            /// Independent of Key: setting IsPK does not add the column to Key.Columns, and adding
            /// it there does not set IsPK.
            /// </summary>
            public bool IsPK
            {
                get { return this.isPK; }
                set { this.isPK = value; }
            }

            public bool IsFK
            {
                get { return this.isFK; }
                set { this.isFK = value; }
            }

            public bool IsUnique
            {
                get { return this.isUnique; }
                set { this.isUnique = value; }
            }

            public bool IsCheck
            {
                get { return this.isCheck; }
                set { this.isCheck = value; }
            }

            public bool IsNullable
            {
                get { return this.isNullable; }
                set { this.isNullable = value; }
            }

            public int Precision
            {
                get { return this.precision; }
                set { this.precision = value; }
            }

            public int Scale
            {
                get { return this.scale; }
                set { this.scale = value; }
            }

            public string Comment
            {
                get { return this.comment; }
                set { this.comment = value; }
            }

            public DbType DbType
            {
                get { return this.dbType; }
                set { this.dbType = value; }
            }

            public object DefualtValue
            {
                get { return this.defaultValue; }
                set { this.defaultValue = value; }
            }

            public string SqlDefualtValue
            {
                get { return this.sqlDefaultValue; }
                set
                {
                    this.sqlDefaultValue = value;

                }
            }

            #endregion

        }

        /// <summary>
        /// 数据表主键结构描述类
        /// </summary>
        public class PrimaryKeySchema
        {
            private TableSchema table;

            private string name;

            //在数据表中对应的列字段的集合
            private ColumnSchemaCollection columns = new ColumnSchemaCollection();

            public PrimaryKeySchema() { }

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="table"></param>
            /// <param name="name"></param>
            public PrimaryKeySchema(TableSchema table, string name)
            {
                this.table = table;
                this.name = name;
            }

            #region public properties

            public TableSchema Table
            {
                get { return this.table; }
                set { this.table = value; }
            }

            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            /// <summary>
            /// A collection separate from the table's Columns. The same ColumnSchema object can sit
            /// in both, so edits to it show in each.
            /// </summary>
            public ColumnSchemaCollection Columns
            {
                get { return this.columns; }
                set { this.columns = value; }
            }

            #endregion
        }
    }

    /// <summary>
    /// 集合类
    /// </summary>
    public class TableSchemaCollection : CollectionBase
    {
        public TableSchemaCollection() { }

        #region public methods

        public void Add(TableSchema tb)
        {
            // No duplicate or null check. A later table with an existing Name is stored, but the
            // name indexer only reaches the first.
            this.InnerList.Add(tb);
        }

        #endregion

        #region public properties

        public TableSchema this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the underlying
            // ArrayList.
            get { return this.InnerList[index] as TableSchema; }
        }


        public TableSchema this[string name]
        {
            get
            {
                if (name != null && name.Trim() != "" && this.InnerList.Count > 0)
                {
                    foreach (TableSchema t in this.InnerList)
                    {
                        // Requires a case-sensitive match on Name, not FullName; null, blank or
                        // unknown names return null.
                        if (t.Name == name)
                        {
                            return t;
                        }
                    }
                }
                return null;
            }
        }

        #endregion
    }

}
