namespace NDO
{
	/// <summary>
	///表达式运算符
	/// </summary>
	public enum ComputeColumnOp
	{
		/// <summary>
		/// Separate from ConditionOp, which repeats these arithmetic members; the two enums cannot
		/// be cast to each other by value.
		/// </summary>
		None,Add,Minus,Multiply,Divide,Mode
	}
}
