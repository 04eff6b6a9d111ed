// Stand-in for the maker's data access (Welririx.Data): one SQLite file through Mono.Data.Sqlite,
// one shared connection and transaction, and the table layout read from SQLite itself.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;

namespace Welririx.Data
{
	/// <summary>
	/// The provider handed out by CurrentUser.GetProvider() and UserInfo.UsersDefaultProvider.
	/// </summary>
	public class DataProvider
	{
	}

	public class TableInfo
	{
		public string Name;
		public string Key;
		public bool TextKey;
		public List<string> Columns = new List<string>();
		public Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Foreign-key column to the table it references.</summary>
		public Dictionary<string, string> References = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	}

	public static class Database
	{
		private static string s_Path = Environment.GetEnvironmentVariable("HEARINGS_DB");
		private static SqliteConnection s_Connection;
		private static SqliteTransaction s_Transaction;
		private static int s_Depth;
		private static readonly Dictionary<string, TableInfo> s_Tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);

		public static string Path
		{
			get { return s_Path; }
			set
			{
				if (s_Connection != null) s_Connection.Dispose();
				s_Connection = null;
				s_Transaction = null;
				s_Depth = 0;
				s_Tables.Clear();
				s_Path = value;
			}
		}

		private static SqliteConnection Connection
		{
			get
			{
				if (s_Connection == null)
				{
					if (string.IsNullOrEmpty(s_Path)) throw new InvalidOperationException("No database: give --db or HEARINGS_DB");
					s_Connection = new SqliteConnection("Data Source=" + s_Path);
					s_Connection.Open();
				}
				return s_Connection;
			}
		}

		public static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>Values of SQL parameters: dates in the stored text form, booleans and enums as numbers.</summary>
		public static object ToDb(object value)
		{
			if (value == null) return DBNull.Value;
			if (value is DateTime) return ((DateTime)value) == DateTime.MinValue ? (object)DBNull.Value : ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
			if (value is bool) return (bool)value ? 1 : 0;
			if (value is Enum) return Convert.ToInt32(value);
			return value;
		}

		private static SqliteCommand Command(string sql, IList<object> values)
		{
			SqliteCommand cmd = Connection.CreateCommand();
			cmd.CommandText = sql;
			cmd.Transaction = s_Transaction;
			for (int i = 0; values != null && i < values.Count; i++)
			{
				cmd.Parameters.AddWithValue("@p" + i, ToDb(values[i]));
			}
			return cmd;
		}

		public static int Execute(string sql, params object[] values)
		{
			using (SqliteCommand cmd = Command(sql, values)) return cmd.ExecuteNonQuery();
		}

		public static void ExecuteScript(string sql)
		{
			using (SqliteCommand cmd = Command(sql, null)) cmd.ExecuteNonQuery();
		}

		/// <summary>Rows as a table; integer columns come back as Int32, DATETIME columns as DateTime.</summary>
		public static DataTable Query(string sql, IList<object> values)
		{
			DataTable table = new DataTable();
			using (SqliteCommand cmd = Command(sql, values))
			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				List<object[]> rows = new List<object[]>();
				Type[] types = new Type[reader.FieldCount];
				while (reader.Read())
				{
					object[] row = new object[reader.FieldCount];
					for (int i = 0; i < row.Length; i++)
					{
						object v = reader.GetValue(i);
						if (v is long) v = (int)(long)v;
						if (v is string && reader.GetDataTypeName(i).ToUpperInvariant() == "DATETIME") v = DateTime.Parse((string)v);
						row[i] = v;
						if (types[i] == null && !(v is DBNull)) types[i] = v.GetType();
					}
					rows.Add(row);
				}
				for (int i = 0; i < reader.FieldCount; i++)
				{
					Type t = types[i];
					if (t == null)
					{
						string decl = reader.GetDataTypeName(i).ToUpperInvariant();
						t = decl == "INTEGER" ? typeof(int) : decl == "DATETIME" ? typeof(DateTime) : typeof(string);
					}
					table.Columns.Add(reader.GetName(i), t);
				}
				foreach (object[] row in rows) table.Rows.Add(row);
			}
			return table;
		}

		public static DataTable Query(string sql, params object[] values)
		{
			return Query(sql, (IList<object>)values);
		}

		public static TableInfo Table(string name)
		{
			TableInfo info;
			if (s_Tables.TryGetValue(name, out info)) return info;
			info = new TableInfo { Name = name };
			foreach (DataRow r in Query("PRAGMA table_info(" + Quote(name) + ")").Rows)
			{
				string col = (string)r["name"];
				info.Columns.Add(col);
				info.Types[col] = Convert.ToString(r["type"]).ToUpperInvariant();
				if (Convert.ToInt32(r["pk"]) > 0)
				{
					info.Key = col;
					info.TextKey = info.Types[col] != "INTEGER";
				}
			}
			if (info.Columns.Count == 0) throw new InvalidOperationException("No table " + name);
			foreach (DataRow r in Query("PRAGMA foreign_key_list(" + Quote(name) + ")").Rows)
			{
				info.References[(string)r["from"]] = (string)r["table"];
			}
			s_Tables[name] = info;
			return info;
		}

		/// <summary>Next integer key of a table; keys start at 2 (0 and 1 mean "none").</summary>
		public static int NextKey(TableInfo table)
		{
			object max = Query("SELECT MAX(" + Quote(table.Key) + ") FROM " + Quote(table.Name)).Rows[0][0];
			return Math.Max(2, (max is DBNull ? 1 : Convert.ToInt32(max)) + 1);
		}

		public static void BeginTransaction()
		{
			if (s_Depth++ == 0) s_Transaction = Connection.BeginTransaction();
		}

		public static void CommitTransaction()
		{
			if (s_Depth > 0 && --s_Depth == 0)
			{
				s_Transaction.Commit();
				s_Transaction = null;
			}
		}

		public static void RollBackTransaction()
		{
			if (s_Transaction != null) s_Transaction.Rollback();
			s_Transaction = null;
			s_Depth = 0;
		}
	}
}
