/*
 * Ties a connection string to the table, view and procedure schema collections of one database,
 * all assigned from outside through the setters.
 */
using NDO;
using NDO.Provider;

namespace NDO
{
	//数据库结构描述类
	public class DbSchema
	{
		private string connectionString;

		/// <summary>
		/// All three collections stay null until a caller assigns them, because nothing here
		/// creates them.
		/// </summary>
		private TableSchemaCollection tables = null;

		private ViewSchemaCollection views = null;

		private ProcedureSchemaCollection procedures = null;

		public DbSchema(){}

		public DbSchema(string connectionString)
		{
			this.connectionString = connectionString;
		}

		#region public properties

		public string ConnectionString
		{
			get { return this.connectionString; }
			set { this.connectionString = value; }
		}


		public TableSchemaCollection Tables
		{
			get { return this.tables; }
			set { this.tables = value; }
		}

		public ViewSchemaCollection Views
		{
			get {return this.views;}
			set { this.views = value; }
		}

		public ProcedureSchemaCollection Procedures
		{
			get{ return this.procedures; }
			set{ this.procedures = value; }
		}

		#endregion
	}
}
