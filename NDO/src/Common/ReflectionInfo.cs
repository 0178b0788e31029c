namespace NDO.Common
{
	using System;
	using System.Collections;
	using System.Reflection;

	/// <summary>
	/// 类型的反射信息，每个类型只创建一次并缓存
	/// </summary>
	public class ReflectionInfo
	{
		private static Hashtable instances = Hashtable.Synchronized(new Hashtable());

		private PropertyInfo[] setterProperties;

		private ReflectionInfo(Type type)
		{
			ArrayList list = new ArrayList();
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				// Indexers are left out: they cannot be set without an index.
				if (p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
				{
					list.Add(p);
				}
			}
			setterProperties = (PropertyInfo[])list.ToArray(typeof(PropertyInfo));
		}

		public static ReflectionInfo GetInstance(Type type)
		{
			ReflectionInfo info = instances[type] as ReflectionInfo;
			if (info == null)
			{
				info = new ReflectionInfo(type);
				instances[type] = info;
			}
			return info;
		}

		/// <summary>
		/// The public instance properties that have a public setter.
		/// </summary>
		public PropertyInfo[] SetterProperties
		{
			get { return setterProperties; }
		}
	}
}
