/*
 * Builds SQL condition fragments for a Query. The abstract base keeps the table, column, query and
 * case flag, and renders the column as quoted text: table-prefixed for multi-table queries and
 * wrapped in LOWER when case is ignored. SimpleCriteria and BetweenCriteria append an operator and
 * either named parameters, which they register in query.Params, or literal text. AndCriteria
 * prefixes another criterion with "AND ". Query must be assigned before SqlString is read, because
 * quoting and parameter handling go through it.
 */
using System;

namespace NDO
{
	public abstract class AbtractCriteria : ICriteria
	{

		public abstract string SqlString {get;}
		public abstract object Clone();

		public override string ToString()
		{
			return SqlString;
		}

		/// <summary>
		/// Wraps each operator in spaces; any Op value not listed here yields " = ".
		/// </summary>
		protected virtual string GetComparisonOperator(Op comp)
		{
			string result = " = ";
			switch (comp)
			{
				case Op.GreaterThan:	result = " > ";		break;
				case Op.GreaterOrEquals:	result = " >= ";	break;
				case Op.LessThan:		result = " < "; 	break;
				case Op.LessOrEquals:	result = " <= ";	break;
				case Op.Like:		result = " LIKE ";	break;
				case Op.NotEquals:		result = " <> ";	break;
				case Op.NotLike:		result = " NOT LIKE ";break;
				default:	break;
			}

			return result;
		}

		/// <summary>
		/// Defaults to And; the LogicCriteria constructor overwrites it on the wrapped criterion,
		/// and SimpleCriteria reads it when naming parameters.
		/// </summary>
		protected LogicType parentType = LogicType.And;
		protected string tableName;
		protected string columnName;
		protected Query query;
		protected bool isIgnoreCase = false;
		//内部使用
		protected string PrepareColumn()
		{
			// Example: column Name, table User, multi-table query, ignore case: the result is
			// LOWER(q(User).q(Name)), where q is the provider's quoting.
			string col = Quote(columnName);
				
			//如果只是单表查询，默认不需要表名作为列名前缀。
			//为啥加这个if()？因为join时，PrepareQueryColumns会直接写上[TableName].[ColumName]
			if (!query.IsSingleTableQuery)
			{
				//表名也需要引用
				col = Quote(tableName) + '.' + col;
			}

            if (isIgnoreCase)
            {
                col = "LOWER(" + col + ")";
            }
			return col;
		}

		/// <summary>
		/// Null stays null. With ignore case every other value becomes its lowercase string, so the
		/// number 5 becomes "5".
		/// </summary>
		protected object PrepareValue(object val)
		{
			if(val == null) return null;

			if(isIgnoreCase)
				return val.ToString().ToLower();
			else
				return val;
		}

		/// <summary>
		/// A null value leaves str unchanged, so the SQL ends at the operator. Otherwise the
		/// prepared value's ToString text is appended as is.
		/// </summary>
		protected string AppendVal(ref string str,object val)
		{
			if(val == null) return str;

			str += PrepareValue(val).ToString();
			return str;
		}

		#region ICriteria 成员

		public Query Query
		{
			get
			{
				return query;
			}
			set
			{
				query = value;
			}
		}

		public string TableName
		{
			get
			{
				return tableName;
			}
			set
			{
				tableName = value;
			}
		}

		public string ColumnName
		{
			get
			{
				return columnName;
			}
			set
			{
				columnName = value;
			}
		}

		/// <summary>
		/// Joins the raw names with '.', with no quoting.
		/// </summary>
		public string FullNameNoWithAlias
		{
			get
			{
				return tableName + '.' + columnName;
			}
		}

		#endregion

		/// <summary>
		/// Delegates to the query's provider, so Query must be set first.
		/// </summary>
		public string Quote(string name)
		{
			return query.Provider.Quote(name);
		}

		#region ICriteriaBase 成员

		public LogicType ParentType
		{
			get
			{
				return parentType;
			}
			set
			{
				parentType = value;
			}
		}

		/// <summary>
		/// Only sets a flag. Both column and value are lowered the next time SqlString is built.
		/// </summary>
		public void IgnoreCase()
		{
			isIgnoreCase = true;
		}
		#endregion
	}

	public abstract class LogicCriteria : AbtractCriteria
	{

		protected internal LogicCriteria()
		{

		}

		protected internal LogicCriteria(LogicType type, ICriteria criteria)
		{
			this.Criteria	= criteria;
			this.Type	= type;
			// Pushes the logic type into the wrapped criterion, so its parameter naming sees And
			// or Or.
			criteria.ParentType = type;
		}

		#region Public members

		// The criteria must be public.
		public ICriteria Criteria;
		public LogicType Type;

		#endregion
	}

	/// <summary>
	/// AND 条件对象
	/// </summary>
	internal class AndCriteria : LogicCriteria
	{
		protected internal AndCriteria(ICriteria criteria) : base(LogicType.And, criteria)
		{
		}

		public override string SqlString
		{
			get
			{
				return "AND " + this.Criteria.SqlString;
			}
		}

		public override object Clone()
		{
			// Clones the inner criterion; the constructor then resets the clone's ParentType to
			// And.
			return new AndCriteria( this.Criteria.Clone() as ICriteria );
		}
	}

	/// <summary>
	/// 简单(简约)条件对象
	/// </summary>
	internal class SimpleCriteria : AbtractCriteria
	{

		protected Op op;
		protected object paramValue;

		protected internal SimpleCriteria()
		{
		}

		protected internal SimpleCriteria(Op op, string tableName, string columnName, object paramValue)
		{
			this.op = op;
			this.tableName = tableName;
			this.columnName = columnName;
			this.paramValue = paramValue;
		}

		/// <summary>
		/// "T.C" splits into table T and column C. "C" leaves tableName unset. "a.b.c" throws
		/// FormatException, and a null or blank name throws ArgumentNullException.
		/// </summary>
		protected internal SimpleCriteria(Op op, string columnName, object paramValue)
		{
			this.op = op;
			this.columnName = columnName;

			//把它分成表名和列名
			if (columnName == null || columnName.Trim() == "") throw new ArgumentNullException("columnName","列不允许为空！");

			string[] cols = columnName.Split('.');
			if (cols.Length > 2) throw new FormatException("列的格式错误，列名中最多允许一个'.'");

			if (cols.Length == 2)
			{
				tableName = cols[0];
				this.columnName = cols[1];
			}
			else
			{
				this.columnName = cols[0];
			}

			this.paramValue = paramValue;
		}

		public Op Op
		{
			get	{ return op; }
			set	{ op = value; }
		}

		public object ParameterValue
		{
			get	{ return paramValue; }
			set	{ paramValue = value; }
		}

		public override string SqlString
		{
			get	
			{ 
				string result = this.PrepareColumn() + " " + GetComparisonOperator(op);

				//文本值总是作为参数传入，不拼接到 SQL 中
				if (query.IsParamQuery || paramValue is string)
				{
					string paramName = columnName;
					if (!query.IsSingleTableQuery)
					{
						// Example: table Users, column Id gives "Users_Id".
						paramName = tableName + "_" + columnName;
					}

					//必须处理 OR 情况下的主键 ID = 1 。
					if (ParentType == LogicType.Or && query.Params.Contains(paramName))
					{
						paramName += "_OR";
					}

					//同一列上值不同的条件换一个参数名；再次读取 SqlString 时沿用同名同值的参数
					object value = this.PrepareValue(paramValue);
					// Example: Id=1 then Id=2 in one query. The first registers Id; the second
					// finds Id holding 1, so it uses "Id_AND". Re-reading the first criterion
					// reuses Id because the value matches.
					while (query.Params.Contains(paramName) && !Equals(query.Params[paramName], value))
					{
						paramName += "_AND";
					}
					result += query.Provider.NamedPrefix + paramName;
					query.Params[paramName] = value;
				}
				else
				{
					result = AppendVal(ref result,paramValue);
				}

				return result;
			}
		}

		public override object Clone()
		{
			// The copy shares the same Query reference.
			SimpleCriteria copy = new SimpleCriteria();
			copy.TableName = this.tableName;
			copy.columnName = this.columnName;
			copy.op = this.op;
			copy.paramValue = this.paramValue;
			copy.query = this.query;
			copy.isIgnoreCase = this.isIgnoreCase;
			copy.parentType = this.parentType;

			return copy;
		}
	}

	internal class BetweenCriteria : SimpleCriteria
	{
		private object anotherParamValue;

		protected internal BetweenCriteria(string columnName, object paramValue, object anotherParamValue ) : base(Op.Between, columnName, paramValue )
		{
			this.anotherParamValue = anotherParamValue;
		}

		protected internal BetweenCriteria(string tableName, string columnName, object paramValue, object anotherParamValue ) : base(Op.Between, tableName, columnName, paramValue )
		{
			this.anotherParamValue = anotherParamValue;
		}

		public object AnotherParamValue
		{
			get{ return anotherParamValue;  }
			set { anotherParamValue = value; }
		}

		public override string SqlString
		{
			get
			{
				string result = "(" + PrepareColumn() + "  BETWEEN ";

				object value = PrepareValue(paramValue);
				object anotherValue = PrepareValue(anotherParamValue);

				// Tests the prepared values, so with ignore case any non-null value is a string
				// and forces the parameter path.
				if (Query.IsParamQuery || value is string || anotherValue is string)
				{
					if(!query.IsSingleTableQuery)
					{
						// Names are written straight into Params, replacing any entry already
						// under the same name; there is no renaming as in SimpleCriteria.
						result += Query.Provider.NamedPrefix + tableName + "_" + columnName + " AND " + Query.Provider.NamedPrefix + tableName+"_Another_"+columnName;
						query.Params[tableName+"_"+columnName] = value;
						query.Params[tableName+"_Another_"+columnName] = anotherValue;
					}
					else
					{
						result += Query.Provider.NamedPrefix + columnName + " AND " + Query.Provider.NamedPrefix + "_Another_" + columnName;
						query.Params[columnName] = value;
						query.Params["_Another_"+columnName] = anotherValue;
					}
				}
				else
				{
					// Literal form, e.g. "(col  BETWEEN 1 AND 5)".
					result = AppendVal(ref result,paramValue) + " AND ";
					AppendVal(ref result,anotherParamValue);
				}
				result+= ")";
				return result;
			}
		}

		public override object Clone()
		{
			// The four-argument constructor keeps the table and column as they are, without
			// splitting them again.
			BetweenCriteria copy = new BetweenCriteria(tableName, columnName, paramValue, anotherParamValue);
			copy.query = this.query;
			copy.isIgnoreCase = this.isIgnoreCase;
			copy.parentType = this.parentType;
			return copy;
		}
	}
}
