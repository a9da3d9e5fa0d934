using Welririx.Core;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The check-type popup on the condition types of a license type.
	/// </summary>
	public class TradeConditionTypePopupApplet : TradeProcessManagerCheckTypePopupApplet
	{
		public Result InitView(bool modal, int nLicenseTypeKey)
		{
			// The modal flag isn't passed on. Only the kind, title and license type key differ
			// among the three popups.
			return InitView("", "Condition", "Condition Types", nLicenseTypeKey);
		}
	}

	/// <summary>
	/// The check-type popup on the review types of a license type.
	/// </summary>
	public class TradeReviewTypePopupApplet : TradeProcessManagerCheckTypePopupApplet
	{
		public Result InitView(bool modal, int nLicenseTypeKey)
		{
			// Same call as the condition popup, with the review kind and title.
			return InitView("", "Review", "Review Types", nLicenseTypeKey);
		}
	}

	/// <summary>
	/// The check-type popup on the inspection types of a license type.
	/// </summary>
	public class TradeInspectionTypePopupApplet : TradeProcessManagerCheckTypePopupApplet
	{
		public Result InitView(bool modal, int nLicenseTypeKey)
		{
			// Same call as the condition popup, with the inspection kind and title.
			return InitView("", "Inspection", "Inspection Types", nLicenseTypeKey);
		}
	}
}
