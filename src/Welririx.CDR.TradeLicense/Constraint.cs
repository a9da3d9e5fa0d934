using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// How a control of a license's pages is offered at a milestone of a license type.
	/// </summary>
	public interface IConstraint : IComponent
	{
		int ConstraintKey { get; set; }
		string ConstraintName { get; set; }
		ILicenseType LicenseTypeKey { get; }
		ILicenseProcessState Milestone { get; }
		CDRConstraintsEnum Setting { get; set; }
		CDRConstraintControlEnum ConstraintControlType { get; }
	}

	/// <summary>
	/// The constraints of a license type, or of one of its milestones.
	/// </summary>
	public interface IConstraintCollection : IComponentCollection
	{
		int LicenseTypeKey { get; set; }
		int Milestone { set; }
	}
}
