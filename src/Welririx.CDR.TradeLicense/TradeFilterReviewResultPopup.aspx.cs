using System;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the filtered code popup on review results: the license categories' page.
	/// </summary>
	public class TradeFilterReviewResultPopup : TradeFilterLicenseCategoryPopup
	{
	}
}
