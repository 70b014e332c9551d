using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// The container for information need to draw the particular section on the particular page;
	/// </summary>
	internal class SectionDrawContext : IComparable
	{
		private readonly SectionType _sectionType;
		private readonly Guid _pageIdentifier;
		private readonly int _sectionIdentity;
		private readonly DrawContextParameters _parameters;
		/// <summary>
		/// Created once and exposed by reference, so callers add positions to this same list.
		/// </summary>
		private readonly List<ControlPosition> _positions = new List<ControlPosition>();

		#region Constructors

		/// <summary>
		/// Creates a new instance
		/// </summary>
		public SectionDrawContext(Guid pageIdentifier, SectionType sectionType, int sectionIdentity, DrawContextParameters parameters)
		{
			_pageIdentifier = pageIdentifier;
			_sectionType = sectionType;
			_sectionIdentity = sectionIdentity;
			_parameters = parameters;
		}
		#endregion

		public override string ToString()
		{
			// PageOffset goes through the parameters object, so _parameters must not be null when
			// this is called.
			return String.Format("SectionType: {0}, PageOffset {1}, SectionIdentity {2}", this._sectionType, this.PageOffset, this._sectionIdentity);
		}

		/// <summary>
		/// Stores the relative positions of the controls inside the section
		/// </summary>
		public List<ControlPosition> ControlPositions
		{
			// Returns the live list, not a copy; changes made by the caller change this context.
			get { return _positions; }

		}

		/// <summary>
		/// Stores the identifier of the page on which the section was drawn
		/// </summary>
		public Guid PageIdentifier
		{
			get { return _pageIdentifier; }
		}

		/// <summary>
		/// Returns the shifting value of page body draws relative to page
		/// </summary>
		public PointF PageOffset
		{
			// All geometry values are snapshots in DrawContextParameters; a null parameters object
			// fails on first read.
			get { return _parameters.PageOffset; }
		}

		/// <summary>
		/// Returns the  width of the page
		/// </summary>
		public float PageWidth
		{
			get { return _parameters.PageWidth; }
		}

		/// <summary>
		/// Returns the current draw start position of the particular section body
		/// </summary>
		public float DrawStartPosition
		{
			get { return _parameters.DrawStartPos; }
		}
		/// <summary>
		/// Returns the current draw end position of the particular section body
		/// </summary>
		public float DrawEndPosition
		{
			get { return _parameters.DrawEndPos; }
		}

		/// <summary>
		/// Returns the height of the current section
		/// </summary>
		public float SectionHeight
		{
			get { return _parameters.SectionHeight; }
		}

		/// <summary>
		/// Returns the type of current section (Detail  or page)
		/// </summary>
		public SectionType SectionType
		{
			get { return _sectionType; }
		}

		/// <summary>
		/// Returns the id of the current section. 
		/// </summary>
		public int SectionIdentity
		{
			get { return _sectionIdentity; }
		}

		/// <summary>
		/// Returns the flag is draw context is repeated or not;
		/// </summary>
		public bool IsRepeated
		{
			get { return _parameters.IsRepeated; }
		}
		/// <summary>
		/// Orders contexts by vertical page offset only, so contexts at the same Y compare as equal
		/// whatever their section type.
		/// </summary>
		public int CompareTo(object obj)
		{
			// Comparing with null or any other type throws instead of following the usual
			// convention that null sorts first.
			if (!(obj is SectionDrawContext))
				throw new Exception("Object is not a SectionDrawContext");

			var areaInfo = (SectionDrawContext)obj;
			// Sorting by PageOffset.Y puts contexts in top-to-bottom order, e.g. Y 1.0 comes
			// before Y 2.5.
			return PageOffset.Y.CompareTo(areaInfo.PageOffset.Y);

		
		}
	}

	/// <summary>
	/// The container for positions of the controls inside the section
	/// </summary>
	internal class ControlPosition
	{
		/// <summary>
		/// Both fields are readonly, so a position cannot change after it is created.
		/// </summary>
		private readonly int _controlIdentity;
		private readonly PointF _location;


		/// <summary>
		/// Creates a new instace.
		/// </summary>
		/// <param name="controlIdentity"></param>
		/// <param name="location"></param>
		public ControlPosition(int controlIdentity, PointF location)
		{
			_controlIdentity = controlIdentity;
			_location = location;
		}

		/// <summary>
		/// Returns an Id of the control
		/// </summary>
		public int ControlIdentity
		{
			get { return _controlIdentity; }
		}

		/// <summary>
		/// Returns a Top-Left position of the control
		/// </summary>
		public PointF Location
		{
			get { return _location; }
		}



	}

	/// <summary>
	/// An immutable bundle of the values a draw context reads; every field is set once in the
	/// constructor.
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
