/*
 * Runs a modal popup that lists condition, inspection or review check types for one process state,
 * and hands the row the user picks back to the caller. InitView stores the filter text, the kind
 * of check and the process state key in applet state, then opens the page. InitialLoad reads those
 * values back, builds grid columns for that kind and fills the grid through LoadCheckTypeGrid. The
 * search, select and close handlers run later against the same state. CleanUpStateSettings removes
 * the three values when the applet ends.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Exceptions;

namespace Welririx.CDR.TradeLicense
{
public class TradeProcessManagerCheckTypePopupApplet : ChildVisualApplet
{
	public TradeProcessManagerCheckTypePopupApplet()
	{
	}

	#region Overrides
	protected override string PageUrl
	{
		get { return PagePath + "/TradeProcessManagerAllCheckTypesPopup.aspx"; }
	}

	/// <summary>
	/// Needs InitView to have saved CheckType, Type and ProcessStateKey first; the ProcessStateKey
	/// value is unboxed straight to int.
	/// </summary>
	protected override Result InitialLoad()
	{
		Result result = Result.Success;

		result += base.InitialLoad();

		string CheckType = (string)GetStateValue("CheckType");
		string Type = (string)GetStateValue("Type");

		//Setup Grid
		if ( Type == "Condition" )
		{
			// Every branch gives the columns the ids gcCode, gcDesc, gcEffDate, gcExpDate and
			// gcKey, and these must match the DataTable columns made in SetupCheckTypeGridData, or
			// the appended rows will not line up. Only the heading and bind paths differ between
			// the kinds.
			Grid Grid = (Grid)FindControl("gAllCheckTypes");

			if ( Grid != null )
			{
				// The hidden gcKey column is the row key, and a double click sends the selected
				// row to OnCheckTypeSelect.
				Grid.UseBindForId = false;
				Grid.KeyColumn = "gcKey";
				Grid.SendSelectedRow = true;
				Grid.OnDoubleClickRuleId = "OnCheckTypeSelect";

				GridColumn gcCode = new GridColumn("gcCode", "Condition Type");
				if ( gcCode != null )
				{
					gcCode.Format = EditBox.TextFormats.Text;
					gcCode.MaxSize = 10;
					gcCode.Bind = "ConditionType";
				}

				GridColumn gcDesc = new GridColumn("gcDesc", "Description");
				if ( gcDesc != null )
				{
					gcDesc.Format = EditBox.TextFormats.Text;
					gcDesc.MaxSize = 300;
					gcDesc.Bind = "Description";
				}

				GridColumn gcEffDate = new GridColumn("gcEffDate", "Effective");
				if ( gcEffDate != null )
				{
					gcEffDate.Format = EditBox.TextFormats.Date;
					gcEffDate.Bind = "EffectiveDate";
				}

				GridColumn gcExpDate = new GridColumn("gcExpDate", "Expire");
				if ( gcExpDate != null )
				{
					gcExpDate.Format = EditBox.TextFormats.Date;
					gcExpDate.Bind = "ExpiredDate";
				}

				// The key stays in the row data but is never shown to the user.
				GridColumn gcKey = new GridColumn("gcKey", "Condition Type Key");
				if ( gcKey != null )
				{
					gcKey.Format = EditBox.TextFormats.Integer;
					gcKey.Bind = "ConditionTypeKey";
					gcKey.HideAlways = true;
				}

				Grid.Columns.Add(gcCode);
				Grid.Columns.Add(gcDesc);
				Grid.Columns.Add(gcEffDate);
				Grid.Columns.Add(gcExpDate);
				Grid.Columns.Add(gcKey);
			}
		}
		else if ( Type == "Inspection" )
		{
			// The inspection and review layouts bind their code column through a dotted path such
			// as InspectionType.Code, and leave the date columns without a Bind.
			Grid Grid = (Grid)FindControl("gAllCheckTypes");

			if ( Grid != null )
			{
				Grid.UseBindForId = false;
				Grid.KeyColumn = "gcKey";
				Grid.SendSelectedRow = true;
				Grid.OnDoubleClickRuleId = "OnCheckTypeSelect";

				GridColumn gcCode = new GridColumn("gcCode", "Inspection Type");
				if ( gcCode != null )
				{
					gcCode.Format = EditBox.TextFormats.Text;
					gcCode.MaxSize = 10;
					gcCode.Bind = "InspectionType.Code";
				}

				GridColumn gcDesc = new GridColumn("gcDesc", "Description");
				if ( gcDesc != null )
				{
					gcDesc.Format = EditBox.TextFormats.Text;
					gcDesc.MaxSize = 300;
					gcDesc.Bind = "Description";
				}

				GridColumn gcEffDate = new GridColumn("gcEffDate", "Effective");
				if ( gcEffDate != null )
				{
					gcEffDate.Format = EditBox.TextFormats.Date;
				}

				GridColumn gcExpDate = new GridColumn("gcExpDate", "Expire");
				if ( gcExpDate != null )
				{
					gcExpDate.Format = EditBox.TextFormats.Date;
				}

				GridColumn gcKey = new GridColumn("gcKey", "Inspection Type Key");
				if ( gcKey != null )
				{
					gcKey.Format = EditBox.TextFormats.Integer;
					gcKey.Bind = "InspectionTypeKey";
					gcKey.HideAlways = true;
				}

				Grid.Columns.Add(gcCode);
				Grid.Columns.Add(gcDesc);
				Grid.Columns.Add(gcEffDate);
				Grid.Columns.Add(gcExpDate);
				Grid.Columns.Add(gcKey);
			}
		}
		else if ( Type == "Review" )
		{
			Grid Grid = (Grid)FindControl("gAllCheckTypes");

			if ( Grid != null )
			{
				Grid.UseBindForId = false;
				Grid.KeyColumn = "gcKey";
				Grid.SendSelectedRow = true;
				Grid.OnDoubleClickRuleId = "OnCheckTypeSelect";

				GridColumn gcCode = new GridColumn("gcCode", "Review Type");
				if ( gcCode != null )
				{
					gcCode.Format = EditBox.TextFormats.Text;
					gcCode.MaxSize = 10;
					gcCode.Bind = "ReviewType.Code";
				}

				GridColumn gcDesc = new GridColumn("gcDesc", "Description");
				if ( gcDesc != null )
				{
					gcDesc.Format = EditBox.TextFormats.Text;
					gcDesc.MaxSize = 300;
					gcDesc.Bind = "Description";
				}

				GridColumn gcEffDate = new GridColumn("gcEffDate", "Effective");
				if ( gcEffDate != null )
				{
					gcEffDate.Format = EditBox.TextFormats.Date;
				}

				GridColumn gcExpDate = new GridColumn("gcExpDate", "Expire");
				if ( gcExpDate != null )
				{
					gcExpDate.Format = EditBox.TextFormats.Date;
				}

				GridColumn gcKey = new GridColumn("gcKey", "Review Type Key");
				if ( gcKey != null )
				{
					gcKey.Format = EditBox.TextFormats.Integer;
					gcKey.Bind = "ReviewTypeKey";
					gcKey.HideAlways = true;
				}

				Grid.Columns.Add(gcCode);
				Grid.Columns.Add(gcDesc);
				Grid.Columns.Add(gcEffDate);
				Grid.Columns.Add(gcExpDate);
				Grid.Columns.Add(gcKey);
			}
		}
		
		// Puts the starting filter into the search box, so the first load and later searches use
		// the same text.
		SetControlValue("ebCode", CheckType);

		int nProcessStateKey = (int)GetStateValue("ProcessStateKey");
		result += LoadCheckTypeGrid(CheckType, Type, nProcessStateKey);
		
		return result;
	}
	#endregion
	
	/// <summary>
	/// The popup is a fixed 436 by 436 window. The state values are saved before the window opens,
	/// because InitialLoad on the new page reads them.
	/// </summary>
	public Result InitView(string sCheckType, string sType, string sPopupTitle, int ProcessStateKey)
	{
		Result result = Result.Success;

		if ( result.IsSuccess )
		{
			SaveStateValue("CheckType", sCheckType);
			SaveStateValue("Type", sType);
			SaveStateValue("ProcessStateKey", ProcessStateKey);
			result = OpenModalWindow(PageUrl, 436, 436, sPopupTitle);
		}

		return result;
	}
	
	protected override void CleanUpStateSettings()
	{
		base.CleanUpStateSettings();
		ClearStateValue("CheckType");
		ClearStateValue("Type");
		ClearStateValue("ProcessStateKey");
	}
	
	/// <summary>
	/// Any control value whose key ends in "ebCode" is treated as the search box, so a prefixed
	/// control id still matches. The ids are gathered first and written afterwards, so enumeration
	/// of ControlValues ends before any value is set. Clearing stops at the first failing
	/// SetControlValue, and that failure is returned.
	/// </summary>
	public Result OnClearSearchCriteria()
	{
		Result result = Result.Success;
		string sControlID;

		System.Collections.IDictionaryEnumerator keys = VContext.ControlValues.GetEnumerator();
		System.Collections.ArrayList sIDs = new System.Collections.ArrayList();

		//Build array of all controls that end with "ebCode" so we don't have to hard code the controls
		while ( keys.MoveNext() )
		{
			if ( keys.Key.ToString().EndsWith("ebCode") )
			{
				sIDs.Add( keys.Key.ToString() );
			}
		}

		//Loop through array of controls, clearing out each EditBox (Any other control type won't do anything)
		foreach (object o in sIDs)
		{
			sControlID = (string)o;
			if ( sControlID.Length > 0 )
				result = SetControlValue(sControlID, "");
			
			//If an error occured clearing an EditBox, get out of here.
			if ( !result.IsSuccess )
				break;
		}

		return result;
	}

	/// <summary>
	/// The filter comes from the first control value whose key ends in "ebCode". If there is none,
	/// the filter is an empty string. The grid is then reloaded with the stored Type and
	/// ProcessStateKey.
	/// </summary>
	public Result OnCheckTypeSearch()
	{
		Result result = Result.Success;
		string CheckType = "";
		string sControlID;

		System.Collections.IDictionaryEnumerator keys = VContext.ControlValues.GetEnumerator();

		//Take the value of the first control that ends with "ebCode"
		while ( keys.MoveNext() )
		{
			if ( keys.Key.ToString().EndsWith("ebCode") )
			{
				CheckType = (string)GetControlValue( keys.Key.ToString() );
				break;
			}
		}

		sControlID = CheckType;

		string Type = (string)GetStateValue("Type");
		
		if ( sControlID != null )
		{
			int nProcessStateKey = (int)GetStateValue("ProcessStateKey");
			result = LoadCheckTypeGrid(CheckType, Type, nProcessStateKey);
		}

		return result;
	}
	
	/// <summary>
	/// Does nothing unless the grid reports at least one selected row. Otherwise the whole grid
	/// state and the column name gcCode go to CloseModalView, which closes the popup.
	/// </summary>
	public Result OnCheckTypeSelect()
	{
		Result result = Result.Success;
		
		string sGridID = "gAllCheckTypes";

		if ( sGridID != null )
		{
			GridState state = GetControlValue(sGridID) as GridState;
				
			if ( ( state != null ) && ( state.SelectedRows.Count > 0 ) )
			{
				CloseModalView(state, "gcCode");
			}
		}

		return result;
	}

	public void OnCheckTypeClose()
	{
		CloseModalView();
	}

	#region Private Methods
	/// <summary>
	/// The business component is picked by the stored Type string. Any other Type leaves the result
	/// successful and TempSet null, so nothing is sent and the grid keeps its rows.
	/// </summary>
	private Result LoadCheckTypeGrid(string sCheckType, string sType, int ProcessStateKey)
	{
		Result result = Result.Success;
		DataSet TempSet = null;
		
		if ( sType == "Condition" )
		{
			IConditionType ConditionType = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ConditionType", null, CurrentUser) as IConditionType;
			if ( ConditionType != null )
			{
				result = ConditionType.GetDistinctConditionTypes(ref TempSet, sCheckType, ProcessStateKey);
			}
		}
		else if ( sType == "Review" )
		{
			IReviewType ReviewType = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewType", null, CurrentUser) as IReviewType;
			if ( ReviewType != null )
			{
				result = ReviewType.GetDistinctReviewTypes(ref TempSet, sCheckType, ProcessStateKey);
			}
		}
		else if ( sType == "Inspection" )
		{
			IInspectionType InspectionType = ServerApplication.NewComponent("Welririx.CDR.TradeLicense.InspectionType", null, CurrentUser) as IInspectionType;
			if ( InspectionType != null )
			{
				result = InspectionType.GetDistinctInspectionTypes(ref TempSet, sCheckType, ProcessStateKey);
			}
		}

		if ( result.IsSuccess )
		{
			CmdModifyGrid CommandGrid = new CmdModifyGrid("gAllCheckTypes");
			DataTable Table = new DataTable();

			//Set up gridinformation
			SetupCheckTypeGridData(Table);
			CommandGrid.UseCaption = true;
		
			// A load that returns no tables also sends no command, so the previous rows stay in
			// place.
			if ( TempSet != null && TempSet.Tables.Count > 0 )
			{
				String sCode;
				String sDesc;
				Int32 nKey;
				DateTime dtEffDate;
				DateTime dtExpDate;
				DataTable dtLoaded = TempSet.Tables[0];

				// The component's columns are read by position: code, effective date, expire date,
				// description, key. The grid order is code, description, dates, key, so
				// FillCheckTypeGridData reorders them. A DBNull becomes "", 1/1/0001 or 0. For
				// example, a row with code X1 and a null effective date becomes a grid row with X1
				// and the date 1/1/0001.
				foreach ( DataRow row in dtLoaded.Rows )
				{
					sCode = "";
					sDesc = "";
					nKey = 0;
					dtEffDate = new DateTime(1, 1, 1);
					dtExpDate = new DateTime(1, 1, 1);

					if (row[0] != System.DBNull.Value)
						sCode = (string)row[0];

					if (row[1] != System.DBNull.Value)
						dtEffDate = (DateTime)row[1];

					if (row[2] != System.DBNull.Value)
						dtExpDate = (DateTime)row[2];

					if (row[3] != System.DBNull.Value)
						sDesc = (string)row[3];

					if (row[4] != System.DBNull.Value)
						nKey = CurrentUser.GetProvider().GetInt(row[4]);
					
					FillCheckTypeGridData(sCode, sDesc, nKey, dtEffDate, dtExpDate, Table);
				}
			
				// ClearFirst replaces the grid contents instead of adding to them, so repeated
				// searches do not pile up rows.
				CommandGrid.ClearFirst = true;
				CommandGrid.AppendRows(Table);
				VContext.Page.AddCommand(CommandGrid);
			}
		}
		return result;
	}

	private void SetupCheckTypeGridData(DataTable TempTable)
	{
		TempTable.Columns.Add("gcCode", typeof(string));
		TempTable.Columns.Add("gcDesc", typeof(string));
		TempTable.Columns.Add("gcEffDate", typeof(DateTime));
		TempTable.Columns.Add("gcExpDate", typeof(DateTime));
		TempTable.Columns.Add("gcKey", typeof(int));
	}

	/// <summary>
	/// The values are added in the column order set by SetupCheckTypeGridData, not in the order of
	/// the parameters.
	/// </summary>
	private void FillCheckTypeGridData(String sCode, String sDesc, Int32 nKey, DateTime dtEffDate, DateTime dtExpDate, DataTable TempTable)
	{
		TempTable.Rows.Add(new object[] {
							   sCode,
							   sDesc,
							   dtEffDate,
							   dtExpDate,
							   nKey
						   } );
	}
	#endregion
}
}
