using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents the canvas item providing the information about the tab stops on the page.
	/// </summary>
	public sealed class TabStopsItem : CanvasItem
	{
		/// <summary>
		/// Possible types of tab stops.
		/// </summary>
		public enum TabStopTypes : byte
		{
			/// <summary>
			/// Lines are left-aligned on the specified tab stop. This is the default option.
			/// </summary>
			Left = 0,

			/// <summary>
			/// Lines are centered on the tab stop.
			/// </summary>
			Center = 1,

			/// <summary>
			/// Lines are right-aligned on the tab stop.
			/// </summary>
			Right = 2
		}

		/// <summary>
		/// Gets the collection of tab stops for the text line. 
		/// </summary>
		/// <remarks>Coordinates of tab stops are measured in twips, and values must be progressively increasing.
		/// The valid position range is 1 to 31680.</remarks>
		public TabStop[] TabStops { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TabStopsItem"/> class. 
		/// </summary>
		/// <param name="tabStops">Tab stop collection.</param>
		public TabStopsItem(TabStop[] tabStops)
			: base(CanvasType.TabStops)
		{
			TabStops = tabStops;
		}

		/// <summary>
		/// Creates a copy of the current canvas item.
		/// </summary>
		/// <returns>Copy of the current instance.</returns>
		public override CanvasItem Clone()
		{
			// The copy shares the same array instance with the original.
			return new TabStopsItem(this.TabStops);
		}

		/// <summary>
		/// Reads the item from file.
		/// </summary>
		/// <param name="reader"><see cref="BinaryReader"/></param>
		/// <param name="fileVersion">Version of report instance.</param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Files older than version 12 carry no tab-stop data.
			if (fileVersion < 12)
				return;
			// A negative count is rejected before allocating. Entries are not checked against the
			// ordering or the 1 to 31680 range.
			var itemsCnt = reader.ReadInt32();
			if (itemsCnt < 0)
				throw new InvalidDataException("Invalid tab stop count.");
			var tabStops = new List<TabStop>();
			for (var i = 0; i < itemsCnt; i++)
			{
				var leading = reader.ReadString();
				// Field order (leading, position, type) must match Write.
				var positionInTwips = reader.ReadSingle();
				// The byte is cast without validation, so values outside Left, Center and Right
				// pass through.
				var type = (TabStopTypes)reader.ReadByte();

				tabStops.Add(TabStop.Create(positionInTwips, leading, type));
			}
			TabStops = tabStops.ToArray();
		}

		/// <summary>
		/// Writes the item to a file.
		/// </summary>
		/// <param name="writer"><see cref="BinaryWriter"/></param>
		/// <param name="fileVersion">Version of report instance.</param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			// Below version 12 only the base header is written and no tab stops follow, as Read
			// expects.
			if (fileVersion < 12)
				return;
			writer.Write(this.TabStops.Length);
			foreach (var value in this.TabStops)
			{
				writer.Write(value.Leading);
				writer.Write(value.Position);
				writer.Write((byte)value.Type);
			}
		}

		/// <summary>
		/// Creates a new <see cref="TabStopsItem"/> instance and reads its data from a stream.
		/// </summary>
		/// <param name="reader">The stream that data is read from.</param>
		/// <param name="fileVersion">The document version in which the canvas item was written.</param>
		/// <returns>Canvas item.</returns>
		public static CanvasItem CreateRead(BinaryReader reader, short fileVersion)
		{
			// Starts with an empty array so TabStops is never null if Read fails partway.
			var ci = new TabStopsItem(new TabStop[0]);
			ci.Read(reader, fileVersion);
			return ci;
		}

		/// <summary>
		/// Represents the tab stop information.
		/// </summary>
		public struct TabStop
		{
			/// <summary>
			/// Gets position of the tab stop relatively to the beginning of the line (measured in twips).
			/// </summary>
			public float Position;

			/// <summary>
			/// Gets the leading symbols set.
			/// </summary>
			public string Leading;

			/// <summary>
			/// Gets tab stop type.
			/// </summary>
			public TabStopTypes Type;

			/// <summary>
			/// Create a new instance of the <see cref="TabStop"/> structure.
			/// </summary>
			/// <param name="position">Position of the tab stop relatively to the beginning of the line (measured in twips).</param>
			/// <param name="leading">Leading symbols set.</param>
			/// <param name="type">Type of tab stop.</param>
			/// <returns>Tab stop structure.</returns>
			public static TabStop Create(float position, string leading, TabStopTypes type)
			{
				var result = new TabStop();
				result.Position = position;
				result.Leading = leading;
				result.Type = type;
				return result;
			}
		}
	}
}
