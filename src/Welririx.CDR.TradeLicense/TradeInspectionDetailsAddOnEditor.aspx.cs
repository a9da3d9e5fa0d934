/*
 * Ties eight edit boxes to the DetailType moniker: the inspection type code with lookup rule
 * "OnInspectionTypePopup", description, class name, page path, display order, dates, and the
 * milestone.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the inspection detail type editor: its inspection type, picked with its popup, its description, its page class and path, its order and dates.
	/// </summary>
	public class TradeInspectionDetailsAddOnEditor : Page
	{
		protected Welririx.UI.Web.Controls.EditBox InspectionTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ClassName;
		protected Welririx.UI.Web.Controls.EditBox PagePathEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		/// <summary>
		/// Bound through InspectionType.AddOnProcessState.Code and disabled, so it shows the chosen
		/// inspection type's milestone and is not edited here.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;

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
			this.InspectionTypeEditBox.Moniker = "DetailType";
			this.InspectionTypeEditBox.Bind = "InspectionType.Code";
			this.InspectionTypeEditBox.LookupRule = "OnInspectionTypePopup";
			this.ebDescription.Moniker = "DetailType";
			this.ebDescription.Bind = "Description";
			this.ClassName.Moniker = "DetailType";
			this.ClassName.Bind = "ClassName";
			this.PagePathEditBox.Moniker = "DetailType";
			this.PagePathEditBox.Bind = "PagePath";
			this.ebOrderNo.Moniker = "DetailType";
			this.ebOrderNo.Bind = "DisplayOrder";
			this.ebEffectiveDate.Moniker = "DetailType";
			this.ebEffectiveDate.Bind = "EffectiveDate";
			this.ebExpireDate.Moniker = "DetailType";
			this.ebExpireDate.Bind = "ExpireDate";
			this.ebProcessState.Moniker = "DetailType";
			this.ebProcessState.Bind = "InspectionType.AddOnProcessState.Code";
			this.ebProcessState.Enabled = false;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
