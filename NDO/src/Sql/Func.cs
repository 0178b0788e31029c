/*
 * Builds aggregate select items. The static factories pair a FuncType with a new QueryColumn, and
 * Query and TableName pass straight through to that column. SqlString renders the upper-cased
 * function name around the column's qualified name, plus an optional alias. The Query must be set
 * before SqlString is read, since the column quotes names through it. FuncCollection keeps the
 * items in insertion order through its typed Add.
 */
namespace NDO.Sql
{
	using System.Collections;

	/// <summary>
	/// 聚合函数列，例如 COUNT(表.列) AS 别名
	/// </summary>
	public class Func
	{
		private FuncType type;
		private QueryColumn column;

		private Func(FuncType type, QueryColumn column)
		{
			this.type = type;
			this.column = column;
		}

		/// <summary>
		/// The single-argument forms accept 'table.column', split by QueryColumn. A null or blank
		/// column throws ArgumentNullException.
		/// </summary>
		public static Func Count(string column) { return new Func(FuncType.Count, new QueryColumn(column)); }
		public static Func Sum(string column) { return new Func(FuncType.Sum, new QueryColumn(column)); }
		public static Func Avg(string column) { return new Func(FuncType.Avg, new QueryColumn(column)); }
		public static Func Min(string column) { return new Func(FuncType.Min, new QueryColumn(column)); }
		public static Func Max(string column) { return new Func(FuncType.Max, new QueryColumn(column)); }

		/// <summary>
		/// An explicit table name replaces any table part given in the column string.
		/// </summary>
		public static Func Count(string tableName, string column) { return new Func(FuncType.Count, new QueryColumn(tableName, column)); }
		public static Func Sum(string tableName, string column) { return new Func(FuncType.Sum, new QueryColumn(tableName, column)); }
		public static Func Avg(string tableName, string column) { return new Func(FuncType.Avg, new QueryColumn(tableName, column)); }
		public static Func Min(string tableName, string column) { return new Func(FuncType.Min, new QueryColumn(tableName, column)); }
		public static Func Max(string tableName, string column) { return new Func(FuncType.Max, new QueryColumn(tableName, column)); }

		public static Func Count(string tableName, string column, string alias) { return new Func(FuncType.Count, new QueryColumn(tableName, column, alias)); }
		public static Func Sum(string tableName, string column, string alias) { return new Func(FuncType.Sum, new QueryColumn(tableName, column, alias)); }
		public static Func Avg(string tableName, string column, string alias) { return new Func(FuncType.Avg, new QueryColumn(tableName, column, alias)); }
		public static Func Min(string tableName, string column, string alias) { return new Func(FuncType.Min, new QueryColumn(tableName, column, alias)); }
		public static Func Max(string tableName, string column, string alias) { return new Func(FuncType.Max, new QueryColumn(tableName, column, alias)); }

		public string TableName
		{
			get { return column.TableName; }
			set { column.TableName = value; }
		}

		public Query Query
		{
			get { return column.Query; }
			set { column.Query = value; }
		}

		public string SqlString
		{
			// For example, Func.Sum("Orders", "Freight", "Total") renders as SUM(Orders.Freight)
			// AS Total, with both names quoted by the query.
			get { return type.ToString().ToUpper() + "(" + column.QualifiedName + ")" + QueryColumn.Alias(column.ColumnAlias); }
		}
	}

	/// <summary>
	/// 聚合函数集合
	/// </summary>
	public class FuncCollection : CollectionBase
	{
		public void Add(Func func)
		{
			InnerList.Add(func);
		}
	}
}
