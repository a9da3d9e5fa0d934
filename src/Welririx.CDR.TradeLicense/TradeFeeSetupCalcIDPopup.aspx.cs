using System;

namespace Welririx.CDR.TradeLicense 
{
	/// <summary>
	/// The formula list page. The grid's "Formulas" moniker must match the id under which the
	/// applet adds the event's formulas.
	/// </summary>
	public class TradeFeeSetupCalcIDPopup : Welririx.UI.Web.Controls.Page 
	{
		protected Welririx.UI.Web.Controls.GridColumn intName;
		protected Welririx.UI.Web.Controls.GridColumn dispName;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Grid CalcGrid;
		/// <summary>
		/// The applet finds the grid state as "CalcGrid". intName holds HandlerKey and is the key
		/// column, and dispName is added first.
		/// </summary>
		public Welririx.UI.Web.Controls.Grid SelectionGrid
		{
			get {return CalcGrid;}
		}
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.CalcGrid.Moniker = "Formulas";
			this.CalcGrid.KeyColumn = "intName";
			this.intName.Bind = "HandlerKey";
			this.dispName.Bind = "HandlerDisplayName";
			this.CalcGrid.Columns.Add(this.dispName);
			this.CalcGrid.Columns.Add(this.intName);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
