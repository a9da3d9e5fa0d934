using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	///		Summary description for TradeProcessManagerCheckTypeGrid.
	/// </summary>
	public abstract class TradeProcessManagerCheckTypeGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Must match the grid's ID in the .ascx markup; ASP.NET fills this field by name,
		/// otherwise it stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gCheckType;


		#region Page Control and Event Handler
		/// <summary>
		/// Empty, but InitializeComponent subscribes it to Load, so deleting it means deleting that
		/// line too.
		/// </summary>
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
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		#endregion
	}
}
