using System;

namespace NDO.Provider
{
	public class MySqlDBProvider : ReflectionBaseProvider
	{
		public MySqlDBProvider() : base(
			"MySql.Data",
			"MySql.Data.MySqlClient.MySqlConnection",
			"MySql.Data.MySqlClient.MySqlParameter",
			"MySql.Data.MySqlClient.MySqlCommand",
			"MySql.Data.MySqlClient.MySqlDataAdapter")
		{			
		}

		#region implement the abstract members
		/// <summary>
		/// Transform parameterName into the sql statement acceptable format.
		/// like -- convet StockName -> @StockName, (@StockName,stockName)
		/// </summary>
		/// <param name="parameterName">The name of the parameter</param>
		/// <returns></returns>
		public override string GetNamedParameter(string parameterName)
		{
			// Accepts names with or without the prefix, so "StockName" and "@StockName" both give
			// "@StockName".
			if (!parameterName.StartsWith("@"))
			{
				return "@"+ parameterName;
			}
			else
			{
				return parameterName;
			}			
		}
		public override string NamedPrefix
		{
			get {return "@";}
		}
		public override char OpenQuote
		{
			// MySQL identifiers are quoted with backticks, as in `Order`.
			get{return '`';}
		}

		public override char CloseQuote
		{
			get{return '`';}
		}
		public override bool SupportPrepareCommand
		{
			get{ return false; }
		}
#endregion
	}
}
