using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.CDR;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	///		Summary description for TradeProcessManagerCheckTypePopup.
	/// </summary>
	public class TradeProcessManagerCheckTypePopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Grid gCheckTypes;
		protected Welririx.UI.Web.Controls.GridColumn gcCheckTypeId;
		protected Welririx.UI.Web.Controls.GridColumn gcCheckType;
		protected Welririx.UI.Web.Controls.GridColumn gcTableName;
		protected Welririx.UI.Web.Controls.NavigationBar nbCheckType;

		/// <summary>
		/// Lets the hosting applet reach the check type grid, for example to read its selection.
		/// </summary>
		public Welririx.UI.Web.Controls.Grid SelectionGrid { get { return gCheckTypes; }}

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
			// InitializeComponent runs first so the grid's key column, columns and double-click
			// rule are set before base initialisation.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.gCheckTypes.KeyColumn = "gcCheckTypeId";
			this.gCheckTypes.Columns.Add(this.gcCheckTypeId);
			this.gCheckTypes.Columns.Add(this.gcCheckType);
			this.gCheckTypes.Columns.Add(this.gcTableName);
			this.gCheckTypes.OnDoubleClickRuleId = "OnCheckTypeSelect";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		#endregion

	}
}
