namespace NDO
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// 数据访问所需的异常
	/// </summary>
	[Serializable()]
		public class DataAccessException : ApplicationException
	{
		/// <summary>构造一个 DataAccessException 实例。</summary>
		/// <overload>重载 DataAccessException。</overload>
		public DataAccessException()
			: base("NDO DataAccess component caused an exception.")
		{
		}

		/// <summary>构造一个 DataAccessException 实例。</summary>
		/// <param name="ex">根异常</param>
		public DataAccessException( Exception ex )
			: base("NDO DataAccess framework caused an exception.", ex )
		{
		}

		/// <summary>构造一个具有指定的异常消息的 DataAccessException。</summary>
		/// <param name="message">描述异常的消息。</param>
		public DataAccessException(string message)
			: base( message )
		{
		}

		/// <summary>构造一个具有指定异常消息和内部异常的 DataAccessException。</summary>
		/// <param name="message">描述异常的消息。</param>
		/// <param name="inner">当前异常的内部异常。</param>
		public DataAccessException( string message, Exception inner )
			: base(message, inner )
		{
		}

		/// <summary>构造一个从序列化数据中反序列化的 DataAccessException。</summary>
		/// <param name="info">SerializationInfo，包含关于所引发异常的序列化对象数据。</param>
		/// <param name="context">StreamingContext，它包含关于源或目标的上下文信息。</param>
		protected DataAccessException(SerializationInfo info, StreamingContext context) 
			: base( info, context )
		{
		}
	}

	     /// <summary>
		 /// 当数据对象字段无数据时引发的异常
		 /// </summary>
	     [Serializable()]
		public class NotFoundException: DataAccessException
		{

			/// <summary>以异常消息字符串 构造对象 </summary>
			/// <param name="message">异常消息字符串</param>
			public NotFoundException(string message)
				: base( message )
			{
			}
			/// <include file='../../Doc/NDO.Commets.xml' path='doc/members/member[@name="M:NDO.NotFoundException.#ctor(System.String,System.Exception)"]/*' />
			/// <param name='message'>异常消息字符串</param>
			/// <param name='innerException'>类型 Exception 的对象。</param>
			public NotFoundException(string message, Exception innerException): base (message, innerException)
			{
			}
			/// <include file='../../Doc/NDO.Commets.xml' path='doc/members/member[@name="M:NDO.NotFoundException.#ctor(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)"]/*' />
			public NotFoundException(SerializationInfo info, StreamingContext context): base (info, context)
			{
			}
		}
}
