/*
 * Lays out the fee group page: a navigation bar and two edit boxes tied to the FeeGroup moniker's
 * Code and Description.
 */
using System;

namespace Welririx.CDR.TradeLicense 
{
	/// <summary>
	/// The page of a fee group: its code and description.
	/// </summary>
	public class TradeFeeGroup : Welririx.UI.Web.Controls.Page 
	{
		/// <summary>
		/// Gets no settings here; only the two edit boxes are configured in InitializeComponent.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbFeeGroup;
		protected Welririx.UI.Web.Controls.EditBox ebFeeGroup;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;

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
			this.ebFeeGroup.Moniker = "FeeGroup";
			this.ebFeeGroup.Bind = "Code";
			this.ebDescription.Moniker = "FeeGroup";
			this.ebDescription.Bind = "Description";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
