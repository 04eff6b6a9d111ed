// Stand-in for the maker's web controls (Welririx.UI.Web.Controls). No rendering: controls hold
// their values and state, which the host prints; page commands are recorded and applied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Control = System.Web.UI.Control;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page {}

	public class InfoViewerPage : Page {}

	/// <summary>A control that holds a value, bound to a component property (Bind) or, on search pages, to a CommonID.</summary>
	public class BoundControl : Control
	{
		public string Bind { get; set; }
		public bool Required { get; set; }
		/// <summary>Value type of an unbound control, from the view (e.g. DateTime).</summary>
		public string Type { get; set; }
		public virtual object Value { get; set; }
		internal string Key;
		internal Window Window;
		internal VisualApplet Owner;
		internal Type ValueType = typeof(string);
		internal bool Posted;
	}

	public class EditBox : BoundControl
	{
		public bool DisabledCanEdit { get; set; }
	}

	public class HTMLComments : BoundControl
	{
		public bool DisabledCanEdit { get; set; }
	}

	public class Label : BoundControl
	{
		public string Text { get { return Converter.CastToString(Value); } set { Value = value; } }
	}

	public class CheckBox : BoundControl
	{
		public CheckBox()
		{
			Value = false;
		}
	}

	public class DropDownItem
	{
		public string Text { get; set; }
		public string Value { get; set; }
	}

	public class DropDownBox : BoundControl
	{
		public readonly List<DropDownItem> Items = new List<DropDownItem>();
		private string m_Selected;

		public Result AddItem(DropDownItem item)
		{
			Items.Add(item);
			return Result.Success;
		}

		/// <summary>The selected item's Value; the first item until one is chosen.</summary>
		public override object Value
		{
			get { return Items.Any(i => i.Value == m_Selected) ? m_Selected : Items.Select(i => i.Value).FirstOrDefault(); }
			set { m_Selected = value == null ? null : value.ToString(); }
		}
	}

	public class UserControlContainer : BoundControl
	{
		public string AppletId { get; set; }
		public string AppletMoniker { get; set; }
	}

	public class Grid : BoundControl
	{
		public Grid()
		{
			State = new GridState { Grid = this };
		}

		public GridState State { get; private set; }
		public bool CanAdd { get { return State.CanAdd; } set { State.CanAdd = value; } }
		public bool CanEdit { get { return State.CanEdit; } set { State.CanEdit = value; } }
		public bool CanDelete { get { return State.CanDelete; } set { State.CanDelete = value; } }
		public int ViewAccessID { get; set; }
		public int DeleteAccessID { get; set; }
		public int AddAccessID { get; set; }
		/// <summary>Applet that a zoom on a row starts with the row's key.</summary>
		public string Zoom { get; set; }

		public override object Value { get { return State; } set {} }

		public Result AddData(DataTablePager table)
		{
			return State.AddData(table);
		}

		internal List<string> Columns { get { return Controls.OfType<GridColumn>().Where(c => !string.IsNullOrEmpty(c.Bind)).Select(c => c.Bind).ToList(); } }
	}

	public class GridColumn : Control
	{
		public string Bind { get; set; }
		public bool HideAlways { get; set; }
	}

	public class Button : Control {}
	public class NavigationBar : Control {}
	public class GroupBox : Control {}
	public class SearchGridLayout : Control {}
	public class MenuCommand : Control {}
	public class TabPane : Control {}

	public class TabPage : Control
	{
		public string Moniker { get; set; }
		public string Method { get; set; }
		public string AppletId { get; set; }
		internal Window Window;
		internal bool Loaded;

		public Result LoadContent(string url)
		{
			VisualApplet owner = Browser.Current.Applets.FirstOrDefault(a => a.VContext.InstanceId == AppletId) ?? Window.Applet;
			return Browser.Current.FillTab(Window, owner, this, url);
		}
	}

	public class AttachmentsCtl : Control
	{
		public int ViewAccessId { get; set; }
		public int DeleteAccessId { get; set; }
		public int AddAccessId { get; set; }
	}

	/// <summary>A grid's rows and selection, posted back with the page; the same object as Grid.State.</summary>
	public class GridState
	{
		internal Grid Grid;
		private List<string> m_Columns = new List<string>();

		public GridState()
		{
			Rows = new GridRowCollection();
			SelectedRows = new GridRowCollection();
			DeletedKeys = new ArrayList();
			CanAdd = CanEdit = CanDelete = true;
		}

		public string ID { get { return Grid.Key; } }
		public GridRowCollection Rows { get; private set; }
		public GridRowCollection SelectedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }

		/// <summary>The first column of the first selected row.</summary>
		public object SelectedKey { get { return SelectedRows.Count > 0 ? SelectedRows[0].Cells[0].Value : null; } }

		public Result AddData(DataTablePager table)
		{
			List<string> columns = Grid.Columns.Where(c => table.Table.Columns.Contains(c)).ToList();
			if (columns.Count == 0) columns = table.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
			ClearData();
			m_Columns = columns;
			foreach (DataRow row in table.Table.Rows) Rows.Add(new GridRow(columns, columns.Select(c => row[c] is DBNull ? null : row[c])));
			return Result.Success;
		}

		public Result ClearData()
		{
			Rows.Clear();
			SelectedRows.Clear();
			return Result.Success;
		}

		public Result ClearSelections()
		{
			SelectedRows.Clear();
			return Result.Success;
		}

		/// <summary>Reads the grid's bound collection again.</summary>
		public Result Refresh(bool reload)
		{
			object source;
			if (string.IsNullOrEmpty(Grid.Bind) || !Binding.TryRead(Grid.Owner, Grid.Bind, out source) || !(source is IEnumerable)) return Result.Success;
			ClearData();
			m_Columns = Grid.Columns;
			foreach (object item in (IEnumerable)source)
			{
				Rows.Add(new GridRow(m_Columns, m_Columns.Select(c => Binding.Read(item, c))));
			}
			return Result.Success;
		}

		internal IEnumerable<string> Columns { get { return m_Columns; } }

		public class GridRowCollection : IEnumerable
		{
			private readonly List<GridRow> m_Rows = new List<GridRow>();

			public int Count { get { return m_Rows.Count; } }
			public GridRow this[int index] { get { return m_Rows[index]; } }
			public IEnumerator GetEnumerator() { return m_Rows.ToList().GetEnumerator(); }
			internal void Add(GridRow row) { m_Rows.Add(row); }
			internal void Remove(GridRow row) { m_Rows.Remove(row); }
			internal void Clear() { m_Rows.Clear(); }
		}

		public class GridRow
		{
			public GridRow(IEnumerable<string> columns, IEnumerable<object> values)
			{
				Cells = new GridCellCollection(columns.Zip(values, (c, v) => new GridCell { Column = c, Value = v }));
			}

			public GridCellCollection Cells { get; private set; }
		}

		public class GridCellCollection : IEnumerable<GridCell>
		{
			private readonly List<GridCell> m_Cells;

			internal GridCellCollection(IEnumerable<GridCell> cells)
			{
				m_Cells = cells.ToList();
			}

			public GridCell this[int index] { get { return m_Cells[index]; } }
			public GridCell this[string column] { get { return m_Cells.FirstOrDefault(c => c.Column == column); } }

			/// <summary>The cell of the column whose binding ends in that name.</summary>
			public GridCell GetByInternalColumnID(string id)
			{
				return m_Cells.FirstOrDefault(c => c.Column == id || c.Column.EndsWith("." + id));
			}

			public IEnumerator<GridCell> GetEnumerator() { return m_Cells.GetEnumerator(); }
			IEnumerator IEnumerable.GetEnumerator() { return m_Cells.GetEnumerator(); }
		}

		public class GridCell
		{
			public string Column { get; internal set; }
			public object Value { get; internal set; }
		}
	}

	/// <summary>A command for the page in the browser; the host prints it and the window applies it.</summary>
	public abstract class PageCommand
	{
		internal virtual void Apply(Window window) {}
	}

	public class CmdSetInternalButtonDisabled : PageCommand
	{
		private readonly string m_Button;
		private readonly bool m_Disabled;

		public CmdSetInternalButtonDisabled(string buttonId, bool disabled)
		{
			m_Button = buttonId;
			m_Disabled = disabled;
		}

		public CmdSetInternalButtonDisabled(string navigationBarId, string buttonId, bool disabled) : this(buttonId, disabled) {}

		internal override void Apply(Window window)
		{
			window.Disabled[m_Button] = m_Disabled;
		}

		public override string ToString() { return "button " + m_Button + (m_Disabled ? " disabled" : " enabled"); }
	}

	public class CmdSetControlAttribute : PageCommand
	{
		private readonly string m_Control;
		private readonly string m_Attribute;
		private readonly object m_Value;

		public CmdSetControlAttribute(string controlId, string attribute, object value)
		{
			m_Control = controlId;
			m_Attribute = attribute;
			m_Value = value;
		}

		internal override void Apply(Window window)
		{
			window.SetAttribute(m_Control, m_Attribute, m_Value);
		}

		public override string ToString() { return "attribute " + m_Control + "." + m_Attribute + " = " + m_Value; }
	}

	public class CmdShowTab : PageCommand
	{
		private readonly string m_Page;
		private readonly bool m_Show;

		public CmdShowTab(string tabPaneId, string tabPageId, bool show)
		{
			m_Page = tabPageId;
			m_Show = show;
		}

		internal override void Apply(Window window)
		{
			Control tab = window.Find(m_Page);
			if (tab != null) tab.Visible = m_Show;
		}

		public override string ToString() { return "tab " + m_Page + (m_Show ? " shown" : " hidden"); }
	}

	public class CmdInvokeMethod : PageCommand
	{
		private readonly string m_Control;
		private readonly string m_Method;

		public CmdInvokeMethod(string controlId, string methodName)
		{
			m_Control = controlId;
			m_Method = methodName;
		}

		public override string ToString() { return "invoke " + m_Control + "." + m_Method; }
	}

	public class CmdShowMessageBox : PageCommand
	{
		public enum MessageBoxType
		{
			Question
		}

		public enum MessageBoxButton
		{
			YesNo
		}
	}

	public static class ServerControlUtils
	{
		/// <summary>Adds a control of each page-extension class to the container.</summary>
		public static Result AddPageExtensionCollection(PageExtensionCollection coll, string pageName, Control container)
		{
			foreach (Type t in coll)
			{
				if (!typeof(Control).IsAssignableFrom(t)) return new Result(400, ResultSeverity.Error, t.FullName + " is no page extension");
				container.Controls.Add((Control)Activator.CreateInstance(t));
				Browser.Current.Log.Add("page extension " + t.FullName + " added to " + container.ID + " of " + pageName);
			}
			return Result.Success;
		}
	}
}
