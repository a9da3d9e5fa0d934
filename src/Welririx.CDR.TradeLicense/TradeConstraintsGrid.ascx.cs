/*
 * Declares the constraint grid with no moniker and no column bindings, so every row and value
 * comes from whatever fills it; only updates raise a rule, OnUpdateConstraint, and rows are keyed
 * by gcConstraintKey.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The constraints of a license type or of a milestone: the applet fills the grid row by row.
	/// </summary>
	public class TradeConstraintsGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gConstraintsGrid;
		protected Welririx.UI.Web.Controls.GridColumn gcConstraint;
		protected Welririx.UI.Web.Controls.GridColumn gcSetting;
		protected Welririx.UI.Web.Controls.GridColumn gcConstraintKey;
		protected Welririx.UI.Web.Controls.GridColumn gcApplTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcMilestoneKey;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent adds the columns before the base Init runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.gConstraintsGrid.KeyColumn = "gcConstraintKey";
			this.gConstraintsGrid.Columns.Add(this.gcConstraint);
			this.gConstraintsGrid.Columns.Add(this.gcSetting);
			this.gConstraintsGrid.Columns.Add(this.gcConstraintKey);
			this.gConstraintsGrid.Columns.Add(this.gcApplTypeKey);
			this.gConstraintsGrid.Columns.Add(this.gcMilestoneKey);
			this.gConstraintsGrid.OnUpdateRuleId = "OnUpdateConstraint";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
