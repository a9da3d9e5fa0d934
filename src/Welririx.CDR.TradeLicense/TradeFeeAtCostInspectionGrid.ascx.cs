/*
 * Binds the grid to the fee type's inspection types, showing each through its InspectionType
 * reference and keying rows by InspectionTypeKey; adding raises OnFeeInspectionTypePopup, and no
 * update or delete rule is set.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The inspection types that an at-cost fee type is charged for: adding one picks it in the inspection type popup.
	/// </summary>
	public class TradeFeeAtCostInspectionGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridFeeTypeInspection;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Runs InitializeComponent first so the grid is bound before Init.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.gridFeeTypeInspection.Moniker = "FeeType.InspectionTypes";
			this.gridFeeTypeInspection.KeyColumn = "gcKey";
			this.gcKey.Bind = "InspectionType.InspectionTypeKey";
			this.gridFeeTypeInspection.Columns.Add(this.gcKey);
			this.gcType.Bind = "InspectionType.Code";
			this.gridFeeTypeInspection.Columns.Add(this.gcType);
			this.gcDescription.Bind = "InspectionType.Description";
			this.gridFeeTypeInspection.Columns.Add(this.gcDescription);
			this.gridFeeTypeInspection.OnAddRuleId = "OnFeeInspectionTypePopup";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
