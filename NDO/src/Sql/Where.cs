namespace NDO.Sql
{
	/// <summary>
	/// 绑定到查询的条件
	/// </summary>
	public class Where
	{
		private ICriteria criteria;

		public Where(Query query, ICriteria criteria)
		{
			this.criteria = criteria;
			criteria.Query = query;
			if (criteria.TableName == null || criteria.TableName.Trim() == "")
			{
				criteria.TableName = query.MainTable;
			}
		}

		/// <summary>
		/// Each read adds the criteria's values to the query's parameters.
		/// </summary>
		public string SqlString
		{
			get { return criteria.SqlString; }
		}
	}
}
