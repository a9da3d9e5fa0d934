// Stand-in for the Welririx platform (core): the server's services that every part calls, and the small
// helpers for values.
using System;
using Welririx.Core.Business;
using Welririx.Core.Security;

namespace Welririx.Core
{
	public static class ServerApplication
	{
		/// <summary>
		/// A new component of the class that the moniker names; null when the server has no such class.
		/// </summary>
		public static IComponent NewComponent(string moniker, IComponent parent, User user)
		{
			return NewComponent(moniker, user);
		}

		public static IComponent NewComponent(string moniker, User user)
		{
			Type t = Monikers.FindType(moniker, null);
			return t == null ? null : (IComponent)Activator.CreateInstance(t);
		}

		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}

		public static DateTime GetDateNow()
		{
			return DateTime.Now;
		}
	}

	/// <summary>
	/// Conversions that take null and DBNull.
	/// </summary>
	public static class Converter
	{
		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? "" : value.ToString();
		}

		public static int CastToInt(object value)
		{
			return value == null || value is DBNull || value.ToString().Length == 0 ? 0 : Convert.ToInt32(value);
		}
	}

	/// <summary>
	/// The values that stand for none.
	/// </summary>
	public static class NullDefault
	{
		public const string StringDefault = "";
	}

	public static class EnumerationUtil
	{
		/// <summary>
		/// The member of the enum that the text names; the enum's default when the text names none.
		/// </summary>
		public static T GetValue<T>(string text)
		{
			foreach (string sName in Enum.GetNames(typeof(T)))
			{
				if (string.Compare(sName, text, true) == 0)
					return (T)Enum.Parse(typeof(T), sName);
			}
			return default(T);
		}
	}

	/// <summary>
	/// The parts of a moniker: "Welririx.CDR.TradeLicense.LicenseType" is the family "Welririx.CDR.TradeLicense"
	/// and the component "LicenseType".
	/// </summary>
	public static class Moniker
	{
		public static string GetFamilyName(string moniker)
		{
			return moniker.Substring(0, moniker.LastIndexOf('.'));
		}

		public static string GetCompName(string moniker)
		{
			return moniker.Substring(moniker.LastIndexOf('.') + 1);
		}
	}
}
