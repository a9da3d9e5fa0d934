/*
 * Lays out the schedules grid, bound under moniker InspectionSchedules: each row shows a
 * schedule's key, its inspection type code, the months between inspections and its milestone code.
 * Adding a row goes to rule OnCreateInspectionSchedule and double-clicking one goes to
 * OnEditInspectionSchedule.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The grid of the periodic inspection schedules of a license type or of a milestone: adding one, or opening one, opens the schedule editor.
	/// </summary>
	public class TradeInspectionSchedulesGridAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridInspectionSchedules;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcInspType;
		protected Welririx.UI.Web.Controls.GridColumn gcFrequency;
		protected Welririx.UI.Web.Controls.GridColumn gcProcessState;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the grid's bindings and rules are
		/// already set when the base initialisation runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.gridInspectionSchedules.Moniker = "InspectionSchedules";
			this.gridInspectionSchedules.KeyColumn = "gcKey";
			this.gcKey.Bind = "PeriodicInspectionScheduleSetupKey";
			this.gridInspectionSchedules.Columns.Add(this.gcKey);
			this.gcInspType.Bind = "InspectionType.Code";
			this.gridInspectionSchedules.Columns.Add(this.gcInspType);
			this.gcFrequency.Bind = "FrequencyMonths";
			this.gridInspectionSchedules.Columns.Add(this.gcFrequency);
			this.gcProcessState.Bind = "AddOnProcessState.Code";
			this.gridInspectionSchedules.Columns.Add(this.gcProcessState);
			this.gridInspectionSchedules.OnAddRuleId = "OnCreateInspectionSchedule";
			this.gridInspectionSchedules.OnDoubleClickRuleId = "OnEditInspectionSchedule";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
