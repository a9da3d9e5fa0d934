/*
 * Ties one edit box to the Value of the FeeType moniker, with no lookup, so the amount is typed in
 * directly.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The value of an at-cost fee type, as an amount.
	/// </summary>
	public class TradeFeeAtCostValueDecimal : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebValue;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Set before base.OnInit so the binding exists at Init.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebValue.Moniker = "FeeType";
			this.ebValue.Bind = "Value";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
