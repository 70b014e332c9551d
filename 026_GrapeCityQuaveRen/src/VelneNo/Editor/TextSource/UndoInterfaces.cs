using System.Collections.Generic;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// One recorded edit of the text source's undo history.
	/// </summary>
	internal interface IUndoData
	{
		UndoOperation Operation { get; set; }
		UpdateReason Reason { get; set; }
		int UpdateCount { get; set; }
		UndoFlags UndoFlag { get; set; }
		object Data { get; set; }
		Point Position { get; set; }
	}

	/// <summary>
	/// The undo history; UndoCount leaves out caret moves that carry no data.
	/// </summary>
	internal interface IUndoList : IList<IUndoData>, IUpdate
	{
		int UndoCount { get; }
	}
}
