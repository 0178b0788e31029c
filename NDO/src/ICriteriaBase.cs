namespace NDO
{
	/// <summary>
	/// Criteria 基接口
	/// </summary>
	public interface ICriteriaBase
	{
		/// <summary>
		/// Read-only; implementers return the SQL text they produce for this part.
		/// </summary>
		string SqlString{get;} 
	}
}
