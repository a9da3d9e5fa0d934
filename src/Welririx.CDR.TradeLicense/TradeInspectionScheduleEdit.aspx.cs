using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the periodic inspection schedule editor: the inspection type, picked with its popup, the months between inspections, and the milestone, shown when the schedule is a milestone's.
	/// </summary>
	public class TradeInspectionScheduleEdit : Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
		protected Welririx.UI.Web.Controls.EditBox ebFrequency;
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

		/// <summary>
		/// All three boxes bind to the component the applet registers as InspectionSchedule. The
		/// milestone box is read-only, and the applet shows it only for a milestone's schedule.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebInspectionType.Moniker = "InspectionSchedule";
			this.ebInspectionType.Bind = "InspectionType.Code";
			this.ebInspectionType.LookupRule = "OnInspectionTypePopup";
			this.ebFrequency.Moniker = "InspectionSchedule";
			this.ebFrequency.Bind = "FrequencyMonths";
			this.ebProcessState.Moniker = "InspectionSchedule";
			this.ebProcessState.Bind = "AddOnProcessState.Code";
			this.ebProcessState.Enabled = false;
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
