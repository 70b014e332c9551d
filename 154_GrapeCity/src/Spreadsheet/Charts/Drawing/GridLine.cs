/*
 * Holds one axis or grid line of a chart. Its 3D start and end points are fixed at construction,
 * while the 2D tick-mark point arrays and the thickness can be set afterwards.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing;

internal struct GridLine
{
	private readonly Point3D _startPoint;

	private readonly Point3D _endPoint;

	private Point[] _majorTickMarks;

	private Point[] _minorTickMarks;

	private Point[] _multiLevelTickMarks;

	private double _thickness;

	internal readonly Point3D StartPoint => _startPoint;

	internal readonly Point3D EndPoint => _endPoint;

	internal Point[] MajorTickMarks
	{
		readonly get
		{
			return _majorTickMarks;
		}
		set
		{
			_majorTickMarks = value;
		}
	}

	internal Point[] MinorTickMarks
	{
		readonly get
		{
			return _minorTickMarks;
		}
		set
		{
			_minorTickMarks = value;
		}
	}

	internal Point[] MultiLevelTickMarks
	{
		readonly get
		{
			return _multiLevelTickMarks;
		}
		set
		{
			_multiLevelTickMarks = value;
		}
	}

	internal double Thickness
	{
		readonly get
		{
			return _thickness;
		}
		set
		{
			_thickness = value;
		}
	}

	internal GridLine(Point3D startPoint, Point3D endPoint)
	{
		// A struct constructor must assign every field, so the tick-mark arrays are cleared here.
		// Until a caller sets them, the arrays stay null and the thickness stays zero, so readers
		// must handle null.
		_majorTickMarks = null;
		_minorTickMarks = null;
		_multiLevelTickMarks = null;
		_thickness = 0.0;
		_startPoint = startPoint;
		_endPoint = endPoint;
	}
}
