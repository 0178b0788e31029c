/*
 * Describes database views more thinly than tables. ViewSchemaCollection lists views with lookup
 * by position or name. Each ViewSchema holds an owner, a name and an ordered
 * ViewColumnSchemaCollection, and each ViewColumnSchema stores per-column type, size, nullability,
 * precision, scale and comment. Unlike table columns, view columns are kept in a plain list. They
 * are matched by a case-sensitive linear scan that returns the first equal Name or null.
 */
using System;
using NDO;
using NDO.Provider;
using System.Collections;

namespace NDO
{
	/// <summary>
	/// 视图集合类
	/// </summary>
	public class ViewSchemaCollection:CollectionBase
	{
		public ViewSchemaCollection()
		{
		}

		/// <summary>
		/// Keeps insertion order and accepts duplicate names; the name indexer only reaches the
		/// first.
		/// </summary>
		public void Add(ViewSchema view)
		{
			this.InnerList.Add(view);
		}

		public ViewSchema this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
				return this.InnerList[index] as ViewSchema;
			}
		}

		public ViewSchema this[string name]
		{
			get
			{
				// Null, blank or unknown names, or an empty collection, return null.
				if(name != null && name.Trim()!="" && this.InnerList.Count > 0)
				{
					foreach (ViewSchema v in this.InnerList)
					{
						// Uses case-sensitive == on Name, not FullName, so 'Summary' does not
						// match 'summary' or 'dbo.Summary'.
						if(v.Name == name)
						{
							return v;
						}
					}
				}
				return null;
			}
		}
	}

	/// <summary>
	/// 视图结构描述类
	/// </summary>
	public class ViewSchema
	{
		private DbSchema database;

		private string owner;

		private string name;

		private string fullName;

		private ViewColumnSchemaCollection columns = new ViewColumnSchemaCollection();

		/// <summary>
		/// This is the only constructor: database, owner and name start null and must be set
		/// through the properties.
		/// </summary>
		public ViewSchema()
		{
		}

		#region public properties

		public DbSchema Database
		{
			get { return this.database; }
			set { this.database = value; }
		}

		public string Owner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// Owner 'rpt' and name 'Summary' give 'rpt.Summary', while a null or blank owner gives
		/// 'Summary'.
		/// </summary>
		public string FullName
		{
			get
			{
				if( owner != null && owner.Trim() != "" )
				{
					fullName = owner + "." + name;
				}
				else
				{
					fullName = name;
				}
				return fullName;
			}
		}

		public ViewColumnSchemaCollection Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				this.columns = value;
			}
		}
		#endregion

		/// <summary>
		/// 视图列结构描述集合类
		/// </summary>
		public class ViewColumnSchemaCollection:CollectionBase
		{
			public ViewColumnSchemaCollection(){}

			/// <summary>
			/// Does not set the column's View back-reference; that stays as the caller left it.
			/// </summary>
			public void Add(ViewColumnSchema col)
			{
				this.InnerList.Add(col);
			}

			public ViewColumnSchema this[int index]
			{
				get
				{
					return this.InnerList[index] as ViewColumnSchema;
				}
			}

			public ViewColumnSchema this[string name]
			{
				get
				{
					if(name != null && name.Trim()!="" && this.InnerList.Count > 0)
					{
						foreach (ViewColumnSchema c in this.InnerList)
						{
							// Follows the same case-sensitive first-match rule as the view lookup;
							// unknown names return null.
							if(c.Name == name)
							{
								return c;
							}
						}
					}
					return null;
				}
			}
		}


		/// <summary>
		/// 视图列结构描述类
		/// </summary>
		public class ViewColumnSchema
		{
			private ViewSchema view;

			private short order;

			private string columnType;

			private string name;

			private short length;

			private string defaultValue;

			private int precision;

			private int scale;

			private string comment;

			private bool isNullable = false;

			public ViewColumnSchema() {}
			
            /// <summary>
            /// Fills every field in one call. order and length are short, so values above 32767
            /// cannot be passed.
            /// </summary>
            public ViewColumnSchema(ViewSchema view, short order, string columnType, string name, short length,bool isNullable,string defaultValue,int precision,int scale,string comment)
			{
				this.view		=   view;
				this.order		=	order;
				this.columnType	=	columnType;
				this.name		=	name;
				this.length		=	length;
				this.isNullable	=	isNullable;
				this.defaultValue	=	defaultValue;
				this.precision		=	precision;
				this.scale			=	scale;
				this.comment		=	comment;
			}

			#region public properties

			public ViewSchema View
			{
				get{ return this.view;}
				set{ this.view = value;}
			}

			public short Order
			{
				get{ return this.order;}
				set{ this.order = value;}
			}

			public string ColumnType
			{
				get{ return this.columnType;}
				set{ this.columnType = value;}
			}

			public string Name
			{
				get{ return this.name;}
				set{ this.name = value;}
			}

			/// <summary>
			/// 第一个字母小写
			/// </summary>
			[System.ComponentModel.Browsable(false)]
			public string LowerNameForFirstCharacter
			{
				get 
				{
					if (this.name == null||this.name.Trim() == "")
					{
						return null;
					}
					else
					{
						// 'OrderDate' gives 'orderDate'; blank names return null, and a leading
						// space stays in front.
						return this.name[0].ToString().ToLower() + this.name.Remove(0,1); 
					}

				}
			}

			/// <summary>
			/// 第一个字母大写
			/// </summary>
			[System.ComponentModel.Browsable(false)]
			public string UpperNameForFirstCharacter
			{
				get 
				{
					if (this.name == null||this.name.Trim() == "")
					{
						return null;
					}
					else
					{
						// 'orderDate' gives 'OrderDate', using the current culture.
						return this.name[0].ToString().ToUpper() + this.name.Remove(0,1); 
					}

				}
			}

			public short Length
			{
				get{ return this.length;}
				set{ this.length = value;}
			}

			public bool IsNullable
			{
				get{ return this.isNullable;}
				set{ this.isNullable = value;}
			}

			public int Precision
			{
				get{ return this.precision;}
				set{ this.precision = value;}
			}

			public int Scale
			{
				get{ return this.scale;}
				set{ this.scale = value;}
			}

			public string Comment
			{
				get{ return this.comment;}
				set{ this.comment = value;}
			}

			#endregion
		}
	}
}
