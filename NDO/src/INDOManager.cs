/*
 * Extends the database manager with factories for statements, procedures, queries and active
 * records, created either empty or from a command text or table name.
 */
using NDO.Provider;

namespace NDO
{
	#region INDOManager 接口

	/// <summary>
	///  INDOManager 接口
	/// </summary>
	public interface INDOManager : IDbManager
	{
		IStatement CreateStatement(string commandText) ;
		IProcedure CreateProcedure(string commandText) ;
		IStatement CreateStatement() ;
		IProcedure CreateProcedure() ;
		Query CreateQuery(string tableName) ; 
		Query CreateQuery(string tableName, string tableAlias) ; 
		ActiveRecord CreateActiveRecord(string tableName) ;
	}

	#endregion
}
