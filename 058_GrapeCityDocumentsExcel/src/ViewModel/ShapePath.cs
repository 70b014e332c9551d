/*
 * One path of a shape: flags for closed, stroked and hidden, a fill mode, and an ordered list of
 * commands.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class ShapePath
	{
		public bool IsClosed;

		public bool IsStroked = true;

		public bool IsHidden;

		public ColorModification FillMode = ColorModification.Normal2;

		public List<PathCommand> Commands = new List<PathCommand>();

		public ShapePath Clone()
		{
			ShapePath copy = new ShapePath
			{
				IsClosed = IsClosed,
				IsStroked = IsStroked,
				FillMode = FillMode,
				IsHidden = IsHidden
			};
			// Each command clones itself, so the result is a deep copy that callers can shift in
			// place.
			foreach (PathCommand command in Commands)
			{
				copy.Commands.Add(command.Clone());
			}
			return copy;
		}
	}
}
