/*
 * Builds pieces of INSERT and UPDATE text. Columns joins the chosen column names, while Values and
 * UpdateSet each store their values in the owning query's Params under a column name and emit the
 * prefixed name in their place. Reading SqlString therefore both builds text and fills parameters,
 * and it needs the Query in place first; for UpdateSet that means setting the Query property.
 */
namespace NDO.Sql
{
	using System.Text;

	/// <summary>
	/// INSERT 语句的列
	/// </summary>
	public class Columns
	{
		internal string[] names;

		public Columns(string[] names)
		{
			this.names = names;
		}

		public string SqlString
		{
			get { return string.Join(", ", names); }
		}
	}

	/// <summary>
	/// INSERT 语句的值：每个值一个参数，以其列命名（指定的列，否则表的列按顺序）
	/// </summary>
	public class Values
	{
		private Query query;
		private object[] values;

		public Values(Query query, object[] values)
		{
			this.query = query;
			this.values = values;
		}

		public string SqlString
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < values.Length; i++)
				{
					// Values are named by position: the i-th of the chosen insert columns when
					// there are any, otherwise the table's i-th column.
					string name = query.insertColumns != null ? query.insertColumns.names[i] : query.Table.Columns[i].Name;
					query.Params[name] = values[i];
					// For example, values for Name and City render as @Name, @City, with
					// Params["Name"] and Params["City"] set.
					sb.Append(i > 0 ? ", " : "").Append(query.Provider.NamedPrefix).Append(name);
				}
				return sb.ToString();
			}
		}
	}

	/// <summary>
	/// UPDATE 语句的一个 SET 项，值放入查询的参数
	/// </summary>
	public class UpdateSet
	{
		private string columnName;
		private object paramValue;
		private Query query;

		public UpdateSet(string tableName, string columnName, object value)
		{
			this.columnName = columnName;
			this.paramValue = value;
		}

		public Query Query
		{
			get { return query; }
			set { query = value; }
		}

		public object ParamValue
		{
			get { return paramValue; }
			set { paramValue = value; }
		}

		/// <summary>
		/// Ends with the separator "," that GenerateUpdateSql strips after the last item.
		/// </summary>
		public string SqlString
		{
			get
			{
				query.Params[columnName] = paramValue;
				// The column is quoted in the SET text but used bare as the parameter name, for
				// example Name = @Name, with Name quoted by the query.
				return query.Quote(columnName) + " = " + query.Provider.NamedPrefix + columnName + ",";
			}
		}
	}
}
