namespace NDO
{
	/// <summary>
	///表达式运算符
	/// </summary>
	public enum ComputeColumnOp
	{
		None,Add,Minus,Multiply,Divide,Mode
	}
}
