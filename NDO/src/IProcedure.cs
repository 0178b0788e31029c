using System;
using System.Data;
using System.Collections;
using NDO.Provider;

namespace NDO
{
	/// <summary>
	/// 执行存储过程接口
	/// </summary>
	public interface IProcedure : IStatement, IDisposable
	{
		/// <summary>
		/// 参数集
		/// </summary>
		IDictionary OutParams {get;}

		/// <summary>
		/// 返回名为 parameterName 的参数的值
		/// </summary>
		object this[string parameterName] {get;}

		/// <summary>
		/// 增加一个输出参数 
		/// </summary>
		IProcedure MakeOutParam(string parameterName, DbType dbType, int size);

		/// <summary>
		/// 增加一个输入参数
		/// </summary>
		IProcedure MakeInParam(string parameterName, DbType dbType, int size, object value);

		/// <summary>
		/// 指定输入参数的值，传入参数命为 parameterName
		/// </summary>
		IProcedure MakeInParam(string parameterName, object value);

		/// <summary>
		/// Adds a fully built NDOParameter, for when name, type, size and direction all have to be
		/// set by the caller.
		/// </summary>
		IProcedure MakeParam(NDOParameter parameter);

		/// <summary>
		/// 获取返回参数值
		/// </summary>
		object GetOutValue(string paramterName);

		/// <summary>
		/// The typed getters read the named output parameter's value as the requested type after
		/// execution.
		/// </summary>
		bool GetBoolean(string paramterName);
		byte GetByte(string paramterName);
		char GetChar(string paramterName);
		DateTime GetDateTime(string paramterName);
		decimal GetDecimal(string paramterName);
		double	GetDouble(string paramterName);
		float GetFloat(string paramterName);
		Guid GetGuid(string paramterName);
		short GetInt16(string paramterName);
		int GetInt32(string paramterName);
		long GetInt64(string paramterName);
		string GetString(string paramterName);		
		
		/// <summary>
		/// 执行数据，以 parameter 为参数，返回受影响的行数
		/// </summary>
		int Update(params object[] ps);

		/// <summary>
		/// 执行数据操作，parameter 为命令的参数，返回 bool
		/// </summary>
		bool NonQueryBool(params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，返回数据流
		/// </summary>
		IDataReader GetReader(params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，返回命令运算后的结果集第一行的第一列的值
		/// </summary>
		object GetScalar(params object[] parameters);

		/// <summary>
		/// 以 parameter 为参数，返回 DataSet
		/// </summary>
		DataSet GetDataSet(params object[] parameters);

		/// <summary>
		/// 填充 DataSet
		/// </summary>
		DataSet GetDataSet(string tableName, int startRecord, int length, params object[] parameters);

		/// <summary>
		/// 以 parameter 为参数，返回 DataTable
		/// </summary>
		DataTable GetDataTable(params object[] parameters);

		/// <summary>
		/// 以 parameter 为参数，返回 DataView
		/// </summary>
		DataView GetDataView(params object[] parameters);

        /// <summary>
        /// 以 parameter 为参数，返回 DataRow
        /// </summary>
        DataRow GetDataRow(params object[] parameters);

		/// <summary>
		/// 以 parameter 为参数，填充 DataSet
		/// </summary>
		void FillDataSet(DataSet ds, string tableName, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，填充 DataSet
		/// </summary>
		void FillDataSet(string commandText, DataSet ds, string tableName, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，填充 DataSet
		/// </summary>
		void FillDataSet(DataSet ds, string tableName, int startRecord, int length, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，填充 DataSet
		/// </summary>
		void FillDataSet(string commandText, DataSet ds, string tableName, int startRecord, int length, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，填充 DataTable
		/// </summary>
		void FillDataTable(DataTable tb, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，填充 DataTable
		/// </summary>
		void FillDataTable(string commandText, DataTable tb, params object[] ps);		
		
		/// <summary>
		/// 以 parameter 为参数，返回 entityType 对应的对象集合
		/// </summary>
		IList ForList(Type entityType, params object[] parameters);

		/// <summary>
		/// 以 parameter 为参数，返回 entityType 对应的对象集合
		/// </summary>
		IList ForList(Type entityType, string commandText, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，返回 entityType 对应的对象集合的部分对象
		/// </summary>
		IList ForList(Type entityType, int startRecord, int length, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，返回 entityType 对应的对象集合的部分对象
		/// </summary>
		IList ForList(Type entityType, string commandText, int startRecord, int length, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，填充对象集合
		/// </summary>
		void FillList(IList list, Type entityType, params object[] parameters);

		/// <summary>
		/// 以 parameter 为参数，填充对象集合
		/// </summary>
		void FillList(IList list, Type entityType, string commandText, params object[] ps);

		/// <summary>
		/// 以 parameter 为参数，填充对象集合的部分对象
		/// </summary>
		void FillList(IList list, Type entityType, int startRecord, int length, params object[] ps);

		/// <summary>
		/// 以 paramter 为参数，填充对象集合的部分对象
		/// </summary>
		void FillList(IList list, Type entityType, string commandText, int startRecord, int length, params object[] ps);

		/// <summary>
		/// Maps a single result row to an instance of entityType.
		/// </summary>
		object ForEntity(Type entityType, params object[] parameters);

		object ForEntity(Type entityType, string commandText, params object[] ps);

	}
}
