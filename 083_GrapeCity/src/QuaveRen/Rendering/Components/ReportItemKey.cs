/*
 * Identifies a rendered report item by report name, item name and data scope id, and converts to
 * and from the text form "report/name/scope". Item names compare case-insensitively while report
 * names compare exactly.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.ReportsCore.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public struct ReportItemKey : IEquatable<ReportItemKey>
	{
		public readonly string ReportName;
		public readonly string Name;

		public readonly int ScopeId;

		private const string Separator = "/";

		public ReportItemKey(int scopeId, string name, string reportName)
		{
			// Null names become empty strings, so equality and hashing never see null.
			ReportName = reportName ?? string.Empty;
			Name = name ?? string.Empty;
			ScopeId = scopeId;
		}

		public override string ToString()
		{
			return ReportName + Separator + Name + Separator + ScopeId;
		}

		public bool Equals(ReportItemKey other)
		{
			return ScopeId == other.ScopeId
				&& String.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase)
				&& Equals(ReportName, other.ReportName);
		}

		public override bool Equals(object obj)
		{
			if (obj is ReportItemKey) return Equals((ReportItemKey)obj);
			return false;
		}

		public override int GetHashCode()
		{
			// Name is upper-cased before hashing so keys differing only in name case hash alike,
			// matching Equals.
			return ScopeId ^ Name.ToUpper().GetHashCode() ^ ReportName.GetHashCode();
		}

		/// <summary>
		/// Sentinel for an unidentified item, also returned when text cannot be parsed.
		/// </summary>
		public static readonly ReportItemKey Null = new ReportItemKey(-1, null, null);

		public static explicit operator ReportItemKey(string s)
		{
			if (s == null) s = string.Empty;
			// Example: "Main/Image1/3" splits into three parts giving report "Main", name
			// "Image1", scope 3; "Main/Image1" or "Main/Image1/x" yields Null.
			var parts = s.Split(new[] { Separator }, StringSplitOptions.None);
			if (parts.Length != 3) return Null;
			int scopeId;
			if (!Int32.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out scopeId))
				return Null;
			return new ReportItemKey(scopeId, parts[1], parts[0]);
		}
	}
}
