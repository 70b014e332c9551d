/*
 * Records how one report section is painted on a preview page: its page, section type and
 * identity, the positions of its controls, and its geometry. The geometry is read through a
 * DrawContextParameters object. Contexts compare by vertical page offset, so sorting a list of
 * them orders it by ascending PageOffset.Y.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Supplies parameters for ReportPreview painting.
	/// </summary>
	internal class SectionDrawContext : IComparable
	{
		readonly Document.Section.SectionType _sectionType;
		/// <summary>
		/// Starts empty and is handed out by reference through ControlPositions, so callers fill it
		/// after construction.
		/// </summary>
		readonly List<ControlPosition> _positions = new List<ControlPosition>();
		readonly Guid _pageIdentifier;
		readonly int _sectionIdentity;
		/// <summary>
		/// The geometry properties below all read through this object, whose fields are readonly,
		/// so they never change after construction.
		/// </summary>
		readonly DrawContextParameters _parameters;

		public SectionDrawContext(
			Guid pageIdentifier,
			Document.Section.SectionType sectionType,
			int sectionIdentity,
			DrawContextParameters parameters)
		{
			_pageIdentifier = pageIdentifier;
			_sectionType = sectionType;
			_sectionIdentity = sectionIdentity;
			_parameters = parameters;
		}
		public override string ToString()
		{
			return string.Format("SectionType: {0}, PageOffset {1}, SectionIdentity {2}", _sectionType, PageOffset, _sectionIdentity);
		}
		public List<ControlPosition> ControlPositions
		{
			get { return _positions; }
		}

		public Guid PageIdentifier
		{
			get { return _pageIdentifier; }
		}

		public PointF PageOffset
		{
			get { return _parameters.PageOffset; }
		}
		public float PageWidth
		{
			get { return _parameters.PageWidth; }
		}

		public float DrawStartPosition
		{
			get { return _parameters.DrawStartPos; }
		}

		public float DrawEndPosition
		{
			get { return _parameters.DrawEndPos; }
		}

		public float SectionHeight
		{
			get { return _parameters.SectionHeight; }
		}

		public Document.Section.SectionType SectionType
		{
			get { return _sectionType; }
		}

		public int SectionIdentity
		{
			get { return _sectionIdentity; }
		}

		public bool IsRepeated
		{
			get { return _parameters.IsRepeated; }
		}

		#region IComparable Members

		/// <summary>
		/// Orders only by PageOffset.Y, so two contexts with equal Y compare as 0 even if their
		/// pages or section types differ; null or any other type throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is SectionDrawContext))
				throw new Exception("Object is not a SectionDrawContext");
			SectionDrawContext obj1 = (SectionDrawContext)obj;
			return (PageOffset.Y.CompareTo(obj1.PageOffset.Y));
		}
		#endregion
	}
	/// <summary>
	/// Pairs a control's identity with the location where it is drawn inside a section.
	/// </summary>
	internal class ControlPosition
	{
		readonly int _controlIdentity;
		readonly PointF _location;
		public ControlPosition(int controlIdentity, PointF location)
		{
			_controlIdentity = controlIdentity;
			_location = location;
		}
		public int ControlIdentity
		{
			get { return _controlIdentity; }
		}
		public PointF Location
		{
			get { return _location; }
		}
	}
	/// <summary>
	/// Immutable set of a section's page geometry, read by SectionDrawContext through its
	/// properties.
	/// </summary>
	internal class DrawContextParameters
	{
		public readonly PointF PageOffset;
		public readonly float PageWidth;
		public readonly float DrawStartPos;
		public readonly float DrawEndPos;
		public readonly float SectionHeight;
		public readonly bool IsRepeated;

		public DrawContextParameters(PointF pageOffset, float pageWidth, float drawStartPos, float drawEndPos, float sectionHeight, bool isRepeated)
		{
			PageOffset = pageOffset;
			PageWidth = pageWidth;
			DrawStartPos = drawStartPos;
			DrawEndPos = drawEndPos;
			SectionHeight = sectionHeight;
			IsRepeated = isRepeated;
		}
	}
}
