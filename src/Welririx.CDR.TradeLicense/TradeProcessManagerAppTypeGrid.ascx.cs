using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	///		Summary description for TradeProcessManagerAppTypeGrid.
	/// </summary>
	public abstract class TradeProcessManagerAppTypeGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Rows come from the LicenseTypeProcessStates reached through LicenseProcessState and are
		/// keyed by ProcessStateKey. Deleting a row runs the OnTradeApTypeProcessStateDelete rule.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gLicenseTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		/// <summary>
		/// Shows the license type name through each row's LicenseType reference.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcType;
		protected Welririx.UI.Web.Controls.GridColumn gcInitial;

		#region Page Control and Event Handler
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must precede base.OnInit so the columns and delete rule are set
		/// before the grid initialises.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.gLicenseTypes.Moniker = "LicenseProcessState.LicenseTypeProcessStates";
			this.gLicenseTypes.KeyColumn = "gcKey";
			this.gcKey.Bind = "ProcessStateKey";
			this.gLicenseTypes.Columns.Add(this.gcKey);
			this.gcType.Bind = "LicenseType.LicenseType";
			this.gLicenseTypes.Columns.Add(this.gcType);
			this.gcInitial.Bind = "IsInitialProcessState";
			this.gLicenseTypes.Columns.Add(this.gcInitial);
			this.gLicenseTypes.OnDeleteRuleId = "OnTradeApTypeProcessStateDelete";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		#endregion

	}
}
