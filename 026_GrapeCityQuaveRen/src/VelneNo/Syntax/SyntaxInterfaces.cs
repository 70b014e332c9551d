using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
	/// <summary>
	/// A named value that the parser anchors at a position in the text.
	/// </summary>
	internal interface ISyntaxAttribute
	{
		string Name { get; set; }
		object Value { get; set; }
		Point Position { get; set; }
		Point EndPosition { get; }
		IRange Range { get; }
	}

	/// <summary>
	/// The attributes of a node in position order; edits move or drop them.
	/// </summary>
	internal interface ISyntaxAttributes : ISortList<ISyntaxAttribute>
	{
		bool PositionChanged(int x, int y, int deltaX, int deltaY);
		bool BlockDeleting(Rectangle rect);
		void Sort();
	}
}
