// Stand-in for the maker's applet engine (Welririx.UI.Web, Welririx.UI.Web.Events,
// Welririx.Search): the base classes of the project's applets. Windows, events and callbacks run
// through Browser (Browser.cs), which does the framework front end's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	public enum PageValidationMode
	{
		Page
	}

	/// <summary>The request an applet runs in: its instance, the user's session, the window and the control that raised the event.</summary>
	public class Context
	{
		public string InstanceId { get; internal set; }
		public string SourceID { get; internal set; }
		internal Window Window;

		public Hashtable Session { get { return Browser.Current.Session; } }
		public System.Web.UI.Control Page { get { return Window == null ? null : Window.Page; } }

		public IDictionary ControlValues
		{
			get
			{
				OrderedDictionary values = new OrderedDictionary();
				if (Window != null)
				{
					foreach (BoundControl c in Window.Controls.Values.OfType<BoundControl>()) values[c.Key] = c.Value;
				}
				return values;
			}
		}

		public static User CurrentUser { get { return Browser.Current.User; } }
	}

	public class ParentInfo
	{
		public string Moniker { get; internal set; }
	}

	/// <summary>The applet's view of its page: commands sent to it and the page shown.</summary>
	public class AppletPage
	{
		private readonly VisualApplet m_Applet;

		internal AppletPage(VisualApplet applet)
		{
			m_Applet = applet;
		}

		public string ViewPage { get { Window w = m_Applet.VContext.Window; return w == null ? "" : w.Url; } }

		public Result AddCommand(PageCommand command)
		{
			Window w = m_Applet.VContext.Window;
			if (w != null) command.Apply(w);
			Browser.Current.Log.Add("command: " + command);
			return Result.Success;
		}
	}

	/// <summary>The applet's components by ID; a moniker adds a new component of that class.</summary>
	public class ComponentList
	{
		private readonly VisualApplet m_Applet;
		private readonly Dictionary<string, object> m_Items = new Dictionary<string, object>();

		internal ComponentList(VisualApplet applet)
		{
			m_Applet = applet;
		}

		public Result Add(string moniker, string id)
		{
			return Add(m_Applet.NewComponent(moniker, m_Applet.CurrentUser), id);
		}

		public Result Add(object component, string id)
		{
			m_Items[id] = component;
			return Result.Success;
		}

		public object GetByID(string id)
		{
			object c;
			return m_Items.TryGetValue(id, out c) ? c : null;
		}

		public Result Clear()
		{
			m_Items.Clear();
			return Result.Success;
		}

		internal IEnumerable<KeyValuePair<string, object>> Items { get { return m_Items; } }
	}

	public class VisualApplet
	{
		private static int s_Count;
		private readonly Hashtable m_State = new Hashtable();
		private readonly Context m_Context;
		internal VisualApplet Parent;
		internal EventDelegate Callback;

		public VisualApplet()
		{
			m_Context = new Context { InstanceId = GetType().Name + "_" + (++s_Count) };
			CompList = new ComponentList(this);
		}

		public string Moniker { get { return GetType().FullName; } }
		public Context VContext { get { return m_Context; } }
		public ComponentList CompList { get; private set; }
		public User CurrentUser { get { return Browser.Current.User; } }
		public ParentInfo ParentDelegate { get { return new ParentInfo { Moniker = Parent == null ? "" : Parent.Moniker }; } }
		public AppletPage Page { get { return new AppletPage(this); } }
		public bool IsClean { get; set; }
		public bool PerformToWindow { get; set; }
		protected string PagePath { get { return "CodeEnforcement"; } }
		protected internal virtual string PageUrl { get { return null; } }

		protected internal virtual Result SetDefaultValues() { return Result.Success; }
		protected internal virtual void CleanUpStateSettings() {}
		protected internal virtual Result RetrieveStateSettings() { return Result.Success; }
		protected internal virtual void SaveStateSettings(bool final) {}
		protected internal virtual Result InitialLoad() { return Result.Success; }
		public virtual Result OnValidate() { return Result.Success; }

		public virtual Result InitView()
		{
			return PageUrl == null ? Result.Success : OpenWindow(PageUrl, 800, 600);
		}

		public virtual Result InitView(object key)
		{
			return InitView();
		}

		public object NewComponent(string moniker)
		{
			return NewComponent(moniker, CurrentUser);
		}

		public object NewComponent(string moniker, object user)
		{
			return ServerApplication.NewComponent(moniker, null, user as User ?? CurrentUser);
		}

		public object GetStateValue(string key) { return m_State[key]; }
		public Result SaveStateValue(string key, object value) { m_State[key] = value; return Result.Success; }
		public Result ClearStateValue(string key) { m_State.Remove(key); return Result.Success; }

		private Window Window { get { return m_Context.Window; } }

		public System.Web.UI.Control FindControl(string id)
		{
			return Window == null ? null : Window.Find(id);
		}

		public string GetDecoratedName(string id)
		{
			return Window == null ? null : Window.FindKey(id);
		}

		public object GetControlValue(string id)
		{
			BoundControl c = FindControl(id) as BoundControl;
			return c == null ? null : c.Value;
		}

		/// <summary>The control of that key or ID, else the first whose key contains the ID.</summary>
		private BoundControl Containing(string id)
		{
			BoundControl c = FindControl(id) as BoundControl;
			if (c == null && id != null && Window != null) c = Window.Controls.Values.OfType<BoundControl>().FirstOrDefault(b => b.Key.Contains(id));
			return c;
		}

		public object GetControlValueContaining(string id)
		{
			BoundControl c = Containing(id);
			return c == null ? null : c.Value;
		}

		public T GetControlValueContaining<T>(string id)
		{
			object v = GetControlValueContaining(id);
			return v is T ? (T)v : default(T);
		}

		public Result SetControlValue(string id, object value)
		{
			BoundControl c = FindControl(id) as BoundControl;
			if (c == null) return new Result(500, ResultSeverity.Error, "No control " + id);
			c.Value = Binding.Convert(value, c.ValueType);
			c.Posted = true;
			return Result.Success;
		}

		public Result SetControlValueContaining(string id, object value)
		{
			BoundControl c = Containing(id);
			return c == null ? new Result(500, ResultSeverity.Error, "No control " + id) : SetControlValue(c.Key, value);
		}

		public Result SetControlAttribute(string id, string attribute, object value)
		{
			Window.SetAttribute(id, attribute, value);
			Browser.Current.Log.Add("attribute " + id + "." + attribute + " = " + value);
			return Result.Success;
		}

		public Result SetValidationMessage(string id, string message)
		{
			Browser.Current.Log.Add("validation: " + id + ": " + message);
			return Result.Success;
		}

		public Result ShowControl(string id, bool show)
		{
			System.Web.UI.Control c = FindControl(id);
			if (c != null) c.Visible = show;
			Browser.Current.Log.Add("control " + id + (show ? " shown" : " hidden"));
			return Result.Success;
		}

		public Result EnableControl(string id, bool enable)
		{
			BoundControl c = FindControl(id) as BoundControl;
			if (c == null) return new Result(500, ResultSeverity.Error, "No control " + id);
			Window.Disabled[c.Key] = !enable;
			Browser.Current.Log.Add("control " + id + (enable ? " enabled" : " disabled"));
			return Result.Success;
		}

		public void SetCurrentTab(string tabPaneId, string tabPageId)
		{
			Browser.Current.Log.Add("current tab " + tabPageId);
		}

		/// <summary>True when every Required control of the window has a value; each empty one gets a validation message.</summary>
		public bool ValidatePageControls()
		{
			bool valid = true;
			foreach (BoundControl c in Window.Controls.Values.OfType<BoundControl>().Where(b => b.Required && b.Visible))
			{
				if (Welririx.Validate.PageValidator.IsEmpty(c.Value))
				{
					SetValidationMessage(c.Key, "Required");
					valid = false;
				}
			}
			return valid;
		}

		public Result FillTab(string sourceId, string container, string url)
		{
			TabPage tab = FindControl(container) as TabPage;
			if (tab == null) return new Result(500, ResultSeverity.Error, "No tab page " + container);
			return Browser.Current.FillTab(Window, this, tab, url);
		}

		public void OpenErrorBox(Exception e)
		{
			Browser.Current.Log.Add("error: " + (e.InnerException ?? e).Message);
		}

		public Result OpenMessageBox(string message)
		{
			Browser.Current.Log.Add("message: " + message);
			return Result.Success;
		}

		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton buttons)
		{
			Browser.Current.Ask(this, callback);
			Browser.Current.Log.Add("question: " + message + " [" + buttons + "]");
			return Result.Success;
		}

		public Result OpenWindow(string url, int width, int height)
		{
			return Browser.Current.Show(this, url, width, height, Path.GetFileNameWithoutExtension(url));
		}

		public Result OpenModalWindow(string url, int width, int height, string title)
		{
			return Browser.Current.Show(this, url, width, height, title);
		}

		public Result CloseModalView(params object[] args)
		{
			return Browser.Current.CloseTop(args ?? new object[] { null });
		}

		public Result CloseView()
		{
			return CloseModalView();
		}

		public Result CloseView(bool callback)
		{
			return callback ? CloseModalView() : CloseModalView(false);
		}

		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			VisualApplet child = Browser.Current.Create(moniker, this, callback);
			return Browser.Current.InitView(child, args ?? new object[] { null });
		}

		/// <summary>Calls the parent's method; a top applet's call goes to the host.</summary>
		public Result CallParentDelegate(string method)
		{
			if (Parent == null)
			{
				Browser.Current.Log.Add("host: " + method);
				return Result.Success;
			}
			return Browser.Current.Invoke(Parent, method, new object[0]);
		}

		public Result LoadLocalString(ref string text, string key, params string[] args)
		{
			string format = LoadLocalString(key);
			if (format == null) return new Result(600, ResultSeverity.Error, "No local string " + key);
			text = string.Format(format, args);
			return Result.Success;
		}

		public string LoadLocalString(string key)
		{
			string prefix = key + "=";
			string line = File.ReadAllLines(Path.Combine(Browser.Current.ViewFolder, "LocalStrings.txt")).FirstOrDefault(l => l.StartsWith(prefix));
			return line == null ? null : line.Substring(prefix.Length);
		}
	}

	public class ChildVisualApplet : VisualApplet {}

	public class ContainedVisualApplet : VisualApplet
	{
		public object PrimaryKey { get; private set; }

		protected internal virtual Result LoadPrimaryComponent() { return Result.Success; }

		/// <summary>Shows the applet's view inside the container of its parent's window.</summary>
		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			PrimaryKey = key;
			return Browser.Current.Contain(this, ucc);
		}
	}

	public class InfoViewerApplet : VisualApplet
	{
		private string m_CompId;

		public PageValidationMode PageValidationMode { get; set; }
		public bool EditMode { get; private set; }

		public Result InitInfoViewer(object key, string compListId)
		{
			m_CompId = compListId;
			return Result.Success;
		}

		private Component Viewed { get { return (Component)CompList.GetByID(m_CompId); } }

		/// <summary>Loads the viewer's component with the neighbouring key and shows it.</summary>
		private Result Move(object key)
		{
			Component c = Viewed;
			c.KeyValue = c.Table.TextKey ? (object)Converter.CastToString(key) : Converter.CastToInt(key);
			Result r = c.LoadByKey();
			Browser.Current.RefreshGrids(VContext.Window);
			Browser.Current.Log.Add("record " + key);
			return r;
		}

		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { return Move(val); }
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { return Move(val); }

		public virtual Result InfoEditButtonClicked(string editId)
		{
			EditMode = true;
			Browser.Current.Log.Add("edit mode");
			return Result.Success;
		}

		/// <summary>Saves the edited component: refused outside edit mode, and, in Page validation mode, when a Required control is empty.</summary>
		public virtual Result DefaultUpdateRule()
		{
			if (!EditMode) return new Result(1100, ResultSeverity.Error, "Not in edit mode");
			if (PageValidationMode == PageValidationMode.Page && !ValidatePageControls()) return new Result(1200, ResultSeverity.Error, "The page has fields that are not valid");
			return DefaultSaveRule();
		}

		/// <summary>Saves the viewed component and leaves edit mode when that succeeds.</summary>
		public Result DefaultSaveRule()
		{
			Result r = Viewed.Update();
			EditMode = !r.IsSuccess;
			return r;
		}

		public object UnwrapArray(object value)
		{
			object[] a = value as object[];
			return a != null && a.Length > 0 ? a[0] : value;
		}
	}
}

namespace Welririx.Validate
{
	public static class PageValidator
	{
		/// <summary>A Required control is empty without a value, with blank text or with no date.</summary>
		public static bool IsEmpty(object value)
		{
			return value == null || (value is string && ((string)value).Trim() == "") || (value is DateTime && (DateTime)value == DateTime.MinValue);
		}
	}
}

namespace Welririx.Search
{
	using Welririx.UI.Web;

	public class SearchApplet : VisualApplet
	{
		public Result InitView(bool modal, string url)
		{
			return OpenModalWindow(url, 900, 600, Path.GetFileNameWithoutExtension(url));
		}

		public virtual Result PerformSearch()
		{
			return PerformSearchAddingWhereOps(new DBOperativeCollection());
		}

		/// <summary>
		/// Fills the result grid from its columns' CommonIDs, with a where operative for each filled
		/// criteria control (text: starts with, or equal on a key column; a date: that day; others: equal)
		/// and the given ones.
		/// </summary>
		public Result PerformSearchAddingWhereOps(DBOperativeCollection ops)
		{
			Window w = VContext.Window;
			Grid grid = w.Controls.Values.OfType<Grid>().First(g => g.Owner == this);
			SqlBuilder sql = new SqlBuilder(CurrentUser.GetProvider());
			foreach (string column in grid.Columns) sql.AddSelectColumn("", column);
			DBOperativeCollection where = new DBOperativeCollection();
			foreach (BoundControl c in w.Controls.Values.OfType<BoundControl>().Where(b => b != grid && b.Owner == this && !string.IsNullOrEmpty(b.Bind)))
			{
				object v = c.Value;
				if (v is string && ((string)v).Trim() != "") where.Add(Browser.ColumnType(c.Bind) == typeof(int) ? new IDOperativeByCommonID("", c.Bind, ComparisonOperator.Equal, ((string)v).Trim()) : new IDOperativeByCommonID("", c.Bind, ComparisonOperator.Like, ((string)v).Trim() + "%"));
				else if (v is DateTime && (DateTime)v != DateTime.MinValue)
				{
					where.Add(new IDOperativeByCommonID("", c.Bind, ComparisonOperator.GREATER_THAN_EQUAL, ((DateTime)v).Date));
					where.Add(new IDOperativeByCommonID("", c.Bind, ComparisonOperator.LESS_THAN_EQUAL, ((DateTime)v).Date.AddDays(1).AddSeconds(-1)));
				}
				else if ((v is int && (int)v != 0) || (v is bool && (bool)v)) where.Add(new IDOperativeByCommonID("", c.Bind, ComparisonOperator.Equal, v));
			}
			foreach (DBOperative op in ops) where.Add(op);
			sql.SetAllWhereOperatives(where);
			sql.AddOrderBy("", grid.Columns[0]);
			DataSetPager pager;
			Result r = sql.ExecuteSql(out pager);
			grid.AddData(pager.Tables[0]);
			Browser.Current.Log.Add("search: " + grid.State.Rows.Count + " row(s)");
			return r;
		}
	}
}
