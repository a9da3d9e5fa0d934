// Stand-in for the Welririx platform (security and data provider): the signed-in user, here always the administrator.
namespace Welririx.Core.Data
{
	/// <summary>
	/// Database platforms a provider can run on.
	/// </summary>
	public enum PlatformVendor
	{
		SqlServer
	}

	/// <summary>
	/// The user's database provider. The stand-in's store compares text without case, as SQL Server does.
	/// </summary>
	public class Provider
	{
		public PlatformVendor PlatformVendor
		{
			get { return PlatformVendor.SqlServer; }
		}
	}
}

namespace Welririx.Core.Security
{
	/// <summary>
	/// The user an applet runs for.
	/// </summary>
	public class User
	{
		private Welririx.Core.Data.Provider m_oProvider = new Welririx.Core.Data.Provider();

		public Welririx.Core.Data.Provider GetProvider()
		{
			return m_oProvider;
		}
	}
}
