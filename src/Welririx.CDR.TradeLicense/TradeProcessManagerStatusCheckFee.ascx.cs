/*
 * Sets up the grid of a status check's fee items. Rows come from the check's
 * ProcessStateFeeStatusChecks and show each fee type's library code and description. They are
 * keyed by gcKey, the check item's own key, and deleting a row names the OnCheckTypeGridDelete
 * rule.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The items of a status check on fees: a fee type of the license type, by its fee code.
	/// </summary>
	public class TradeProcessManagerStatusCheckFee : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gCheckTypeFee;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeCode;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeType;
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
			this.gCheckTypeFee.Moniker = "ProcessStateStatusCheck.ProcessStateFeeStatusChecks";
			this.gCheckTypeFee.KeyColumn = "gcKey";
			this.gcFeeCode.Bind = "FeeType.FeeLibraryType.FeeCode";
			this.gCheckTypeFee.Columns.Add(this.gcFeeCode);
			this.gcFeeType.Bind = "FeeType.FeeLibraryType.FeeDescription";
			this.gCheckTypeFee.Columns.Add(this.gcFeeType);
			this.gcKey.Bind = "ProcessStateFeeStatusCheckKey";
			this.gCheckTypeFee.Columns.Add(this.gcKey);
			this.gCheckTypeFee.OnDeleteRuleId = "OnCheckTypeGridDelete";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
