/*
 * Sets up the inspection items grid of a status check over its ProcessStateInspectionStatusChecks,
 * with type key, code and description, keyed by gcKey and deleting through OnCheckTypeGridDelete.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The items of a status check on the inspection types whose result is checked; the first column takes the key of the type picked in the popup.
	/// </summary>
	public class TradeProcessManagerStatusCheckInspection : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gCheckTypeInspection;
		/// <summary>
		/// Bound to the inspection type's key, so it follows the type set through gcType's lookup;
		/// gcKey, not this column, identifies the row.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;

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
			this.gCheckTypeInspection.Moniker = "ProcessStateStatusCheck.ProcessStateInspectionStatusChecks";
			this.gCheckTypeInspection.KeyColumn = "gcKey";
			this.gcTypeKey.Bind = "InspectionType.InspectionTypeKey";
			this.gCheckTypeInspection.Columns.Add(this.gcTypeKey);
			this.gcType.Bind = "InspectionType.Code";
			this.gcType.LookupRule = "OnTradeLicenseProcessStateCheckTypesPopup";
			this.gCheckTypeInspection.Columns.Add(this.gcType);
			this.gcDescription.Bind = "InspectionType.Description";
			this.gCheckTypeInspection.Columns.Add(this.gcDescription);
			this.gcKey.Bind = "ProcessStateInspectionStatusCheckKey";
			this.gCheckTypeInspection.Columns.Add(this.gcKey);
			this.gCheckTypeInspection.OnDeleteRuleId = "OnCheckTypeGridDelete";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
