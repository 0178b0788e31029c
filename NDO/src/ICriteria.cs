using System;

namespace NDO
{
	/// <summary>
	/// 条件接口
	/// </summary>
	public interface ICriteria:ICloneable,ICriteriaBase
	{
		/// <summary>
		/// 获取或设置 查询对象的所属表名
		/// </summary>
		string TableName {get;set;}
		/// <summary>
		/// 获取或设置 当前条件对应的字段名
		/// </summary>
		string ColumnName {get;set;}
		/// <summary>
		/// 获取或设置 当前条件对应的查询对象
		/// </summary>
		Query Query {get;set;}
		/// <summary>
		/// 添加忽略大小写功能
		/// </summary>
		void IgnoreCase();
		
		/// <summary>
		/// 获取或设置 父条件的类型 (And, Or)
		/// </summary>
		LogicType ParentType {get;set;}

	}
}
