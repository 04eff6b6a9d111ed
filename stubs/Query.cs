// Stand-in for the maker's query layer (Welririx.Core.Data): CommonID queries built into one
// parameterised SELECT on the SQLite database. A CommonID is "Table.ForeignKey...Column".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Welririx.Core.Data.Paging;
using Welririx.Data;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator
	{
		Equals,
		Equal,
		EQUAL,
		EqualTo,
		Like,
		CONTAIN,
		IS_NULL,
		IsNull,
		Null,
		LESS_THAN_EQUAL,
		GREATER_THAN,
		GREATER_THAN_EQUAL
	}

	public enum Concatinator
	{
		AND,
		OR,
		And = AND,
		Or = OR
	}

	/// <summary>One entry of a DBOperativeCollection: a column, or a comparison, or a nest.</summary>
	public abstract class DBOperative
	{
		public virtual object Value { get { return null; } }
		internal virtual Concatinator Outer { get { return Concatinator.AND; } }
		internal abstract string ToSql(SqlBuilder builder, List<object> values);
	}

	public class IDOperativeByCommonID : DBOperative
	{
		public string CommonID { get; private set; }
		public ComparisonOperator Operator { get; private set; }
		private readonly object m_Value;
		private readonly bool m_HasValue;

		public IDOperativeByCommonID(string schema, string commonId)
		{
			CommonID = commonId;
		}

		public IDOperativeByCommonID(string schema, string commonId, ComparisonOperator op, object value) : this(schema, commonId)
		{
			Operator = op;
			m_Value = value;
			m_HasValue = true;
		}

		public override object Value { get { return m_Value; } }

		internal override string ToSql(SqlBuilder builder, List<object> values)
		{
			string col = builder.Column(CommonID);
			if (!m_HasValue) return col;
			if (Operator == ComparisonOperator.IS_NULL || Operator == ComparisonOperator.IsNull || Operator == ComparisonOperator.Null) return col + " IS NULL";
			values.Add(Operator == ComparisonOperator.CONTAIN ? "%" + m_Value + "%" : m_Value);
			return col + " " + SqlOperator(Operator) + " @p" + (values.Count - 1);
		}

		private static string SqlOperator(ComparisonOperator op)
		{
			switch (op)
			{
				case ComparisonOperator.CONTAIN:
				case ComparisonOperator.Like:
					return "LIKE";
				case ComparisonOperator.LESS_THAN_EQUAL:
					return "<=";
				case ComparisonOperator.GREATER_THAN:
					return ">";
				case ComparisonOperator.GREATER_THAN_EQUAL:
					return ">=";
				default:
					return "=";
			}
		}
	}

	public class IDOpNestCollection : DBOperative
	{
		private readonly DBOperativeCollection m_Ops;
		private readonly Concatinator m_Inner;
		private readonly Concatinator m_Outer;

		public IDOpNestCollection(DBOperativeCollection ops, Concatinator inner, Concatinator outer)
		{
			m_Ops = ops;
			m_Inner = inner;
			m_Outer = outer;
		}

		internal override Concatinator Outer { get { return m_Outer; } }

		internal override string ToSql(SqlBuilder builder, List<object> values)
		{
			return "(" + string.Join(" " + m_Inner + " ", m_Ops.Select(o => o.ToSql(builder, values))) + ")";
		}
	}

	public class DBOperativeCollection : IEnumerable<DBOperative>
	{
		private readonly List<DBOperative> m_List = new List<DBOperative>();

		public Result Add(DBOperative op)
		{
			m_List.Add(op);
			return Result.Success;
		}

		public int Count { get { return m_List.Count; } }
		public DBOperative this[int index] { get { return m_List[index]; } }

		public Result RemoveAt(int index)
		{
			m_List.RemoveAt(index);
			return Result.Success;
		}

		public IEnumerator<DBOperative> GetEnumerator() { return m_List.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_List.GetEnumerator(); }

		/// <summary>The operatives as a WHERE condition, each joined to the ones before by its outer concatinator.</summary>
		internal string ToSql(SqlBuilder builder, List<object> values)
		{
			StringBuilder sql = new StringBuilder();
			foreach (DBOperative op in m_List)
			{
				if (sql.Length > 0) sql.Append(" " + op.Outer + " ");
				sql.Append(op.ToSql(builder, values));
			}
			return sql.ToString();
		}
	}

	public class SqlBuilder
	{
		private string m_Root;
		private readonly Dictionary<string, string> m_Aliases = new Dictionary<string, string>();
		private readonly StringBuilder m_Joins = new StringBuilder();
		private readonly List<string> m_Selects = new List<string>();
		private readonly List<string> m_OrderBy = new List<string>();
		private DBOperativeCollection m_Wheres;

		public SqlBuilder(DataProvider provider)
		{
		}

		public Result InitializeQuery()
		{
			m_Root = null;
			m_Aliases.Clear();
			m_Joins.Clear();
			m_Selects.Clear();
			m_OrderBy.Clear();
			m_Wheres = null;
			return Result.Success;
		}

		public Result SetAllWhereOperatives(DBOperativeCollection ops)
		{
			m_Wheres = ops;
			return Result.Success;
		}

		public Result AddTableToQuery(string schema, string commonId)
		{
			Table(commonId.Split('.'), commonId.Split('.').Length);
			return Result.Success;
		}

		public Result AddSelectColumn(string schema, string commonId)
		{
			m_Selects.Add(commonId);
			return Result.Success;
		}

		public Result AddOrderBy(string schema, string commonId)
		{
			m_OrderBy.Add(commonId);
			return Result.Success;
		}

		/// <summary>Alias of the table reached by the first n parts of a CommonID, joining as needed.</summary>
		private string Table(string[] parts, int n)
		{
			if (m_Root == null)
			{
				m_Root = parts[0];
				m_Aliases[parts[0]] = "t0";
			}
			if (parts[0] != m_Root) throw new InvalidOperationException(string.Join(".", parts) + " is not on table " + m_Root);
			string path = parts[0];
			string table = parts[0];
			for (int i = 1; i < n; i++)
			{
				string from = m_Aliases[path];
				TableInfo info = Database.Table(table);
				string target;
				if (!info.References.TryGetValue(parts[i], out target)) throw new InvalidOperationException(parts[i] + " is no foreign key of " + table);
				path += "." + parts[i];
				if (!m_Aliases.ContainsKey(path))
				{
					string alias = "t" + m_Aliases.Count;
					m_Aliases[path] = alias;
					m_Joins.Append(" LEFT JOIN " + Database.Quote(target) + " " + alias + " ON " + alias + "." + Database.Quote(Database.Table(target).Key) + " = " + from + "." + Database.Quote(parts[i]));
				}
				table = target;
			}
			return m_Aliases[path];
		}

		/// <summary>
		/// The SQL column of a CommonID. A path that stops at a foreign key, or ends in the referenced
		/// table's key, is the foreign-key column itself.
		/// </summary>
		internal string Column(string commonId)
		{
			string[] parts = commonId.Split('.');
			int n = parts.Length - 1;
			if (n >= 2)
			{
				string owner = Table(parts, n - 1);
				string fkTable = TableOf(parts, n - 1);
				string target;
				if (Database.Table(fkTable).References.TryGetValue(parts[n - 1], out target) && Database.Table(target).Key == parts[n])
				{
					return owner + "." + Database.Quote(parts[n - 1]);
				}
			}
			return Table(parts, n) + "." + Database.Quote(parts[n]);
		}

		private static string TableOf(string[] parts, int n)
		{
			string table = parts[0];
			for (int i = 1; i < n; i++) table = Database.Table(table).References[parts[i]];
			return table;
		}

		public Result ExecuteSql(out DataSetPager pager)
		{
			pager = new DataSetPager();
			List<object> values = new List<object>();
			string selects = string.Join(", ", m_Selects.Select(s => Column(s) + " AS " + Database.Quote(s)));
			string where = m_Wheres != null && m_Wheres.Count > 0 ? " WHERE " + m_Wheres.ToSql(this, values) : "";
			string order = m_OrderBy.Count > 0 ? " ORDER BY " + string.Join(", ", m_OrderBy.Select(Column)) : "";
			string sql = "SELECT " + selects + " FROM " + Database.Quote(m_Root) + " t0" + m_Joins + where + order;
			pager.Tables.Add(new DataTablePager(Database.Query(sql, values)));
			return pager.Tables[0].Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}
	}

	/// <summary>A CommonID schema: the root table and the joins added to it.</summary>
	public class CDBSchema
	{
		internal readonly List<string> Tables = new List<string>();
	}

	public class SchemaLoader
	{
		public SchemaLoader(DataProvider provider)
		{
		}

		public Result GenerateSchemaByCommonID(string schema, string commonId, out CDBSchema cdbSchema)
		{
			cdbSchema = new CDBSchema();
			return AddToSchemaByCommonID(schema, commonId, ref cdbSchema);
		}

		public Result AddToSchemaByCommonID(string schema, string commonId, ref CDBSchema cdbSchema)
		{
			string table = commonId.Split('.')[0];
			if (cdbSchema.Tables.Count > 0 && cdbSchema.Tables[0].Split('.')[0] != table)
			{
				return new Result(200, ResultSeverity.Error, commonId + " is not on table " + cdbSchema.Tables[0]);
			}
			Database.Table(table);
			cdbSchema.Tables.Add(commonId);
			return Result.Success;
		}
	}

	public class DataSource
	{
		private CDBSchema m_Schema;
		private DataProvider m_Provider;

		public Result Init(CDBSchema schema, DataProvider provider)
		{
			m_Schema = schema;
			m_Provider = provider;
			return Result.Success;
		}

		public Result Select_AsSingleTable(DBOperativeCollection selects, DBOperativeCollection criteria, object sort, out DataSetPager ds)
		{
			SqlBuilder builder = new SqlBuilder(m_Provider);
			foreach (string table in m_Schema.Tables) builder.AddTableToQuery("", table);
			foreach (DBOperative op in selects) builder.AddSelectColumn("", ((IDOperativeByCommonID)op).CommonID);
			builder.SetAllWhereOperatives(criteria);
			return builder.ExecuteSql(out ds);
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	public class DataSetPager
	{
		public List<DataTablePager> Tables { get; private set; }

		public DataSetPager()
		{
			Tables = new List<DataTablePager>();
		}
	}

	public class DataTablePager
	{
		public DataTable Table { get; private set; }

		public DataTablePager(DataTable table)
		{
			Table = table;
		}

		public DataRowCollectionPager Rows { get { return new DataRowCollectionPager(Table); } }

		public class DataRowCollectionPager : IEnumerable
		{
			private readonly DataTable m_Table;

			public DataRowCollectionPager(DataTable table)
			{
				m_Table = table;
			}

			public int Count { get { return m_Table.Rows.Count; } }
			public IEnumerator GetEnumerator() { return m_Table.Rows.GetEnumerator(); }
		}
	}
}
