/*
 * Shared line-break strings for laying out generated SQL, with no indent, one tab or two tabs.
 */
namespace NDO.Sql
{
	using System;

	/// <summary>
	/// 生成 SQL 时用到的换行与缩进
	/// </summary>
	public sealed class Cons
	{
		public static readonly string NewLine = Environment.NewLine;
		public static readonly string NewLineTab = NewLine + "\t";
		public static readonly string NewLineTab2 = NewLineTab + "\t";

		private Cons()
		{
		}
	}
}
