using System;
using System.Data;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Exceptions;

namespace Welririx.CDR.TradeLicense
{
	public class TradeProcessManagerStatusCheckTypePopupApplet : ChildVisualApplet
	{
		public TradeProcessManagerStatusCheckTypePopupApplet()
		{
		}

		#region Overrides

		protected override string PageUrl
		{
			get { return PagePath + "/TradeProcessManagerCheckTypePopup.aspx"; }
		}

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Cleared after base cleanup, so the next popup opening cannot pick up the previous
			// owner moniker.
			this.ClearStateValue("owner");
		}

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues();
			}
			catch ( Exception e )
			{
				OpenErrorBox(e);
			}
			return result;
		}

		#endregion

		public Result InitView(string sOwner)
		{
			Result result = Result.Success;

			try
			{
				// The owner is saved only after the window opens, so if OpenModalWindow throws, no
				// owner is stored for InitialLoad.
				result = OpenModalWindow(PageUrl, 600, 286, "Check Type Popup");

				// save the owner instance
				SaveStateValue("owner", sOwner);
			}
			catch ( Exception e )
			{
				OpenErrorBox(e);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			string sOwner = (string)GetStateValue("owner");
			TradeProcessManagerCheckTypePopup Page = base.Page as TradeProcessManagerCheckTypePopup;

			// set up the temporary grid data
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("gcCheckTypeId");
			dataTable.Columns.Add("gcCheckType");
			dataTable.Columns.Add("gcTableName");

			XmlDocument XmlDocument = new XmlDocument();
			// With no resolver, external entities or DTDs referenced by the file are not fetched.
			XmlDocument.XmlResolver = null;
			// For a family name Permit, this gives the application path followed by
			// /Permit.statuschecks.
			string sPath = ServerApplication.Path + "/" + Moniker.GetFamilyName(sOwner) + ".statuschecks";
			try
			{
				XmlDocument.Load(sPath);
			}
			catch ( Exception ex )
			{
				// A missing or malformed file yields error code 21, and the grid is left unfilled.
				result = new Result(21, ResultSeverity.Error, ex.Message, ex);
			}

			if ( result.IsSuccess )
			{
				XmlNode TempNode = XmlUtils.FindSubNode(XmlDocument, "HANSENSTATUSCHECKS/FAMILIES/FAMILY/COMPONENT", "name", Moniker.GetCompName(sOwner));
			
				if (TempNode != null)
				{  
					// loop all XML items
					// save the XML in the temporary table
					foreach (XmlNode childNode in TempNode.ChildNodes) 
					{
						// Elements are matched case-insensitively, so CHECK and Check also count.
						// Each one needs id, name and table attributes.
						if (childNode.Name.ToLower() == "check")
						{
							DataRow row = dataTable.NewRow();
							row["gcCheckTypeId"] = childNode.Attributes.GetNamedItem("id").Value;
							row["gcCheckType"] = childNode.Attributes.GetNamedItem("name").Value;
							row["gcTableName"] = childNode.Attributes.GetNamedItem("table").Value;
							dataTable.Rows.Add(row);
						}
					}
				}

				// Runs even when the component is not found, so the grid then receives an empty
				// table.
				Page.SelectionGrid.AddData(dataTable);
			}
		
			return result;
		}

		public Result OnCheckTypeSelect()
		{
			// The grid's selection state is handed back to the opener as the modal result.
			GridState selectedState = (GridState)GetControlValue("gCheckTypes");
			return CloseModalView(selectedState);
		}
	}
}
