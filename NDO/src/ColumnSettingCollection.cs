namespace NDO
{
	using System.Collections;
	using System.Collections.Specialized;

	///<summary>
	/// 一个自定义的集合，为ActiveRecord提供支持
	///</summary>
	public class ColumnSettingCollection : NameObjectCollectionBase 
	{
		///<summary>
		/// 以索引访问集合
		///</summary>
		public DictionaryEntry this[ int index ]  
		{
			get 
			{ 
				// A single DictionaryEntry field is reused by every call. Because DictionaryEntry
				// is a struct, each caller gets its own copy.
				de.Key = BaseGetKey(index);
				de.Value = BaseGet(index);
				return de;
			}
		}

		///<summary>
		/// 以键访问集合
		///</summary>
		public object this[ string key ]  
		{
			// Getting a missing key returns null. Setting one adds it or replaces the existing
			// value. By default, NameObjectCollectionBase keys ignore case.
			get{  return BaseGet(key); }
			set{  BaseSet( key, value ); }
		}

		DictionaryEntry de = new DictionaryEntry();

		///<summary>
		/// 获取集合中的所有键
		///</summary>
		public string[] AllKeys 
		{ 
			get { return BaseGetAllKeys(); }
		}

		///<summary>
		/// 获取集合中的所有元素
		///</summary>
		public System.Array AllValues 
		{ 
			get { return BaseGetAllValues(); }
		}

		///<summary>
		/// 判断当前集合中是否包含元素
		///</summary>
		public bool HasKeys 
		{ 
			get { return BaseHasKeys(); }
		}

		///<summary>
		/// 往集合中添加元素
		///</summary>
		///<param name="key">要添加元素的键</param>
		///<param name="value">要添加元素的值</param>
		public void Add( string key, object value ) 
		{
			// BaseAdd accepts a key that is already present. The string indexer then returns the
			// first value stored under that key.
			BaseAdd( key, value );
		}

		///<summary>
		/// 以键方式从集合中删除一个元素
		///</summary>
		///<param name="key">要删除的元素的键</param>
		public void Remove( string key ) 
		{
			BaseRemove( key );
		}

		///<summary>
		/// 使用指定的索引从集合中删除一个元素
		///</summary>
		///<param name="index">要删除元素的索引</param>
		public void Remove( int index ) 
		{
			BaseRemoveAt( index );
		}

		///<summary>
		/// 清除当前集合中所有的元素
		///</summary>
		public void Clear() 
		{
			BaseClear();
		}
	}
}
