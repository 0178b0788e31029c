/*
 * Describes one joined table of a query. The constructor splits 'table alias', and the join-kind
 * properties set the type and return the same Join for chaining. On records the quoted condition
 * and hands back the Query. The Query must be set before On or SqlString is used.
 */
namespace NDO.Sql
{
	using System.Collections;

	/// <summary>
	/// 表连接："表 [别名]"，以 On 给出连接条件
	/// </summary>
	public class Join
	{
		private string table;
		internal string alias;
		private JoinType type = JoinType.Inner;
		private Query query;
		private string on;

		public Join(string joinTable)
		{
			// Splits at the first space only, so 'Orders o' gives table Orders and alias o. With
			// no space there is no alias.
			string[] parts = joinTable.Trim().Split(new char[] { ' ' }, 2);
			table = parts[0];
			if (parts.Length == 2)
			{
				alias = parts[1].Trim();
			}
		}

		/// <summary>
		/// Reading one of these properties changes the join type, which starts as INNER.
		/// </summary>
		public Join InnerJoin { get { type = JoinType.Inner; return this; } }
		public Join FullJoin { get { type = JoinType.Full; return this; } }
		public Join LeftJoin { get { type = JoinType.Left; return this; } }
		public Join RightJoin { get { type = JoinType.Right; return this; } }

		public Query Query
		{
			get { return query; }
			set { query = value; }
		}

		public string Table
		{
			get { return table; }
		}

		/// <summary>
		/// A column without a table belongs to the main table, a join column to this join's alias
		/// (or table).
		/// </summary>
		public Query On(string column, string joinColumn)
		{
			if (column.IndexOf('.') < 0)
			{
				// For example, On("CustomerID", "CustomerID") with alias o gives
				// MainTable.CustomerID = o.CustomerID, each side quoted by the query.
				column = query.MainTable + "." + column;
			}
			if (joinColumn.IndexOf('.') < 0)
			{
				joinColumn = (alias == null ? table : alias) + "." + joinColumn;
			}
			on = query.Quote(column) + " = " + query.Quote(joinColumn);
			return query;
		}

		public string SqlString
		{
			get
			{
				string sql = type.ToString().ToUpper() + " JOIN " + query.Quote(table) + (alias == null ? "" : " " + alias);
				// Without a call to On, no ON clause is written.
				return on == null ? sql : sql + " ON " + on;
			}
		}
	}

	/// <summary>
	/// 表连接集合
	/// </summary>
	public class JoinCollection : CollectionBase
	{
		public void Add(Join join)
		{
			InnerList.Add(join);
		}
	}
}
