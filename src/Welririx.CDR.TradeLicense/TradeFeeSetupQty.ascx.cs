/*
 * Ties one edit box to the FeeType's Quantity, typed directly; the fee type pages load it into
 * uccQtySwap.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The quantity of a fee type, as a number.
	/// </summary>
	public class TradeFeeSetupQty : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebQuantity;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Set before base.OnInit raises Init.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebQuantity.Moniker = "FeeType";
			this.ebQuantity.Bind = "Quantity";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
