/*
 * Search view for milestones: ebCode filters on the milestone code, and the grid over
 * LicenseProcessState shows code, key and display order, running OnSelect on double-click.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The search view of a license type's milestones, by code.
	/// </summary>
	public class TradeProcessStatePopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebCode;
		protected Welririx.UI.Web.Controls.Grid gProcessStates;
		/// <summary>
		/// Serves as the grid's key column, so rows are identified by their code rather than by
		/// gcProcessStateKey.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcCode;
		protected Welririx.UI.Web.Controls.GridColumn gcProcessStateKey;
		protected Welririx.UI.Web.Controls.GridColumn gcDisplayOrder;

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
			this.ebCode.Bind = "LicenseProcessState.Code";
			this.gProcessStates.Moniker = "Welririx.CDR.TradeLicense.LicenseProcessState";
			this.gProcessStates.KeyColumn = "gcCode";
			this.gcCode.Bind = "LicenseProcessState.Code";
			this.gProcessStates.Columns.Add(this.gcCode);
			this.gcProcessStateKey.Bind = "LicenseProcessState.ProcessStateKey";
			this.gProcessStates.Columns.Add(this.gcProcessStateKey);
			this.gcDisplayOrder.Bind = "LicenseProcessState.DisplayOrder";
			this.gProcessStates.Columns.Add(this.gcDisplayOrder);
			this.gProcessStates.OnDoubleClickRuleId = "OnSelect";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
