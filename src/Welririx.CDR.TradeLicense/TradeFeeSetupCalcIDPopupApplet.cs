using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The formula popup: it lists the formulas held for a business event (the component's moniker and the
	/// event's name, such as "Welririx.CDR.TradeLicense.TradeLicense" and "ExpirationDateFormula"); the user picks
	/// one and the popup closes with the grid's state, whose selected key is the formula's key and whose
	/// "dispName" cell is its name. Closing the window picks none.
	/// </summary>
	public class TradeFeeSetupCalcIDPopupApplet : ChildVisualApplet
	{
		/// <summary>
		/// The page's grid uses this id as its moniker.
		/// </summary>
		private const string m_FORMULAS_ID = "Formulas";

		public TradeFeeSetupCalcIDPopupApplet()
		{
		}

		protected override string PageUrl
		{
			get { return PagePath + "/TradeFeeSetupCalcIDPopup.aspx"; }
		}

		/// <summary>
		/// Opens the popup on the formulas of the event; the access ids are those of viewing, adding and
		/// updating the event's formulas.
		/// </summary>
		public Result InitView(string sMoniker, string sEventName, string sTitle, int nViewAccessId, int nAddAccessId, int nUpdateAccessId)
		{
			Result result = Result.Success;
			try
			{
				IWelririxEvent oEvent = (IWelririxEvent)NewComponent("Welririx.Core.WelririxEvent");
				// The event is looked up by the family and component names split from the moniker,
				// plus the event name.
				oEvent.ProductFamilyName = Moniker.GetFamilyName(sMoniker);
				oEvent.BusinessObjectName = Moniker.GetCompName(sMoniker);
				oEvent.Name = sEventName;
				result = oEvent.Load();
				if (result.IsSuccess)
				{
					// The formulas are added only after the event loads, so a failed load never
					// opens the window.
					CompList.Add(oEvent.AssociatedEvents, m_FORMULAS_ID);
					result = OpenModalWindow(PageUrl, 500, 400, sTitle);
				}
			}
			catch (Exception e)
			{
				// Any failure comes back as error 21 and is also shown to the user. Nothing is
				// rethrown.
				result = new Result(21, ResultSeverity.Error, "Could not open the formula popup.", e);
				OpenErrorBox(e);
			}
			return result;
		}

		public Result InitView(bool modal, string sMoniker, string sEventName, int nFormulaKey, string sTitle, int nViewAccessId, int nAddAccessId, int nUpdateAccessId)
		{
			return InitView(sMoniker, sEventName, sTitle, nViewAccessId, nAddAccessId, nUpdateAccessId);
		}

		/// <summary>
		/// The user picked the selected formula.
		/// </summary>
		public Result OnSelectFormula()
		{
			GridState oState = FindGridState("CalcGrid");
			// With no grid state or no selected row, the popup stays open and shows a message.
			if (oState == null || oState.SelectedKey == null)
				return SetValidationMessage("CalcGrid", "Select a formula.");
			return CloseModalView(oState);
		}
	}
}
