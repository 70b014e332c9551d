using System;
using System.CodeDom.Compiler;

namespace GrapeCity.QuaveRen.PageReportModel {
	/// <summary>
	/// Represents a collection of RowGrouping objects.
	/// </summary>
	[Serializable]
	public sealed class RowGroupingCollection : ItemCollection<RowGrouping> {
		/// <summary>
		/// Creates an instance of the class.
		/// </summary>
		public static RowGroupingCollection Create() {
			// A public factory is provided because the constructor is internal.
			return new RowGroupingCollection();
		}

		internal RowGroupingCollection() :
			base() {
		}
	}
}
