/*
 * Creates ADO.NET objects for ODBC data sources and describes how this provider builds parameters.
 * It sets up connections with the provider's connection string and fills in command parameters
 * through OdbcCommandBuilder. It declares that parameter names carry no prefix, either in SQL text
 * or on parameter objects. A private helper maps a type name string onto an OdbcType value.
 */
using System;
using System.Data;
using System.Data.Odbc;

namespace NDO.Provider
{
	/// <summary>
	/// Implements the DataProvider interface using System.Data.Odbc classes
	/// </summary>
	public class OdbcProvider : DBProvider
	{
		#region IDataProvider Members

		public override IDbDataAdapter CreateDataAdapter()
		{			
			return new OdbcDataAdapter();
		}

		public override IDbConnection CreateConnection()		
		{			
			// Only the connection gets the stored connectionString. The adapter, command and
			// parameter factories return empty objects that the caller must configure.
			return new OdbcConnection(connectionString);
		}

		public override IDbCommand CreateCommand()		
		{			
			return new OdbcCommand();
		}

		public override IDataParameter CreateParameter()
		{
			return new OdbcParameter();
		}	
		
		public override IDataParameter CreateParameter(string paramName, DbType dbType,int size,ParameterDirection direction)
		{
			// The base builds the parameter from name, type and direction. The cast is needed
			// because Size lives on OdbcParameter, not on IDataParameter.
			OdbcParameter param = base.CreateParameter(paramName,dbType,direction) as System.Data.Odbc.OdbcParameter;
			param.Size = size;
			return param;
		}
	
		public override void DeriveParameters(IDbCommand cmd)
		{
			// OdbcCommandBuilder queries the data source for the stored procedure named in the
			// command and fills the command's Parameters collection. Nothing is derived unless the
			// command is set up as a stored procedure call.
			OdbcCommandBuilder.DeriveParameters(cmd as OdbcCommand);
		}
		#endregion

		/// <summary>
		/// Typed overload that calls the same builder without the cast the interface override
		/// needs.
		/// </summary>
		public void DeriveParameters(OdbcCommand cmd)
		{
			OdbcCommandBuilder.DeriveParameters(cmd);
		}

		/// <summary>
		/// The empty NamedPrefix and these two false flags fit ODBC's positional "?" markers, which
		/// bind parameters by order rather than by name.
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
		/// Trims and lowercases the name before matching, so " NVarChar " gives OdbcType.NVarChar.
		/// Any name without a case, such as "money", falls back to OdbcType.Int.
		/// </summary>
		private OdbcType ConvertOdbcType(string strDbType)
		{
			OdbcType result = OdbcType.Int;
			switch(strDbType.Trim().ToLower())
			{
				case "bigint": 
					result = OdbcType.BigInt;
					break; 
				case "binary": 
					result = OdbcType.Binary; 
					break; 
				case "bit": 
					result = OdbcType.Bit; 
					break; 
				case "char": 
					result = OdbcType.Char; 
					break; 
				case "date": 
					result = OdbcType.Date; 
					break; 
				case "datetime": 
					result = OdbcType.DateTime; 
					break; 
				case "decimal": 
					result = OdbcType.Decimal; 
					break; 
				case "double": 
					result = OdbcType.Double; 
					break; 
				case "image": 
					result = OdbcType.Image; 
					break; 
				case "int": 
					result = OdbcType.Int; 
					break; 
				case "nchar": 
					result = OdbcType.NChar; 
					break; 
				case "ntext": 
					result = OdbcType.NText; 
					break; 
				case "nvarchar": 
					result = OdbcType.NVarChar; 
					break; 
				case "numeric": 
					result = OdbcType.Numeric; 
					break; 
				case "real": 
					result = OdbcType.Real; 
					break; 
				case "smalldatetime": 
					result = OdbcType.SmallDateTime; 
					break; 
				case "smallint": 
					result = OdbcType.SmallInt; 
					break; 
				case "text": 
					result = OdbcType.Text; 
					break; 
				case "timestamp": 
					result = OdbcType.Timestamp; 
					break; 
				case "time": 
					result = OdbcType.Time; 
					break; 
				case "tinyint": 
					result = OdbcType.TinyInt; 
					break; 
				case "uniqueidentifier": 
					result = OdbcType.UniqueIdentifier; 
					break; 
				case "varbinary": 
					result = OdbcType.VarBinary; 
					break; 
				case "varchar": 
					result = OdbcType.VarChar; 
					break; 
				default: 
					break; 
			}
			return result;
		}	
}
}
