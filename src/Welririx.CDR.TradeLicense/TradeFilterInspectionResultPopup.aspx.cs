using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the filtered code popup on inspection results: the license categories' page.
	/// </summary>
	public class TradeFilterInspectionResultPopup : TradeFilterLicenseCategoryPopup
	{
	}
}
