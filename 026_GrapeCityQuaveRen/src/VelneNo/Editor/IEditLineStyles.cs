/*
 * List of editor line styles that can copy another list, find a style's index by name, and add
 * styles with or without explicit colors, image index and options.
 */
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Common;
using System.ComponentModel;


namespace VelneNo.Editor
{
	internal interface IEditLineStyles : IList<IEditLineStyle>
	{
   
		void Assign(IEditLineStyles source);
		int IndexOfName(string name);
        int AddLineStyle();
		int AddLineStyle(string name, Color foreColor, Color backColor, Color penColor, int imageIndex, LineStyleOptions options);

		#region Properties
        
		ISerializationInfo SerializationInfo { get; set;}
		#endregion
	}
}
