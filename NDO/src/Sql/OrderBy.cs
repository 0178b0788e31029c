/*
 * Collects ORDER BY and GROUP BY column lists as plain text, with the columns used exactly as
 * given and not quoted.
 */
namespace NDO.Sql
{
	using System.Collections;

	/// <summary>
	/// ORDER BY 子句；Asc 与 Desc 加入同一个列表
	/// </summary>
	public class OrderBy
	{
		private ArrayList items = new ArrayList();

		public OrderBy Asc(params string[] columns)
		{
			return Add(columns, " ASC");
		}

		public OrderBy Desc(params string[] columns)
		{
			return Add(columns, " DESC");
		}

		private OrderBy Add(string[] columns, string direction)
		{
			foreach (string column in columns)
			{
				// Each column gets its direction in call order, so Asc("A").Desc("B") gives ORDER
				// BY A ASC, B DESC.
				items.Add(column + direction);
			}
			return this;
		}

		public string SqlString
		{
			get { return "ORDER BY " + string.Join(", ", (string[])items.ToArray(typeof(string))); }
		}
	}

	/// <summary>
	/// GROUP BY 子句
	/// </summary>
	public class GroupBy
	{
		private string[] columns;

		public GroupBy(string[] columns)
		{
			this.columns = columns;
		}

		public string SqlString
		{
			get { return "GROUP BY " + string.Join(", ", columns); }
		}
	}
}
