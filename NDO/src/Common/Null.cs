/*
 * Gives the empty value for a property's or a type's kind: String.Empty for strings, a default
 * instance for value types (0 for int, false for bool), and null otherwise.
 */
namespace NDO.Common
{
	using System;
	using System.Reflection;

	/// <summary>
	/// 空值：字符串为空串，值类型为其默认值，其余为 null
	/// </summary>
	public sealed class Null
	{
		private Null()
		{
		}

		public static object GetNull(PropertyInfo property)
		{
			return GetNull(property.PropertyType);
		}

		public static object GetNull(Type type)
		{
			if (type == typeof(string))
			{
				return String.Empty;
			}
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			return null;
		}
	}
}
