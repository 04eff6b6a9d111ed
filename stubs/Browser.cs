// Stand-in for the maker's framework front end (Welririx.UI.Web): opens windows from the views,
// posts control values, raises events on applets and runs their callbacks. It records what
// changed in Log for the host to print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Xml.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public class Window
	{
		public string Url { get; internal set; }
		public string Title { get; internal set; }
		public int Width { get; internal set; }
		public int Height { get; internal set; }
		public VisualApplet Applet { get; internal set; }
		public Control Page { get; internal set; }
		/// <summary>Every control of the window by its key: the ID, prefixed "UserControlID_" inside a user control.</summary>
		public readonly OrderedDictionary Controls = new OrderedDictionary();
		public readonly Dictionary<string, bool> Disabled = new Dictionary<string, bool>();
		internal readonly List<ContainedVisualApplet> Contained = new List<ContainedVisualApplet>();

		/// <summary>The key of a control: the key itself, else the key of a control with that ID.</summary>
		public string FindKey(string id)
		{
			if (id == null) return null;
			if (Controls.Contains(id)) return id;
			return Controls.Keys.Cast<string>().FirstOrDefault(k => k.EndsWith("_" + id) && ((Control)Controls[k]).ID == id);
		}

		public Control Find(string id)
		{
			string key = FindKey(id);
			return key == null ? null : (Control)Controls[key];
		}

		internal void SetAttribute(string id, string attribute, object value)
		{
			Control c = Find(id);
			if (c == null) return;
			if (attribute.Equals("Visible", StringComparison.OrdinalIgnoreCase)) c.Visible = Convert.ToBoolean(value);
			BoundControl b = c as BoundControl;
			if (b != null && attribute == "Required") b.Required = Convert.ToBoolean(value);
		}
	}

	/// <summary>Reads and writes bound values: "CompListID.Property.Property" on an applet's components.</summary>
	public static class Binding
	{
		public static object Read(object target, string path)
		{
			foreach (string name in path.Split('.'))
			{
				if (target == null) return null;
				PropertyInfo p = target.GetType().GetProperty(name);
				if (p == null) return null;
				target = p.GetValue(target, null);
			}
			return target;
		}

		public static bool TryRead(VisualApplet applet, string bind, out object value)
		{
			value = null;
			if (applet == null || string.IsNullOrEmpty(bind)) return false;
			int dot = bind.IndexOf('.');
			object root = applet.CompList.GetByID(dot < 0 ? bind : bind.Substring(0, dot));
			if (root == null) return false;
			value = dot < 0 ? root : Read(root, bind.Substring(dot + 1));
			return true;
		}

		/// <summary>The property a binding ends in, with the object that holds it.</summary>
		internal static PropertyInfo Property(VisualApplet applet, string bind, out object holder)
		{
			holder = null;
			int dot = bind.LastIndexOf('.');
			if (dot < 0 || !TryRead(applet, bind.Substring(0, dot), out holder) || holder == null) return null;
			return holder.GetType().GetProperty(bind.Substring(dot + 1));
		}

		public static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			string text = value.ToString().Trim();
			if (type == typeof(DateTime)) return text == "" ? DateTime.MinValue : DateTime.Parse(text);
			if (type == typeof(int)) return Converter.CastToInt(text);
			if (type == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("on", StringComparison.OrdinalIgnoreCase);
			return type == typeof(string) ? text : System.Convert.ChangeType(value, type);
		}
	}

	public class Browser
	{
		public static Browser Current = new Browser();

		public User User { get; private set; }
		public Hashtable Session { get; private set; }
		public string ViewFolder = AppDomain.CurrentDomain.BaseDirectory;
		public readonly List<Window> Windows = new List<Window>();
		public readonly List<VisualApplet> Applets = new List<VisualApplet>();
		public readonly List<string> Log = new List<string>();
		private readonly List<Func<Result>> m_Loads = new List<Func<Result>>();
		private VisualApplet m_Asking;
		private EventDelegate m_Answer;
		private static readonly Dictionary<Type, Type> s_PageTypes = new Dictionary<Type, Type>();

		public Browser()
		{
			Session = new Hashtable();
		}

		public Window Top { get { return Windows.LastOrDefault(); } }

		public bool SignIn(string userName)
		{
			User = User.SignIn(userName);
			Session = new Hashtable();
			Log.Add(User == null ? "no user " + userName : "signed in: " + User.UserName + " (" + User.Employee + ")");
			return User != null;
		}

		/// <summary>Starts an applet as the product's menu would.</summary>
		public VisualApplet Open(string moniker, params object[] args)
		{
			VisualApplet a = Create(moniker, null, null);
			Log.Add("applet started: " + a.GetType().Name);
			Finish(InitView(a, args));
			return a;
		}

		internal VisualApplet Create(string moniker, VisualApplet parent, EventDelegate callback)
		{
			VisualApplet a = (VisualApplet)Activator.CreateInstance(ServerApplication.FindType(moniker));
			a.Parent = parent;
			a.Callback = callback;
			Applets.Add(a);
			Report(a.SetDefaultValues());
			return a;
		}

		private static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; i++)
			{
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
			}
			return true;
		}

		/// <summary>
		/// Calls a public method by name: the overload whose parameters fit the arguments best, else
		/// one taking params object[], else one taking one object (given the arguments as an array).
		/// </summary>
		internal Result Invoke(VisualApplet target, string name, object[] args)
		{
			MethodInfo[] methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToArray();
			MethodInfo best = methods.Where(m => Fits(m.GetParameters(), args))
				.OrderByDescending(m => m.GetParameters().Where((p, i) => args[i] != null && p.ParameterType == args[i].GetType()).Count())
				.ThenByDescending(m => Depth(m.DeclaringType)).FirstOrDefault();
			object[] call = args;
			if (best == null)
			{
				best = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].IsDefined(typeof(ParamArrayAttribute), false));
				call = new object[] { args };
			}
			if (best == null)
			{
				best = methods.OrderByDescending(m => Depth(m.DeclaringType)).FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object));
				call = new object[] { args };
			}
			if (best == null) return new Result(800, ResultSeverity.Error, target.GetType().Name + " has no " + name + " for " + args.Length + " argument(s)");
			try
			{
				return best.Invoke(target, call) as Result ?? Result.Success;
			}
			catch (TargetInvocationException e)
			{
				Log.Add("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
				return new Result(900, ResultSeverity.Error, e.InnerException.Message);
			}
		}

		private static int Depth(Type t)
		{
			int d = 0;
			for (; t != null; t = t.BaseType) d++;
			return d;
		}

		internal Result InitView(VisualApplet a, object[] args)
		{
			return Invoke(a, "InitView", args);
		}

		private void Report(Result r)
		{
			if (r != null && r.HasFailed) Log.Add("result: " + r.Description);
		}

		/// <summary>
		/// Opens a window on the applet's view. As in the browser, the page loads (InitialLoad, then its
		/// containers and first tabs) after the request that opened it.
		/// </summary>
		internal Result Show(VisualApplet a, string url, int width, int height, string title)
		{
			Window w = new Window { Url = url, Width = width, Height = height, Title = title, Applet = a };
			Windows.Add(w);
			a.VContext.Window = w;
			w.Page = LoadView(w, a, url, null, url.EndsWith(".ascx") ? Path.GetFileNameWithoutExtension(url) + "_" : "");
			Log.Add("window opened: " + url + " (" + width + "x" + height + ") \"" + title + "\"");
			m_Loads.Add(() => Windows.Contains(w) ? Load(w, a) : Result.Success);
			return Result.Success;
		}

		private Result Load(Window w, VisualApplet a)
		{
			a.VContext.Window = w;
			Result r = a.InitialLoad();
			RefreshGrids(w);
			foreach (UserControlContainer ucc in w.Controls.Values.OfType<UserControlContainer>().Where(u => !string.IsNullOrEmpty(u.AppletMoniker)).ToList())
			{
				ContainedVisualApplet c = (ContainedVisualApplet)Create(ucc.AppletMoniker, a, null);
				r += c.InitViewEx(ucc.Value, ucc);
			}
			foreach (TabPane pane in w.Controls.Values.OfType<TabPane>().ToList())
			{
				TabPage first = pane.Controls.OfType<TabPage>().FirstOrDefault();
				if (first != null && !first.Loaded && Method(a, first.Method) != null) r += ShowTab(w, first);
			}
			a.VContext.Window = w;
			return r;
		}

		internal Result Contain(ContainedVisualApplet a, UserControlContainer ucc)
		{
			Window w = ucc.Window;
			w.Contained.Add(a);
			a.VContext.Window = w;
			LoadView(w, a, a.PageUrl, ucc, ucc.ID + "_");
			Log.Add(a.GetType().Name + " shown in " + ucc.ID);
			Result r = a.LoadPrimaryComponent();
			return r + a.InitialLoad();
		}

		internal Result FillTab(Window w, VisualApplet owner, TabPage tab, string url)
		{
			foreach (string key in w.Controls.Keys.Cast<string>().Where(k => k.StartsWith(tab.ID + "_")).ToList()) w.Controls.Remove(key);
			tab.Controls.Clear();
			LoadView(w, owner, url, tab, tab.ID + "_");
			tab.Loaded = true;
			Log.Add("tab " + tab.ID + " filled from " + Path.GetFileName(url));
			return Result.Success;
		}

		/// <summary>Makes the page class the view inherits (a subclass where it is abstract) and the view's controls in it.</summary>
		private Control LoadView(Window w, VisualApplet owner, string url, Control parent, string prefix)
		{
			string text = File.ReadAllText(Path.Combine(ViewFolder, Path.GetFileName(url)));
			Match inherits = Regex.Match(text, "<%@[^%]*Inherits=\"([^\"]+)\"[^%]*%>");
			Type type = inherits.Success ? ServerApplication.FindType(inherits.Groups[1].Value)
				: url.EndsWith(".ascx") ? typeof(UserControl) : typeof(Controls.Page);
			Control page = (Control)Activator.CreateInstance(PageType(type));
			if (parent != null) parent.Controls.Add(page);
			List<Control> made = new List<Control>();
			foreach (XElement e in XElement.Parse("<view>" + Regex.Replace(text, "<%@[^%]*%>", "") + "</view>").Elements()) Build(e, page, w, owner, prefix, made);
			foreach (Control c in made)
			{
				FieldInfo f = null;
				for (Type t = page.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(c.ID, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null && f.FieldType.IsInstanceOfType(c)) f.SetValue(page, c);
			}
			foreach (BoundControl b in made.OfType<BoundControl>()) Show(b, true);
			return page;
		}

		private static Type PageType(Type type)
		{
			if (!type.IsAbstract) return type;
			Type made;
			if (!s_PageTypes.TryGetValue(type, out made))
			{
				ModuleBuilder m = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(type.Name + "_aspx"), AssemblyBuilderAccess.Run).DefineDynamicModule(type.Name);
				TypeBuilder tb = m.DefineType(type.Name + "_aspx", TypeAttributes.Public, type);
				tb.DefineDefaultConstructor(MethodAttributes.Public);
				made = s_PageTypes[type] = tb.CreateType();
			}
			return made;
		}

		private void Build(XElement e, Control parent, Window w, VisualApplet owner, string prefix, List<Control> made)
		{
			Control c = (Control)Activator.CreateInstance(typeof(Grid).Assembly.GetType("Welririx.UI.Web.Controls." + e.Name.LocalName, true));
			foreach (XAttribute a in e.Attributes())
			{
				PropertyInfo p = c.GetType().GetProperty(a.Name.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (p.PropertyType == typeof(object)) p.SetValue(c, a.Value, null);
				else p.SetValue(c, System.Convert.ChangeType(a.Value, p.PropertyType), null);
			}
			parent.Controls.Add(c);
			if (c.ID != null)
			{
				w.Controls[prefix + c.ID] = c;
				made.Add(c);
			}
			BoundControl b = c as BoundControl;
			if (b != null)
			{
				b.Key = prefix + c.ID;
				b.Window = w;
				b.Owner = owner;
			}
			TabPage tab = c as TabPage;
			if (tab != null) tab.Window = w;
			foreach (XElement child in e.Elements()) Build(child, c, w, owner, prefix, made);
		}

		/// <summary>Shows a control's bound value; on first show also sets its value type and fills a bound grid.</summary>
		private static void Show(BoundControl b, bool first)
		{
			if (b is Grid)
			{
				if (first) ((Grid)b).State.Refresh(true);
				return;
			}
			object holder;
			PropertyInfo p = string.IsNullOrEmpty(b.Bind) ? null : Binding.Property(b.Owner, b.Bind, out holder);
			if (first)
			{
				if (p != null) b.ValueType = p.PropertyType;
				else if (!string.IsNullOrEmpty(b.Type)) b.ValueType = Type.GetType("System." + b.Type);
				else if (!string.IsNullOrEmpty(b.Bind) && b.Bind.Contains(".")) b.ValueType = ColumnType(b.Bind);
				if (b is CheckBox) b.ValueType = typeof(bool);
				b.Value = Binding.Convert(b.Value ?? "", b.ValueType);
			}
			object value;
			if (!b.Posted && Binding.TryRead(b.Owner, b.Bind, out value)) b.Value = value;
		}

		/// <summary>The type of the column a search control's CommonID names.</summary>
		internal static Type ColumnType(string commonId)
		{
			string[] parts = commonId.Split('.');
			Welririx.Data.TableInfo table = Welririx.Data.Database.Table(parts[0]);
			for (int i = 1; i < parts.Length - 1; i++) table = Welririx.Data.Database.Table(table.References[parts[i]]);
			string type;
			table.Types.TryGetValue(parts[parts.Length - 1], out type);
			return type == "INTEGER" ? typeof(int) : type == "DATETIME" ? typeof(DateTime) : typeof(string);
		}

		/// <summary>Bound controls of every window show their components' values again.</summary>
		public void Refresh()
		{
			foreach (Window w in Windows.ToList())
			{
				foreach (BoundControl b in w.Controls.Values.OfType<BoundControl>()) Show(b, false);
			}
		}

		internal void RefreshGrids(Window w)
		{
			foreach (Grid g in w.Controls.Values.OfType<Grid>().Where(x => !string.IsNullOrEmpty(x.Bind))) g.State.Refresh(true);
		}

		/// <summary>Writes the values the host posted into the bound component properties.</summary>
		private void Post(Window w)
		{
			foreach (BoundControl b in w.Controls.Values.OfType<BoundControl>().Where(c => c.Posted && !string.IsNullOrEmpty(c.Bind)))
			{
				object holder;
				PropertyInfo p = Binding.Property(b.Owner, b.Bind, out holder);
				if (p != null && p.CanWrite) p.SetValue(holder, Binding.Convert(b.Value, p.PropertyType), null);
				b.Posted = false;
			}
		}

		private static MethodInfo Method(VisualApplet a, string name)
		{
			return a.GetType().GetMethods().FirstOrDefault(m => m.Name == name);
		}

		/// <summary>The applet of a window that has that public method: the window's own, else one contained in it.</summary>
		private VisualApplet Target(Window w, string method)
		{
			if (Method(w.Applet, method) != null) return w.Applet;
			return w.Contained.FirstOrDefault(c => Method(c, method) != null) ?? w.Applet;
		}

		/// <summary>Raises an event on the top window's applet, with that window's control values.</summary>
		public Result Click(string method, object[] args, string from)
		{
			Window w = Top;
			if (w == null) return Fail("no window");
			Post(w);
			VisualApplet a = Target(w, method);
			a.VContext.Window = w;
			a.VContext.SourceID = from == null ? null : (w.FindKey(from) ?? from);
			Result r = Invoke(a, method, args);
			foreach (Grid g in w.Controls.Values.OfType<Grid>()) g.State.DeletedKeys.Clear();
			return Finish(r);
		}

		/// <summary>Ends a request: the pages it opened load, failures are reported, bound controls show their values.</summary>
		public Result Finish(Result r)
		{
			Report(r);
			while (m_Loads.Count > 0)
			{
				Func<Result> load = m_Loads[0];
				m_Loads.RemoveAt(0);
				Report(load());
			}
			Refresh();
			return r;
		}

		private Result Fail(string message)
		{
			return Finish(new Result(1000, ResultSeverity.Error, message));
		}

		public Result Set(string id, string value)
		{
			BoundControl b = Top == null ? null : Top.Find(id) as BoundControl;
			if (b == null) return Fail("no control " + id);
			b.Value = b is DropDownBox ? ((DropDownBox)b).Items.Where(i => i.Value == value || i.Text == value).Select(i => i.Value).FirstOrDefault() : Binding.Convert(value, b.ValueType);
			b.Posted = true;
			return Result.Success;
		}

		private GridState Grid(string id)
		{
			Grid g = Top == null ? null : Top.Find(id) as Grid;
			return g == null ? null : g.State;
		}

		private static string KeyText(GridState.GridRow row)
		{
			return Converter.CastToString(row.Cells[0].Value);
		}

		public Result Select(string grid, params string[] keys)
		{
			GridState g = Grid(grid);
			if (g == null) return Fail("no grid " + grid);
			g.SelectedRows.Clear();
			foreach (GridState.GridRow row in g.Rows.Cast<GridState.GridRow>().Where(r => keys.Contains(KeyText(r)))) g.SelectedRows.Add(row);
			return Result.Success;
		}

		public Result Delete(string grid, string key)
		{
			GridState g = Grid(grid);
			GridState.GridRow row = g == null ? null : g.Rows.Cast<GridState.GridRow>().FirstOrDefault(r => KeyText(r) == key);
			if (row == null) return Fail("no row " + key + " in " + grid);
			g.Rows.Remove(row);
			g.SelectedRows.Remove(row);
			g.DeletedKeys.Add(row.Cells[0].Value);
			return Result.Success;
		}

		/// <summary>A zoom on a grid row starts the grid's zoom applet with the row's key.</summary>
		public Result Zoom(string grid, string key)
		{
			Grid g = Top == null ? null : Top.Find(grid) as Grid;
			GridState.GridRow row = g == null ? null : g.State.Rows.Cast<GridState.GridRow>().FirstOrDefault(r => KeyText(r) == key);
			if (row == null || string.IsNullOrEmpty(g.Zoom)) return Fail("no zoom on " + key + " in " + grid);
			return Finish(g.Owner.CallChildApplet(g.Zoom, null, row.Cells[0].Value));
		}

		private Result ShowTab(Window w, TabPage tab)
		{
			VisualApplet a = Applets.FirstOrDefault(x => x.VContext.InstanceId == tab.AppletId) ?? w.Applet;
			MethodInfo m = Method(a, tab.Method);
			if (m == null) return Fail("no method for tab " + tab.ID);
			a.VContext.Window = w;
			a.VContext.SourceID = w.FindKey(tab.Parent.ID);
			return Invoke(a, tab.Method, m.GetParameters().Length == 0 ? new object[0] : new object[] { tab.ID });
		}

		public Result Tab(string tabPageId)
		{
			TabPage tab = Top == null ? null : Top.Find(tabPageId) as TabPage;
			if (tab == null) return Fail("no tab " + tabPageId);
			Post(Top);
			return Finish(ShowTab(Top, tab));
		}

		internal void Ask(VisualApplet applet, EventDelegate answer)
		{
			m_Asking = applet;
			m_Answer = answer;
		}

		public Result Answer(string button)
		{
			if (m_Answer == null) return Fail("no question");
			EventDelegate answer = m_Answer;
			m_Answer = null;
			Post(Top);
			m_Asking.VContext.Window = Top;
			return Finish(answer(button));
		}

		private InfoViewerApplet Viewer()
		{
			return Top == null ? null : Top.Applet as InfoViewerApplet;
		}

		public Result Previous(object key)
		{
			if (Viewer() == null) return Fail("no info viewer");
			Post(Top);
			return Finish(Viewer().InfoPreviousButtonClicked(key, false));
		}

		public Result Next(object key)
		{
			if (Viewer() == null) return Fail("no info viewer");
			Post(Top);
			return Finish(Viewer().InfoNextButtonClicked(key, false));
		}

		public Result Edit()
		{
			if (Viewer() == null) return Fail("no info viewer");
			return Finish(Viewer().InfoEditButtonClicked("btnEdit"));
		}

		/// <summary>
		/// Closes the top window. A leading method name calls that method on the applet of the window
		/// then on top; otherwise, when that was the applet's last window, the applet ends and its
		/// callback gets the values (none after a leading false).
		/// </summary>
		internal Result CloseTop(object[] args)
		{
			Window w = Top;
			if (w == null) return Result.Success;
			Close(w);
			if (args.Length > 0 && args[0] is string && Top != null)
			{
				VisualApplet t = Target(Top, (string)args[0]);
				if (Method(t, (string)args[0]) != null)
				{
					t.VContext.Window = Top;
					return Invoke(t, (string)args[0], args.Skip(1).ToArray());
				}
			}
			bool callback = !(args.Length > 0 && args[0] is bool && !(bool)args[0]);
			object[] values = args.Length > 0 && args[0] is bool ? args.Skip(1).ToArray() : args;
			if (!Windows.Any(x => x.Applet == w.Applet)) End(w.Applet, callback, values);
			return Result.Success;
		}

		private void Close(Window w)
		{
			Windows.Remove(w);
			Log.Add("window closed: " + w.Url);
			foreach (ContainedVisualApplet c in w.Contained) End(c, false, null);
		}

		private void End(VisualApplet a, bool callback, object[] values)
		{
			a.CleanUpStateSettings();
			Applets.Remove(a);
			if (!callback || a.Callback == null) return;
			VisualApplet parent = a.Parent;
			Window w = Windows.LastOrDefault(x => x.Applet == parent || x.Contained.Contains(parent));
			if (w != null) parent.VContext.Window = w;
			Report(a.Callback(values));
		}

		/// <summary>The top window as text: URL, controls and values, grid rows, components.</summary>
		public string Describe()
		{
			Window w = Top;
			if (w == null) return "no window";
			List<string> lines = new List<string> { "window " + w.Url + " \"" + w.Title + "\" of " + w.Applet.GetType().Name };
			foreach (DictionaryEntry e in w.Controls)
			{
				Control c = (Control)e.Value;
				string state = (c.Visible ? "" : " (hidden)") + (w.Disabled.ContainsKey((string)e.Key) && w.Disabled[(string)e.Key] ? " (disabled)" : "");
				Grid g = c as Grid;
				BoundControl b = c as BoundControl;
				if (g != null)
				{
					lines.Add("  " + e.Key + state + ": " + g.State.Rows.Count + " row(s) [" + string.Join(", ", g.State.Columns) + "]");
					foreach (GridState.GridRow row in g.State.Rows)
					{
						lines.Add("    " + (g.State.SelectedRows.Cast<GridState.GridRow>().Contains(row) ? "* " : "- ") + string.Join(" | ", row.Cells.Select(x => Text(x.Value))));
					}
				}
				else if (b != null) lines.Add("  " + e.Key + state + (b.Required ? " (required)" : "") + " = " + Text(b.Value));
				else if (c is TabPage || c is Button) lines.Add("  " + e.Key + state);
			}
			foreach (string button in w.Disabled.Where(d => d.Value && !w.Controls.Contains(d.Key)).Select(d => d.Key)) lines.Add("  " + button + " (disabled)");
			foreach (VisualApplet a in new[] { w.Applet }.Concat(w.Contained))
			{
				foreach (KeyValuePair<string, object> c in a.CompList.Items)
				{
					IComponent comp = c.Value as IComponent;
					lines.Add("  component " + c.Key + ": " + c.Value.GetType().Name + (comp != null ? " key " + Text(comp.KeyValue) : ""));
				}
			}
			return string.Join(Environment.NewLine, lines);
		}

		private static string Text(object v)
		{
			if (v == null || v is DBNull) return "";
			if (v is DateTime) return (DateTime)v == DateTime.MinValue ? "" : ((DateTime)v).ToString("yyyy-MM-dd HH:mm");
			return v.ToString();
		}
	}
}
