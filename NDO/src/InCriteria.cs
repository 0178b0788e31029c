/*
 * Holds a column and one of three IN sources (subquery text, a Query, or a value list) and renders
 * them as "(column IN (...))" through SqlString. The column-only constructors split an optional
 * "table." prefix and validate it, while the table-and-column constructors store both as given.
 * SqlString tries the sources in that order and uses the first one present; choosing the Query
 * source pulls its parameters into this.query. Clone gives a shallow copy that shares the Query
 * and the value array.
 */
using System;
using System.Collections;

namespace NDO
{
    /// <summary>
    /// InCriteria 的摘要说明。
    /// </summary>
    internal class InCriteria : AbtractCriteria
    {
        /// <summary>
        /// Only one of these three sources is expected to be set, depending on which constructor
        /// ran.
        /// </summary>
        string selectSql;
        Query selectQuery;
        object[] values;

        /// <summary>
        /// Used by Clone, which fills the fields directly.
        /// </summary>
        private InCriteria()
        { }

        protected internal InCriteria(string columnName, string selectSql)
        {
            // A blank column throws, and "a.b.c" throws FormatException below.
            if (columnName == null || columnName.Trim() == "")
            {
                throw new ArgumentNullException("column", "列不允许为空！");
            }
            //解析列名
            string[] cols = columnName.Split('.');
            if (cols.Length > 2)
                throw new FormatException("列的格式错误，列名中最多允许一个'.'");

            if (cols.Length == 2)
            {
                this.tableName = cols[0];
                this.columnName = cols[1];
            }
            else
            {
                this.columnName = cols[0];
            }

            this.selectSql = selectSql;

        }

        protected internal InCriteria(string columnName, Query selectQuery)
        {
            if (columnName == null || columnName.Trim() == "")
            {
                throw new ArgumentNullException("columnName", "列不允许为空！");
            }
            //解析列名
            string[] cols = columnName.Split('.');
            if (cols.Length > 2)
                throw new FormatException("列的格式错误，列名中最多允许一个'.'");

            if (cols.Length == 2)
            {
                this.tableName = cols[0];
                this.columnName = cols[1];
            }
            else
            {
                this.columnName = cols[0];
            }

            this.selectQuery = selectQuery;

        }

        protected internal InCriteria(string columnName, params object[] values)
        {
            if (columnName == null || columnName.Trim() == "")
            {
                throw new ArgumentNullException("columnName", "列不允许为空！");
            }
            //解析列名
            string[] cols = columnName.Split('.');
            if (cols.Length > 2)
                throw new FormatException("列的格式错误，列名中最多允许一个'.'");

            if (cols.Length == 2)
            {
                this.tableName = cols[0];
                this.columnName = cols[1];
            }
            else
            {
                this.columnName = cols[0];
            }

            this.values = values;
        }

        /// <summary>
        /// No validation happens here; null or blank names are stored as given.
        /// </summary>
        protected internal InCriteria(string tableName, string columnName, string selectSql)
        {
            this.tableName = tableName;
            this.columnName = columnName;

            this.selectSql = selectSql;
        }

        protected internal InCriteria(string tableName, string columnName, Query selectQuery)
        {
            this.tableName = tableName;
            this.columnName = columnName;

            this.selectQuery = selectQuery;
        }

        protected internal InCriteria(string tableName, string columnName, params object[] values)
        {
            this.tableName = tableName;
            this.columnName = columnName;

            this.values = values;
        }

        /// <summary>
        /// Setting values matters for SqlString only when selectSql is blank and selectQuery is
        /// null.
        /// </summary>
        public object[] Values
        {
            get
            {
                return values;
            }
            set
            {
                this.values = value;
            }
        }

        public override string SqlString
        {
            get
            {
                string tmp = "(" + PrepareColumn() + " IN (";

                // Blank subquery text counts as absent, and the next source is tried.
                if (selectSql != null && selectSql.Trim() != "")
                {
                    tmp += selectSql + "))";
                }
                else if (selectQuery != null)
                {
                    tmp += this.selectQuery.GenerateSelectSql() + "))";
                    // Each read of SqlString adds the subquery's parameters to this.query again.
                    if (this.selectQuery.parameters.Count > 0)
                    {
                        //继承内部查询的参数
                        foreach (DictionaryEntry d in selectQuery.parameters)
                        {
                            this.query.Params.Add(d.Key, d.Value);
                        }
                    }
                }
                else if (values != null && values.Length > 0)
                {
                    foreach (object val in values)
                    {
                        // AppendVal receives tmp by reference and its return value replaces tmp.
                        tmp = AppendVal(ref tmp, val);
                    }
                    // Removes the last character of the built list before the closing parentheses.
                    tmp = tmp.Remove(tmp.Length - 1, 1);
                    tmp += "))";
                }
                else
                {
                    // Thrown when no source is present, including an empty value array.
                    throw new NullReferenceException("values 或selectSql 空异常！");
                }
                return tmp;
            }
        }

        public override object Clone()
        {
            // Builds a shallow copy: the values array and selectQuery are shared with the
            // original.
            InCriteria inCri = new InCriteria();
            inCri.TableName = this.tableName;
            inCri.columnName = this.columnName;
            inCri.query = this.query;

            inCri.selectSql = this.selectSql;
            inCri.selectQuery = this.selectQuery;
            inCri.values = this.values;
            return inCri;
        }
    }
}
