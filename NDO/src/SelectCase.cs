/*
 * Builds a "CASE column WHEN … " expression. The constructor splits an optional table prefix from
 * the column, and When stores a single CaseWhen branch. GenerateSqlString writes the column,
 * resolves its schema from the query's main or joined tables, lets the branch append itself, and
 * caches the text. Query must be set and When called before generating.
 */
using System;
using System.Collections;
using System.Text;
using NDO.Sql;

namespace NDO
{
	/// <summary>
	/// Case 支持类，根据不同的条件返回不同的数值
	/// </summary>
	public class SelectCase
	{
		/// <summary>
		/// Shared with CaseWhen and CaseThen, which append to it through the owner.
		/// </summary>
		protected internal StringBuilder sb = new StringBuilder("CASE ");

		/// <summary>
		/// Set by PrepareColuumnSchema; CaseWhen.Parse reads its DbType.
		/// </summary>
		internal TableSchema.ColumnSchema col = null;
		
		protected string tableName;

		protected string columnName;

		private string alias;

		protected Query query;

		protected bool isIgnoreCase = false;

		/// <summary>
		/// Only one branch is kept; another When call replaces it.
		/// </summary>
		private CaseWhen when = null;

		/// <summary>
		/// Once built, the text is returned unchanged, so later changes have no effect.
		/// </summary>
		private string sqlString = null;

		/// <summary>
		/// The column is split first, so an explicit table wins: ("A", "B.C") gives table A, column
		/// C.
		/// </summary>
		internal SelectCase(string tableName , string column) : this(column)
		{
			if (tableName == null || tableName.Trim() == "") throw new ArgumentNullException("tableName","表名不允许为空！");
			this.tableName = tableName;
		}
		
		public SelectCase(string column)
		{
			if (column == null || column.Trim() == "") throw new ArgumentNullException("column","列不允许为空！");

			string[] cols = column.Split('.');
			if (cols.Length > 2) throw new FormatException("列的格式错误，列名中最多允许一个'.'");

			if (cols.Length == 2)
			{
				tableName = cols[0];
				columnName = cols[1];
			}
			else
			{
				columnName = cols[0];
			}
		}

		public Query Query
		{
			get	{ return query; }
			set	{ query = value; }
		}

		public string TableName
		{
			get	{ return tableName; }
			set	{ tableName = value; }
		}

		/// <summary>
		/// 给CASE..THEN 起一个包含指定字符串的别名。
		/// </summary>
		/// <param name="alias">别名</param>
		/// <returns>SelectCase实例</returns>
		public SelectCase As(string alias)
		{
			this.alias = alias;
			return this;
		}
		
		/// <summary>
		/// 取回或设置SelectCase函数的列名。
		/// </summary>
		public string ColumnName
		{
			get	{ return columnName; }

			// A value without '.' leaves tableName as it was.
			set
			{
				//先把它分成表名和列名
				if (value == null || value.Trim() == "") throw new ArgumentNullException("column","列不允许为空！");

				string[] cols = value.Split('.');
				if (cols.Length > 2) throw new FormatException("列的格式错误，列名中最多允许一个'.'");

				if (cols.Length == 2)
				{
					tableName = cols[0];
					columnName = cols[1];
				}
				else
				{
					columnName = cols[0];
				}
			}
		}

		/// <summary>
		/// CASE SELECT 时是否忽略大小写，默认是 false 区分大小写
		/// </summary>
		/// <returns>SelectCase实例</returns>
		public SelectCase IgnoreCase()
		{
			isIgnoreCase = true;
			return this;
		}

		/// <summary>
		/// when 的条件
		/// </summary>
		/// <param name="con">when 的条件</param>
		/// <returns></returns>
		public CaseWhen When(object con)
		{
			if(con == null)
				throw new NotFoundException("WHEN 的条件不能为空！");
			
			when = new CaseWhen(this,con);
			return when;
		}

		/// <summary>
		/// Without a table it uses query.table. A table matching MainTable or Table.Name uses
		/// query.Table. Otherwise the first join whose Table or alias matches is used, and its
		/// schema is loaded by join.Table. A provider failure, an unmatched table or an unknown
		/// column each throws.
		/// </summary>
		private void PrepareColuumnSchema()
		{
			TableSchema table = null;

			if (tableName == null || tableName.Trim() == "")
			{
				table = query.table;
			}
			else if (tableName == query.MainTable || tableName == query.Table.Name)
			{
				table = query.Table;
			}
			else
			{
				foreach(Join join in query.Joins)
				{
					if(join.Table == this.tableName || join.alias == this.tableName)
					{
						try
						{
							table = query.provider.GetTableSchema(join.Table);
							break;
						}
						catch
						{
							throw new Exception("join 关联的表名"+join.Table+"不正确"); 
						}
					}
				}
			}
			
			if(table == null)
			{
				throw new Exception("case 条件中关联的表名"+this.tableName+"不正确");
			}
			
			col = table.Columns[columnName];
			if (col == null )
			{
				throw new Exception("case 条件中关联的列名"+this.columnName+"不正确"); 
			}
		}
		
		/// <summary>
		/// 生成 CASE 语句
		/// </summary>
		/// <returns></returns>
		public string GenerateSqlString()
		{
			if(this.sqlString == null || this.sqlString.Trim() == "")
			{
				if(isIgnoreCase)
				{
					sb.Append("LOWER(");
				}
				
				if (!this.query.IsSingleTableQuery)
				{
					sb.Append(query.Quote(this.tableName)).Append(".")
					.Append(query.Quote(this.columnName));
				}
				else
				{
					sb.Append(query.Quote(this.columnName));
				}
				
				if(isIgnoreCase)
				{
					sb.Append(")");
				}
				
				// Must run before when.Parse, which needs col.
				PrepareColuumnSchema();

				when.Parse();
				
				if(this.alias != null && this.alias.Trim() != "")
				{
					// Appended directly after the branch text.
					sb.Append("AS ").Append(alias);
				}
				
				this.sqlString = sb.ToString();
			}
			return sqlString;
		}
		
		public override string ToString()
		{
			return GenerateSqlString();
		}
	}
}
