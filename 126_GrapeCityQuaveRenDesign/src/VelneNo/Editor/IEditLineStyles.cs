/*
 * A list of IEditLineStyle items that can copy another list, find an index by name, and add styles
 * built from colors, an image index and options.
 */
using System.Collections.Generic;
using VelneNo.Common;

namespace VelneNo.Editor
{
	internal interface IEditLineStyles : IList<IEditLineStyle>
	{
		void Assign(IEditLineStyles source);
		int IndexOfName(string name);
		int AddLineStyle();
		int AddLineStyle(string name, System.Drawing.Color foreColor, System.Drawing.Color backColor, System.Drawing.Color penColor, int imageIndex, LineStyleOptions options);
		ISerializationInfo SerializationInfo { get; set; }
	}
}
