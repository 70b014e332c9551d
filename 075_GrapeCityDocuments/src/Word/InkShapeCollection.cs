using System;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.Documents.Word
{
	using GrapeCity.Documents.Core;

	public class InkShapeCollection : ContentObjectCollection<InkShape>
	{
		internal InkShapeCollection(RangeBase range) : base(range) { }
		internal InkShapeCollection(RangeBase range, Func<ContentSource<InkShape>> source) : base(range, source) { }

		/// <summary>
		/// Adds an <see cref="InkShape"/> with specified content to this InkShapeCollection.
		/// </summary>
		/// <param name="content">Content of this InkShape.</param>
		/// <returns>A <see cref="InkShape"/> instance.</returns>
		public InkShape Add(XmlDocument content)
		{
			return Insert(content, InsertLocation.End);
		}

		/// <summary>
		/// Inserts an <see cref="InkShape"/> with specified content.
		/// </summary>
		/// <param name="content">Content of this InkShape.</param>
		/// <param name="location">Insert location.</param>
		/// <returns>A <see cref="InkShape"/> instance.</returns>
		public InkShape Insert(XmlDocument content, InsertLocation location)
		{
			return Insert(content, 100, 100, location);
		}

		/// <summary>
		/// Adds an <see cref="InkShape"/> with specified content, width and height.
		/// </summary>
		/// <param name="content">Content of this InkShape.</param>
		/// <param name="width">Width of this InkShape, in points.</param>
		/// <param name="height">Height of this InkShape, in points.</param>
		/// <returns>A <see cref="InkShape"/> instance.</returns>
		public InkShape Add(XmlDocument content, float width, float height)
		{
			return Insert(content, width, height, InsertLocation.End);
		}

		/// <summary>
		/// Inserts a <see cref="InkShape"/> with specified content, width and height, relative to the range represented by this InkShapeCollection instance.
		/// </summary>
		/// <param name="content">Content of this InkShape.</param>
		/// <param name="width">Width of this InkShape, in points.</param>
		/// <param name="height">Height of this InkShape, in points.</param>
		/// <param name="location">Insert location.</param>
		/// <returns>A <see cref="InkShape"/> instance.</returns>
		public InkShape Insert(XmlDocument content, float width, float height, InsertLocation location)
		{
			// The part is created before insertion and is removed again if the insert fails, so a
			// failed insert never leaves an orphaned part.
			var part = Range.Document.Document.CustomXmlParts.CreatePart(content, null, "application/inkml+xml", null);
			var newInk = new InkShape(Range.OwnerBody);

			try
			{
				Insert4(newInk, location);
			}
			catch (Exception e)
			{
				Range.Document.Document.CustomXmlParts.Remove(part);
				throw e;
			}

			// The part is linked only after a successful insert, and that raises its reference
			// count.
			newInk.ContentPartId = part.GeneratedId;
			newInk.Size.Width.Value = width;
			newInk.Size.Height.Value = height;

			return newInk;
		}

		internal bool TryInsert(InsertLocation location, out Exception e)
		{
			return TryInsert(new InkShape(Range.OwnerBody), location, out e);
		}
	}
}
