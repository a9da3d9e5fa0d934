/*
 * Ties two controls to the FilterGroup moniker: a required Name edit box and a ShowAllCode check
 * box.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of a filter group: its name and whether it shows all codes.
	/// </summary>
	public class TradeFilterCodeManagerFilterGroup : Page
	{
		/// <summary>
		/// The only field marked Required on this page.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebGroupName;
		protected Welririx.UI.Web.Controls.CheckBox cbShowAllCode;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Set before base.OnInit raises Init.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.ebGroupName.Moniker = "FilterGroup";
			this.ebGroupName.Bind = "Name";
			this.ebGroupName.Required = true;
			this.cbShowAllCode.Moniker = "FilterGroup";
			this.cbShowAllCode.Bind = "ShowAllCode";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
