namespace NDO
{
	/// <summary>
	///逻辑类型
	/// </summary>
	public enum LogicType
	{
		/// <summary>
		/// And 运算
		/// </summary>
		And,
		/// <summary>
		/// Or 运算
		/// </summary>
		Or
		
	}
}
