namespace NDO.Common
{
	using System;

	/// <summary>
	/// 参数校验：不合格的参数抛出异常，异常中带有参数名
	/// </summary>
	public sealed class ArgumentValidation
	{
		private ArgumentValidation()
		{
		}

		/// <summary>
		/// A null reference throws ArgumentNullException naming the argument.
		/// </summary>
		public static void CheckForNullReference(object variable, string variableName)
		{
			if (variable == null)
			{
				throw new ArgumentNullException(variableName);
			}
		}

		/// <summary>
		/// Null throws ArgumentNullException, empty text throws ArgumentException.
		/// </summary>
		public static void CheckForEmptyString(string variable, string variableName)
		{
			CheckForNullReference(variable, variableName);
			if (variable.Length == 0)
			{
				throw new ArgumentException(variableName + " 不允许为空字符串！", variableName);
			}
		}
	}
}
