/*
 * Creates linked text frames for shapes in the owning body. TryLink checks the arguments and
 * returns any problem as an exception object rather than throwing it. Link rethrows that
 * exception, then builds the frame with the chosen id, inserts it into the parent shape and
 * registers it with the target text frame.
 */
using System;

namespace GrapeCity.Documents.Core
{
	using Word;

	internal class LinkedTextFrameCollection : ContentObjectCollection<LinkedTextFrame>
	{
		internal LinkedTextFrameCollection(RangeBase range) : base(range) { }
		internal LinkedTextFrameCollection(RangeBase range, Func<ContentSource<LinkedTextFrame>> source) : base(range, source) { }

		internal LinkedTextFrame Link(Shape parentShape, TextFrame linkTo, InsertLocation location, ushort? prefferedIndex = null)
		{
			if (!TryLink(parentShape, linkTo, prefferedIndex, out ushort newTextId, out Exception e))
				throw e;

			var linkFrame = new LinkedTextFrame(parentShape.ParentBody) { Index = newTextId };
			linkFrame.Insert(parentShape, location, false, false);

			linkTo.InsertLinkedFrame(linkFrame);

			return linkFrame;
		}

		internal bool TryLink(Shape parentShape, TextFrame linkTo, ushort? prefferedIndex, out ushort linkedTextLinkId, out Exception e)
		{
			e = null;
			// On failure the id stays 0 and e holds the reason; on success e stays null.
			linkedTextLinkId = 0;

			if (parentShape == null)
			{
				e = new ArgumentNullException(nameof(parentShape));
				return false;
			}

			if (linkTo == null)
			{
				e = new ArgumentNullException(nameof(linkTo));
				return false;
			}

			if (parentShape.ParentBody != Range.OwnerBody)
			{
				e = new ArgumentException(string.Format(LocalizedMessages.Message107, nameof(parentShape)));
				return false;
			}

			if (linkTo.ParentBody != Range.OwnerBody)
			{
				e = new ArgumentException(string.Format(LocalizedMessages.Message107, nameof(linkTo)));
				return false;
			}

			// A preferred index of 0 is rejected, while null lets the target text frame pick the
			// next free index.
			if (prefferedIndex.HasValue && prefferedIndex < 1)
			{
				e = new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message030, nameof(prefferedIndex), 1));
				return false;
			}
			
			linkedTextLinkId = prefferedIndex == null ? linkTo.NextLinkIndex() : prefferedIndex.Value;

			// Both a supplied and a generated index must pass the target frame's own check.
			if (!linkTo.IsValidLinkIndex(linkedTextLinkId))
			{
				e = new ArgumentException(string.Format(LocalizedMessages.Message108, nameof(prefferedIndex)));
				return false;
			}

			return true;
		}
	}
}
