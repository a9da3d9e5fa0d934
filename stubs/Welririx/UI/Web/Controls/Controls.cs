// Stand-in for the Welririx platform (web controls): the controls that the module's pages declare. AppletHost
// plays the markup and the page parser: it creates each declared control, with the field's name as its ID.
using System.Collections;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// The scripts a page includes, by name.
	/// </summary>
	public class ScriptManager
	{
		private System.Collections.Specialized.StringCollection m_oIncludes = new System.Collections.Specialized.StringCollection();

		public System.Collections.Specialized.StringCollection Includes
		{
			get { return m_oIncludes; }
		}
	}

	/// <summary>
	/// Base of the applets' pages: the commands that the applet adds go to the browser, in order.
	/// </summary>
	public class Page : System.Web.UI.Page
	{
		private string m_sHeaderTitle = "";
		internal AppletHost m_oHost;
		private ScriptManager m_oScripts = new ScriptManager();

		public string HeaderTitle
		{
			get { return m_sHeaderTitle; }
			set { m_sHeaderTitle = value; }
		}

		/// <summary>
		/// The scripts the page includes.
		/// </summary>
		public ScriptManager ScriptMgr
		{
			get { return m_oScripts; }
		}

		public Welririx.Core.Result AddCommand(Command command)
		{
			m_oHost.Command(command);
			return Welririx.Core.Result.Success;
		}
	}

	/// <summary>
	/// A page that shows a record's details.
	/// </summary>
	public class InfoViewerPage : Page
	{
	}

	/// <summary>
	/// The bar of a page's buttons; an item a button.
	/// </summary>
	public class NavigationBar : System.Web.UI.Control
	{
		private NavigationItemCollection m_oItems = new NavigationItemCollection();

		public NavigationItemCollection Items
		{
			get { return m_oItems; }
		}
	}

	public class NavigationItem
	{
		private int m_nViewAccessId;

		/// <summary>
		/// The access id that the user needs to see the button.
		/// </summary>
		public int ViewAccessId
		{
			get { return m_nViewAccessId; }
			set { m_nViewAccessId = value; }
		}
	}

	/// <summary>
	/// The bar's buttons, as many as are asked for.
	/// </summary>
	public class NavigationItemCollection : CollectionBase
	{
		public NavigationItem this[int index]
		{
			get
			{
				while (List.Count <= index)
					List.Add(new NavigationItem());
				return (NavigationItem)List[index];
			}
		}
	}

	public class Button : System.Web.UI.Control
	{
	}

	/// <summary>
	/// A column of a grid; Bind is the path of the property it shows, from the grid's item. A column with a lookup
	/// rule has a lookup button in its cells.
	/// </summary>
	public class GridColumn : System.Web.UI.Control
	{
		private string m_sBind = "";
		private string m_sHeader = "";
		private string m_sLookupRule = "";
		private EditBox.TextFormats m_eFormat;
		private int m_nMaxSize;
		private bool m_bHideAlways;

		public GridColumn()
		{
		}

		public GridColumn(string id, string header)
		{
			ID = id;
			m_sHeader = header;
		}

		public string Bind
		{
			get { return m_sBind; }
			set { m_sBind = value; }
		}

		public string LookupRule
		{
			get { return m_sLookupRule; }
			set { m_sLookupRule = value; }
		}

		public EditBox.TextFormats Format
		{
			get { return m_eFormat; }
			set { m_eFormat = value; }
		}

		public int MaxSize
		{
			get { return m_nMaxSize; }
			set { m_nMaxSize = value; }
		}

		public bool HideAlways
		{
			get { return m_bHideAlways; }
			set { m_bHideAlways = value; }
		}
	}

	public class GridColumnCollection : CollectionBase
	{
		public int Add(GridColumn column)
		{
			return List.Add(column);
		}

		public GridColumn this[int index]
		{
			get { return (GridColumn)List[index]; }
		}

		public GridColumn this[string id]
		{
			get
			{
				foreach (GridColumn c in List)
				{
					if (c.ID == id)
						return c;
				}
				return null;
			}
		}
	}

	/// <summary>
	/// A grid that shows the items of the CompList collection its Moniker names, a row an item; or the rows that
	/// the applet fills it with, cell by cell.
	/// </summary>
	public class Grid : System.Web.UI.Control
	{
		private string m_sMoniker = "";
		private string m_sKeyColumn = "";
		private string m_sSortColumn = "";
		private bool m_bSortAscending;
		private bool m_bUseBindForId = true;
		private bool m_bSendSelectedRow;
		private string m_sOnAddRuleId = "";
		private string m_sOnUpdateRuleId = "";
		private string m_sOnDeleteRuleId = "";
		private string m_sOnDoubleClickRuleId = "";
		private string m_sOnSelectRuleId = "";
		private GridColumnCollection m_oColumns = new GridColumnCollection();
		internal bool m_bRefresh;
		internal ArrayList m_oDataRows = new ArrayList();
		internal ArrayList m_oSelectedKeys = new ArrayList();
		internal Hashtable m_oEditorCells = new Hashtable();

		public string Moniker
		{
			get { return m_sMoniker; }
			set { m_sMoniker = value; }
		}

		/// <summary>
		/// The ID of the column whose value is a row's key.
		/// </summary>
		public string KeyColumn
		{
			get { return m_sKeyColumn; }
			set { m_sKeyColumn = value; }
		}

		public GridColumnCollection Columns
		{
			get { return m_oColumns; }
		}

		public bool UseBindForId
		{
			get { return m_bUseBindForId; }
			set { m_bUseBindForId = value; }
		}

		public bool SendSelectedRow
		{
			get { return m_bSendSelectedRow; }
			set { m_bSendSelectedRow = value; }
		}

		/// <summary>
		/// The rule that added rows raise instead of going to the applet's BindAddedGridRows.
		/// </summary>
		public string OnAddRuleId
		{
			get { return m_sOnAddRuleId; }
			set { m_sOnAddRuleId = value; }
		}

		/// <summary>
		/// The rule that updated rows raise instead of going to the applet's BindUpdatedGridRows.
		/// </summary>
		public string OnUpdateRuleId
		{
			get { return m_sOnUpdateRuleId; }
			set { m_sOnUpdateRuleId = value; }
		}

		/// <summary>
		/// The rule that deleted rows raise instead of going to the applet's DeleteGridRows.
		/// </summary>
		public string OnDeleteRuleId
		{
			get { return m_sOnDeleteRuleId; }
			set { m_sOnDeleteRuleId = value; }
		}

		/// <summary>
		/// The rule raised when the user selects a row.
		/// </summary>
		public string OnSelectRuleId
		{
			get { return m_sOnSelectRuleId; }
			set { m_sOnSelectRuleId = value; }
		}

		/// <summary>
		/// The rule that a double click on a row raises, with the row's key when the rule takes one.
		/// </summary>
		public string OnDoubleClickRuleId
		{
			get { return m_sOnDoubleClickRuleId; }
			set { m_sOnDoubleClickRuleId = value; }
		}

		public string SortColumn
		{
			get { return m_sSortColumn; }
			set { m_sSortColumn = value; }
		}

		public bool SortAscending
		{
			get { return m_bSortAscending; }
			set { m_bSortAscending = value; }
		}

		#region Rows filled by the applet
		/// <summary>
		/// Adds an empty row; its key is returned.
		/// </summary>
		public string AddRow()
		{
			Hashtable oRow = new Hashtable();
			oRow[""] = "row" + (m_oDataRows.Count + 1);
			m_oDataRows.Add(oRow);
			m_bRefresh = true;
			return (string)oRow[""];
		}

		public void SetCellData(string row, string column, object value)
		{
			foreach (Hashtable oRow in m_oDataRows)
			{
				if ((string)oRow[""] == row)
					oRow[column] = value;
			}
		}

		/// <summary>
		/// Gives a cell a list to choose its value from, and the chosen value.
		/// </summary>
		public void SetCellValueList(string row, string column, System.Collections.Specialized.ListDictionary options, string value)
		{
			SetCellData(row, column, value);
		}

		public void ClearData()
		{
			m_oDataRows.Clear();
			m_bRefresh = true;
		}

		/// <summary>
		/// Adds a row for each row of the table, its cells by the table's column names.
		/// </summary>
		public void AddData(System.Data.DataTable table)
		{
			foreach (System.Data.DataRow row in table.Rows)
			{
				string sRow = AddRow();
				foreach (System.Data.DataColumn c in table.Columns)
				{
					string sColumn = c.ColumnName;
					foreach (GridColumn oColumn in Columns)
					{
						if (oColumn.Bind == c.ColumnName)
							sColumn = oColumn.ID;
					}
					SetCellData(sRow, sColumn, row.IsNull(c) ? null : row[c]);
				}
			}
		}
		#endregion

		/// <summary>
		/// The value at the end of a bind path from an item.
		/// </summary>
		internal static object Value(object item, string bind)
		{
			string[] aParts = bind.Split('.');
			for (int i = item != null && aParts.Length > 1 && aParts[0] == item.GetType().Name ? 1 : 0; i < aParts.Length; i++)
			{
				string sPart = aParts[i];
				System.Reflection.PropertyInfo p = item == null ? null : Monikers.FindProperty(item.GetType(), sPart);
				item = p == null ? null : p.GetValue(item, null);
			}
			return item;
		}

		/// <summary>
		/// The text of the value at a bind path.
		/// </summary>
		internal static string Text(object item, string bind)
		{
			return Format(Value(item, bind));
		}

		/// <summary>
		/// The text of a value: dates without their time, no date as blank.
		/// </summary>
		internal static string Format(object value)
		{
			if (value is System.DateTime)
				return (System.DateTime)value == System.DateTime.MinValue ? "" : ((System.DateTime)value).ToString("yyyy-MM-dd");
			return value == null ? "" : value.ToString();
		}
	}
}
