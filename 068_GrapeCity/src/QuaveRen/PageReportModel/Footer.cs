using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents Footer element in Table.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Footer : HeaderFooter
	{
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Footer"/> is printed at bottom.
		/// </summary>
		/// <value>
		/// <c>true</c> if printed at bottom; otherwise, <c>false</c>.
		/// </value>
		public bool PrintAtBottom { get; set; }
	}
}
