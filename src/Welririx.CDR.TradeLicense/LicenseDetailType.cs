using System;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
	/// <summary>
	/// A detail page type of a license type's licenses, or of one of its milestones.
	/// </summary>
	public interface ILicenseDetailType : IComponent
	{
		object PrimaryKey { set; }
		int LicenseDetailTypeKey { get; }
		ILicenseType LicenseType { get; }
		ILicenseProcessState AddOnProcessState { get; }
		IAccessItem AccessItem { get; }
		DateTime ExpireDate { get; }
	}

	public interface ILicenseDetailTypeCollection : IComponentCollection
	{
		int LicenseType { get; set; }
		int AddOnProcessState { get; set; }
	}
}
