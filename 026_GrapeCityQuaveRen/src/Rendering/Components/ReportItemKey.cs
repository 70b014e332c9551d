using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Uniquely identifying key used for restoration of ordering of items between overflow pages.
	/// Consists of following components:
	///		Report name - there may be multiple reports within the same document;
	///		Name (ID) of the item - for all items correspond to RDL identifiers, for table cells
	///				- the name of the corresponding (row, column) cell of the table;
	///		Scope id - hash code of the current scope - other members scope for list members or values of expressions per each row of table or each cell,
	///				and so on. Different sibling scopes have different ids.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
	public struct ReportItemKey : IEquatable<ReportItemKey>
	{
		/// <summary>
		/// The separator also splits the text form back into its three parts, so a report or item
		/// name that contains "/" gives four or more tokens and parses back as Null.
		/// </summary>
		private const string Separator = "/";
		/// <summary>
		/// Report name used to determine reports, in a document consisting of multiple reports.
		/// </summary>
		public readonly String ReportName;

		/// <summary>
		/// Name (ID) of the item - for all items correspond to RDL identifiers, for table cells
		/// - the name of the corresponding (row, column) cell of the table;
		/// </summary>
		public readonly String Name;
		/// <summary>
		/// Scope (id) - hash code of the current scope - other members scope for list members or
		/// values of expressions per each row of table or each cell, and so on.
		/// Different sibling scopes have different ids.
		/// </summary>
		public readonly int ScopeId;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportItemKey"/> structure.
		/// </summary>
		/// <param name="scopeId">Hash code of the current scope.</param>
		/// <param name="name">Name of the item.</param>
		/// <param name="reportName">Report name.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliclyvisiblemethods", MessageId = "3:reportName")]
		public ReportItemKey(int scopeId, string name, string reportName)
		{
			// Nulls become empty strings so that GetHashCode and ToString never meet a null; this
			// also means a null name and an empty name give equal keys.
			ReportName = reportName ?? string.Empty;
			Name = name ?? string.Empty;
			ScopeId = scopeId;
		}

		/// <summary>
		/// The key that identifies no item.
		/// </summary>
		public static readonly ReportItemKey Null = new ReportItemKey(-1, null, null);

		/// <summary>
		/// Returns the report name, the item name and the scope id separated by slashes.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> representation of the item key.
		/// </returns>
		public override string ToString()
		{
			// For example, report "Main", item "Table1" and scope 42 give "Main/Table1/42", which
			// the explicit string conversion reads back to an equal key.
			return ReportName + Separator + Name + Separator + ScopeId.ToString();
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
		/// </returns>
		/// <param name="other">An object to compare with this object.
		///                 </param>
		public bool Equals(ReportItemKey other)
		{
			// Item names compare without regard to case, while report names compare exactly, so
			// "table1" and "Table1" match only when the report names are identical.
			return 
				ScopeId == other.ScopeId && 
				string.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase) && 
				Equals(ReportName, other.ReportName);
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>. 
		///                 </param>
		public override bool Equals(object obj)
		{
			return obj is ReportItemKey && Equals((ReportItemKey)obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// The name is upper-cased before hashing so that keys which are equal by the
			// case-insensitive name comparison also get equal hash codes.
			return ScopeId ^ Name.ToUpper().GetHashCode() ^ ReportName.GetHashCode();
		}

		/// <summary>
		/// Performs an explicit conversion from a string to a ReportItemKey
		/// </summary>
		/// <param name="s">The string holding the key.</param>
		/// <returns>The instance of the ReportItemKey structure constructed from the string</returns>
		public static explicit operator ReportItemKey(string s)
		{
			if (s == null)
				s = string.Empty;
			// Empty entries are kept, so "//5" still yields three tokens and gives a key with
			// empty report and item names.
			string[] tokens = s.Split(new[] { Separator }, StringSplitOptions.None);
			// Any text without exactly three parts gives Null rather than throwing, and so does a
			// scope id that is not an invariant-culture integer.
			if (tokens.Length != 3)
				return Null;
			int scopeId;
			if (int.TryParse(tokens[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out scopeId))
				return new ReportItemKey(scopeId, tokens[1], tokens[0]);
			return Null;
		}
	}
}
