namespace GrapeCity.QuaveRen.Document.Section
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Core.Document;

	/// <summary>Represent serialized tabulator stops rulder markers</summary>
	public sealed class TabStopsItem : CanvasItem
	{
		/// <summary>Tabstop type</summary>
		public enum TabStopTypes : byte
		{
			/// <summary>Left aligned tabstop</summary>
			Left = 0,

			/// <summary>Center aligned tabstop</summary>
			Center = 1,

			/// <summary>Right aligned tabstop</summary>
			Right = 2
		}
		/// <summary>Tabstop</summary>
		public struct TabStop
		{
			/// <summary>Tab stop position</summary>
			public Single Position;

			/// <summary>Tab stop leading</summary>
			public String Leading;

			/// <summary>Tap stop type</summary>
			public TabStopTypes Type;

			/// <summary>Create tab stop</summary>
			public static TabStop Create(Single position, String leading, TabStopTypes type)
			{
				TabStop tabStop;
				tabStop.Position = position;
				tabStop.Leading = leading;
				tabStop.Type = type;
				return tabStop;
			}
		}

		/// <summary>Stored tab stops</summary>
		public TabStop[] TabStops { get; private set; }

		/// <summary> Initializes a new instance of the TabStopsItem class.</summary>
		public TabStopsItem(TabStop[] tabStops) : base(CanvasType.TabStops)
		{
			TabStops = tabStops;
		}

		/// <summary> Deep copy.</summary>
		public override CanvasItem Clone()
		{
			// The array is shared with the clone rather than copied.
			return new TabStopsItem(TabStops);
		}

		/// <summary> Read from file</summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 12) return;
			int count = reader.ReadInt32();
			// A negative count means the data is corrupt.
			if (count < 0)
				throw new InvalidDataException();
			List<TabStop> tabStops = new List<TabStop>();
			for (int i = 0; i < count; i++)
			{
				// The field order (leading, position, type) must match Write.
				String leading = reader.ReadString();

				Single position = reader.ReadSingle();
				TabStopTypes type = (TabStopTypes)reader.ReadByte();

				tabStops.Add(TabStop.Create(position, leading, type));
			}
			TabStops = tabStops.ToArray();
		}

		/// <summary> Write to file</summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			// Files older than version 12 have no tab stops data, but Read always expects a count,
			// so such files must not route to this reader.
			if (fileVersion < 12) return;

			writer.Write(TabStops.Length);
			foreach (TabStop tabStop in TabStops)
			{
				writer.Write(tabStop.Leading);

				writer.Write(tabStop.Position);
				writer.Write((byte)tabStop.Type);
			}
		}

		/// <summary> Create from file</summary>
		public static CanvasItem CreateRead(BinaryReader reader, short fileVersion)
		{
			// Starts empty so TabStops is never null even before the read fills it.
			TabStopsItem result = new TabStopsItem(new TabStop[] { });
			result.Read(reader, fileVersion);
			return result;
		}
	}
}
