using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A condition that a license of a license type, or of one of its milestones, may be given.
	/// </summary>
	public interface IConditionType : IComponent
	{
		Result GetDistinctConditionTypes(ref DataSet types, string code, int licenseTypeKey);
		int ConditionTypeKey { get; set; }
		string Code { get; set; }
		string Description { set; }
		ILicenseType LicenseType { get; set; }
		ILicenseProcessState AddOnProcessState { get; }
		IEventHandler AddOnConditionFormula { get; }
		DateTime ExpireDate { get; }
	}

	/// <summary>
	/// The condition types of a license type or of a milestone.
	/// </summary>
	public interface IConditionTypeCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
	}

	/// <summary>
	/// The conditions given to licenses, by condition type.
	/// </summary>
	public interface IConditionCollection : IComponentCollection
	{
		int ConditionType { get; set; }
	}

	/// <summary>
	/// Summary description for ConditionType: a condition type's code is unique within its license type.
	/// </summary>
	public class ConditionType : CheckTypeComponent, IConditionType
	{
		public int ConditionTypeKey
		{
			get { return GetInt("ConditionTypeKey"); }
			set { SetValue("ConditionTypeKey", value); }
		}

		/// <summary>
		/// The condition types of a license type (1: of all) whose code starts with the code, one per code.
		/// </summary>
		public Result GetDistinctConditionTypes(ref DataSet types, string code, int licenseTypeKey)
		{
			return DistinctTypes.Load(new ConditionTypeCollection(), licenseTypeKey, code, "ConditionTypeKey", ref types);
		}
	}

	/// <summary>
	/// Summary description for ConditionTypeCollection.
	/// </summary>
	public class ConditionTypeCollection : LicenseTypeChildCollection, IConditionTypeCollection
	{
	}

	/// <summary>
	/// A condition given to a license (the licensing screens give them): only what the in-use check of a
	/// condition type reads.
	/// </summary>
	public class Condition : BusinessComponent
	{
		public IConditionType ConditionType
		{
			get { return (IConditionType)GetReference("ConditionType"); }
		}
	}

	public class ConditionCollection : BusinessComponentCollection, IConditionCollection
	{
		public int ConditionType
		{
			get { return GetFilter("ConditionType"); }
			set { SetFilter("ConditionType", value); }
		}
	}
}
