/*
 * Builds and runs SQL for one ActiveRecord's table, turning the record's dirty column settings
 * into named parameters. The select, update and delete generators each pick one WHERE source in a
 * fixed order: a non-blank filter, then a where clause, then a condition whose SQL is non-empty,
 * and otherwise a build driven by the record itself through its key or its dirty columns. Insert
 * needs no WHERE and lists only dirty, non-identity columns. The builders write into the inherited
 * commandText and parameters, and Insert puts the generated text on stmt, prepares parameters,
 * executes and then calls Clear.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml.Serialization;
using System.Data;

using NDO.Sql;

namespace NDO
{
	public sealed class ARQuery:Query
	{
		/// <summary>
		/// The record whose dirty columns, key value and IsDirty flag drive every statement this
		/// query builds.
		/// </summary>
		internal ActiveRecord AR;

		/// <summary>
		/// The base query takes its table and database from the record, so Table and AR.Table
		/// describe the same schema.
		/// </summary>
		internal ARQuery(ActiveRecord AR):base(AR.Table,AR.Db)
		{
			this.AR=AR;
		}

		public override int  Insert()
		{
        
            // GenerateInsertSql fills parameters as it builds the text, so it must run before
            // PrepareParameter.
            stmt.CommandText=GenerateInsertSql();
			PrepareParameter();

			int result=-1;
			if(stmt.DbManager.DBProvider.SupportsIdentitySelectInInsert)
			{//支持返回identity
                // Appending the provider's identity select after a semicolon sends the insert and
                // the identity fetch as one command, so GetScalar returns the new identity and not
                // a row count.
                stmt.CommandText = stmt.CommandText + ";" + stmt.DbManager.DBProvider.IdentitySelectString;
				object id=stmt.GetScalar();

				// Only an identity first key column takes the returned value; other keys keep the
				// ID the record already had.
				if(this.Table.Key.Columns[0].IsIndentity)
				{
					AR.ID= id;
				}
				// A fixed 1 stands in for the affected-row count, which the scalar path does not
				// return.
				result=1;
			}
			else
			{
				result=stmt.Update();
			}
			// Clear runs after either branch has executed, and after the result is captured.
			Clear();
			return result;
		}
		//主键要求只支持一个主键

		//获取Selct SQL语句
		public override string GenerateSelectSql()
		{
			// A filter that is only whitespace counts as absent, so the where clause is tried
			// next.
			if(filterParser.Filter!=null && filterParser.Filter.Trim()!="")
			{
				commandText=SelectFilterBuild();	
			}
			else if(where!=null)
			{
				commandText=SelectWhereBuild();
			}
			else if(!Condition.Equals(conditon,null) && !IsNullOrEmpty(conditon.GenerateSqlString()) )
			{
				commandText=SelectCondtionBuild();
			}
            else
            {
                commandText=SelectSimpleBuild();
			}
			return commandText;
		}

		//对象简单查询语句：select ...from ..where ..(TableName) ..and (PrimarykeyName=@PrimarykeyName)
		private string SelectSimpleBuild()
		{
			StringBuilder  whereSql=new StringBuilder();
			StringBuilder sbuilder =  new StringBuilder("SELECT ");
			sbuilder.Append(Cons.NewLineTab).Append(Table.strColumns).Append(Environment.NewLine).Append("FROM").Append(Cons.NewLineTab).Append(Quote(Table.Name));
                // A clean record produces no WHERE and selects every row.
                if ( AR.IsDirty )
                {
                    object value = null;
                    // When the key column is dirty, the select matches on AR.ID alone and ignores
                    // the other dirty columns.
                    if ( AR.dirtyColumnSettings.Contains( AR.Table.key.Columns[0].Name ) )
                    {
                        whereSql.Append(Cons.NewLineTab).Append(Quote(AR.Table.key.Columns[0].Name)).Append("=").Append(provider.NamedPrefix).Append(AR.Table.key.Columns[0].Name);
                        parameters.Add( AR.Table.key.Columns[0].Name , AR.ID);
                    }
                    else
                    {
						foreach(DictionaryEntry   de in AR.dirtyColumnSettings)
						{
							value = AR.GetValue( de.Key.ToString() );
							// Example: with Name and Age dirty and no key, this yields "Name=@Name
							// AND" then "Age=@Age AND", taking "@" as the named prefix.
							whereSql.Append(Cons.NewLineTab).Append(Quote(de.Key.ToString())).Append("=").Append(provider.NamedPrefix).Append(de.Key.ToString()).Append(" AND");
							parameters.Add( de.Key.ToString() , value);
						}
						// The last " AND" is exactly four characters, so this leaves "Name=@Name
						// AND Age=@Age".
						whereSql.Remove(whereSql.Length-4,4);
                    }
                    sbuilder.Append(Environment.NewLine).Append("WHERE").Append(whereSql.ToString());
                }
                
			if(orderBy != null )
			{
				sbuilder.Append( Environment.NewLine+orderBy.SqlString );
			}

            return sbuilder.ToString();
		}
		//查询语句：select ..from ..where ..(TableName) ..and (PrimarykeyName=@PrimarykeyName)
		private string SelectWhereBuild()
			{
				StringBuilder sbuilder =  new StringBuilder("SELECT ");
				sbuilder.Append(Cons.NewLineTab).Append(Table.strColumns).Append(Environment.NewLine).Append("FROM").Append(Cons.NewLineTab).Append(Quote(Table.Name)).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(where.SqlString);
			
				if(orderBy != null )
				{
					sbuilder.Append( Environment.NewLine+orderBy.SqlString );
				}

				return sbuilder.ToString();
			}

			//使用FilterBuild方式查询
			private string SelectFilterBuild()
		{
			StringBuilder sbuilder =  new StringBuilder("SELECT ");
			sbuilder.Append(Cons.NewLineTab).Append(Table.strColumns).Append(Environment.NewLine).Append("FROM").Append(Cons.NewLineTab).Append(Quote(Table.Name)).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(FilterExpression);
		if(orderBy != null )
			{
				sbuilder.Append( Environment.NewLine+orderBy.SqlString );
			}

			// Only the filter-based builders pass their text through ValidateParamToken.
			return ValidateParamToken(sbuilder.ToString());
		}

			//使用ConditionBuild
			private string SelectCondtionBuild()
		{
			StringBuilder sbuilder =  new StringBuilder("SELECT ");
			// The condition object is appended directly, so its string form reaches the SQL, while
			// GenerateSelectSql's guard tested GenerateSqlString.
			sbuilder.Append(Cons.NewLineTab).Append(Table.strColumns).Append(Environment.NewLine).Append("FROM").Append(Cons.NewLineTab).Append(Quote(Table.Name)).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(conditon);
		if(orderBy != null )
			{
				sbuilder.Append( Environment.NewLine+orderBy.SqlString );
			}
			
			return sbuilder.ToString();
		}

		//获取Update SQL语句
		public override string GenerateUpdateSql()
		{
			if(filterParser.Filter!=null && filterParser.Filter.Trim()!="")
			{
				commandText=UpdateFilterBuild();
			}
			else if(where!=null)
			{
			    commandText=UpdateWhereBuild();
			}
			else if(!Condition.Equals(conditon,null) && !IsNullOrEmpty(conditon.GenerateSqlString()))
			{
				commandText=UpdateConditionBuild();			
			}
			else
			{
			    commandText=UpdateSimpleBuild();
			}
			return commandText;
		}

		private string GetUpdateSql()
		{
			
			StringBuilder strBuilder = new StringBuilder("UPDATE ").Append(Quote(this.tableName)).Append(" SET ");			
			for(int i=0 ;i<Table.Columns.Count;i++)
			{
				TableSchema.ColumnSchema col = Table.Columns[i];
				// dirtyColumnSettings is keyed by column name and holds the value to write.
				if(!AR.dirtyColumnSettings.Contains( col.Name ))
				{
					// A column not set on the record is left out of the SET list, so the row keeps
					// its stored value.
					continue;
				}
				else if (col.IsIndentity)
				{
					continue;
				}

				// The indexer overwrites rather than adds, so a key parameter placed earlier by
				// UpdateSimpleBuild does not cause a duplicate.
				parameters[col.Name] = AR.dirtyColumnSettings[ col.Name ];
					strBuilder.Append( Cons.NewLineTab ).Append( Quote(col.Name) ).Append(" = ").Append(provider.NamedPrefix).Append(col.Name).Append(",");
			}
			// Drops the comma after the last assignment.
			strBuilder.Remove( strBuilder.Length-1 ,1 );
			return strBuilder.ToString();
		}
	
		//对象简单更新语句：update set ..where ..(TableName)set ...and (PrimarykeyName=@PrimarykeyName)
		private string UpdateSimpleBuild()
		{
			// The key parameter is added before GetUpdateSql; a dirty key column (as after an
			// insert) sets the same name again with the same value.
			parameters.Add(Table.key.Columns[0].Name,AR.ID);
			
			// The WHERE matches the first key column only, with its value taken from AR.ID.
			return new StringBuilder( GetUpdateSql() ).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(Table.key.Columns[0].Name).Append(" = ").Append(provider.NamedPrefix).Append(Table.key.Columns[0].Name).ToString();
			
		}
		//更新语句：update ..set ..where ..
		private string UpdateWhereBuild()
		{
			
			return new StringBuilder( GetUpdateSql() ).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(where.SqlString).ToString();
		}

		//使用ConditionBuild
		private string UpdateConditionBuild()
		{

			return new StringBuilder(GetUpdateSql()).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(conditon).ToString();
		}

		//使用FilterBuild方式
		private string UpdateFilterBuild()
		{
			return ValidateParamToken(new StringBuilder(GetUpdateSql()).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(FilterExpression).ToString());
		}

		//获取Insert SQL语句
		public override string GenerateInsertSql()
		{
			// Example: with Id as identity, Name dirty and a nullable Age unset, the result is
			// INSERT INTO Name's table (Name) VALUES (@Name), with the prefix written before Name.
			StringBuilder strBuilder = new StringBuilder("INSERT INTO ").Append(Quote(tableName)).Append(" (");
			StringBuilder columnList = new StringBuilder();
			StringBuilder valueList = new StringBuilder();

			for(int i=0 ;i<Table.Columns.Count;i++)
			{
				TableSchema.ColumnSchema col=Table.Columns[i];

				if(!AR.dirtyColumnSettings.Contains(col.Name))
				{
					// A non-nullable column without a default must be supplied, the key included
					// unless it is an identity, since insert has no existing row to keep it.
					if(!col.IsNullable && col.DefualtValue==null && !col.IsIndentity)
					{
						throw new ColumnValueNullException(col.Name + " 不允许为空!" );
					}
					else
						continue;
				}
				else if(col.IsIndentity)
				{
					// A dirty identity column is skipped, so the database assigns it.
					continue;
				}
				parameters[col.Name] = AR.dirtyColumnSettings[ col.Name ];

				columnList.Append( Cons.NewLineTab ).Append( Quote(col.Name) ).Append(",");
				valueList.Append( Cons.NewLineTab ).Append( provider.NamedPrefix ).Append( col.Name ).Append(",");
			}
			
			// Both lists end with a comma from the loop, and one character is removed from each.
			columnList.Remove( columnList.Length-1 ,1 );
			valueList.Remove( valueList.Length-1 ,1 );
			commandText= strBuilder.Append(columnList.ToString()).Append(Environment.NewLine).Append(") VALUES (").Append(valueList.ToString()).Append(Environment.NewLine).Append(")").ToString();

			return commandText;
			
		}
		//对象简单删除语句：delete from ..(TableName) where (PrimarykeyName=@PrimarykeyName)
		private string DeleteSimpleBuild()
		{
			// Deletes by key value AR.ID; GenerateDeleteSql calls this only when that value is not
			// null.
			parameters.Add(Table.key.Columns[0].Name,AR.ID);
			

			return new StringBuilder("DELETE FROM ").Append(Quote(this.Table.Name)).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(Table.key.Columns[0].Name).Append(" = ").Append(provider.NamedPrefix).Append(Table.key.Columns[0].Name).ToString();
			
		}

		//Delete-Where语句：delete from ..where ..
		private string DeleteWhereBuild()
		{
			// This variant and the condition variant break lines with Cons.NewLine, while the
			// other builders use Environment.NewLine.
			return new StringBuilder("DELETE FROM ").Append(Quote(this.Table.Name)).Append(Cons.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(where.SqlString).ToString();
		}

		//使用ConditionBuild方式
		private string DeleteConditionBuild()
		{
			
			return new StringBuilder("DELETE FROM ").Append(Quote(this.Table.Name)).Append(Cons.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(conditon).ToString();
		}
		
		//使用FilterBuild方式
		private string DeleteFilterBuild()
		{
			return ValidateParamToken(new StringBuilder("DELETE FROM ").Append(Quote(this.Table.Name)).Append(Environment.NewLine).Append("WHERE").Append(Cons.NewLineTab).Append(FilterExpression).ToString());
		}

		//获取Delete SQL语句
		public override string GenerateDeleteSql()
		{
			if(filterParser.Filter!=null && filterParser.Filter.Trim()!="")
			{
				commandText=DeleteFilterBuild();
			}
			else if(where !=null)
			{
				commandText=DeleteWhereBuild();
			}
            else if (!Condition.Equals(conditon, null) && !IsNullOrEmpty(conditon.GenerateSqlString()))
            {
                commandText = DeleteConditionBuild();
            }
			else if(AR.ID!=null)
			{
				commandText=DeleteSimpleBuild();
			}
            else
            {
                // With nothing to match rows by, the literal string "-2" is returned in place of a
                // statement.
                commandText = "-2";
            }
			
			return commandText;
		}

	}
}
