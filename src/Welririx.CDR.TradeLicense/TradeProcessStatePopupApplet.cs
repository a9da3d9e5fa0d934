/*
 * Runs a search popup for license process states that can be limited to one license type. The type
 * key is kept in session under a key prefixed by the view instance id, so each popup instance has
 * its own entry. PerformSearch reads that entry and adds it as an extra filter before delegating
 * to the base search. CleanUpStateSettings removes the entry before the base cleanup runs.
 */
using Welririx.Core;
using Welririx.Exceptions;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Search;

namespace Welririx.CDR.TradeLicense
{
	public class TradeProcessStatePopupApplet : SearchApplet
	{
		public TradeProcessStatePopupApplet()
		{
		}

		protected string SessionApplTypeKey
		{
			get { return VContext.InstanceId + "_APPLTYPEKEY"; }
		}

		public override Result InitView()
		{
			return InitView(true, base.PagePath + "/TradeProcessStatePopup.ascx");
		}

		public Result InitView(bool modal)
		{
			return InitView(modal, true, base.PagePath + "/TradeProcessStatePopup.ascx", new DBOperativeCollection());
		}

		/// <summary>
		/// The key is written to session after the view opens, whatever the result of the open, and
		/// PerformSearch expects the entry to be there. It unboxes the entry straight to int.
		/// </summary>
		public Result InitView(bool modal, int nTradeApplTypeKey)
		{
			Result result = InitView(modal);
			VContext.Session[SessionApplTypeKey] = nTradeApplTypeKey;
			return result;
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result result = Result.Success;
			int nApplTypeKey = (int)VContext.Session[SessionApplTypeKey];

			// If the first condition has an empty value, it is dropped so it does not act as a
			// real filter.
			if (wheres == null)				
			{
				wheres = new DBOperativeCollection();
			}
			else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
			{
				wheres.RemoveAt(0);// dummy condition
			}

			if (wheres != null)
			{
				//Restrict the search to the license type
				if (nApplTypeKey > 1)
				{
					wheres.Add(new IDOperativeByCommonID("CDR.TradeLicense", "LicenseProcessState.LicenseType.LicenseTypeKey", ComparisonOperator.EQ, nApplTypeKey));
				}

				result = base.PerformSearch(wheres, substitute);
			}
			return result;
		}

		//Need to cleanup the viewcontext so the session key can REALLY be removed
		protected override void CleanUpStateSettings()
		{
			if ( VContext.Session != null && VContext.Session[SessionApplTypeKey] != null )
			{
				VContext.Session.Remove(SessionApplTypeKey);
			}

			base.CleanUpStateSettings();
		}

	}
}
