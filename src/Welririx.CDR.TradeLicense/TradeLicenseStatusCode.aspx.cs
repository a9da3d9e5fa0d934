/*
 * Code-behind for a page with a grid of trade license status codes. OnInit runs
 * InitializeComponent before the base initialisation, so the grid moniker, key column and column
 * bindings are set first.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Events;

/// <summary>
///		Summary description for TradeLicenseStatusCode
/// </summary>
namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Summary description for TradeLicenseStatusCode.
	/// </summary>
	public class TradeLicenseStatusCode : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GridColumn gcAGKey;
		protected Welririx.UI.Web.Controls.GridColumn gcGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcObjectModel;
		protected Welririx.UI.Web.Controls.GridColumn gcProperties;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		/// <summary>
		/// Uses the moniker "TradeStatusCode"; gcKey is its key column, and gcKey and gcStatus are
		/// both bound to Code.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gStatusCode;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;
		protected Welririx.UI.Web.Controls.GridColumn gcStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;

		private void Page_Load(object sender, System.EventArgs e)
		{
						
		}

		#region Overrides
		protected override void OnInit(EventArgs e)
		{
			// The designer method fills gStatusCode's columns and attaches Page_Load before
			// base.OnInit runs.
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion

		#region Web Form Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.gStatusCode.Moniker = "TradeStatusCode";
			this.gStatusCode.KeyColumn = "gcKey";
			this.gcKey.Bind = "Code";
			this.gcStatus.Bind = "Code";
			this.gcDescription.Bind = "Description";
			this.gcEffectiveDate.Bind = "EffectiveDate";
			this.gcExpireDate.Bind = "ExpireDate";
			this.gStatusCode.Columns.Add(this.gcKey);
			this.gStatusCode.Columns.Add(this.gcStatus);
			this.gStatusCode.Columns.Add(this.gcDescription);
			this.gStatusCode.Columns.Add(this.gcEffectiveDate);
			this.gStatusCode.Columns.Add(this.gcExpireDate);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
