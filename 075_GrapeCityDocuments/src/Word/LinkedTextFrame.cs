using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
	using GrapeCity.Documents.Core;

	/// <summary>
	/// Represents a frame object that links to a text. 
	/// An instance of this class will be available when <see cref="Shape"/>.<see cref="Shape.LinkedTextFrames"/> is accessed.
	/// </summary>
	public class LinkedTextFrame : ContentObject
	{
		private TextFrame textFrame;
		private ushort index;
		private ushort linkIndex;
		private AdjustValueCollection formatting;

		internal LinkedTextFrame(Body body) : base(body, true)
		{
		}

		private static readonly Type[] parentTypes = new Type[] { typeof(Shape) };

		/// <summary>
		/// Represents the container <see cref="Shape"/> instance that holds the <see cref="LinkedTextFrame"/> instance.
		/// </summary>
		public Shape ParentShape => ParentContent as Shape;

		/// <summary>
		/// Represents the text linked by to this frame.
		/// </summary>
		public TextFrame TextFrame { get => textFrame; internal set => textFrame = value; }

		/// <summary>
		/// Represents the index of this LinkFrame relative to the other <see cref="LinkedTextFrame"/> objects contained by <see cref="ParentShape"/>.
		/// </summary>
		public ushort Index { get => index; internal set => index = value; }

		/// <summary>
		/// Text Frame Format of the container shape.
		/// </summary>
		public TextFrameFormat Format => ParentShape.TextBodyFormat;

		internal override ContentKind ContentKind => ContentKind.ap;

		internal override Type[] AllowedParentTypes => parentTypes;

		internal ushort LinkIndex { get => linkIndex; set => linkIndex = value; }

		internal AdjustValueCollection Formatting { get => formatting; set => formatting = value; }

		/// <summary>
		/// The clone shares the same TextFrame reference and copies the formatting through a().
		/// </summary>
		internal override ContentObject Clone(Body body) => new LinkedTextFrame(body) { LinkIndex = LinkIndex, Index = Index, textFrame = textFrame, Formatting = Formatting?.Clone() };

		/// <summary>
		/// Unlinks from the shared text before leaving the tree, so the TextFrame never keeps a
		/// removed frame.
		/// </summary>
		internal override void Remove(bool fixOwner)
		{
			if (textFrame != null)
				textFrame.RemoveLinkedFrame(this);

			base.Remove(fixOwner);
		}
	}
}
