/*
 * Lays out the popup's grid. Double-clicking a row goes to rule OnGridSelect, and selecting a row
 * goes to OnRowSelected.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The page of the license detail types popup: the grid that the popup fills with the detail types found.
	/// </summary>
	public class TradeLicenseDetailsPopup : Page
	{
		protected Welririx.UI.Web.Controls.Grid DetailTypeGrid;
		/// <summary>
		/// Every bind path goes through LicenseDetailType, so each row item holds a detail type and
		/// is keyed by that type's key.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcProcessState;
		protected Welririx.UI.Web.Controls.GridColumn gcClassName;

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
			this.DetailTypeGrid.KeyColumn = "gcKey";
			this.gcKey.Bind = "LicenseDetailType.LicenseDetailTypeKey";
			this.DetailTypeGrid.Columns.Add(this.gcKey);
			this.gcDescription.Bind = "LicenseDetailType.Description";
			this.DetailTypeGrid.Columns.Add(this.gcDescription);
			this.gcProcessState.Bind = "LicenseDetailType.AddOnProcessState.Code";
			this.DetailTypeGrid.Columns.Add(this.gcProcessState);
			this.gcClassName.Bind = "LicenseDetailType.ClassName";
			this.DetailTypeGrid.Columns.Add(this.gcClassName);
			this.DetailTypeGrid.OnDoubleClickRuleId = "OnGridSelect";
			this.DetailTypeGrid.OnSelectRuleId = "OnRowSelected";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
