/*
 * Enumerates arithmetic, negation, comparison, logical and matching operators for conditions.
 */
namespace NDO
{
	/// <summary>
	///条件运算符
	/// </summary>
	public enum ConditionOp
	{
		/// <summary>
		/// First member is zero, so an unset ConditionOp equals None.
		/// </summary>
		None,
		Add,Minus,Multiply,Divide,Mode,
		Not,
		Equals,NotEquals,GreaterThan,GreaterOrEquals,LessThan,LessOrEquals,And,Or,Like,Between,In,NotLike,NotBetween,NotIn
	}
}
