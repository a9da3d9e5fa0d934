using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The editor of a periodic inspection schedule of a license type, or of one of its milestones: the inspection
	/// type, one of the license type's, picked with its popup, and the months between inspections. Saving stores
	/// the schedule and closes the editor; its caller then reloads the schedules.
	/// </summary>
	public class TradeInspectionScheduleEditApplet : ChildVisualApplet
	{
		/// <summary>
		/// This is the ID that InitView registers the schedule under. The page's boxes find the
		/// schedule through it as their moniker.
		/// </summary>
		private const string m_SCHEDULE_ID = "InspectionSchedule";

		public TradeInspectionScheduleEditApplet()
		{
		}

		protected override string PageUrl
		{
			get { return PagePath + "/TradeInspectionScheduleEdit.aspx"; }
		}

		/// <summary>
		/// Opens the editor on the schedule; bTreeSelected tells that it is a milestone's, whose milestone it shows.
		/// </summary>
		public Result InitView(IPeriodicInspectionScheduleSetup oSchedule, bool bTreeSelected)
		{
			Result result = Result.Success;
			try
			{
				CompList.Add(oSchedule, m_SCHEDULE_ID);
				SaveStateValue("TreeSelected", bTreeSelected);
				result = OpenModalWindow(PageUrl, 400, 300, "Periodic Inspection Schedule");
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			EditBox ebProcessState = FindControl("ebProcessState") as EditBox;
			if (ebProcessState != null)
				ebProcessState.Visible = (bool)GetStateValue("TreeSelected");
			return Result.Success;
		}

		public Result OnInspectionTypePopup()
		{
			IPeriodicInspectionScheduleSetup oSchedule = (IPeriodicInspectionScheduleSetup)CompList.GetByID(m_SCHEDULE_ID);
			// The popup is given the schedule's license type key, so the schedule must already
			// carry its LicenseType.
			return CallChildApplet("Welririx.CDR.TradeLicense.TradeInspectionTypePopupApplet", new EventDelegate(InspectionTypePopupClosed), true, oSchedule.LicenseType.LicenseTypeKey);
		}

		public Result InspectionTypePopupClosed(params object[] val)
		{
			// Closing the popup with no row selected leaves the box unchanged. Otherwise the first
			// selected row's gcCode fills it.
			if (val != null && val.Length > 0 && val[0] is GridState && ((GridState)val[0]).SelectedRows.Count > 0)
				return SetControlValue("ebInspectionType", ((GridState)val[0]).SelectedRows[0].Cells["gcCode"].Value);
			return Result.Success;
		}

		/// <summary>
		/// Stores the schedule, whose inspection type must be one of the license type's.
		/// </summary>
		public Result OnSaveSchedule()
		{
			Result result = Result.Success;
			try
			{
				IPeriodicInspectionScheduleSetup oSchedule = (IPeriodicInspectionScheduleSetup)CompList.GetByID(m_SCHEDULE_ID);
				// A fresh InspectionType checks the typed code against the schedule's license
				// type. Its resolved key then replaces the schedule's type key, and LoadByKey
				// fills in the rest of the type.
				IInspectionType oType = (IInspectionType)NewComponent("Welririx.CDR.TradeLicense.InspectionType");
				oType.Code = oSchedule.InspectionType.Code;
				oType.LicenseType = oSchedule.LicenseType;
				result = oType.ValidateInspectionType();
				if (result.HasFailed || result.IsNoDataFound)
					return SetValidationMessage("ebInspectionType", "Invalid value for Inspection Type");
				oSchedule.InspectionType.InspectionTypeKey = oType.InspectionTypeKey;
				oSchedule.InspectionType.LoadByKey();
				result = oSchedule.BeginTransaction("OnSaveSchedule");
				// A key above 1 updates an existing schedule. A key of 0 or 1 adds a new one.
				result += oSchedule.PeriodicInspectionScheduleSetupKey > 1 ? oSchedule.Update() : oSchedule.Add();
				if (result.IsSuccess)
				{
					oSchedule.CommitTransaction("OnSaveSchedule");
					result = CloseModalView();
				}
				else
					oSchedule.RollBackTransaction("OnSaveSchedule");
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}
	}
}
