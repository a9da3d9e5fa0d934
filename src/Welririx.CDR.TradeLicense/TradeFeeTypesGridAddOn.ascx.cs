/*
 * Lays out a grid over LicenseType.FeeTypes keyed by FeeTypeKey, with code, description and
 * milestone columns, and rules for add, double-click update and delete.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the fee types of a license type, with the milestone of each.
	/// </summary>
	public class TradeFeeTypesGridAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridFeeTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeCode;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeDescription;
		/// <summary>
		/// Protected so TradeFeeTypesGrid can hide it after base.OnInit has bound and added it.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcProcess1;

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
			this.gridFeeTypes.Moniker = "LicenseType.FeeTypes";
			this.gridFeeTypes.KeyColumn = "gcKey";
			this.gcKey.Bind = "FeeTypeKey";
			this.gridFeeTypes.Columns.Add(this.gcKey);
			this.gcFeeCode.Bind = "FeeLibraryType.FeeCode";
			this.gridFeeTypes.Columns.Add(this.gcFeeCode);
			this.gcFeeDescription.Bind = "FeeLibraryType.FeeDescription";
			this.gridFeeTypes.Columns.Add(this.gcFeeDescription);
			this.gcProcess1.Bind = "AddOnProcessState.Code";
			this.gridFeeTypes.Columns.Add(this.gcProcess1);
			this.gridFeeTypes.OnAddRuleId = "OnAddFeeType";
			this.gridFeeTypes.OnDoubleClickRuleId = "OnUpdateFeeType";
			this.gridFeeTypes.OnDeleteRuleId = "OnDeleteFeeType";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
