// Stand-in for the Welririx platform (search): the base of the search popups, and the system's own search popup.
// A search popup shows its search view (a user control with criteria boxes and a results grid) in the platform's
// search page; the results grid's Moniker names the component searched, its rows are the components found.
using System.Collections;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	/// <summary>
	/// A popup that searches components: OnSearch searches by the criteria boxes (each box's Bind is the path it
	/// searches, its text what the path must contain), OnSelect closes with the results grid's selection.
	/// </summary>
	public class SearchApplet : ChildVisualApplet
	{
		private bool m_bSearchOnLoad;
		private DBOperativeCollection m_oInitialWheres;

		public Result InitView(bool modal, string searchView)
		{
			return InitView(modal, false, searchView, null);
		}

		public Result InitView(bool modal, bool searchOnLoad, string searchView)
		{
			return InitView(modal, searchOnLoad, searchView, null);
		}

		/// <summary>
		/// Opens the search page with the search view in it; with searchOnLoad, the search runs when it loads, by
		/// the operatives given (else by the criteria).
		/// </summary>
		public Result InitView(bool modal, bool searchOnLoad, string searchView, DBOperativeCollection wheres)
		{
			m_bSearchOnLoad = searchOnLoad;
			m_oInitialWheres = wheres;
			Result result = OpenModalWindow("~/Search/SearchPage.aspx", 600, 400, "Search");
			if (result.IsSuccess)
				result = SwapView("uccSearch", searchView);
			return result;
		}

		protected internal override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess && m_bSearchOnLoad)
			{
				m_bSearchOnLoad = false;
				result = PerformSearch(m_oInitialWheres != null ? m_oInitialWheres : Criteria(), false);
			}
			return result;
		}

		/// <summary>
		/// The search button.
		/// </summary>
		public Result OnSearch()
		{
			return PerformSearch(Criteria(), false);
		}

		/// <summary>
		/// The select button: the popup closes with the selected row.
		/// </summary>
		public Result OnSelect()
		{
			GridState oState = GetControlValue(ResultsGrid.ID) as GridState;
			if (oState == null || oState.SelectedKey == null)
				return SetValidationMessage(ResultsGrid.ID, "Select a row.");
			return CloseModalView(oState);
		}

		/// <summary>
		/// Loads the components that the operatives select into the results grid.
		/// </summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Grid oGrid = ResultsGrid;
			IComponentCollection oFound = (IComponentCollection)ServerApplication.NewComponent(oGrid.Moniker + "Collection", CurrentUser);
			Result result = oFound.Load(wheres);
			CompList.Add(oFound, oGrid.Moniker);
			oGrid.m_bRefresh = true;
			return result;
		}

		/// <summary>
		/// An operative per criteria box: the path that its Bind names must contain its text (none when empty).
		/// </summary>
		private DBOperativeCollection Criteria()
		{
			DBOperativeCollection oWheres = new DBOperativeCollection();
			foreach (EditBox c in AppletHost.FindAll((Control)m_oViews[m_oViews.Count - 1], typeof(EditBox), new ArrayList()))
			{
				if (c.Bind.Length > 0 && c.Moniker.Length == 0)
					oWheres.Add(new IDOperativeByCommonID("", c.Bind, ComparisonOperator.Contains, c.Text));
			}
			return oWheres;
		}

		private Grid ResultsGrid
		{
			get { return (Grid)AppletHost.FindAll((Control)m_oViews[m_oViews.Count - 1], typeof(Grid), new ArrayList())[0]; }
		}
	}

	/// <summary>
	/// The system's search popup on any component: its key column is the bind path it is opened with.
	/// </summary>
	public class SystemSearchApplet : SearchApplet
	{
		public Result InitView(string moniker, string bind)
		{
			Result result = InitView(true, true, "~/Search/SystemSearch.ascx");
			Grid oGrid = (Grid)FindControl("gResults");
			oGrid.Moniker = moniker;
			((EditBox)FindControl("ebCriteria")).Bind = bind;
			GridColumn oKey = new GridColumn("gcKey", bind);
			oKey.Bind = bind;
			oGrid.Columns.Add(oKey);
			oGrid.KeyColumn = oKey.ID;
			return result;
		}
	}

	/// <summary>
	/// The platform's search page: the search view goes in its container.
	/// </summary>
	public class SearchPage : Welririx.UI.Web.Controls.Page
	{
		protected UserControlContainer uccSearch;
	}

	/// <summary>
	/// The view of the system's search: one criteria box and the results.
	/// </summary>
	public class SystemSearch : UserControl
	{
		protected EditBox ebCriteria;
		protected Grid gResults;

		protected override void OnInit(System.EventArgs e)
		{
			gResults.OnDoubleClickRuleId = "OnSelect";
			base.OnInit(e);
		}
	}
}
