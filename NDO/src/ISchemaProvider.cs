using NDO;

namespace NDO
{
	/// <summary>
	/// ISchemaProvider 接口用于获取所用数据库在数据库中的结构信息
	/// </summary>
	internal interface ISchemaProvider
	{
		/// <summary>
		/// 获取数据架构描述对象
		/// </summary>
		DbSchema GetDbSchema();

		/// <summary>
		/// 获取数据表结构描述对象
		/// </summary>
		TableSchema GetTableSchema(string tableName);

		/// <summary>
		/// 获取视图结构描述对象
		/// </summary>
		ViewSchema GetViewSchema(string vwName);

		/// <summary>
		/// 获取存储过程结构描述对象
		/// </summary>
		ProcedureSchema GetSPSchema(string sp);

		/// <summary>
		/// 根据主键获取另一个表名
		/// </summary>
		string GetForeignKeyTableName(string fkColumnName);
		
		/// <summary>
		/// 获取表名列表
		/// </summary>
		string[] GetTableList();
		
		/// <summary>
		/// 获取视图名列表
		/// </summary>
		string[] GetViewList();
		
		/// <summary>
		/// 获取存储过程名列表
		/// </summary>
		string[] GetSPList();
	}
}
