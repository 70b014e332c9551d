/*
 * Canvas item that carries only a tab index for input fields, serialized as one Int32 after the
 * base.Write output.
 */
using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class InputFieldTabIndexItem : CanvasItem
	{
		/// <summary>
		/// The parameterless constructor lets CreateRead build an empty item and then fill it from
		/// the stream.
		/// </summary>
		private InputFieldTabIndexItem() : base(CanvasType.InputFieldTabIndex)
		{
		}

		public InputFieldTabIndexItem(int tabIndex) : base(CanvasType.InputFieldTabIndex)
		{
			TabIndex = tabIndex;
		}

		public override CanvasItem Clone()
		{
			return new InputFieldTabIndexItem(TabIndex);
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// fileVersion is ignored, so the layout is the same in every version.
			TabIndex = reader.ReadInt32();
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			writer.Write(TabIndex);
		}

		internal static CanvasItem CreateRead(BinaryReader reader, short fileVersion)
		{
			var item = new InputFieldTabIndexItem();
			item.Read(reader, fileVersion);
			return item;
		}

		public int TabIndex { get; private set; }
	}
}
