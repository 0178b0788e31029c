using System;
using System.Data;
using NDO.Provider;

namespace NDO
{
	/// <summary>
	/// 数据库管理器接口
	/// </summary>
	public interface IDbManager : IDisposable
	{
		bool IsOpen();
		void Open();
		void Close();
		/// <summary>
		/// Takes the reader by ref so the implementation can replace the caller's variable after
		/// closing it.
		/// </summary>
		void CloseReader(ref IDataReader reader);

		IDbTransaction BeginTransaction();
		/// <summary>
		/// RollBack and Commit take no transaction argument, so they act on the current Transaction
		/// held by this manager.
		/// </summary>
		IDbTransaction BeginTransaction(IsolationLevel il);
		void RollBack();
		void Commit();

		DBProvider DBProvider {get;}
		/// <summary>
		/// 获取 当前的数据库事务
		/// </summary>
		IDbTransaction Transaction{get;}
		/// <summary>
		/// 获取 当前数据库链接
		/// </summary>
		IDbConnection Connection{get;}

		/// <summary>
		/// 是否启用参数缓存功能
		/// </summary>
		bool IsEnableParamCache{get;set;}
		/// <summary>
		/// 是否自动关闭数据库链接
		/// </summary>
		bool AutoClose{get;set;}
		/// <summary>
		/// 命令执行的超时时间
		/// </summary>
		int CommandTimeout{get;set;}
		
	}
}
