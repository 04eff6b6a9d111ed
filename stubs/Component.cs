// Stand-in for the maker's business-component base (Welririx.Core.Business): persists any
// component on SQLite. Table = class name, column = property name, a component-typed property
// is a foreign-key column holding the other's key, child collections load by their foreign key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Welririx.Core.Data;
using Welririx.Data;
using Welririx.Security;

namespace Welririx.Core.Business
{
	public interface IComponent
	{
		bool AutoLoad { get; set; }
		bool ProcessCollectionsRecursively { get; set; }
		bool IsLoaded { get; }
		UserInfo UserInfo { get; }
		object KeyValue { get; set; }
		Result LoadByKey();
		Result Load();
		Result Clear();
		Result Add();
		Result Update();
		Result Delete();
		Result BeginTransaction();
		Result CommitTransaction();
		Result RollBackTransaction();
	}

	public interface IComponentCollection : IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Load(DBOperativeCollection where);
		Result LoadByKey();
		Result Clear();
		Result Add(IComponent component);
		Result Remove(IComponent component);
		Result RemoveByKey(object key);
		Result FindByKey(int key, out IComponent component);
	}

	public abstract class Component : IComponent
	{
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		private readonly Dictionary<string, Component> m_Refs = new Dictionary<string, Component>();
		private readonly Dictionary<string, ComponentCollection> m_Children = new Dictionary<string, ComponentCollection>();
		private object m_LoadedKey;
		private bool m_Loading;

		public User User { get; set; }
		public UserInfo UserInfo { get { return User != null ? User.UserInfo : new UserInfo(); } }
		public bool AutoLoad { get; set; }
		public bool ProcessCollectionsRecursively { get; set; }
		public bool IsLoaded { get; private set; }

		protected virtual string TableName { get { return GetType().Name; } }
		internal TableInfo Table { get { return Database.Table(TableName); } }

		public object KeyValue
		{
			get { return Raw(Table.Key); }
			set
			{
				if (!Equals(Raw(Table.Key), value)) IsLoaded = false;
				m_Values[Table.Key] = value;
			}
		}

		internal bool HasKey
		{
			get
			{
				object k = KeyValue;
				return Table.TextKey ? !string.IsNullOrWhiteSpace(k as string) : Converter.CastToInt(k) > 1;
			}
		}

		private object Raw(string name)
		{
			object v;
			return m_Values.TryGetValue(name, out v) ? v : null;
		}

		/// <summary>A referenced component whose key is set loads when one of its other members is first read.</summary>
		private void EnsureLoaded()
		{
			if (!m_Loading && !IsLoaded && HasKey && !Equals(m_LoadedKey, KeyValue)) LoadByKey();
		}

		protected T Get<T>([CallerMemberName] string name = null)
		{
			if (name != Table.Key) EnsureLoaded();
			object v = Raw(name);
			if (v == null || v is DBNull)
			{
				if (typeof(T) == typeof(string)) v = "";
				else return default(T);
			}
			if (typeof(T) == typeof(int) && !(v is int)) v = Converter.CastToInt(v);
			if (typeof(T) == typeof(string)) v = v.ToString();
			return (T)v;
		}

		protected void Set(object value, [CallerMemberName] string name = null)
		{
			if (name == Table.Key)
			{
				KeyValue = value;
				return;
			}
			EnsureLoaded();
			m_Values[name] = value;
			m_LoadedKey = KeyValue;
		}

		protected T Ref<T>([CallerMemberName] string name = null) where T : Component, new()
		{
			if (name != Table.Key) EnsureLoaded();
			Component c;
			if (!m_Refs.TryGetValue(name, out c))
			{
				c = new T { User = User };
				c.KeyValue = Raw(name);
				m_Refs[name] = c;
			}
			return (T)c;
		}

		protected void SetRef(object component, [CallerMemberName] string name = null)
		{
			m_Refs[name] = (Component)component;
		}

		protected T Children<T>([CallerMemberName] string name = null) where T : ComponentCollection, new()
		{
			EnsureLoaded();
			ComponentCollection c;
			if (!m_Children.TryGetValue(name, out c))
			{
				c = new T { User = User };
				c.Parent = this;
				m_Children[name] = c;
			}
			return (T)c;
		}

		/// <summary>Drops the loaded child collections, so the next read loads them again.</summary>
		protected void ClearChildren()
		{
			m_Children.Clear();
		}

		internal void Fill(DataRow row)
		{
			m_Values.Clear();
			m_Refs.Clear();
			m_Children.Clear();
			foreach (DataColumn col in row.Table.Columns) m_Values[col.ColumnName.Substring(col.ColumnName.LastIndexOf('.') + 1)] = row[col];
			IsLoaded = true;
			m_LoadedKey = KeyValue;
		}

		public virtual Result LoadByKey()
		{
			m_Loading = true;
			try
			{
				object key = KeyValue;
				m_LoadedKey = key;
				DataTable t = Database.Query("SELECT * FROM " + Database.Quote(TableName) + " WHERE " + Database.Quote(Table.Key) + " = @p0", key);
				if (t.Rows.Count == 0)
				{
					IsLoaded = false;
					return Result.NoDataFound;
				}
				Fill(t.Rows[0]);
				return Result.Success;
			}
			finally
			{
				m_Loading = false;
			}
		}

		public Result Load()
		{
			return LoadByKey();
		}

		public virtual Result Clear()
		{
			m_Values.Clear();
			m_Refs.Clear();
			m_Children.Clear();
			IsLoaded = false;
			m_LoadedKey = null;
			return Result.Success;
		}

		/// <summary>Column values as stored: a reference gives its key.</summary>
		protected object ColumnValue(string column)
		{
			Component c;
			if (m_Refs.TryGetValue(column, out c)) return c.KeyValue;
			return Raw(column);
		}

		public virtual Result Add()
		{
			TableInfo info = Table;
			if (!info.TextKey) KeyValue = Database.NextKey(info);
			List<object> values = info.Columns.Select(ColumnValue).ToList();
			Database.Execute("INSERT INTO " + Database.Quote(info.Name) + " (" + string.Join(", ", info.Columns.Select(Database.Quote)) + ") VALUES ("
				+ string.Join(", ", info.Columns.Select((c, i) => "@p" + i)) + ")", values.ToArray());
			IsLoaded = true;
			m_LoadedKey = KeyValue;
			return Result.Success;
		}

		public virtual Result Update()
		{
			EnsureLoaded();
			TableInfo info = Table;
			List<string> columns = info.Columns.Where(c => c != info.Key).ToList();
			List<object> values = columns.Select(ColumnValue).ToList();
			values.Add(KeyValue);
			int n = Database.Execute("UPDATE " + Database.Quote(info.Name) + " SET " + string.Join(", ", columns.Select((c, i) => Database.Quote(c) + " = @p" + i))
				+ " WHERE " + Database.Quote(info.Key) + " = @p" + columns.Count, values.ToArray());
			return n > 0 ? Result.Success : Result.NoDataFound;
		}

		public virtual Result Delete()
		{
			Database.Execute("DELETE FROM " + Database.Quote(TableName) + " WHERE " + Database.Quote(Table.Key) + " = @p0", KeyValue);
			IsLoaded = false;
			return Result.Success;
		}

		public Result BeginTransaction()
		{
			Database.BeginTransaction();
			return Result.Success;
		}

		public Result CommitTransaction()
		{
			Database.CommitTransaction();
			return Result.Success;
		}

		public Result RollBackTransaction()
		{
			Database.RollBackTransaction();
			return Result.Success;
		}
	}

	/// <summary>
	/// Components of one class. Load() selects by the filter properties (or, for a child collection,
	/// by the foreign key to its parent).
	/// </summary>
	public abstract class ComponentCollection : IComponentCollection
	{
		private readonly Dictionary<string, object> m_Filters = new Dictionary<string, object>();
		protected readonly List<Component> Items = new List<Component>();
		private bool m_Loaded;

		public User User { get; set; }
		internal Component Parent { get; set; }
		protected abstract Component NewItem();

		protected void Filter(object value, [CallerMemberName] string name = null)
		{
			m_Filters[name] = value;
		}

		private string ItemTable { get { return NewItem().Table.Name; } }

		/// <summary>A child collection of a loaded parent loads on first use; a new parent's starts empty.</summary>
		private List<Component> List
		{
			get
			{
				if (!m_Loaded && Parent != null)
				{
					if (Parent.IsLoaded) LoadByKey();
					m_Loaded = true;
				}
				return Items;
			}
		}

		public int Count { get { return List.Count; } }
		public IEnumerator GetEnumerator() { return List.ToList().GetEnumerator(); }

		public Result Load()
		{
			if (Parent != null) return LoadByKey();
			DBOperativeCollection where = new DBOperativeCollection();
			foreach (KeyValuePair<string, object> f in m_Filters)
			{
				where.Add(new IDOperativeByCommonID("", ItemTable + "." + f.Key, ComparisonOperator.Equal, f.Value));
			}
			return Load(where);
		}

		public Result LoadByKey()
		{
			TableInfo info = Database.Table(ItemTable);
			string fk = info.References.First(r => string.Equals(r.Value, Parent.Table.Name, StringComparison.OrdinalIgnoreCase)).Key;
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("", ItemTable + "." + fk, ComparisonOperator.Equal, Parent.KeyValue));
			return Load(where);
		}

		public Result Load(DBOperativeCollection where)
		{
			TableInfo info = Database.Table(ItemTable);
			SqlBuilder sql = new SqlBuilder(null);
			foreach (string col in info.Columns) sql.AddSelectColumn("", info.Name + "." + col);
			sql.SetAllWhereOperatives(where);
			sql.AddOrderBy("", info.Name + "." + info.Key);
			Welririx.Core.Data.Paging.DataSetPager pager;
			Result r = sql.ExecuteSql(out pager);
			Items.Clear();
			m_Loaded = true;
			foreach (DataRow row in pager.Tables[0].Table.Rows)
			{
				Component c = NewItem();
				c.User = User;
				c.Fill(row);
				Items.Add(c);
			}
			return r;
		}

		public Result Clear()
		{
			Items.Clear();
			m_Loaded = true;
			return Result.Success;
		}

		public Result Add(IComponent component)
		{
			List.Add((Component)component);
			return Result.Success;
		}

		public Result Remove(IComponent component)
		{
			return List.Remove((Component)component) ? Result.Success : Result.NoDataFound;
		}

		public Result RemoveByKey(object key)
		{
			IComponent c;
			Result r = FindByKey(Converter.CastToInt(key), out c);
			if (c != null) List.Remove((Component)c);
			return r;
		}

		public Result FindByKey(int key, out IComponent component)
		{
			component = List.FirstOrDefault(c => Converter.CastToInt(c.KeyValue) == key);
			return component != null ? Result.Success : Result.NoDataFound;
		}
	}

	public abstract class ComponentCollection<T> : ComponentCollection where T : Component, new()
	{
		protected override Component NewItem()
		{
			return new T();
		}
	}
}
