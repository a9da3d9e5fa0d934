// Stand-in for the Welririx platform (web controls): the controls that the module's pages declare. AppletHost
// plays the markup and the page parser: it creates each declared control, with the field's name as its ID.
using System.Collections;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// Base of the applets' pages.
	/// </summary>
	public class Page : System.Web.UI.Page
	{
	}

	public class NavigationBar : System.Web.UI.Control
	{
	}

	public class Button : System.Web.UI.Control
	{
	}

	/// <summary>
	/// A column of a grid; Bind is the path of the property it shows, from the grid's item.
	/// </summary>
	public class GridColumn : System.Web.UI.Control
	{
		private string m_sBind = "";

		public string Bind
		{
			get { return m_sBind; }
			set { m_sBind = value; }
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
	}

	/// <summary>
	/// A grid that shows the items of the CompList collection its Moniker names, a row an item.
	/// </summary>
	public class Grid : System.Web.UI.Control
	{
		private string m_sMoniker = "";
		private string m_sKeyColumn = "";
		private GridColumnCollection m_oColumns = new GridColumnCollection();
		internal bool m_bRefresh;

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

		/// <summary>
		/// The value that a column shows for an item.
		/// </summary>
		internal static object Value(object item, GridColumn column)
		{
			foreach (string sPart in column.Bind.Split('.'))
			{
				System.Reflection.PropertyInfo p = item == null ? null : item.GetType().GetProperty(sPart);
				item = p == null ? null : p.GetValue(item, null);
			}
			return item;
		}

		/// <summary>
		/// The text that a column shows for an item; dates without their time, no date as blank.
		/// </summary>
		internal static string Text(object item, GridColumn column)
		{
			object o = Value(item, column);
			if (o is System.DateTime)
				return (System.DateTime)o == System.DateTime.MinValue ? "" : ((System.DateTime)o).ToString("yyyy-MM-dd");
			return o == null ? "" : o.ToString();
		}
	}
}
