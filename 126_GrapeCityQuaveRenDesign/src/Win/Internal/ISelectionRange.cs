/*
 * A cloneable range given by start and end points and a size, with an emptiness test.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface ISelectionRange : System.ICloneable
	{
		Point StartPoint { get; set; }
		Point EndPoint { get; set; }
		Size Size { get; set; }
		bool IsEmpty { get; }
	}
}
