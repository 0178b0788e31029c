/*
 * Operators a condition can use: comparisons, patterns, ranges, sets, null tests.
 */
namespace NDO
{
	/// <summary>
	///条件运算符
	/// </summary>
	public enum Op
	{
		Equals,
		NotEquals,
		Like,
		NotLike,
		GreaterThan,
		GreaterOrEquals,
		LessThan,
		LessOrEquals,
		Between,
		In,
		Not,
		IsNotNull,
		IsNull,
		Or
	}
}
