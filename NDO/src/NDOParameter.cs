namespace NDO
{
	using System;
	using System.Data;
	///Ado.Net依赖的命名空间

	///<summary>
	/// 定义参数，适用于动态Sql所用到的参数的构造
	///</summary>
	public class NDOParameter
	{
		///<summary>
		/// 获得或设置size参数的默认值，如果不设置，系统将自动取DbType.MaxSize的值
		///</summary>
		public const int DefaultSizeValue =  -2;

		#region Fields
		private	  string			paramterName = null;
		private	  object			        value = null;
		/// <summary>
		/// Unless a constructor says otherwise, a parameter is a String input.
		/// </summary>
		private	 DbType				     dbType = DbType.String;
		private	 ParameterDirection	 direction = ParameterDirection.Input;
		/// <summary>
		/// Size starts at DefaultSizeValue, which is -2 and marks that no size was given.
		/// </summary>
		private	 int						 size = DefaultSizeValue;
		#endregion

		#region  Constructors
		///<summary>
		/// DataParameter的构造函数
		///</summary>
		///
		public NDOParameter()
		{
		
		}

		///<summary>
		/// DataParameter的构造函数
		///</summary>
		///<param name="paramterName">用于表示参数的变参名</param>
		///<param name="value">与与参数名相对应的值</param>
		public NDOParameter(string paramterName, object value)
		{
			// The name is not checked, but NDOParameterCollection compares names with Equals and
			// needs them to be non-null.
			ParameterName = paramterName;
			this.value = value;
		}

		///<summary>
		/// DataParameter的构造函数
		///</summary>
		///<param name="paramterName">用于表示参数的变参名</param>
		///<param name="value">与参数相对应的值</param>
		///<param name="type">参数的数据类型</param>
		public NDOParameter(string paramterName,object value,DbType type)
		{
			ParameterName = paramterName;
			this.value = value;
			dbType = type;
		}

		///<summary>
		/// DataParameter的构造函数
		///</summary>
		///<param name="paramterName">用于表示参数的变参名</param>
		///<param name="type">参数的数据类型</param>
		///<param name="size">参数的数据大小</param>
		///<param name="direction">参数的方向</param>
		
		public NDOParameter(string paramterName,DbType type,int size,ParameterDirection direction)
		{
			// Constructors that take a size but no value leave Value null, as output parameters
			// need.
			ParameterName = paramterName;
			dbType = type;
			this.direction = direction;
			this.size = size;
		}

		///<summary>
		/// DataParameter的构造函数
		///</summary>
		///<param name="paramterName">用于表示参数的变参名</param>
		///<param name="type">参数的数据类型</param>
		///<param name="size">参数的数据大小</param>
		///<remarks>将默认按输入方式(ParameterDirection.Input)处理变参</remarks>
		public NDOParameter(string paramterName,DbType type,int size)
		{
			ParameterName = paramterName;
			dbType = type;
			this.size = size;
		}

		///<summary>
		/// DataParameter的构造函数
		///</summary>
		///<param name="paramterName">用于表示参数的变参名</param>
		///<param name="value">与参数相对应的值</param>
		///<param name="type">参数的数据类型</param>
		///<param name="size">参数的数据大小</param>
		///<param name="direction">参数的方向</param>
		public NDOParameter(string paramterName,object value,DbType type,int size,ParameterDirection direction)
		{
			ParameterName = paramterName;
			this.value = value;
			dbType = type;
			this.direction = direction;
			this.size = size;
		}
		#endregion

		#region Property
		///<summary>
		/// 获取or设置参数的方向。
		///</summary>
		public ParameterDirection Direction
		{
			get{return direction;}
			set{direction = value;}
		}

		///<summary>
		/// 获取or设置参数的数据类型
		///</summary>
		public DbType DbType
		{
			get{return dbType;}
			set{dbType = value;}
		}

		///<summary>
		/// 获取or设置变参与之对应的值
		///</summary>
		public object Value
		{
			get{return value;}
			set{this.value = value;}
		}

		///<summary>
		/// 获取or设置参数名字
		///</summary>
		public string ParameterName
		{
			get{return paramterName;}
			set{paramterName = value;}
		}

		///<summary>
		/// 获取or设置变参数据的大小
		///</summary>
		public int Size
		{
			get{ return size;}
			set{size = value;}
		}

		#endregion
	}
}
