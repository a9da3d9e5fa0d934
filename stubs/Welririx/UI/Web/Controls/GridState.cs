// Stand-in for the Welririx platform (web controls): what a grid posts with an event: its added, updated
// and deleted rows.
using System.Collections;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public class GridState
	{
		private Grid m_oGrid;
		private GridRowCollection m_oAddedRows = new GridRowCollection();
		private GridRowCollection m_oUpdatedRows = new GridRowCollection();
		private ArrayList m_oDeletedKeys = new ArrayList();

		internal GridState(Grid grid)
		{
			m_oGrid = grid;
		}

		public GridRowCollection AddedRows
		{
			get { return m_oAddedRows; }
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
		/// Shows the grid again from its bound collection.
		/// </summary>
		public Result Refresh(bool force)
		{
			m_oGrid.m_bRefresh = true;
			return Result.Success;
		}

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
