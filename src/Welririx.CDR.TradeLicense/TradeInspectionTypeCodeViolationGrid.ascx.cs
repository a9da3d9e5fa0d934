/*
 * Lays out the grid of links between inspection types and code violation groups, bound under
 * moniker InspectionTypeCodeViolationGroup and keyed by each link's own key. New rows go to rule
 * InspCVGrpAdd and changed rows go to InspCVGrpUpdate; no delete rule is set.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The links of the inspection types of a license type to code violation groups: the type is picked with its popup, the group typed by its code.
	/// </summary>
	public class TradeInspectionTypeCodeViolationGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid grInspTypeCVGrps;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		/// <summary>
		/// The inspection type code is the only column with a lookup, rule CVInspTypePopup.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcInspType;
		protected Welririx.UI.Web.Controls.GridColumn gcCVGrp;
		protected Welririx.UI.Web.Controls.GridColumn gcEffDate;
		protected Welririx.UI.Web.Controls.GridColumn gcExpDate;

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
			this.grInspTypeCVGrps.Moniker = "InspectionTypeCodeViolationGroup";
			this.grInspTypeCVGrps.KeyColumn = "gcKey";
			this.gcKey.Bind = "InspectionTypeCodeViolationGroupKey";
			this.grInspTypeCVGrps.Columns.Add(this.gcKey);
			this.gcInspType.Bind = "InspectionType.Code";
			this.gcInspType.LookupRule = "CVInspTypePopup";
			this.grInspTypeCVGrps.Columns.Add(this.gcInspType);
			this.gcCVGrp.Bind = "CodeViolationGroup.Code";
			this.grInspTypeCVGrps.Columns.Add(this.gcCVGrp);
			this.gcEffDate.Bind = "EffectiveDate";
			this.grInspTypeCVGrps.Columns.Add(this.gcEffDate);
			this.gcExpDate.Bind = "ExpireDate";
			this.grInspTypeCVGrps.Columns.Add(this.gcExpDate);
			this.grInspTypeCVGrps.OnAddRuleId = "InspCVGrpAdd";
			this.grInspTypeCVGrps.OnUpdateRuleId = "InspCVGrpUpdate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
