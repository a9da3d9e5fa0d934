using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The filter code manager's page: the tree of the filter groups under their three kinds, and the container of the grid of the codes or types linked to the selected group.
	/// </summary>
	public class TradeFilterCodeTypeManagerTree : Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbFilterCodeManager;
		protected Welririx.UI.Web.Controls.Tree trFilterGroupTree;
		protected Welririx.UI.Web.Controls.UserControlContainer uccFilterCodeType;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the tree's expand and select rules are
		/// already set when any Init handler sees the tree.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.trFilterGroupTree.ExpandRule = "MakeTree";
			this.trFilterGroupTree.SelectRule = "LoadGrid";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
