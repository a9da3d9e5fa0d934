// Stand-in for the Welririx platform (core): the Result that every platform and business call returns.
using System;

namespace Welririx.Core
{
	/// <summary>
	/// How serious a Result is; Information is no failure, the others are.
	/// </summary>
	public enum ResultSeverity
	{
		Information,
		Error,
		Severe,
		Critical,
		SeverityInternal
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

		public Result(long code, ResultSeverity severity, string description, Exception ex) : this(code, severity, description + (ex == null ? "" : " " + ex.Message))
		{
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
		public static Result NoDataFound
		{
			get
			{
				Result r = Success;
				r.m_bNoDataFound = true;
				return r;
			}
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
			get { return m_eSeverity == ResultSeverity.Information; }
		}

		public bool HasFailed
		{
			get { return !IsSuccess; }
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
			if ((object)a == null || !a.IsSuccess)
				return (object)a == null ? b : a;
			if ((object)b == null)
				return a;
			if (!b.IsSuccess)
				return b;
			Result r = new Result(a.m_nCode != 0 ? a.m_nCode : b.m_nCode, ResultSeverity.Information, a.m_sDescription.Length > 0 ? a.m_sDescription : b.m_sDescription);
			r.m_bNoDataFound = a.m_bNoDataFound || b.m_bNoDataFound;
			return r;
		}

		/// <summary>
		/// Two Results are equal when they have the same code, success and no-data: result == Result.NoDataFound
		/// tells a load that found nothing.
		/// </summary>
		public static bool operator ==(Result a, Result b)
		{
			if ((object)a == null || (object)b == null)
				return (object)a == (object)b;
			return a.m_nCode == b.m_nCode && a.IsSuccess == b.IsSuccess && a.m_bNoDataFound == b.m_bNoDataFound;
		}

		public static bool operator !=(Result a, Result b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is Result && this == (Result)obj;
		}

		public override int GetHashCode()
		{
			return m_nCode.GetHashCode();
		}

		public override string ToString()
		{
			if (m_nCode == 0 && m_sDescription.Length == 0)
				return IsNoDataFound ? "success (no data found)" : "success";
			return (IsSuccess ? "code " : "failed, code ") + m_nCode + " " + m_eSeverity + ": " + m_sDescription;
		}
	}

	/// <summary>
	/// An exception that carries the Result of the call that failed.
	/// </summary>
	public class ResultException : Exception
	{
		public ResultException(string message, Result result) : base(message + (result == null ? "" : " " + result.Description))
		{
		}
	}
}
