using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A condition that a license of a license type, or of one of its milestones, may be given.
	/// </summary>
	public interface IConditionType : IComponent
	{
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
}
