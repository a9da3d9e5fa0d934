using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The popup of the fee types of a license type: it opens on those whose description contains the given fee
	/// type's, and returns the one picked (its description in the third column).
	/// </summary>
	public class TradeFeeDescPopupApplet : SearchApplet
	{
		/// <summary>
		/// Appended to PagePath when the view opens.
		/// </summary>
		private const string m_SEARCHVIEW = "/TradeFeeDescPopup.ascx";

		public TradeFeeDescPopupApplet()
		{
		}

		public Result InitView(IFeeType oFeeType)
		{
			// Saved before the view opens, so that PerformSearch can read the license type key.
			SaveStateValue("LicTypeKey", oFeeType.LicenseType.LicenseTypeKey);
			Result result = InitView(true, true, PagePath + m_SEARCHVIEW);
			// Set after the view is initialized, so the search box starts with the given fee
			// type's description.
			SetControlValue("ebFeeDescription", oFeeType.FeeDescription);
			return result;
		}

		/// <summary>
		/// Only the fee types of the license type.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			// The license type filter is added to every search, on top of the user's criteria.
			wheres.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FeeType.LicenseType.LicenseTypeKey", ComparisonOperator.Equals, GetStateValue("LicTypeKey")));
			return base.PerformSearch(wheres, substitute);
		}
	}
}
