/*
 * Shows only the lblNone label, for a status check with nothing to check; it binds no data and its
 * Page_Load is empty.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The status check checks nothing.
	/// </summary>
	public class TradeProcessManagerStatusCheckNoneMessage : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Label lblNone;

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
