using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the detail page wizard: how the detail type gets its page (1 create a new page, 2 edit its page, 3 select an existing page, 4 remove its page); Next goes on.
	/// </summary>
	public class TradeDetail1 : Page
	{
		protected Welririx.UI.Web.Controls.DropDownBox rbaTradeDetail1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Value 4, remove its page, is the one TradeDetailTypeApplet checks as m_PAGEREMOVED.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbaTradeDetail1.AddItem(FeeTypePageControls.Item("1"));
			this.rbaTradeDetail1.AddItem(FeeTypePageControls.Item("2"));
			this.rbaTradeDetail1.AddItem(FeeTypePageControls.Item("3"));
			this.rbaTradeDetail1.AddItem(FeeTypePageControls.Item("4"));
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
