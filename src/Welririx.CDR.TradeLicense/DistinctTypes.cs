using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// The lists of the condition, review and inspection types that a milestone's check-type popup shows.
	/// </summary>
	internal class DistinctTypes
	{
		/// <summary>
		/// The types of the collection (loaded for a license type, or for all when its key is 1 or less) whose code
		/// starts with the code given, one per code: a table of code, effective date, expire date, description, key.
		/// </summary>
		internal static Result Load(IComponentCollection oTypes, int nLicenseTypeKey, string sCode, string sKeyProperty, ref DataSet oList)
		{
			// A key of 1 or less leaves the filter unset, so types of every license type load.
			if (nLicenseTypeKey > 1)
				oTypes.SetProperty("LicenseType", nLicenseTypeKey);
			Result result = oTypes.Load();
			DataTable oTable = new DataTable();
			oTable.Columns.Add("Code", typeof(string));
			oTable.Columns.Add("EffectiveDate", typeof(DateTime));
			oTable.Columns.Add("ExpireDate", typeof(DateTime));
			oTable.Columns.Add("Description", typeof(string));
			oTable.Columns.Add("Key", typeof(int));
			Hashtable oCodes = new Hashtable();
			foreach (IComponent oType in oTypes)
			{
				string sTypeCode = Converter.CastToString(Value(oType, "Code"));
				// Codes compare case-insensitively, so of "ab" and "AB" only the first kept; a
				// null prefix matches every code.
				if (oCodes.Contains(sTypeCode.ToUpper()) || !sTypeCode.StartsWith(sCode == null ? "" : sCode, StringComparison.OrdinalIgnoreCase))
					continue;
				oCodes[sTypeCode.ToUpper()] = sTypeCode;
				oTable.Rows.Add(new object[] { sTypeCode, Date(Value(oType, "EffectiveDate")), Date(Value(oType, "ExpireDate")), Value(oType, "Description"), Value(oType, sKeyProperty) });
			}
			oList = new DataSet();
			oList.Tables.Add(oTable);
			// An empty table after a good load is NoDataFound; a failed load's result is returned
			// as it is.
			return oTable.Rows.Count == 0 && result.IsSuccess ? Result.NoDataFound : result;
		}

		private static object Value(IComponent oType, string sProperty)
		{
			// Read by reflection, so every type class needs public properties of these names; a
			// missing one throws.
			return oType.GetType().GetProperty(sProperty).GetValue(oType, null);
		}

		private static object Date(object oDate)
		{
			// DateTime.MinValue, an unset date, becomes DBNull so the cell stays empty.
			return oDate is DateTime && (DateTime)oDate != DateTime.MinValue ? oDate : DBNull.Value;
		}
	}
}
