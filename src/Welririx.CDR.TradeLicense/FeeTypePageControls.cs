using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// What the markup of each fee type page sets alike: the controls bound to the fee type ("FeeType"), with
	/// their lookups, and the items of the quantity and value drop-downs.
	/// </summary>
	internal static class FeeTypePageControls
	{
		internal static void Initialize(EditBox ebFeeCode, EditBox ebFeeDescription, EditBox ebFeeGroup, EditBox ebEffectiveDate, EditBox ebExpireDate,
			EditBox ebProcessState, EditBox ebConditionFormula, DropDownBox ddbFeeQty, DropDownBox ddbFeeValue)
		{
			// Only the code, process state and formula boxes get a lookup rule; the others pass an
			// empty one.
			Bind(ebFeeCode, "FeeLibraryType.FeeCode", "OnFeeLibraryPopup");
			Bind(ebFeeDescription, "FeeLibraryType.FeeDescription", "");
			Bind(ebFeeGroup, "FeeGroup", "");
			Bind(ebEffectiveDate, "EffectiveDate", "");
			Bind(ebExpireDate, "ExpireDate", "");
			Bind(ebProcessState, "AddOnProcessState.Code", "OnApTypePopup");
			Bind(ebConditionFormula, "AddOnConditionFormula.HandlerDisplayName", "OnFeeConditionFormulaPopup");
			// Each item's ID, text and value are the same name, one of the quantity or value
			// choices.
			ddbFeeQty.AddItem(Item("QtyDecimalValue"));
			ddbFeeQty.AddItem(Item("QtyCalculationID"));
			ddbFeeValue.AddItem(Item("ValDecimalValue"));
			ddbFeeValue.AddItem(Item("ValCalculationID"));
		}

		internal static void Bind(EditBox box, string bind, string lookupRule)
		{
			// Every box binds to the component listed as "FeeType"; the bind paths are relative to
			// it.
			box.Moniker = "FeeType";
			box.Bind = bind;
			box.LookupRule = lookupRule;
		}

		/// <summary>
		/// Also used outside the fee type pages, for the choices of the detail page wizard.
		/// </summary>
		internal static DropDownItem Item(string sValue)
		{
			DropDownItem ddItem = new DropDownItem();
			ddItem.ID = sValue;
			ddItem.Text = sValue;
			ddItem.Value = sValue;
			return ddItem;
		}
	}
}
