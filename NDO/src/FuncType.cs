namespace NDO
{
	/// <summary>
	///聚合函数类型
	/// </summary>
	public enum FuncType 
	{ 
		Count, //记录数
		Sum, //合计
		Avg, //平均值
		Min, //最小值
		/// <summary>
		/// The numeric values follow declaration order; inserting a new member shifts every value
		/// after it.
		/// </summary>
		Max, //最大值
	}
}
