using System;
using System.IO;
using System.Reflection;
using System.Data;

namespace NDO.Provider
{
	/// <summary>
	/// Implements the DataProvider interface using Reflection calls. 
	/// </summary>
	public abstract class ReflectionBaseProvider : DBProvider
	{
		private Type connectionType;
		private Type commandType;
		private Type dataAdapterType;
		private Type dataParameterType;

		
		/// <summary>
		/// Each provider keeps its own prototypes, made from its own types and, for the
		/// connection, its own connection string, which later clones copy.
		/// </summary>
		private IDbConnection conn=null;
		private IDbCommand cmd=null;
		private IDbDataAdapter adp=null;
		private IDataParameter param=null;

		/// <summary>
		/// The Production class need invoke.
		/// </summary>
		/// <param name="providerAssemblyName">The assembly where the connection type are defined.</param>
		/// <param name="connectionTypeName">The name of the connection type.</param>
		/// <param name="dataParameterTypeName">The name of the data parameter type.</param>
		/// <param name="commandType">The name of the command type.</param>
		/// <param name="dataAdapterType">The name of data adapter.</param>
		public ReflectionBaseProvider(string providerAssemblyName, 
										string connectionTypeName, 
										string dataParameterTypeName,																																					
										string commandType, 
										string dataAdapterType ): base()
		{
			this.Init(providerAssemblyName,connectionTypeName,dataParameterTypeName,commandType,dataAdapterType) ;			
		}
		private void Init(string providerAssemblyName,		
									string connectionTypeName, 
										string dataParameterTypeName,																	
									string commandTypeName, 
									string dataAdapterTypeName)
		{				
			// Assemblies already loaded are searched first so that a driver the application
			// referenced is used before any file is loaded from disk.
			Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			// Search the assemblies already loaded into the application domain.
			foreach(Assembly loaded in loadedAssemblies)
			{
				if (SearchProviderType(loaded,
										providerAssemblyName,
										connectionTypeName,
										dataParameterTypeName,
										commandTypeName,
										dataAdapterTypeName)) break;
			}

			if (this.connectionType==null)
			{
				string dirPath = AppDomain.CurrentDomain.BaseDirectory;
			
				string[] assemblyfiles = Directory.GetFiles(dirPath);
				// Search the application directory file by file.
				foreach(string file in assemblyfiles)
				{			
					// Only the ".dll" extension counts (not "App.dll.config"), and each match is
					// loaded with LoadFile even if it turns out to be the wrong assembly; a native
					// ".dll", which is no assembly, is skipped.
					if (file.ToLower().EndsWith(".dll"))
					{
						Assembly asm;
						try
						{
							asm = Assembly.LoadFile(file);
						}
						catch (BadImageFormatException)
						{
							continue;
						}
						if (SearchProviderType(asm,
												providerAssemblyName,
												connectionTypeName,
												dataParameterTypeName,																						
												commandTypeName,  
												dataAdapterTypeName)) break;

					}
				}
			}

			// Reached when no assembly had the given simple name; a matching assembly that lacks
			// the connection type also ends here.
			if (this.connectionType==null)
			{
				throw new NullReferenceException("Not Found " + providerAssemblyName + " Assembly");
			}
		}

		private bool SearchProviderType(Assembly asm,
										string providerAssemblyName,
										string connectionTypeName,
										string dataParameterTypeName,
										string commandTypeName,										
											string dataAdapterTypeName)
		{			
				// Matching is on the simple name only, so any version or culture of the assembly
				// is accepted.
				if (asm.GetName().Name==providerAssemblyName)
				{
					// GetType returns null for a missing name, so the command, parameter or
					// adapter type may stay null and only fail later when an instance is created.
					this.connectionType = asm.GetType(connectionTypeName);
					this.dataParameterType = asm.GetType(dataParameterTypeName);
					this.commandType = asm.GetType( commandTypeName);
					this.dataAdapterType = asm.GetType(dataAdapterTypeName);
					return true;
				}
				
			return false;
		}
		
		public Type ConnectionType{
			get{return this.connectionType;}
		}
		
		public Type DbCommandType{
			get{return this.commandType;}
		}

		public Type DataParameterType{
			get{return this.dataParameterType;}
		}

		public Type DataAdapterType{
			get{return this.dataAdapterType;}
		}

		#region implement the abstract members
		public override IDbConnection   CreateConnection()
		{
			if (conn==null)
			{
				// The instance is made once and later calls hand out clones, so ConnectionString
				// is read only on the first call per provider.
				conn=Activator.CreateInstance(this.ConnectionType) as IDbConnection;
				conn.ConnectionString=this.ConnectionString;
			}
			
			// The driver class must implement ICloneable; otherwise the cast yields null and Clone
			// throws.
			return (conn as ICloneable).Clone() as IDbConnection;
		}

		public override IDbCommand      CreateCommand()
		{
			if (cmd==null)
			{
				cmd= Activator.CreateInstance(this.DbCommandType) as IDbCommand;
			}
			
			return (cmd as ICloneable).Clone() as IDbCommand;
		}

		public override IDbDataAdapter  CreateDataAdapter()
		{
			if (adp==null)
			{
				adp = Activator.CreateInstance(this.DataAdapterType) as IDbDataAdapter;
			}
			
			return (adp as ICloneable).Clone() as IDbDataAdapter;
		}		

		/// <summary>
		/// Create the DataParameter from the role of the assembly
		/// </summary>
		/// <returns>the Instance parameter</returns>
		public override IDataParameter  CreateParameter()
		{
			if (param==null)
			{
				param = Activator.CreateInstance(this.DataParameterType) as IDataParameter;
			}
			
			return (param as ICloneable).Clone() as IDataParameter;
		}

		public override IDataParameter CreateParameter(string paramName, DbType dbType,int size,ParameterDirection direction)
		{
			// Size is set by reflection because the parameter type is known only at run time; a
			// type without a public settable Size property throws here.
			IDataParameter param = base.CreateParameter(paramName,dbType,direction);
			MethodInfo sizeSetter = param.GetType().GetProperty("Size").GetSetMethod();
			sizeSetter.Invoke(param,new object[]{size});
			return param;
		}
		
		#endregion
	}
}
