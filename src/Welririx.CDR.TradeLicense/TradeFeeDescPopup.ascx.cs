/*
 * Lays out the fee type search view: a description edit box and a grid of FeeType rows keyed by
 * gcKey, whose double-click raises rule "OnSelect".
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The search view of the fee types of a license type, by description.
	/// </summary>
	public class TradeFeeDescPopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebFeeDescription;
		/// <summary>
		/// KeyColumn names gcKey, the FeeTypeKey column, so a row's key is its fee type key.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gFeeTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeCode;
		protected Welririx.UI.Web.Controls.GridColumn gcFeeDescription;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebFeeDescription.Bind = "FeeType.FeeLibraryType.FeeDescription";
			this.gFeeTypes.Moniker = "Welririx.CDR.TradeLicense.FeeType";
			this.gFeeTypes.KeyColumn = "gcKey";
			this.gcKey.Bind = "FeeType.FeeTypeKey";
			this.gFeeTypes.Columns.Add(this.gcKey);
			this.gcFeeCode.Bind = "FeeType.FeeLibraryType.FeeCode";
			this.gFeeTypes.Columns.Add(this.gcFeeCode);
			this.gcFeeDescription.Bind = "FeeType.FeeLibraryType.FeeDescription";
			this.gFeeTypes.Columns.Add(this.gcFeeDescription);
			this.gFeeTypes.OnDoubleClickRuleId = "OnSelect";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
