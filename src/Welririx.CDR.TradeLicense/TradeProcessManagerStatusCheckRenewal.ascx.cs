/*
 * Shows only the lblRenewal label for a renewal status check; unlike the item grids it binds
 * nothing, and its Page_Load handler is empty.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The status check checks that the license is renewed.
	/// </summary>
	public class TradeProcessManagerStatusCheckRenewal : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Label lblRenewal;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
