/*
 * Contract for leveled log output, where the second Error overload also carries an exception.
 */
namespace NDO.Common.Log
{
	using System;

	/// <summary>
	/// 日志接口
	/// </summary>
	public interface ILog
	{
		bool IsDebugEnabled { get; }
		void Debug(object message);
		void Info(object message);
		void Error(object message);
		void Error(object message, Exception exception);
	}
}
