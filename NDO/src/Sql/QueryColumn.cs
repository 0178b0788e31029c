/*
 * Holds a select column's table, name and alias, and renders them with quoting from the owning
 * Query, which must be set before rendering.
 */
namespace NDO.Sql
{
	using System;

	/// <summary>
	/// 查询的选择列：[表.]列 [AS 别名]
	/// </summary>
	public class QueryColumn
	{
		private string tableName;
		private string columnName;
		private string columnAlias;
		private Query query;

		/// <summary>
		/// A "table.column" name is split as Condition splits it.
		/// </summary>
		public QueryColumn(string column)
		{
			// For example, 'Orders.Freight' gives table Orders and column Freight, 'Freight'
			// leaves the table null, and 'a.b.c' throws FormatException.
			if (column == null || column.Trim() == "")
			{
				throw new ArgumentNullException("column", "列不允许为空！");
			}
			string[] cols = column.Split('.');
			if (cols.Length > 2)
			{
				throw new FormatException("列的格式错误，列名中最多允许一个'.'");
			}
			columnName = cols[cols.Length - 1];
			if (cols.Length == 2)
			{
				tableName = cols[0];
			}
		}

		public QueryColumn(string tableName, string column)
			: this(column)
		{
			this.tableName = tableName;
		}

		public QueryColumn(string tableName, string column, string alias)
			: this(tableName, column)
		{
			this.columnAlias = alias;
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public string ColumnName
		{
			get { return columnName; }
		}

		public string ColumnAlias
		{
			get { return columnAlias; }
			set { columnAlias = value; }
		}

		public Query Query
		{
			get { return query; }
			set { query = value; }
		}

		/// <summary>
		/// The quoted column, qualified by its table when it has one; "*" stays unquoted.
		/// </summary>
		internal string QualifiedName
		{
			get
			{
				// '*' stays unquoted so it remains a wildcard, and a blank table name leaves the
				// column unqualified.
				string column = columnName == "*" ? columnName : query.Quote(columnName);
				return tableName == null || tableName.Trim() == "" ? column : query.Quote(tableName) + "." + column;
			}
		}

		public static explicit operator string(QueryColumn col)
		{
			// The cast gives the full select item, for example Orders.Freight AS F with both names
			// quoted.
			return col.QualifiedName + Alias(col.columnAlias);
		}

		internal static string Alias(string alias)
		{
			// A null or blank alias adds nothing, so no AS appears.
			return alias == null || alias.Trim() == "" ? "" : " AS " + alias;
		}
	}
}
