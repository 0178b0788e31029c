namespace NDO
{
	using System;
	using System.Runtime.Serialization;
	#region 继承 DataAccessException。
	/// <summary>
	/// ActiveRecord 相关异常的父类
	/// </summary>
		public class ActiveRecordException: DataAccessException
	{
		/// <summary>以异常消息字符串 构造对象 </summary>
		/// <param name="message">异常消息字符串</param>
		public ActiveRecordException( string message )
			: base( message )
		{
		}
		/// <include file='../../Doc/NDO.Commets.xml' path='doc/members/member[@name="M:NDO.ActiveRecordException.#ctor(System.String,System.Exception)"]/*' />
		/// <param name='message'>异常消息字符串。</param>
		/// <param name='innerException'>类型 Exception 的对象。</param>
		public ActiveRecordException( string message, Exception innerException) : base (message, innerException)
		{
		}
		/// <include file='../../Doc/NDO.Commets.xml' path='doc/members/member[@name="M:NDO.ActiveRecordException.#ctor(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)"]/*' />
		public ActiveRecordException(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}
	} 
	#endregion

	#region 继承 ActiveRecordException
	/// <summary>
	/// 主键无数据所引发的异常。
	/// </summary>
		public class ColumnValueNullException: ActiveRecordException
	{
		/// <include file='../../Doc/NDO.Commets.xml' path='doc/members/member[@name="M:NDO.ColumnValueNullException.#ctor(System.String)"]/*' />
		public ColumnValueNullException(string message): base(message)
		{
		}
		/// <include file='../../Doc/NDO.Commets.xml' path='doc/members/member[@name="M:NDO.ColumnValueNullException.#ctor(System.String,System.Exception)"]/*' />
		public ColumnValueNullException(string message, Exception innerException): base (message, innerException)
		{
		}
		/// <include file='../../Doc/NDO.Commets.xml' path='doc/members/member[@name="M:NDO.ColumnValueNullException.#ctor(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)"]/*' />
		public ColumnValueNullException(SerializationInfo info, StreamingContext context): base (info, context)
		{
		}
	}
	#endregion
}
