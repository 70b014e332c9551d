/*
 * Reads an EMF path-drawing record, which strokes or fills the path already built on the render
 * device (or does both) and then clears that path.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.Documents.Metafile.Emf;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class EmfPathRecord : EmfRecord
	{
		private readonly ArcBounds _bounds;

		public EmfPathRecord(BinaryReader reader, EmfRecordType recordType, int recordSize) :
			base(recordType, recordSize, reader.BaseStream.Position)
		{
			if (recordType != EmfRecordType.StrokeAndFillPath && recordType != EmfRecordType.StrokePath &&
			    recordType != EmfRecordType.FillPath)
				throw new ArgumentException("Invalid record type.", "recordType");

			// The bounds are kept only for ToString; Render works on the device's current path,
			// not on this rectangle.
			_bounds = ArcBounds.Read(reader);
		}

		public override void Render(RenderDevice renderDevice)
		{
			switch (RecordType)
			{
				case EmfRecordType.StrokeAndFillPath:
					// The fill runs before the stroke so the outline lands on top of it; the goto
					// then reuses the stroke step.
					renderDevice.FillCurrentPath();
					goto case EmfRecordType.StrokePath;
				case EmfRecordType.StrokePath:
					renderDevice.DrawCurrentPath();
					break;
				case EmfRecordType.FillPath:
					renderDevice.FillCurrentPath();
					break;
			}

			// Runs after every case, so the next path always starts empty.
			renderDevice.ResetCurrentPath();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} Rect:[{1}]", RecordType, _bounds);
		}
	}
}
