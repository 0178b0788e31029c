/*
 * Rewrites a filter string in a single pass over its characters. Each word that names a column of
 * the table is quoted through the provider, while everything else is copied as it stands.
 */
namespace NDO.Sql
{
	using System;
	using System.Text;
	using NDO.Provider;

	/// <summary>
	/// 把过滤字符串转换为 WHERE 表达式：表中列名的单词由提供者加引用，字符串常量与 @参数 不变
	/// </summary>
	public class FilterParser
	{
		private TableSchema table;
		private DBProvider provider;
		private string filter;

		public FilterParser(TableSchema table, DBProvider provider)
		{
			this.table = table;
			this.provider = provider;
		}

		public string Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		public string Parse()
		{
			if (filter == null)
			{
				return "";
			}
			StringBuilder sb = new StringBuilder();
			bool inString = false;
			int i = 0;
			while (i < filter.Length)
			{
				char c = filter[i];
				if (c == '\'')
				{
					// A single quote toggles the string state, so a doubled quote ('') closes and
					// reopens it and text inside strings is never quoted.
					inString = !inString;
				}
				else if (!inString && (c == '@' || c == '_' || Char.IsLetter(c)))
				{
					int start = i++;
					while (i < filter.Length && (filter[i] == '_' || Char.IsLetterOrDigit(filter[i])))
					{
						i++;
					}
					string word = filter.Substring(start, i - start);
					// A word starting with @ is a parameter and stays as written. For example,
					// Name = @Name becomes [Name] = @Name when Name is a column and the provider
					// quotes with brackets.
					sb.Append(c != '@' && table.Columns[word] != null ? provider.Quote(word) : word);
					continue;
				}
				sb.Append(c);
				i++;
			}
			return sb.ToString();
		}
	}
}
