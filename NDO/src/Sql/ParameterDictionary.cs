namespace NDO.Sql
{
	using System.Collections.Specialized;

	/// <summary>
	/// 查询的参数集合：按加入的顺序保存，Add 一个已有的键时抛出异常
	/// </summary>
	public class ParameterDictionary : OrderedDictionary
	{
	}
}
