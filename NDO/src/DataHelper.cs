/*
 * Maps IDataReader rows onto objects by reflection, matching each settable property to a column of
 * the same name, and also offers XML serialization, cloning and property-reset helpers. Every
 * loading path uses GetOrdinals, which resolves property names to column ordinals for a reader,
 * and then DoLoadObject, which copies the current row into one object through SetPropertyValue.
 * The single-object methods read the row the reader is already on (PopulateObjectByManaged can
 * call Read first), while FillObjectSet loops over Read and creates one object per row, optionally
 * limited to a page. Most public overloads only pick defaults for closing the reader and forward
 * to a fuller overload, which closes the reader in a finally block when asked to.
 */
namespace NDO
{
	using System;
	using System.Collections;
	using System.Data;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;
	using NDO.Common;

	/// <summary>
	/// 使用面向对象的方式访问数据提供一些实用的方法。
	/// </summary>
	public class DataHelper
	{
        #region 受保护的方法
        //将IDataReader转换成一个对象
        //分为手动和自动两种方式

        /// <summary>
        /// 关闭一个IDataReader
        /// </summary>
        /// <param name="reader">要关闭的IDataReader</param>
        private static void CloseReader(ref IDataReader reader)
        {
            // A null reader is ignored, so callers can call this from finally blocks without
            // checking first.
            if ( reader == null )
                return;

            try
            {
                reader.Close();
                reader.Dispose();
            }
            finally
            {
                // Clearing through ref also clears the caller's variable, so the closed reader is
                // not used again, even when Close or Dispose throws.
                reader = null;
            }
        }

        /// <summary>
        /// 创建返回的数组
        /// </summary>
        /// <param name="type">返回数组的类型</param>
        /// <param name="lst">IList</param>
        /// <returns>Array</returns>
        private static Array CreateReturnArray( Type type, IList lst )
        {
            // The array's element type is the given type, so the result can be cast to that type's
            // array; three loaded People objects, for example, give a People[3]. Every list item
            // must be assignable to that type or CopyTo throws.
            if ( lst == null )
				return null;

            Array outs = System.Array.CreateInstance( type, lst.Count );
            lst.CopyTo( outs, 0 );
            return outs;
        }

        /// <summary>
        /// 名称枚举
        /// </summary>
        /// <param name="objProperties">PropertyInfo[]</param>
        /// <param name="dr">IDataReader</param>
        /// <returns>int[]</returns>
        private static  int[] GetOrdinals( PropertyInfo[] objProperties, IDataReader dr )
        {
            // Entry i holds the ordinal of the column named like property i, or -1 when no column
            // has that name. For properties Id, Name and Age and a reader with columns Name and
            // Id, the first three entries are 1, 0 and -1. DoLoadObject reads only the entries
            // below objProperties.Length.
            int[] ordinalsArr = new int[ objProperties.Length + 1 ];

			if ( dr != null )
            {
               
                for( int i = 0; i <= objProperties.Length - 1; i++ )
                {
                    ordinalsArr[i] = -1;
                    try
                    {
                        // GetOrdinal throws for a name that has no column; swallowing that
                        // exception leaves the -1 set just above.
                        ordinalsArr[i] = dr.GetOrdinal(objProperties[i].Name);
                     }
                    catch
                    {
     
                    }
                    
                }
            }
            return ordinalsArr;
        }
        #region 通过反射设置对象属性的值

        /// <summary>
        /// 通过反射设置对象属性的值
        /// </summary>
        /// <param name="target">目标对象</param>
        /// <param name="p">属性的PropertyInfo信息</param>
        /// <param name="pValue">要设置的值</param>
        private static void SetPropertyValue( object target, PropertyInfo p, object pValue  )
        {
        
            Type propertyType = p.PropertyType;
 
            // Enums are parsed from the value's string form, so a numeric column value such as 2
            // and a text value holding a member name both resolve to an enum member.
            if (propertyType.IsEnum)
            {
                pValue = Enum.Parse(propertyType, pValue.ToString());
            }
            else if(pValue != null && pValue.GetType() != p.PropertyType)
            {
                try{
                    // A value whose runtime type differs from the property type is converted, for
                    // example an Int64 column value 5 becomes Int32 5 for an int property. If the
                    // conversion throws, the original value is kept and passed on to SetValue
                    // unchanged.
                    pValue = Convert.ChangeType( pValue, propertyType );
                }
                catch{                   
                }          
            }
     
            try
            {
                // Any exception from setting the property, such as a type that still does not
                // match, is swallowed, so the property keeps its previous value.
                p.SetValue( target, pValue, null );
            }
            catch	//Argument exception set value
            {

            }
        }
        #endregion

        /// <summary>
        /// 将记录集加载到对象，无需再去调用Read()方法，如果Reader已关闭不执行任何操作，如果未初始化obj将导致异常。
        /// </summary>
        /// <param name="obj">一个对象</param>
        /// <param name="dr">IDataReader</param>
        /// <param name="ps">PropertyInfo[]</param>
		/// <param name="arrOrdinals">int[]</param>
        private static void DoLoadObject( object obj, IDataReader dr, PropertyInfo[] ps, int[] arrOrdinals )
        {
          // Works only on the row the reader is on and never calls Read; arrOrdinals must line up
          // with ps index for index, as GetOrdinals builds it.
          for( int i = 0; i < ps.Length; i++ )
          {
                PropertyInfo p = ps[i];
                
                // The value Null.GetNull gives for this property is what the property receives
                // when its column holds DBNull.
                object colValue = Null.GetNull( p );

                // Properties with no matching column are not touched and keep whatever value the
                // object already had.
                if ( arrOrdinals[ i ] != -1 )
                {
                    if ( dr.GetValue( arrOrdinals[ i ] ) != DBNull.Value )
                    	colValue = dr.GetValue( arrOrdinals[ i ] );

                    SetPropertyValue( obj, p, colValue );
                }
            }
        }

        /// <summary>
        /// 辅助 LoadObject 方法
        /// </summary>
        /// <param name="reader">IDataReader</param>
        /// <param name="obj">待Load对象</param>
        private static void LoadObjectHelper(  IDataReader reader, Object obj )
        {
            // Only properties listed in SetterProperties are candidates, and their ordinals are
            // resolved against this reader for this one object.
            ReflectionInfo objInfo = ReflectionInfo.GetInstance( obj.GetType() );
            PropertyInfo[] objProperties = objInfo.SetterProperties;
            if( objProperties != null && objProperties.Length > 0 )
            {
                int[] arrOrdinals = GetOrdinals( objProperties, reader );
                if( arrOrdinals != null && arrOrdinals.Length > 0 )
                {
                    DoLoadObject( obj, reader, objProperties, arrOrdinals );
                }
            }
        }
        #endregion

        #region 将IDataReader转换成一个对象
        
        #region 手动方式
        /// <summary>
        /// 将记录集转换成一个对象
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
        /// <param name="isManageRead">是否自己控制IDataReader的读入</param>
        /// <param name="isAutoClose">是否自动关闭IDataReader</param>
        /// <returns>和一个引用名和关联的新对象。</returns>
        public static object PopulateObjectByManaged( IDataReader reader, Type objType, bool isManageRead, bool isAutoClose )
        {
            ArgumentValidation.CheckForNullReference( objType, "objType" );
            ArgumentValidation.CheckForNullReference( reader , "reader");

            // Passing true lets a non-public parameterless constructor be used. The object is
            // created before the reader is checked for a row and replaced by null if there is
            // none.
            object aObj = Activator.CreateInstance(objType,true);

            bool hasRow; 
		
            try
            {
                // With isManageRead the method advances the reader itself and returns null when
                // Read finds no row; otherwise the caller must already have placed the reader on a
                // row and no Read happens here.
                if( isManageRead )
                {
                    hasRow = false;
                    if( reader.Read() )
                    {
                        hasRow = true;
                    }
                }
                else
                {
                    hasRow = true;
                }

                if( hasRow )
                {
                    LoadObjectHelper( reader, aObj );
                }
                else
                {
                    aObj = null;
                }
            }
            finally
            {
                // The reader is closed even when null is returned, or when loading fails.
                if( isAutoClose )
                {
                    CloseReader( ref reader ); 
                }
            }

            return aObj;
        }

        /// <summary>
        /// 将记录集转换成一个对象
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
        /// <param name="isManageRead">是否自己控制IDataReader的读入</param>
        /// <returns>和一个引用名和关联的新对象。</returns>
        public static object PopulateObjectByManaged( IDataReader reader, Type objType, bool isManageRead )
        {
            return PopulateObjectByManaged( reader, objType, isManageRead,true );
        }

        /// <summary>
        /// 将记录集转换成一个对象,此方法总是关闭IDataReader
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
        /// <returns>和一个引用名和关联的新对象。</returns>
        public static object PopulateObjectByManaged( IDataReader reader, Type objType )
        {
            // Both flags set: the method reads one row itself and closes the reader afterwards.
            return PopulateObjectByManaged( reader, objType, true, true );
        }
        #endregion

        /// <summary>
        /// 将记录集转换成一个对象
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
        /// <param name="closeReader">是否自动关闭IDataReader</param>
        /// <returns>和一个引用名和关联的新对象。</returns>
        public static object PopulateObject( IDataReader reader, Type objType, bool closeReader )
        {
            ArgumentValidation.CheckForNullReference( objType, "objType" );
            ArgumentValidation.CheckForNullReference( reader, "reader" );

            // Unlike PopulateObjectByManaged this never calls Read, so the reader must already be
            // on a row; the non-public constructor flag works the same way.
            object obj = Activator.CreateInstance( objType, true );

            try
            {
                LoadObjectHelper( reader, obj );
            }
            finally
            {
                if( closeReader )
                    CloseReader( ref reader ); 
            }
    
            return obj;
        }
        
        /// <summary>
        /// 将记录集转换成一个对象,此方法总是关闭IDataReader
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
        /// <returns>和一个引用名和关联的新对象。</returns>
        public static object PopulateObject( IDataReader reader, Type objType )
        {
            return PopulateObject( reader, objType, true );
        }
        #region 将IDataReader转换成一个对象集合或数组

        /// <summary>
        /// 将IDataReader转换成一个对象集合,此方法总是关闭IDataReader
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
        /// <returns>和一个引用名和关联的新对象集合。</returns>
        public static IList PopulateObjectSet( IDataReader reader, Type objType )
        {
            // The three-argument FillObjectSet closes the reader; the list comes back empty when
            // the reader is null or yields no rows.
            ArrayList lst = new ArrayList();
            FillObjectSet( lst, objType, ref reader );
            return lst;
        }

        /// <summary>
        /// 将IDataReader转换为一个对象集合,总是关闭IDataReader.
        /// </summary>
        /// <param name="objType">生成的对象类型</param>
        /// <param name="reader">要转换的IDataReader</param>
        /// <returns>和一个引用名和关联的新对象集合。</returns>
        public static IList PopulateObjectSet( Type objType, ref IDataReader reader )
        {
            IList lst = new ArrayList();
            FillObjectSet( lst, objType, ref reader, true );
            
            return lst;
        }

        /// <summary>
        /// 将IDataReader转换为一个对象集合
        /// </summary>
        /// <param name="objType">生成的对象类型</param>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="closeReader">True为关闭IDataReader，否则不关闭</param>
        /// <returns>和一个引用名和关联的新对象集合。</returns>
        public static IList PopulateObjectSet( Type objType, ref IDataReader reader, bool closeReader )
        {
            IList lst = new ArrayList();
            FillObjectSet( lst, objType, ref reader, closeReader );
            return lst;
        }

        /// <summary>
        /// 将IDataReader转换为对象集合
        /// </summary>
        /// <param name="objType">生成的对象类型</param>
        /// <param name="reader">要转换的IDataReader</param>
		/// <param name="startRecord">要转换的记录初始位置。</param>
		/// <param name="length">要转换的记录条数</param>
        /// <returns>和一个引用名和关联的新对象集合。</returns>
        /// <remarks>总是关闭IDataReader</remarks>
        public static IList PopulateObjectSet ( Type objType, ref IDataReader reader, int startRecord, int length )
        {
            IList lst = new ArrayList();
            // Rows before startRecord are read and discarded and at most length objects are added;
            // the paging overload of FillObjectSet does the counting.
            FillObjectSet( lst, objType, ref reader, startRecord, length );            
            return lst;
        }

        /// <summary>
        /// 将IDataReader转换为对象集合
        /// </summary>
        /// <param name="objType">生成的对象类型</param>
        /// <param name="reader">要转换的IDataReader</param>
		/// <param name="startRecord">要转换的记录初始位置。</param>
		/// <param name="length">要转换的记录条数</param>
		/// <param name="closeReader">为true时，关闭IDataReader，否则不关闭</param>
        /// <returns>和一个引用名和关联的新对象集合。</returns>
        public static IList PopulateObjectSet ( Type objType, ref IDataReader reader, int startRecord, int length, bool closeReader )
        {
            IList lst = new ArrayList();
            FillObjectSet( lst, objType, ref reader, startRecord, length, closeReader );
            
            return lst;
        }

        /// <summary>
        /// 将IDataReader转换成一个对象数组
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
		/// <param name="closeReader">为true时，关闭IDataReader，否则不关闭</param>
        /// <returns>和一个引用名和关联的新对象数组。</returns>
        public static Array PopulateObjectArray( IDataReader reader, Type objType, bool closeReader )
        {
            // Both arguments are checked here, whereas FillObjectSet on its own returns quietly
            // for a null reader.
            ArgumentValidation.CheckForNullReference( reader , "reader" );
            ArgumentValidation.CheckForNullReference( objType, "objType" );

        
            IList lst = new ArrayList();
            FillObjectSet( lst, objType, ref reader, closeReader );

            // The list is never null at this point, so an empty result is a zero-length array
            // rather than null.
            return CreateReturnArray( objType, lst );
        }
        
        /// <summary>
        /// 将IDataReader转换成一个对象数组，此方法将关闭IDataReader
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="objType">要返回的对象类型</param>
        /// <returns>和一个引用名和关联的新对象数组。</returns>
        public static Array PopulateObjectArray( IDataReader reader, Type objType )
        {
            return PopulateObjectArray( reader, objType, true );
        }
        #endregion

        #region 类似”静态构造函数“，将IDataReader转换成一个对象,并且对象集合引用传递(ref)
        /// <summary>
        /// 将IDataReader转换为一个对象集合,并且对象集合引用传递(ref),次方法总是关闭IDataReader.
        /// </summary>
        /// <param name="list">要返回的对象集合</param>
        /// <param name="objType">生成的对象类型</param>
        /// <param name="reader">要转换的IDataReader</param>
        public static void FillObjectSet( IList list, Type objType, ref IDataReader reader )
        {
            FillObjectSet( list, objType, ref reader, true );
        }

        /// <summary>
        /// 将IDataReader转换为一个对象集合,并且对象集合引用传递(ref)
        /// </summary>
        /// <param name="list">要返回的对象集合</param>
        /// <param name="objType">生成的对象类型</param>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="closeReader">为true时，关闭IDataReader，否则不关闭</param>
        public static void FillObjectSet( IList list, Type objType, ref IDataReader reader, bool closeReader )
        {
            // A null reader leaves the list unchanged and nothing is closed.
            if( reader == null )
                return;
                
            try
            {
                ReflectionInfo objInfo = ReflectionInfo.GetInstance( objType );
                PropertyInfo[] objProperties = objInfo.SetterProperties;

                // Returning here happens before any Read. If there are no settable properties,
                // the finally below still closes the reader when closeReader is true.
                if (objProperties == null || objProperties.Length < 1)
                    return;

                // Ordinals are resolved once before the loop, since every row of one reader has
                // the same columns.
                int[] arrOrdinals = GetOrdinals( objProperties, reader );
                if (arrOrdinals == null || arrOrdinals.Length < 1)
                    return;

                // Each row gets a fresh instance, created with non-public constructors allowed,
                // and is appended to the caller's list after any items it already held.
                while( reader.Read() )
                {
                    object o = Activator.CreateInstance( objType, true );
                    DoLoadObject( o, reader, objProperties, arrOrdinals );
					list.Add( o );
                }
            }
            finally
            {
                if( closeReader )
                    CloseReader( ref reader );
            }
        }
        #region 将IDataReader转换为对象集合，引用传递
        /// <summary>
		/// 将IDataReader转换为对象集合,并且对象集合引用传递(ref),次方法总是关闭IDataReader.
        /// </summary>
        /// <param name="list">要返回的对象集合</param>
        /// <param name="objType">生成的对象类型</param>
        /// <param name="reader">要转换的IDataReader</param>
		/// <param name="startRecord">要转换的记录初始位置。</param>
		/// <param name="length">要转换的记录条数</param>
        public static void FillObjectSet ( IList list, Type objType,ref IDataReader reader, int startRecord, int length)
        {
            FillObjectSet( list,objType,ref reader, startRecord, length, true );
        }


        /// <summary>
        /// 将IDataReader转换为对象集合，并且对象集合引用传递(ref)
        /// </summary>
        /// <param name="list">要返回的对象集合</param>
        /// <param name="objType">生成的对象类型</param>
		/// <param name="reader">要转换的IDataReader</param>
		/// <param name="startRecord">要转换的记录初始位置。</param>
		/// <param name="length">要转换的记录条数</param>
		/// <param name="closeReader">为true时，关闭IDataReader，否则不关闭</param>
        public static void FillObjectSet ( IList list, Type objType,ref IDataReader reader, int startRecord, int length, bool closeReader )
        {
            // As in the other overload, a null reader leaves the list unchanged and closes
            // nothing.
            if( reader == null )
                return;
                
            try
            {
                ReflectionInfo objInfo = ReflectionInfo.GetInstance( objType );
                PropertyInfo[] objProperties = objInfo.SetterProperties;

                if (objProperties == null || objProperties.Length < 1)
                    return;

                int[] arrOrdinals = GetOrdinals( objProperties, reader );
                if (arrOrdinals == null || arrOrdinals.Length < 1)
                    return;

                // idx is the zero-based number of the row just read, and beyond is the first row
                // number not to load. With startRecord 10 and length 5, rows 0 to 9 are read and
                // skipped, rows 10 to 14 become objects, and the loop stops once row 15 has been
                // read. A length of 0 or less adds nothing; a negative startRecord still counts
                // beyond from itself, so -3 with length 5 loads rows 0 and 1.
                int idx = -1;
                int beyond = startRecord + length;

                while( reader.Read() )
                {
                    idx++;

                    if( idx < startRecord ) 
                        continue;
                    // Breaking here leaves the reader just past the last row it read, which
                    // matters when closeReader is false and the caller goes on reading.
                    if( idx >= beyond ) 
                        break;

                    object o = Activator.CreateInstance( objType, true );
                    DoLoadObject( o, reader, objProperties, arrOrdinals );
                    list.Add( o );
                }
            }
            finally
            {
                if( closeReader )
                    CloseReader( ref reader );
            }
        }
        #endregion
        #endregion
        
        #endregion

        #region 将IDataReader转换成一个对象,并且对象引用传递
        /// <summary>
        /// 将IDataReader转换为一个对象，对象以引用传递
        /// 不去关心对象属性和IDataReader Field的顺序及匹配
		/// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="obj">生成的对象</param>
        /// <param name="closeReader">True为关闭IDataReader，否则不关闭</param>
		public static void FillObject( IDataReader reader, Object obj, bool closeReader )
		{
            // A null reader is ignored, while obj is still handed to ArgumentValidation; the
            // reader is not advanced, so it must already be on a row.
            if( reader == null )
                return;
			
			ArgumentValidation.CheckForNullReference( obj, "obj");


            try
            {
                LoadObjectHelper( reader, obj );
            }
            finally
            {
                if( closeReader )
                    CloseReader( ref reader );
            }
		}

		/// <summary>
        /// 将IDataReader转换为一个对象，对象以引用传递
        /// 不去关心对象属性和IDataReader Field的顺序及匹配
        /// </summary>
        /// <param name="reader">要转换的IDataReader</param>
        /// <param name="obj">生成的对象</param>
		/// <remarks>该方法总是关闭IDataReader</remarks>
        public static void FillObject( IDataReader reader, Object obj )
        {
            FillObject( reader, obj, true );
        }
        #endregion

        /// <summary> 
        /// 将一个对象序列化成XmlDocument实例。
        /// </summary>
        /// <param name="objObject">对象。</param>
        /// <returns>System.Xml.XmlDocument。</returns>
		/// <example>
		/// <code>
		/// 	<![CDATA[
		/// 		public class People{
		/// 			public int ID;
		/// 			public string Name;
		/// 		}
		///		....
		/// 		public void Test(){
		/// 			People p = new People();
		/// 			p.ID =1;
		/// 			p.Name = "test";
		/// 			System.Xml.XmlDocument xmlDoc = NDO.DataHelper.Serialize(p);
		///         }
		///      ]]>
		/// </code>
		/// </example>        
        public static XmlDocument Serialize( Object objObject )
        {
            //获得一个XmlSerializer
            XmlSerializer xmlser = new XmlSerializer( objObject.GetType() );	
            // objObject must not be null because GetType is called on it, and its type must be one
            // XmlSerializer can handle.
            StringBuilder sb = new StringBuilder();
            TextWriter writer = new StringWriter( sb );
            
            //序列化
            xmlser.Serialize( writer, objObject );

            // The serialized text is read into a DataSet and written back with GetXml, so the
            // returned document is the DataSet's rendering of the data, shaped by its schema
            // inference rather than by the serializer's exact output.
            StringReader sr = new StringReader( writer.ToString() );
            DataSet ds = new DataSet();
            //读入DataSet
            ds.ReadXml( sr );

            XmlDocument xmlDoc = new XmlDocument();
            //装载XML
            xmlDoc.LoadXml( ds.GetXml() );
            return xmlDoc;
        }

        /// <summary>
		/// 克隆传入的对象，并返回一个新的对象
        /// </summary>
        /// <param name="ObjectToClone">要克隆的对象</param>
        /// <returns>相同的新对象</returns>
        /// <remarks>此方法没有对循环引用进行处理，如果存在循环引用，可能会发生程序异常</remarks>
        public static object CloneObject( Object ObjectToClone )
        {
            // The copy is made by the public parameterless constructor, so a type without one
            // throws here; only properties listed in SetterProperties are copied onto it.
            try
            {
                // 创建一个相同的对象
                object objNew = Activator.CreateInstance(ObjectToClone.GetType(), null);
                // 获取这个object的类型
                ReflectionInfo objInfo = ReflectionInfo.GetInstance( ObjectToClone.GetType() );
                // 获取这个类型的所有属性
                PropertyInfo[] objProperties = objInfo.SetterProperties;

                // 设置属性并递归处理子对象
                foreach (PropertyInfo p in objProperties)
                {
                    // 判断是否实现了ICloneable接口,如果实现了，直接克隆返回
                    Type tp = p.PropertyType.GetInterface("ICloneable", true);
                    // Property values that implement ICloneable are replaced by their Clone(). All
                    // others are shared with the source by reference, except lists and dictionaries,
                    // which get a copy below. How deep each clone goes depends on that type's Clone.
                    if ( tp != null ) 
                    {
                        // 调用ICloneable成员克隆返回
                        ICloneable clone = (ICloneable) p.GetValue(ObjectToClone, null);
                        // A null source value stays null rather than having Clone called on it.
                        p.SetValue(objNew, clone != null ? clone.Clone() : null, null);
                    }
                    else
                    {
                        p.SetValue(objNew, p.GetValue(ObjectToClone, null), null);
                    }
                    
                    // 如果不是IEumerable接口的实现，则直接返回
                    tp = p.PropertyType.GetInterface("IEnumerable", true);
                    // This second pass runs whether or not the property was cloned above. Strings
                    // are enumerable but are neither lists nor dictionaries, so they reach the
                    // final continue.
                    if ( tp != null )
                    {
                        // 获取原对象的集合
                        IEnumerable enu = (IEnumerable) p.GetValue(ObjectToClone, null);
                        if ( enu == null )
                            continue;
                        Type tpList = p.PropertyType.GetInterface("IList", true);
                        Type tpDictionary = p.PropertyType.GetInterface("IDictionary", true);

                        // index keeps the write index in step with the enumeration. The target
                        // list must already hold at least as many items as the source.
                        int index = 0;
                        if ( tpList != null )
                        {
                            // 获取IList的引用
                            IList TargetList = (IList) p.GetValue(objNew, null);
                            // A list that was not cloned above is still the source's own list, so
                            // the clone gets a new list of the same type holding the same items.
                            if ( TargetList == enu )
                            {
                                // The new list is made through Activator, so the list's runtime
                                // type needs a public parameterless constructor.
                                TargetList = (IList) Activator.CreateInstance( enu.GetType() );
                                foreach( object obj in enu )
                                    TargetList.Add( obj );
                                p.SetValue( objNew, TargetList, null );
                            }
                            
                            // 循环目标集合，取出值对象
                            foreach( object obj in enu )
                            {
                                // Each ICloneable item is replaced by its clone at the same
                                // position, and other items stay shared. For an ArrayList property
                                // holding a cloneable object a and the boxed int 5, ArrayList's
                                // own shallow Clone runs above, then slot 0 becomes a.Clone() and
                                // slot 1 keeps 5, since Int32 does not implement ICloneable.
                                Type itemType = obj == null ? null : obj.GetType();
                                
                                tp = itemType == null ? null : itemType.GetInterface("ICloneable", true);
                                if ( tp != null ) 
                                {
                                    // 判断是也实现了ICloneable接口，如果实现了，直接克隆返回
                                    // 调用ICloneable成员克隆返回
                                    ICloneable clone = (ICloneable) obj;
                                    // For an array property the array's own Clone already supplied
                                    // a copy of the same length, so every index written here
                                    // exists.
                                    TargetList[index] = clone.Clone();
                                }

                                index += 1;
                            }
                        }
                        else if ( tpDictionary != null )
                        {
                            // 获取IDoctionary的引用
                            IDictionary targetDictionary = (IDictionary) p.GetValue(objNew, null);
                            // A dictionary that was not cloned above is still the source's own one,
                            // so the clone gets a new dictionary of the same type with its entries.
                            if ( targetDictionary == enu )
                            {
                                targetDictionary = (IDictionary) Activator.CreateInstance( enu.GetType() );
                                foreach( DictionaryEntry de in (IDictionary) enu )
                                    targetDictionary.Add( de.Key, de.Value );
                                p.SetValue( objNew, targetDictionary, null );
                            }
                            // 循环目标集合，取出值对象
                            index = 0;
                            foreach( DictionaryEntry de in (IDictionary) enu )
                            {
                                // Keys are shared with the source; only values that implement
                                // ICloneable are replaced by their clones under the same key.
                                tp = de.Value == null ? null : de.Value.GetType().GetInterface("ICloneable", true);
                                if ( tp != null ) 
                                {
                                    // 判断是也实现了ICloneable接口，如果实现了，直接克隆返回
                                    // 调用ICloneable成员克隆返回
                                    ICloneable clone = (ICloneable) de.Value;
                                    targetDictionary[de.Key] = clone.Clone();
                                }

                                index += 1; 
                            }
                        }
                        else
                            continue;

                    }
                }

                return objNew;
            }
            catch( Exception ex )
            {
                throw ex;
            }
        }

        /// <summary>
        /// 将对象的所有可更改属性赋予Null
        /// </summary>
        /// <param name="obj">要赋予Null的实例</param>
        public static void InitializeObject( Object obj )
        {
            // Every property in SetterProperties is set without exception handling, so a value
            // that SetValue rejects propagates to the caller.
            ArgumentValidation.CheckForNullReference( obj, "obj" );
            
            ReflectionInfo objInfo = ReflectionInfo.GetInstance( obj.GetType() );
            PropertyInfo[] objProperties = objInfo.SetterProperties;
            
            if( objProperties != null && objProperties.Length > 0)
            {
                
                foreach( PropertyInfo p in objProperties)
                {
                    // This overload of Null.GetNull takes the property type, while DoLoadObject
                    // passes the PropertyInfo itself.
                    object initializeValue = Null.GetNull( p.PropertyType );
                    p.SetValue( obj, initializeValue, null );
                }
            }
        }
        /// <summary>
        /// 获得一个给定类型的实例，并且其属性被设置为Null或空
        /// </summary>
        /// <param name="objType">要生成实例的类型</param>
        /// <returns>指定类型的，并且属性已被设置为Null或空的实例</returns>
        public static object NewAndInitializeObject( Type objType )
        {
            ArgumentValidation.CheckForNullReference( objType, "objType" );

            // Unlike the Populate methods, no non-public flag is passed here, so objType needs a
            // public parameterless constructor.
            object obj = Activator.CreateInstance( objType, null );
            InitializeObject( obj );

            return obj;
        }

        ///<summary>
        /// 当DataSet发生更新时调用，用于生成CodeSmith生成NDO框架所需的一些类。
        /// 该方法为一个事件函数，现在没用实现，但是并不影响NDO框架使用。
        ///</summary>
        public static void Update() 
        {
        }
    }
}
