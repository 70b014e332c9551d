using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents Header element in Table.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Header : HeaderFooter
	{
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Header"/> is fixed.
		/// </summary>
		/// <value>
		/// <c>true</c> if fixed; otherwise, <c>false</c>.
		/// </value>
		public bool FixedHeader { get; set; }
	}
}
