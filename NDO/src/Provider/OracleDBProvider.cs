/*
 * Implements the provider for System.Data.OracleClient. Named parameters take a ":" prefix, and
 * identifiers are quoted with double quotes. As with the other providers, only connections receive
 * the connection string, and stored procedure parameters come from OracleCommandBuilder.
 * CSToDbType maps Oracle column names and a few C# names to OracleType member names.
 * ConvertOracleDbType turns such names into enum values, and every name CSToDbType returns has a
 * matching case there once lowercased.
 */
using System;
using System.Data;
using System.Data.OracleClient;

namespace NDO.Provider
{
	public class OracleDBProvider : DBProvider
	{
		#region IDataProvider Members
		/// <summary>
		/// Adds ":" only when it is missing, so "StockName" becomes ":StockName" and ":StockName"
		/// is returned unchanged. The check reads NamedPrefix, so both stay in step if the prefix
		/// changes.
		/// </summary>
		public override string GetNamedParameter(string parameterName)
		{
			if (!parameterName.StartsWith(this.NamedPrefix))
			{
				return this.NamedPrefix + parameterName;
			}
			else
			{
				return parameterName;
			}			
		}
		public override string NamedPrefix
		{
			get {return ":";}
		}
		
		/// <summary>
		/// Double-quoted Oracle identifiers keep their case, so a quoted name must match the stored
		/// name exactly.
		/// </summary>
		public override char OpenQuote
		{
			get{return '\"';}
		}

		public override char CloseQuote
		{
			get{return '\"';}
		}
		#endregion
		#region IDataProvider Members

		public override IDbDataAdapter CreateDataAdapter()
		{			
			return new OracleDataAdapter();
		}

		public override IDbConnection CreateConnection()		
		{			
			return new OracleConnection(connectionString);
		}

		public override IDbCommand CreateCommand()		
		{			
			return new OracleCommand();
		}
		
		public override IDataParameter CreateParameter()
		{
			return new OracleParameter();
		}

		/// <summary>
		/// The cast to OracleParameter is needed because Size is not on IDataParameter. The base
		/// call fixes name, type and direction first.
		/// </summary>
		public override IDataParameter CreateParameter(string paramName, DbType dbType,int size,ParameterDirection direction)
		{
			OracleParameter param = base.CreateParameter(paramName,dbType, direction) as OracleParameter;
			param.Size = size;
			return param;
		}
	
		public override void DeriveParameters(IDbCommand cmd)
		{
			// Fills the command's Parameters from the stored procedure named in it, which requires
			// a stored procedure command.
			OracleCommandBuilder.DeriveParameters(cmd as OracleCommand);
		}
		#endregion

		public void DeriveParameters(OracleCommand cmd)
		{
			OracleCommandBuilder.DeriveParameters(cmd);
		}

		public override int UserParametersStartIndex
		{
			get{return 0;}
		}
		/// <summary>
		/// Trims and lowercases first, so "Number" and " NUMBER " both give OracleType.Number.
		/// Names without a case, such as "int", fall back to NVarChar.
		/// </summary>
		private OracleType ConvertOracleDbType(string strDbType)
		{
			OracleType result = OracleType.NVarChar;
			switch(strDbType.Trim().ToLower())
			{
				case "bfile": 
					result = OracleType.BFile; 
					break; 
				case "blob": 
					result = OracleType.Blob; 
					break; 
				case "byte":
					result = OracleType.Byte;
					break; 
				case "char": 
					result = OracleType.Char;
					break; 
				case "clob": 
					result = OracleType.Clob; 
					break; 
				case "cursor": 
					result = OracleType.Cursor; 
					break; 
				case "datetime": 
					result = OracleType.DateTime; 
					break; 
				case "double": 
					result = OracleType.Double; 
					break; 
				case "float": 
					result = OracleType.Float;
					break;
				case "int16": 
					result = OracleType.Int16; 
					break; 
				case "int32": 
					result = OracleType.Int32; 
					break; 
				case "intervaldaytosecond": 
					result = OracleType.IntervalDayToSecond; 
					break; 
				case "intervalyeartomonth": 
					result = OracleType.IntervalYearToMonth; 
					break; 
				case "longraw": 
					result = OracleType.LongRaw;
					break; 
				case "longvarchar": 
					result = OracleType.LongVarChar; 
					break; 
				case "nchar": 
					result = OracleType.NChar; 
					break; 
				case "nclob": 
					result = OracleType.NClob; 
					break; 
				case "number": 
					result = OracleType.Number; 
					break; 
				case "nvarchar": 
					result = OracleType.NVarChar;
					break; 
				case "raw": 
					result = OracleType.Raw; 
					break; 
				case "rowid": 
					result = OracleType.RowId; 
					break; 
				case "sbyte": 
					result = OracleType.SByte; 
					break; 
				case "timestamplocal": 
					result = OracleType.TimestampLocal; 
					break; 
				case "timestampwithtz": 
					result = OracleType.TimestampWithTZ; 
					break; 
				case "timestamp": 
					result = OracleType.Timestamp; 
					break;
				case "uint16": 
					result = OracleType.UInt16; 
					break; 
				case "uint32": 
					result = OracleType.UInt32; 
					break; 
				case "varchar": 
					result = OracleType.VarChar; 
					break;						
				default: 
					break; 
			}
			return result;
		}

		/// <summary>
		/// Maps an Oracle column type to an OracleType member name; unknown names become "VarChar".
		/// "int" and "bit" share "Number".
		/// </summary>
		public override string CSToDbType(string cstype)
		{
			switch(cstype.Trim().ToLower())
			{
				case "char":
					return "Char";
				case "varchar2": case "string":
					return "VarChar";
				case "nvarchar2":
					return "NVarChar";
				case "nchar":
					return "NChar";
				case "long":
					return "LongVarChar";				
				case "number": case "int": case "bit":
					return "Number";						
				case "date":
					return "DateTime";				
				case "raw":
					return "Raw";				
				// Trim removes only the outer spaces, so the input must keep its inner space to
				// match, while the result "LongRaw" has none and matches the "longraw" case of
				// ConvertOracleDbType.
				case "long raw":
					return "LongRaw";						
				case "blob":
					return "Blob";						
				case "clob":
					return "Clob";						
				case "nclob":
					return "NClob";						
				case "bfile":
					return "BFile";				
				default:
					return "VarChar";	
			}		
		}


	}
}
