using System;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	/// <summary>
	/// Type of data of IDataItem.
	/// </summary>
	[Flags]
	internal enum PageDataItemTypes
	{
		/// <summary>
		/// Item is textual data.
		/// </summary>
		Text = 1,
		/// <summary>
		/// Item is image data.
		/// </summary>
		Image = 2
	}
}
