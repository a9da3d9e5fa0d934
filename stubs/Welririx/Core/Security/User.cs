// Stand-in for the Welririx platform (security and data provider): the signed-in user, here always the administrator.
using System.Data;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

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

		/// <summary>
		/// A column's value as the provider's integers read; 0 for a null.
		/// </summary>
		public int GetInt(object value)
		{
			return value is System.DBNull ? 0 : System.Convert.ToInt32(value);
		}
	}
}

namespace Welririx.Core.Security
{
	/// <summary>
	/// What the platform knows of the user.
	/// </summary>
	public class UserInfo
	{
		private Provider m_oProvider = new Provider();

		public Provider UsersDefaultProvider
		{
			get { return m_oProvider; }
		}
	}

	/// <summary>
	/// The user an applet runs for: the administrator, who may see and do everything, on a server where no
	/// licence beyond the base product has been purchased.
	/// </summary>
	public class User
	{
		internal static readonly User Current = new User();
		private UserInfo m_oUserInfo = new UserInfo();

		public string UserName
		{
			get { return "admin"; }
		}

		public UserInfo UserInfo
		{
			get { return m_oUserInfo; }
		}

		public Provider GetProvider()
		{
			return m_oUserInfo.UsersDefaultProvider;
		}

		public bool HasAccess(int accessId)
		{
			return true;
		}

		public bool HasAccess(System.Collections.Generic.IList<string> path)
		{
			return true;
		}

		/// <summary>
		/// The names of an access item's path: its groups' names, then its own.
		/// </summary>
		public Result GetAccessPath(int accessId, ref System.Collections.Generic.IList<string> path)
		{
			DataRow oItem = Database.Current.Find(Database.Current.GetTable(typeof(AccessItem)), accessId);
			if (oItem == null)
				return new Result(2934002, ResultSeverity.Error, "No access item " + accessId + ".");
			System.Collections.Generic.List<string> aPath = new System.Collections.Generic.List<string>();
			aPath.Add((string)oItem["AccessName"]);
			DataTable oGroups = Database.Current.GetTable(typeof(AccessGroup));
			for (DataRow oGroup = oGroups.Rows.Find(oItem["AccessGroup"]); oGroup != null; oGroup = oGroup.IsNull("AccessGroupParent") ? null : oGroups.Rows.Find(oGroup["AccessGroupParent"]))
				aPath.Insert(0, (string)oGroup["AccessGroupName"]);
			path = aPath;
			return Result.Success;
		}

		/// <summary>
		/// Whether the server's licence holds that product; the stand-in's holds none beyond the base product.
		/// </summary>
		public bool HasPurchasedServerLicense(string product)
		{
			return false;
		}

		/// <summary>
		/// The key of the access group at that path of group names ("CDR/Trade License/License Types").
		/// </summary>
		public int GetGroupId(string path, ref Result result)
		{
			int nGroup = 1;
			result = Result.Success;
			foreach (string sName in path.Split('/'))
			{
				nGroup = FindGroup(nGroup, sName);
				if (nGroup == 0)
				{
					result = new Result(2934001, ResultSeverity.Error, "No access group " + path + ".");
					return 0;
				}
			}
			return nGroup;
		}

		/// <summary>
		/// The id of the access item at that path: the group path, then the item's name.
		/// </summary>
		public int GetAccessId(string path, ref Result result)
		{
			return GetAccessId(path.Split('/'), ref result);
		}

		public int GetAccessId(string[] path, ref Result result)
		{
			int nGroup = GetGroupId(string.Join("/", path, 0, path.Length - 1), ref result);
			if (nGroup == 0)
				return 0;
			foreach (DataRow row in Database.Current.GetTable(typeof(AccessItem)).Rows)
			{
				if (Database.Compare(row["AccessGroup"], nGroup) == 0 && Database.Compare(row["AccessName"], path[path.Length - 1]) == 0)
					return (int)row["AccessId"];
			}
			result = new Result(2934002, ResultSeverity.Error, "No access item " + string.Join("/", path) + ".");
			return 0;
		}

		private static int FindGroup(int parent, string name)
		{
			foreach (DataRow row in Database.Current.GetTable(typeof(AccessGroup)).Rows)
			{
				object oParent = row["AccessGroupParent"];
				if (Database.Compare(row["AccessGroupName"], name) == 0 && (parent <= 1 ? oParent is System.DBNull : Database.Compare(oParent, parent) == 0))
					return (int)row["AccessGroupKey"];
			}
			return 0;
		}
	}
}
