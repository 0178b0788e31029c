namespace NDO
{
	/// <summary>
	///查询类型
	/// </summary>
	public enum QueryType
	{
		/// <summary>
		/// 查询
		/// </summary>
		Select,
		/// <summary>
		/// 更新
		/// </summary>
		Update,
		/// <summary>
		/// 插入
		/// </summary>
		Insert,
		/// <summary>
		/// 删除
		/// </summary>
		Delete
	}
}
