// Stand-in for the Welririx platform (core): the Result that every platform and business call returns.
namespace Welririx.Core
{
	/// <summary>
	/// How serious a Result is; only Error is a failure.
	/// </summary>
	public enum ResultSeverity
	{
		Information,
		Error
	}

	/// <summary>
	/// Outcome of a call: a code (0 for success), a severity, a text, and whether no data was found.
	/// </summary>
	public class Result
	{
		private long m_nCode;
		private ResultSeverity m_eSeverity;
		private string m_sDescription;
		private bool m_bNoDataFound;

		public Result(long code, ResultSeverity severity, string description)
		{
			m_nCode = code;
			m_eSeverity = severity;
			m_sDescription = description == null ? "" : description;
		}

		public Result(object source, long code, ResultSeverity severity, string description) : this(code, severity, description)
		{
		}

		/// <summary>
		/// A new successful Result.
		/// </summary>
		public static Result Success
		{
			get { return new Result(0, ResultSeverity.Information, ""); }
		}

		/// <summary>
		/// A successful Result that found no data (a load of no rows).
		/// </summary>
		internal static Result NoData()
		{
			Result r = Success;
			r.m_bNoDataFound = true;
			return r;
		}

		public long Code
		{
			get { return m_nCode; }
		}

		public string Description
		{
			get { return m_sDescription; }
		}

		public bool IsSuccess
		{
			get { return m_eSeverity != ResultSeverity.Error; }
		}

		public bool IsNoDataFound
		{
			get { return m_bNoDataFound; }
		}

		/// <summary>
		/// The first failure wins; two successes give a success that found no data if either did.
		/// </summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null || !a.IsSuccess)
				return a == null ? b : a;
			if (!b.IsSuccess)
				return b;
			Result r = new Result(a.m_nCode != 0 ? a.m_nCode : b.m_nCode, ResultSeverity.Information, a.m_sDescription.Length > 0 ? a.m_sDescription : b.m_sDescription);
			r.m_bNoDataFound = a.m_bNoDataFound || b.m_bNoDataFound;
			return r;
		}

		public override string ToString()
		{
			if (m_nCode == 0 && m_sDescription.Length == 0)
				return IsNoDataFound ? "success (no data found)" : "success";
			return (IsSuccess ? "code " : "failed, code ") + m_nCode + " " + m_eSeverity + ": " + m_sDescription;
		}
	}
}
