// Stand-in for the Welririx platform (web controls): what a grid posts with an event: its added, updated
// and deleted rows.
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	public class GridState
	{
		private Grid m_oGrid;
		private GridRowCollection m_oAddedRows = new GridRowCollection();
		private GridRowCollection m_oUpdatedRows = new GridRowCollection();
		private ArrayList m_oDeletedKeys = new ArrayList();
		private GridRowCollection m_oSelectedRows = new GridRowCollection();
		internal object m_oSelectedKey;
		internal BusinessComponentCollection m_oItems;

		internal GridState(Grid grid)
		{
			m_oGrid = grid;
		}

		/// <summary>
		/// The grid's moniker: the CompList id of the collection it shows.
		/// </summary>
		public string Bind
		{
			get { return m_oGrid.Moniker; }
		}

		public GridRowCollection AddedRows
		{
			get { return m_oAddedRows; }
		}

		public GridRowCollection SelectedRows
		{
			get { return m_oSelectedRows; }
		}

		/// <summary>
		/// The key of the first selected row; null when none is.
		/// </summary>
		public object SelectedKey
		{
			get { return m_oSelectedKey; }
		}

		public string ID
		{
			get { return m_oGrid.ID; }
		}

		public GridColumnCollection Columns
		{
			get { return m_oGrid.Columns; }
		}

		public GridRowCollection UpdatedRows
		{
			get { return m_oUpdatedRows; }
		}

		public ArrayList DeletedKeys
		{
			get { return m_oDeletedKeys; }
		}

		/// <summary>
		/// Fills the grid with a query's rows, in place of the ones it had.
		/// </summary>
		public void AddData(Welririx.Core.Data.Paging.DataTablePager rows)
		{
			m_oGrid.ClearData();
			m_oGrid.AddData(rows);
		}

		/// <summary>
		/// Shows the grid again from its bound collection, or from the rows it was filled with.
		/// </summary>
		public Result Refresh(bool force)
		{
			m_oGrid.m_bRefresh = true;
			return Result.Success;
		}

		/// <summary>
		/// The edits are taken: the state holds none. An added row whose key (a code the user typed) the grid's
		/// collection does not hold stays in the grid, as a new item of the collection with the row's cells.
		/// </summary>
		public Result AcceptEdits()
		{
			foreach (GridRow oRow in m_oItems == null ? new GridRowCollection() : m_oAddedRows)
			{
				IComponent oHeld = null;
				object oKey = oRow.Cells[m_oGrid.KeyColumn] == null ? null : oRow.Cells[m_oGrid.KeyColumn].Value;
				if (!(oKey is string) || ((string)oKey).Length == 0)
					continue;
				m_oItems.FindByKey(oKey, ref oHeld);
				if (oHeld == null)
					m_oItems.Add(NewItem(m_oItems, oRow, null));
			}
			m_oAddedRows = new GridRowCollection();
			m_oUpdatedRows = new GridRowCollection();
			m_oDeletedKeys = new ArrayList();
			return Result.Success;
		}

		/// <summary>
		/// A new item of the collection, meeting its filters, with the row's typed cells of the item's own columns
		/// (but for the column of that ID).
		/// </summary>
		internal static BusinessComponent NewItem(BusinessComponentCollection items, GridRow row, string skipColumn)
		{
			BusinessComponent oItem = items.NewItem();
			foreach (GridCell c in row.Cells)
			{
				if (c.Column.Bind.IndexOf('.') < 0 && c.Column.ID != skipColumn && c.Value is string && ((string)c.Value).Length > 0)
					oItem.SetProperty(c.Column.Bind, c.Value);
			}
			return oItem;
		}

		/// <summary>
		/// The item of the collection whose key is given.
		/// </summary>
		public Result FindSelectedComponent(int key, IComponentCollection collection, out IComponent component)
		{
			component = null;
			foreach (IComponent o in collection)
			{
				if (((BusinessComponent)o).Key == key)
					component = o;
			}
			return component == null ? Result.NoDataFound : Result.Success;
		}

		/// <summary>
		/// Sets a cell of a row; "_EDITOR_RECORD_" is the row that the user is editing, whose cells are posted with
		/// the next add or update.
		/// </summary>
		public void SetCellValue(string row, GridColumn column, object value)
		{
			if (row == "_EDITOR_RECORD_")
				m_oGrid.m_oEditorCells[column.ID] = value;
			else
				m_oGrid.SetCellData(row, column.ID, value);
		}

		#region Rows filled by the applet
		public string AddRow()
		{
			return m_oGrid.AddRow();
		}

		public void SetCellData(string row, string column, object value)
		{
			m_oGrid.SetCellData(row, column, value);
		}

		public void SetCellValueList(string row, string column, System.Collections.Specialized.ListDictionary options, string value)
		{
			m_oGrid.SetCellValueList(row, column, options, value);
		}

		public void ClearData()
		{
			m_oGrid.ClearData();
		}
		#endregion

		public class GridRowCollection : CollectionBase
		{
			internal int Add(GridRow row)
			{
				return List.Add(row);
			}

			public GridRow this[int index]
			{
				get { return (GridRow)List[index]; }
			}
		}

		/// <summary>
		/// A posted row: a cell for each column of the grid.
		/// </summary>
		public class GridRow
		{
			private GridCellCollection m_oCells = new GridCellCollection();

			public GridCellCollection Cells
			{
				get { return m_oCells; }
			}
		}

		public class GridCellCollection : CollectionBase
		{
			internal int Add(GridCell cell)
			{
				return List.Add(cell);
			}

			public GridCell this[int index]
			{
				get { return (GridCell)List[index]; }
			}

			/// <summary>
			/// The cell of the column with this ID or Bind.
			/// </summary>
			public GridCell this[string column]
			{
				get
				{
					foreach (GridCell c in List)
					{
						if (c.Column.ID == column || c.Column.Bind == column)
							return c;
					}
					return null;
				}
			}
		}

		public class GridCell
		{
			private GridColumn m_oColumn;
			private object m_oValue;

			internal GridCell(GridColumn column, object value)
			{
				m_oColumn = column;
				m_oValue = value;
			}

			public GridColumn Column
			{
				get { return m_oColumn; }
			}

			public object Value
			{
				get { return m_oValue; }
			}
		}
	}
}
