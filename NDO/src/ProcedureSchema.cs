/*
 * Describes stored procedures. ProcedureSchemaCollection holds procedures and finds one by name.
 * Each ProcedureSchema keeps an owner and name plus five parameter collections, and each
 * ParameterSchema records one parameter's name, native type and DbType, direction, size, scale,
 * precision and nullability. The collections keep insertion order and look up names with a linear
 * scan using exact, case-sensitive comparison; the scan returns the first match or null. Nothing
 * here sorts parameters into the input, output, input-output or return-value collections by their
 * Direction, so whoever builds the schema must add each parameter to every collection it belongs
 * in.
 */
using System;
using System.Data;
using NDO;
using NDO.Provider;
using System.Collections;

namespace NDO
{
    /// <summary>
    /// 存储过程集合类
    /// </summary>
    public class ProcedureSchemaCollection:CollectionBase
    {
        public ProcedureSchemaCollection()
        {
        }

        /// <summary>
        /// Accepts duplicates and null without checks. A second procedure with the same Name is
        /// stored, but the name indexer only reaches the first. A null entry makes later name
        /// lookups throw when the loop reads its Name.
        /// </summary>
        public void Add(ProcedureSchema proc)
        {
            this.InnerList.Add(proc);
        }

        public ProcedureSchema this[string name]
        {
            get
            {
                // A null, empty or whitespace-only name, or an empty collection, returns null
                // without scanning.
                if (name != null && name.Trim() != "" && this.InnerList.Count > 0)
                {
                    foreach (ProcedureSchema p in this.InnerList)
                    {
                        // Matches on Name only, not FullName, using case-sensitive ==. So
                        // 'dbo.GetUser' or 'getuser' will not find a procedure named GetUser, and
                        // the first match wins.
                        if (p.Name == name)
                        {
                            return p;
                        }
                    }
                }
                return null;
            }
        }
    }


    /// <summary>
    /// 存储过程结构描述类
    /// </summary>
    public class ProcedureSchema
    {
        /// <summary>
        /// Back-reference to the owning database schema, set only by the three-argument constructor
        /// or the setter; assigning DbSchema.Procedures does not set it.
        /// </summary>
        private DbSchema database;

        private string owner;

        private string name;

        /// <summary>
        /// Overwritten on every FullName read and read nowhere else, so it carries no state between
        /// calls.
        /// </summary>
        private string fullName;

        /// <summary>
        /// The five parameter collections start empty rather than null, and none is filled from
        /// another. A parameter appears in Parameters and in a direction collection only if it is
        /// added to each.
        /// </summary>
        private ParameterSchemaCollection parameters = new ParameterSchemaCollection();

        private ParameterSchemaCollection inParameters = new ParameterSchemaCollection();

        private ParameterSchemaCollection outParameters = new ParameterSchemaCollection();

        private ParameterSchemaCollection inOutParameters = new ParameterSchemaCollection();

        private ParameterSchemaCollection returnValueParameters = new ParameterSchemaCollection();


        /// <summary>
        /// Leaves database, owner and name null, so FullName then returns null.
        /// </summary>
        public ProcedureSchema() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="database"></param>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        public ProcedureSchema(DbSchema database, string owner, string name)
        {
            this.database = database;
            this.owner = owner;
            this.name = name;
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
        /// Joins owner and name with a dot when owner has non-whitespace text: owner 'dbo' with
        /// name 'GetUser' gives 'dbo.GetUser', while a null, empty or blank owner gives 'GetUser'.
        /// The owner is not trimmed, so ' dbo' gives ' dbo.GetUser'.
        /// </summary>
        public string FullName
        {
            get
            {
                if (owner != null && owner.Trim() != "")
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

        public ParameterSchemaCollection Parameters
        {
            get
            {
                return this.parameters;
            }
            set
            {
                this.parameters = value;
            }
        }

        /// <summary>
        /// The caller fills the four direction lists; the Direction of the parameters they hold is
        /// never compared against the list they sit in.
        /// </summary>
        public ParameterSchemaCollection InputParameters
        {
            get
            {
                return this.inParameters;
            }
            set
            {
                this.inParameters = value;
            }
        }

        public ParameterSchemaCollection OutputParameters
        {
            get
            {
                return this.outParameters;
            }
            set
            {
                this.outParameters = value;
            }
        }

        public ParameterSchemaCollection InputOutputParameters
        {
            get
            {
                return this.inOutParameters;
            }
            set
            {
                this.inOutParameters = value;
            }
        }

        public ParameterSchemaCollection ReturnValueParameters
        {
            get
            {
                return this.returnValueParameters;
            }
            set
            {
                this.returnValueParameters = value;
            }
        }


        #endregion

        /// <summary>
		/// 存储过程参数结构描述集合类
		/// </summary>
		public class ParameterSchemaCollection:CollectionBase
		{
			public ParameterSchemaCollection(){}

			/// <summary>
			/// Follows the same rules as the procedure collection: no duplicate or null check, and
			/// insertion order is kept. The parameter's Procedure back-reference is left as it was.
			/// </summary>
			public void Add(ParameterSchema param)
			{
				this.InnerList.Add(param);
			}
			public ParameterSchema this[string name]
			{
				get
				{
					if(name != null && name.Trim()!="" && this.InnerList.Count > 0)
					{
						foreach (ParameterSchema p in this.InnerList)
						{
							// Requires a case-sensitive exact match on Name; the first equal name
							// wins, and a missing one yields null.
							if(p.Name == name)
							{
								return p;
							}
						}
					}
					return null;
				}
			}
		}


        public class ParameterSchema
        {
            private ProcedureSchema proc;

            private string name;

            private string nativeType;

            /// <summary>
            /// nativeType and dbType are stored side by side as given; neither is derived from the
            /// other here.
            /// </summary>
            private DbType dbType;

            /// <summary>
            /// Holds a System.Data.ParameterDirection value: Input, Output, InputOutput or
            /// ReturnValue.
            /// </summary>
            private ParameterDirection direction;

            /// <summary>
            /// size, scale and precision are stored without range checks and are 0 after the
            /// parameterless constructor.
            /// </summary>
            private int size;

            private int scale;

            private int precision;

            private bool isNullable;

            public ParameterSchema() { }

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="proc"></param>
            /// <param name="name"></param>
            /// <param name="nativeType"></param>
            /// <param name="dbType"></param>
            /// <param name="direction"></param>
            /// <param name="size"></param>
            /// <param name="scale"></param>
            /// <param name="precision"></param>
            /// <param name="isNullabe"></param>
            public ParameterSchema(ProcedureSchema proc, string name, string nativeType, DbType dbType, ParameterDirection direction, int size, int scale, int precision, bool isNullabe)
            {
                // Copies each argument straight into its field; isNullabe fills the field behind
                // IsNullable.
                this.proc = proc;
                this.name = name;
                this.nativeType = nativeType;
                this.dbType = dbType;
                this.direction = direction;
                this.size = size;
                this.scale = scale;
                this.precision = precision;
                this.isNullable = isNullabe;
            }


            #region public properties

            public ProcedureSchema Procedure
            {
                get { return this.proc; }
                set { this.proc = value; }
            }

            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            public string NativeType
            {
                get { return this.nativeType; }
                set { this.nativeType = value; }
            }

            public DbType DbType
            {
                get { return this.dbType; }
                set { this.dbType = value; }
            }

            public ParameterDirection Direction
            {
                get { return this.direction; }
                set { this.direction = value; }
            }

            public int Size
            {
                get { return this.size; }
                set { this.size = value; }
            }

            public int Scale
            {
                get { return this.scale; }
                set { this.scale = value; }
            }

            public int Precision
            {
                get { return this.precision; }
                set { this.precision = value; }
            }

            public bool IsNullable
            {
                get { return this.isNullable; }
                set { this.isNullable = value; }
            }

            #endregion

        }

    }
}
