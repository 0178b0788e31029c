/*
 * Creates ADO.NET objects for OLE DB data sources, with parameter names that carry no prefix. It
 * translates type names in two steps. CSToDbType turns SQL Server–style or C# type names into
 * OleDbType member names. ConvertOleDbType turns such a member name into the enum value, and every
 * name CSToDbType returns matches one of its cases once lowercased. Connections receive the
 * provider's connection string, while the other factory methods return unconfigured objects.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace NDO.Provider
{
	/// <summary>
	/// Implements the DataProvider interface using System.Data.OleDb classes
	/// </summary>
	public class OledbProvider : DBProvider
	{
		#region IDataProvider Members

		public override IDbDataAdapter CreateDataAdapter()
		{			
			return new OleDbDataAdapter();
		}

		public override IDbConnection CreateConnection()		
		{			
			return new OleDbConnection(connectionString);
		}

		public override IDbCommand CreateCommand()		
		{			
			return new OleDbCommand();
		}
		
		public override IDataParameter CreateParameter()
		{
			return new OleDbParameter();
		}

		public override IDataParameter CreateParameter(string paramName, DbType dbType,int size,ParameterDirection direction)
		{
			// The base builds the parameter from name, type and direction. The cast to
			// OleDbParameter is needed to set Size, which IDataParameter does not expose.
			OleDbParameter param = base.CreateParameter(paramName,dbType,direction) as OleDbParameter;
			param.Size = size;
			return param;
		}
	
		public override void DeriveParameters(IDbCommand cmd)
		{
			// OleDbCommandBuilder asks the provider for the stored procedure's parameter list and
			// adds it to the command. This only applies to commands set up as stored procedure
			// calls.
			OleDbCommandBuilder.DeriveParameters(cmd as OleDbCommand);
		}
		#endregion

		public void DeriveParameters(OleDbCommand cmd)
		{
			OleDbCommandBuilder.DeriveParameters(cmd);
		}

		/// <summary>
		/// OLE DB binds "?" placeholders by position, which is why no prefix is used in SQL or on
		/// parameters.
		/// </summary>
		public override bool UseNamedPrefixInSql
		{
			get{return false;}
		}

		public override bool UseNamedPrefixInParameter
		{
			get{return false;}
		}

		public override string NamedPrefix
		{
			get{return string.Empty;}
		}
        
        
		/// <summary>
		/// Lowercases without trimming, so "Integer" gives OleDbType.Integer, but " integer" with a
		/// leading space and the short form "int" both fall back to VarWChar.
		/// </summary>
		private OleDbType ConvertOleDbType(string strDbType)
		{
			OleDbType result = OleDbType.VarWChar;
			switch(strDbType.ToLower())
			{
				case "bigint": 
					result = OleDbType.BigInt; 
					break; 
				case "binary": 
					result = OleDbType.Binary;
					break; 
				case "boolean": 
					result = OleDbType.Boolean; 
					break; 
				case "bstr": 
					result = OleDbType.BSTR; 
					break; 
				case "char": 
					result = OleDbType.Char; 
					break; 
				case "currency": 
					result = OleDbType.Currency; 
					break; 
				case "date": 
					result = OleDbType.Date; 
					break; 
				case "dbdate": 
					result = OleDbType.DBDate; 
					break; 
				case "dbdtime": 
					result = OleDbType.DBTime; 
					break; 
				case "dbtimestamp": 
					result = OleDbType.DBTimeStamp; 
					break; 
				case "decimal": 
					result = OleDbType.Decimal; 
					break; 
				case "double": 
					result = OleDbType.Double; 
					break; 
				case "empty": 
					result = OleDbType.Empty; 
					break; 
				case "error": 
					result = OleDbType.Error; 
					break; 
				case "filetime": 
					result = OleDbType.Filetime; 
					break; 
				case "guid": 
					result = OleDbType.Guid; 
					break; 
				case "idispatch": 
					result = OleDbType.IDispatch; 
					break; 
				case "integer": 
					result = OleDbType.Integer; 
					break; 
				case "iunknown": 
					result = OleDbType.IUnknown; 
					break; 
				case "longvarbinary": 
					result = OleDbType.LongVarBinary; 
					break; 
				case "longvarchar": 
					result = OleDbType.LongVarChar; 
					break; 
				case "longvarwchar": 
					result = OleDbType.LongVarWChar; 
					break; 
				case "numeric": 
					result = OleDbType.Numeric; 
					break; 
				case "propvariant": 
					result = OleDbType.PropVariant; 
					break; 
				case "single": 
					result = OleDbType.Single; 
					break; 
				case "smallint": 
					result = OleDbType.SmallInt; 
					break; 
				case "tinyint": 
					result = OleDbType.TinyInt; 
					break; 
				case "unsignedbigint": 
					result = OleDbType.UnsignedBigInt; 
					break; 
				case "unsignedint": 
					result = OleDbType.UnsignedInt; 
					break; 
				case "unsignedsmallint": 
					result = OleDbType.UnsignedSmallInt; 
					break; 
				case "unsignedtinyint": 
					result = OleDbType.UnsignedTinyInt; 
					break; 
				case "varbinary": 
					result = OleDbType.VarBinary; 
					break; 
				case "varchar": 
					result = OleDbType.VarChar; 
					break; 
				case "variant": 
					result = OleDbType.Variant; 
					break; 
				case "varnumeric": 
					result = OleDbType.VarNumeric; 
					break; 
				case "varwchar": 
					result = OleDbType.VarWChar; 
					break; 
				case "wchar": 
					result = OleDbType.WChar; 
					break; 
				default: 
					break; 
			}
			return result;
		}

		/// <summary>
		/// Trims and lowercases the input. It accepts both SQL type names and the C# names "string"
		/// and "bool".
		/// </summary>
		public override string CSToDbType(string cstype)
		{
			switch(cstype.Trim().ToLower())
			{
				case "varchar": case "string":
					return "VarChar";					
				// "nvarchar", "text" and "ntext" all map to LongVarChar, so length-limited and
				// long Unicode text share one OLE DB type here.
				case "nvarchar":
					return "LongVarChar";
				case "char":
					return "Char";
				case "nchar":
					return "WChar";
				case "text":
					return "LongVarChar";
				case "ntext":
					return "LongVarChar";
				// Both date-time kinds become "Date". A "smalldatetime" column therefore converts
				// through ConvertOleDbType to OleDbType.Date.
				case "datetime":
					return "Date";
				case "smalldatetime":
					return "Date";
				case "smallint":
					return "SmallInt";
				case "int":
					return "Integer";
				case "bigint":
					return "BigInt";
				// Five numeric and money names collapse to "Decimal". For example, "float" becomes
				// "Decimal", not a floating-point type.
				case "money":
				case "smallmoney":
				case "float":
				case "numeric":
				case "decimal":
					return "Decimal";
				case "bool":
					return "Boolean";
				case "bit":
					return "Boolean";
				case "binary":
					return "Binary";
				// Unknown names such as "uniqueidentifier" or "image" become "VarChar".
				default:
					return "VarChar";	
			}		
		}
	}
}
