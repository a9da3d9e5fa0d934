/*
 * Grid linking a license type's review types to code violation groups, each link with effective
 * and expire dates, keyed by the link's own key.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The links of the review types of a license type to code violation groups: the type is picked with its popup, the group typed by its code.
	/// </summary>
	public class TradeReviewTypeCodeViolationGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Names add and update rules but no delete rule, unlike the other link grids here.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid grReviewTypeCVGrps;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcReviewType;
		/// <summary>
		/// Has no lookup rule, unlike gcReviewType, so the group is entered by its code.
		/// </summary>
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
			this.grReviewTypeCVGrps.Moniker = "ReviewTypeCodeViolationGroup";
			this.grReviewTypeCVGrps.KeyColumn = "gcKey";
			this.gcKey.Bind = "ReviewTypeCodeViolationGroupKey";
			this.grReviewTypeCVGrps.Columns.Add(this.gcKey);
			this.gcReviewType.Bind = "ReviewType.Code";
			this.gcReviewType.LookupRule = "CVReviewTypePopup";
			this.grReviewTypeCVGrps.Columns.Add(this.gcReviewType);
			this.gcCVGrp.Bind = "CodeViolationGroup.Code";
			this.grReviewTypeCVGrps.Columns.Add(this.gcCVGrp);
			this.gcEffDate.Bind = "EffectiveDate";
			this.grReviewTypeCVGrps.Columns.Add(this.gcEffDate);
			this.gcExpDate.Bind = "ExpireDate";
			this.grReviewTypeCVGrps.Columns.Add(this.gcExpDate);
			this.grReviewTypeCVGrps.OnAddRuleId = "ReviewCVGrpAdd";
			this.grReviewTypeCVGrps.OnUpdateRuleId = "ReviewCVGrpUpdate";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
