/*
 * Defines the contract for running one SQL command against the manager exposed by DbManager: data
 * changes, readers, scalars, DataSets, tables, views and rows, and mapping results onto entity
 * types. Most operations come as a family of overloads that differ only in where the command text
 * and parameters come from: the CommandText and Parameters properties, an explicit command text, a
 * parameter IDictionary, or an NDOParameter array. Paging overloads add a startRecord and length
 * pair. MakeInParam and MakeParam return IStatement, so parameter calls can be chained.
 */
using System;
using System.Collections;
using System.Data;

namespace NDO
{
	/// <summary>
	/// 执行语句接口
	/// </summary>
	public interface IStatement : IDisposable
	{
		/// <summary>
		/// 获取或设置参数集合
		/// eg: statement.Parameters[":userId"] = 21;
		/// </summary>
		IDictionary Parameters{get;set;}
		/// <summary>
		/// 获取当前执行语句关联的 NDOManager
		/// </summary>
		IDbManager DbManager{get;}
		/// <summary>
		/// 是否预编译命令
		/// </summary>
		bool IsPrepare{get;set;}
		/// <summary>
		/// 是否自动事务管理
		/// </summary>
		bool AutoTrans{get;set;}
		/// <summary>
		/// 获取或设置 命令语句
		/// </summary>
		string CommandText{get;set;}
		/// <summary>
		/// 获取当前命令的类型
		/// </summary>
		CommandType CommandType{get;}
		
		#region 执行数据操作(增、删、改)

		/// <summary>
		/// 执行操作，返回受影响的行数
		/// </summary>
		int Update();
		/// <summary>
		/// 执行操作，返回受影响的行数,执行语句由 commandtextd 决定
		/// </summary>
		int Update(string commandText);
		/// <summary>
		/// 带参数的调用,参数集合由 parameters 给定
		/// </summary>
		int UpdateByParams(IDictionary parameters);
		/// <summary>
		/// 在 commandtext 命令下，带参数的调用*
		/// </summary>
		int UpdateByParams(string commandText, IDictionary parameters);
		
		/// <summary>
		/// 执行操作，返回 bool
		/// </summary>
		bool NonQueryBool(NDOParameter[] ps);
		/// <summary>
		/// 带参数调用
		/// </summary>
		bool NonQueryBool(string commandText, NDOParameter[] ps);

		/// <summary>
		/// 执行操作，返回受影响的行数
		/// </summary>
		int Update(NDOParameter[] ps);
		/// <summary>
		/// 在 commandtext 命令下，带参数的调用
		/// </summary>
		int Update(string commandText, NDOParameter[] ps);
		
		#endregion

		#region 执行数据读取
		/// <summary>
		/// 返回数据流
		/// </summary>
		IDataReader GetReader(string commandText);
		/// <summary>
		/// The parameterless overload receives neither command text nor parameters, so it can only
		/// run from the statement's own state, such as CommandText and Parameters. A reader
		/// obtained here can be passed to CloseReader on the manager from DbManager once reading is
		/// done.
		/// </summary>
		IDataReader GetReader();
		/// <summary>
		/// ByParams takes parameters in one of two forms: an IDictionary keyed by parameter name,
		/// as in the Parameters example above, or an NDOParameter array. The forms that start with
		/// a string also take the command text for the call.
		/// </summary>
		IDataReader GetReaderByParams(IDictionary parameters);
		IDataReader GetReaderByParams(NDOParameter[] parameters);
		IDataReader GetReaderByParams(string commandText, IDictionary parameters);
		IDataReader GetReaderByParams(string commandText, NDOParameter[] ps);

		/// <summary>
		/// 返回命令运算后的结果集第一行的第一列的值
		/// </summary>
		object GetScalar(string commandText);
		/// <summary>
		/// Every scalar overload returns object, so the caller casts or converts the value itself.
		/// </summary>
		object GetScalar();
		object GetScalarByParams(IDictionary parameters);
		object GetScalarByParams(string commandText, IDictionary parameters);
		object GetScalarByParams(NDOParameter[] parameters);
		object GetScalarByParams(string commandText, NDOParameter[] parameters);

		/// <summary>
		/// 返回数据集
		/// </summary>
		DataSet GetDataSet(string commandText);
		DataSet GetDataSet();
		/// <summary>
		/// Among these readers, only the DataSet family has paging forms. startRecord and length
		/// describe a window of result rows, and tableName names the DataTable those rows go into
		/// inside the returned DataSet.
		/// </summary>
		DataSet GetDataSet(string tableName, int startRecord, int length);
		DataSet GetDataSet(string commandText, string tableName, int startRecord, int length);
		DataSet GetDataSetByParams(IDictionary parameters);
		DataSet GetDataSetByParams(string commandText, IDictionary parameters);
		DataSet GetDataSetByParams(NDOParameter[] parameters);
		DataSet GetDataSetByParams(string commandText, NDOParameter[] parameters);
		/// <summary>
		/// These four combine both axes: an optional command text, parameters as a dictionary or an
		/// NDOParameter array, then the tableName, startRecord and length window.
		/// </summary>
		DataSet GetDataSetByParams(string commandText, IDictionary parameters, string tableName, int startRecord, int length);
		DataSet GetDataSetByParams(IDictionary parameters, string tableName, int startRecord, int length);
		DataSet GetDataSetByParams(string commandText, NDOParameter[] parameters, string tableName, int startRecord, int length);
		DataSet GetDataSetByParams(NDOParameter[] parameters, string tableName, int startRecord, int length);

		/// <summary>
		/// 创建一个数据表
		/// </summary>
		DataTable GetDataTable();
		/// <summary>
		/// Offers the same command-text and parameter combinations as the DataSet family, without
		/// paging, and returns a single DataTable.
		/// </summary>
		DataTable GetDataTable(string commandText);
		DataTable GetDataTableByParams(IDictionary parameters);
		DataTable GetDataTableByParams(string commandText, IDictionary parameters);
		DataTable GetDataTableByParams(NDOParameter[] parameters);
		DataTable GetDataTableByParams(string commandText, NDOParameter[] parameters);

		/// <summary>
		/// 创建视图
		/// </summary>
		DataView GetDataView();
		/// <summary>
		/// Mirrors the DataTable overloads one for one but returns a DataView.
		/// </summary>
		DataView GetDataView(string commandText);
		DataView GetDataViewByParams(IDictionary parameters);
		DataView GetDataViewByParams(string commandText, IDictionary parameters);
		DataView GetDataViewByParams(NDOParameter[] parameters);
		DataView GetDataViewByParams(string commandText, NDOParameter[] parameters);

		/// <summary>
		/// 创建数据行
		/// </summary>
		DataRow GetDataRow();
		/// <summary>
		/// Mirrors the DataTable overloads but hands back a single DataRow.
		/// </summary>
		DataRow GetDataRow(string commandText);
		DataRow GetDataRowByParams(IDictionary parameters);
		DataRow GetDataRowByParams(string commandText, IDictionary parameters);
		DataRow GetDataRowByParams(NDOParameter[] parameters);
		DataRow GetDataRowByParams(string commandText, NDOParameter[] parameters);

		/// <summary>
		/// 填充数据集
		/// </summary>
		void FillDataSet(DataSet ds, string tableName);
		/// <summary>
		/// The Fill forms load into a DataSet the caller already holds, under tableName, and return
		/// nothing, so the caller keeps ownership of ds.
		/// </summary>
		void FillDataSet(string commandText, DataSet ds, string tableName);
		void FillDataSetByParams(IDictionary parameters, DataSet ds, string tableName);
		void FillDataSetByParams(string commandText, IDictionary parameters, DataSet ds, string tableName);
		void FillDataSetByParams(NDOParameter[] parameters, DataSet ds, string tableName);
		void FillDataSetByParams(string commandText, NDOParameter[] parameters, DataSet ds, string tableName);
	   
		/// <summary>
		/// 填充数据表
		/// </summary>
		void FillDataTable(DataTable tb);
		void FillDataTable(string commandText, DataTable tb);
		void FillDataTableByParams(IDictionary parameters, DataTable tb);
		void FillDataTableByParams(string commandText, IDictionary parameters, DataTable tb);
		void FillDataTableByParams(NDOParameter[] parameters, DataTable tb);
		void FillDataTableByParams(string commandText, NDOParameter[] parameters, DataTable tb);

		
		/// <summary>
		/// 指定执行语句参数
		/// </summary>
		IStatement MakeInParam(string parameterName, object value);
		
		/// <summary>
		/// A parameter can also be added as a ready NDOParameter, as a name with DbType, size and
		/// value, or as a TableSchema.ColumnSchema in place of name and type.
		/// </summary>
		IStatement MakeParam(NDOParameter parameter);
		IStatement MakeInParam(string parameterName, DbType dbType, int size, object value);
		IStatement MakeInParam(TableSchema.ColumnSchema col, object value);


		#endregion

		#region 用于 ORMapping 功能的方法

		/// <summary>
		/// The ORM overloads map results onto entityType: ForList returns an IList, FillList fills
		/// a list the caller passes in, and ForEntity returns one object. ForList and FillList each
		/// have twelve forms that combine an optional command text, parameters as an NDOParameter
		/// array or IDictionary, and an optional startRecord and length window.
		/// </summary>
		IList ForList(Type entityType);
		IList ForList(Type entityType, string commandText);
		IList ForList(Type entityType, NDOParameter[] parameters);
		IList ForList(Type entityType, string commandText, NDOParameter[] parameters);
		IList ForList(Type entityType, IDictionary parameters);
		IList ForList(Type entityType, string commandText, IDictionary parameters);
		/// <summary>
		/// From here on, the ForList forms add startRecord and length to select a window of the
		/// mapped results.
		/// </summary>
		IList ForList(Type entityType, int startRecord, int length);
		IList ForList(Type entityType, string commandText, int startRecord, int length);
		IList ForList(Type entityType, NDOParameter[] parameters, int startRecord, int length);
		IList ForList(Type entityType, string commandText, NDOParameter[] parameters, int startRecord, int length);
		IList ForList(Type entityType, IDictionary parameters, int startRecord, int length);
		IList ForList(Type entityType, string commandText, IDictionary parameters, int startRecord, int length);

		/// <summary>
		/// Offers the same twelve combinations as ForList, in the same order, but the results go
		/// into the caller's list.
		/// </summary>
		void FillList(IList list, Type entityType);
		void FillList(IList list, Type entityType, string commandText);
		void FillList(IList list, Type entityType, NDOParameter[] parameters);
		void FillList(IList list, Type entityType, string commandText, NDOParameter[] parameters);
		void FillList(IList list, Type entityType, IDictionary parameters);
		void FillList(IList list, Type entityType, string commandText, IDictionary parameters);
		void FillList(IList list, Type entityType, int startRecord, int length);
		void FillList(IList list, Type entityType, string commandText, int startRecord, int length);
		void FillList(IList list, Type entityType, NDOParameter[] parameters, int startRecord, int length);
		void FillList(IList list, Type entityType, string commandText, NDOParameter[] parameters, int startRecord, int length);
		void FillList(IList list, Type entityType, IDictionary parameters, int startRecord, int length);
		void FillList(IList list, Type entityType, string commandText, IDictionary parameters, int startRecord, int length);

		/// <summary>
		/// There are six forms and none has paging; the result is typed object, so callers cast it
		/// to entityType themselves.
		/// </summary>
		object ForEntity(Type entityType);
		object ForEntity(Type entityType, string commandText);
		object ForEntity(Type entityType, NDOParameter[] parameters);
		object ForEntity(Type entityType, string commandText, NDOParameter[] parameters);
		object ForEntity(Type entityType, IDictionary parameters);
		object ForEntity(Type entityType, string commandText, IDictionary parameters);
		#endregion
	}
}
