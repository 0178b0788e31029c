/*
 * Closes a CASE expression in the owning SelectCase's text with THEN and a named parameter that
 * carries the value.
 */
namespace NDO.Sql
{
	/// <summary>
	/// CASE ... WHEN ... THEN 值 END：值作为查询的参数
	/// </summary>
	public class CaseThen
	{
		private SelectCase cs;
		private object value;

		public CaseThen(SelectCase cs, object value)
		{
			this.cs = cs;
			this.value = value;
		}

		internal void Parse()
		{
			Query query = cs.Query;
			// The current parameter count keeps the name distinct within the query, for example
			// Case_Status_3.
			string name = "Case_" + cs.ColumnName + "_" + query.Params.Count;
			query.Params[name] = value;
			cs.sb.Append(" THEN ").Append(query.Provider.NamedPrefix).Append(name).Append(" END ");
		}
	}
}
