/*
 * Represents one WHEN branch of a SelectCase. Parse appends "WHEN value" to the owner's shared
 * builder, then lets the CaseThen created by Then append its part.
 */
using System;
using System.Data;
using NDO.Sql;

namespace NDO
{
	/// <summary>
	/// CASE支持类，根据case的条件值加入不同操作
	/// </summary>
	public class CaseWhen
	{
		private SelectCase cs = null;
		
		internal object con    = null;
		
		protected internal CaseThen then = null;

		public CaseWhen(SelectCase cs,object con)
		{
			this.cs = cs;
			this.con = con;
		}

		/// <summary>
		/// case 分支开始
		/// </summary>
		/// <param name="val">操作表达式</param>
		/// <returns></returns>
		public CaseThen Then(object val)
		{
			this.then = new CaseThen(cs,val);
			return then;
		}

		/// <summary>
		/// Relies on Then having been called and on the owner's column schema being resolved.
		/// String and date/time columns get single quotes with inner quotes doubled; other types
		/// use ToString.
		/// </summary>
		internal void Parse()
		{
			cs.sb.Append(Cons.NewLineTab2).Append("WHEN ");

			switch (cs.col.DbType)
			{
				case DbType.AnsiString:
				case DbType.Date:
				case DbType.DateTime:
				case DbType.String:
				case DbType.Time:
				case DbType.AnsiStringFixedLength:
				case DbType.StringFixedLength:
					cs.sb.Append("'").Append(con.ToString().Replace("'", "''")).Append("'");
					break;
				default:
					cs.sb.Append(con.ToString());
					break;
			}

			then.Parse();
		}
	}
}
