using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The review result lookup of the filter code manager: the filtered code popup on all review results,
	/// searched from the code the cell holds, returning the grid's state (its selected key is the code).
	/// </summary>
	public class TradeReviewResultCodePopupApplet : TradeFilterCodePopupApplet
	{
		/// <summary>
		/// Searches all review results, starting from the given result's code. oResult is
		/// dereferenced, so it must not be null.
		/// </summary>
		public Result InitView(IReviewResult oResult)
		{
			return InitView(CDRFilterCodeGroupType.ReviewResult, null, oResult.Code);
		}

		/// <summary>
		/// Declared with new, so it replaces the base OnSelect only when called through this type.
		/// </summary>
		public new Result OnSelect()
		{
			// Closes only when a row is selected, returning the whole grid state. With no
			// selection the popup stays open and success is returned.
			GridState oState = (GridState)GetControlValue("gFilterCodePopup");
			return oState != null && oState.SelectedKey != null ? CloseModalView(oState) : Result.Success;
		}
	}

	/// <summary>
	/// The inspection result lookup of the filter code manager: the filtered code popup on all inspection
	/// results, returning the grid's state.
	/// </summary>
	public class TradeInspectionResultCodePopupApplet : TradeFilterCodePopupApplet
	{
		public Result InitView(IInspectionResult oResult)
		{
			// oResult is dereferenced, so it must not be null.
			return InitView(CDRFilterCodeGroupType.InspResult, null, oResult.Code);
		}

		public new Result OnSelect()
		{
			// Same rule as the review lookup: the popup closes only on a selected row.
			GridState oState = (GridState)GetControlValue("gFilterCodePopup");
			return oState != null && oState.SelectedKey != null ? CloseModalView(oState) : Result.Success;
		}
	}
}
