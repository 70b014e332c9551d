using System;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Defines a tab-stop item.
	/// </summary>
	public sealed class TabStopsItem : CanvasItem
	{
		/// <summary>
		/// Provides a set of type flag for <see cref="TabStopsItem.TabStop"/>.
		/// </summary>
		public enum TabStopTypes : byte
		{
			/// <summary>
			/// Denotes that the tab-sop type is left aligned.
			/// </summary>
			Left,
			/// <summary>
			/// Denotes that the tab-sop type is center aligned.
			/// </summary>
			Center,
			/// <summary>
			/// Denotes that the tab-sop type is right aligned.
			/// </summary>
			Right
		}
		/// <summary>
		/// Defines a tab-stop.
		/// </summary>
		public struct TabStop
		{
			/// <summary>
			/// Creates a new tab-stop instance.
			/// </summary>
			/// <param name="position">The position of the tab-stop.</param>
			/// <param name="leading">The leading character for the tab-stop.</param>
			/// <param name="type">The type of the tab-stop.</param>
			/// <returns>A new <see cref="TabStop"/> instance.</returns>
			public static TabStop Create(float position, string leading, TabStopTypes type)
			{
				TabStop t = new TabStop();
				t.Position = position;
				t.Leading = leading;
				t.Type = type;
				return t;
			}

			/// <summary>
			/// The position of the tab-stop.
			/// </summary>
			public float Position;
			/// <summary>
			/// The leading character for the tab-stop.
			/// </summary>
			public string Leading;
			/// <summary>
			/// The type of the tab-stop.
			/// </summary>
			public TabStopTypes Type;
		}

		/// <summary>
		/// The array is shared, not copied, so Clone and the constructor alias the caller's array.
		/// </summary>
		private TabStop[] tabStops;
		/// <summary>
		/// The set of tab-stop.
		/// </summary>
		public TabStop[] TabStops { get { return tabStops; } private set { tabStops = value; } }

		/// <summary>
		/// Creates a new tab-stop item instance with specified set of tab-stops.
		/// </summary>
		/// <param name="tabStops">The set of tab-stops to initialize the instance with.</param>
		public TabStopsItem(TabStop[] tabStops)
			: base(CanvasType.TabStops)
		{
			this.TabStops = tabStops;
		}

		public override CanvasItem Clone()
		{
			// The clone shares the same TabStop array, so changing an element through one item is
			// seen by the other.
			return new TabStopsItem(TabStops);
		}

		internal override void Read(System.IO.BinaryReader reader, short fileVersion)
		{
			// Files older than version 12 carry no tab-stop data.
			if (fileVersion < 12)
				return;
			// Count is a signed Int32; a negative value means corrupt data and is rejected before
			// any entries are read.
			int length = reader.ReadInt32();
			if (length < 0)
				throw new System.IO.InvalidDataException("Invalid tab-stop count.");
			System.Collections.Generic.List<TabStop> items = new System.Collections.Generic.List<TabStop>();
			for (int i = 0; i < length; i++)
			{
				string leading = reader.ReadString();
				float position = reader.ReadSingle();
				// Byte is cast without a range check, so values above Right produce undefined
				// TabStopTypes members.
				TabStopTypes type = (TabStopTypes)reader.ReadByte();
				items.Add(TabStop.Create(position, leading, type));
			}
			TabStops = items.ToArray();
		}
		internal override void Write(System.IO.BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			// Files older than version 12 get only the base header and no tab-stop data.
			if (fileVersion < 12)
				return;
			writer.Write(TabStops.Length);
			foreach (TabStop tabStop in TabStops)
			{
				// Field order is Leading, Position, Type, which must match Read. A null Leading
				// makes BinaryWriter.Write throw.
				writer.Write(tabStop.Leading);
				writer.Write(tabStop.Position);
				writer.Write((byte)tabStop.Type);
			}
		}

		/// <summary>
		/// Creates a new instance of the class based on a specified binary reader and file version. 
		/// </summary>
		/// <param name="reader">The BinaryReader required to specify the file version.</param>
		/// <param name="fileVersion">The version of the file to read from.</param>
		/// <returns>New instance of <see cref="TabStopsItem"/>.</returns>
		public static CanvasItem CreateRead(System.IO.BinaryReader reader, short fileVersion)
		{
			// Starts with an empty array so TabStops is never null if Read writes nothing.
			CanvasItem line = new TabStopsItem(new TabStop[0]);
			line.Read(reader, fileVersion);
			return line;
		}
	}
}
