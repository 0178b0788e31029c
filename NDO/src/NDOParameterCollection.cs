/*
 * Collects NDOParameter objects with at most one entry added per name; adding a name that is
 * already present updates the stored value instead of appending.
 */
namespace NDO
{
	using System.Collections;
	///<summary>
	/// 用于收集和管理NDOParameter对象
	///</summary>
	public class NDOParameterCollection:CollectionBase
	{
		///<summary>
		/// 判断传入的参数名是否已采集过相应的变参
		///</summary>
		///<param name="paramName">改变参的名称</param>
		///<returns>True or False</returns>
		private bool Contains(string paramName)
		{
			bool  contains = false;
			foreach( NDOParameter p in this.InnerList)
			{
				// Names are compared with Equals, which is case-sensitive, so "@Id" and "@id"
				// become two entries.
				if(p.ParameterName.Equals(paramName))
				{
					contains = true;
					break;
				}
			}
			return contains;
		}

		///<summary>
		/// 增加变参，不管是否有该Parameter
		///</summary>
		///<param name="p">需要采集的NDOParameter对象</param>
		public void Add(NDOParameter p)
		{
			// For a name already present only Value is copied; the stored entry keeps its DbType,
			// Size and Direction, and the passed object itself is not stored.
			if(!Contains(p.ParameterName))
			{
				this.InnerList.Add(p);
			}
			else 
				foreach(NDOParameter parameter in this.InnerList)
					if(parameter.ParameterName.Equals(p.ParameterName))
						parameter.Value = p.Value;
		}
	}
}
