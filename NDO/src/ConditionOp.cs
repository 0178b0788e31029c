namespace NDO
{
	/// <summary>
	///条件运算符
	/// </summary>
	public enum ConditionOp
	{
		None,
		Add,Minus,Multiply,Divide,Mode,
		Not,
		/// <summary>
		/// Members are compared by their numeric order, so inserting a member in the middle shifts
		/// every value after it.
		/// </summary>
		Equals,NotEquals,GreaterThan,GreaterOrEquals,LessThan,LessOrEquals,And,Or,Like,Between,In,NotLike,NotBetween,NotIn
	}
}
