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

	/// <summary>
	/// Summary description for Constraint: a control is constrained once per license type or milestone.
	/// </summary>
	public class Constraint : BusinessComponent, IConstraint
	{
		protected override string[] IDFields
		{
			get { return new string[] { "LicenseTypeKey", "Milestone", "ConstraintControlType" }; }
		}

		public int ConstraintKey
		{
			get { return GetInt("ConstraintKey"); }
			set { SetValue("ConstraintKey", value); }
		}

		public string ConstraintName
		{
			get { return GetString("ConstraintName"); }
			set { SetValue("ConstraintName", value); }
		}

		public ILicenseType LicenseTypeKey
		{
			get { return (ILicenseType)GetReference("LicenseTypeKey"); }
			set { SetValue("LicenseTypeKey", value); }
		}

		public ILicenseProcessState Milestone
		{
			get { return (ILicenseProcessState)GetReference("Milestone"); }
			set { SetValue("Milestone", value); }
		}

		public CDRConstraintsEnum Setting
		{
			get { return (CDRConstraintsEnum)GetInt("Setting"); }
			set { SetValue("Setting", (int)value); }
		}

		public CDRConstraintControlEnum ConstraintControlType
		{
			get { return (CDRConstraintControlEnum)GetInt("ConstraintControlType"); }
			set { SetValue("ConstraintControlType", (int)value); }
		}
	}

	/// <summary>
	/// Summary description for ConstraintCollection.
	/// </summary>
	public class ConstraintCollection : BusinessComponentCollection, IConstraintCollection
	{
		public int LicenseTypeKey
		{
			get { return GetFilter("LicenseTypeKey"); }
			set { SetFilter("LicenseTypeKey", value); }
		}

		public int Milestone
		{
			get { return GetFilter("Milestone"); }
			set { SetFilter("Milestone", value); }
		}
	}
}
