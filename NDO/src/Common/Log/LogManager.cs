/*
 * GetLogger hands out a new TraceLog for a type. Each of its level methods goes through Write,
 * which sends one line to System.Diagnostics.Trace under the category level plus the type's full
 * name, and appends the exception text after a line break when one is given.
 */
namespace NDO.Common.Log
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// 创建日志对象；日志写到 System.Diagnostics.Trace
	/// </summary>
	public sealed class LogManager
	{
		private LogManager()
		{
		}

		public static ILog GetLogger(Type type)
		{
			return new TraceLog(type);
		}

		private class TraceLog : ILog
		{
			private string name;

			public TraceLog(Type type)
			{
				name = type.FullName;
			}

			public bool IsDebugEnabled
			{
				// Debug counts as enabled whenever any trace listener is registered, with no
				// separate level setting.
				get { return Trace.Listeners.Count > 0; }
			}

			public void Debug(object message)
			{
				Write("DEBUG", message, null);
			}

			public void Info(object message)
			{
				Write("INFO", message, null);
			}

			public void Error(object message)
			{
				Write("ERROR", message, null);
			}

			public void Error(object message, Exception exception)
			{
				Write("ERROR", message, exception);
			}

			private void Write(string level, object message, Exception exception)
			{
				string text = exception == null ? Convert.ToString(message) : message + Environment.NewLine + exception;
				Trace.WriteLine(text, level + " " + name);
			}
		}
	}
}
