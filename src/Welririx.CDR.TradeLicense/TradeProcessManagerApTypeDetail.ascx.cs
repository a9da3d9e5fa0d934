using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	///		Summary description for TradeProcessManagerApTypeDetail.
	/// </summary>
	public class TradeProcessManagerApTypeDetail : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// These field names must match the control IDs in the markup; ASP.NET assigns each control
		/// to the field of the same name, so a renamed field stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.CheckBox cbIsInitialState;
		protected Welririx.UI.Web.Controls.CheckBox cbIsCompleted;
		protected Welririx.UI.Web.Controls.NavigationBar nbTradeProcessManagerApTypeDetail;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.EditBox ebApType;

		#region Page Control and Event Handler
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Runs after InitializeComponent, so HeaderTitle is already set when the base OnInit
			// runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "License Type Milestone";

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
#endregion

	}
}
