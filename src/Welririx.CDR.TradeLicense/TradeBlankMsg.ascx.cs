using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// Shown, empty, for the codes of a group that shows all codes: there are none to link.
	/// </summary>
	public class TradeBlankMsg : System.Web.UI.UserControl
	{

		/// <summary>
		/// Nothing to load: a group that shows all codes has none to link.
		/// </summary>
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
