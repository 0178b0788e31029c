namespace NDO
{
	/// <summary>
	///连接类型
	/// </summary>
	public enum JoinType
	{
		/// <summary>
		/// 完全连接
		/// </summary>
		Full,
		
		/// <summary>
		/// 内连接
		/// </summary>
		Inner,
		
		/// <summary>
		/// 左连接
		/// </summary>
		Left,
		
		/// <summary>
		/// 右连接
		/// </summary>
		Right
	}
}
