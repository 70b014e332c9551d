/*
 * Reads and writes the RDL XML for a map's viewport, its views, grid lines, limits and the margin
 * and layout settings that map sub-items share. Each reader looks at the reader's current element
 * name, parses the element text into an ExpressionInfo or a nested object, and returns true only
 * when it recognised the name, so the caller learns which elements were not handled here. Readers
 * for derived items first offer the element to the reader for their base item and then try their
 * own names. Writers pass each property to the Write helpers along with a default value. The
 * viewport writer checks location, size and limits itself and skips each one whose values all
 * match the defaults.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed partial class MapSurrogate : SurrogateBase
	{
		/// <summary>
		/// Offers the element to ReadMapSubItem first, so Style, the margins, MapSize, MapLocation
		/// and ZIndex are handled there. Only names that reader rejects reach the switch below.
		/// </summary>
		private bool ReadMapViewport(ManagedXmlReader reader, MapViewport mapViewportItem)
		{
			if (ReadMapSubItem(reader, mapViewportItem))
			{
				return true;
			}

			switch (reader.LocalName)
			{
				case "MapCoordinateSystem":
					mapViewportItem.MapCoordinateSystem = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "MapProjection":
					mapViewportItem.MapProjection = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "ProjectionCenterX":
					// Numeric settings are parsed with ExpressionResultType.Float. Switches, enums
					// and lengths are parsed without a result type.
					mapViewportItem.ProjectionCenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "ProjectionCenterY":
					mapViewportItem.ProjectionCenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "MapLimits":
					mapViewportItem.MapLimits = ReadElement<MapLimits>(reader, ReadMapLimits);
					break;

				case "MaximumZoom":
					mapViewportItem.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "MinimumZoom":
					mapViewportItem.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				// All three view elements assign the same MapView property, so if more than one
				// appears, the one read last replaces the others.
				case "MapCustomView":
					mapViewportItem.MapView = ReadElement<MapCustomView>(reader, ReadMapCustomView);
					break;

				case "MapElementView":
					mapViewportItem.MapView = ReadElement<MapElementView>(reader, ReadMapElementView);
					break;

				case "MapDataBoundView":
					mapViewportItem.MapView = ReadElement<MapDataBoundView>(reader, ReadMapDataBoundView);
					break;

				case "ContentMargin":
					mapViewportItem.ContentMargin = ExpressionInfo.Parse(reader.ReadString());
					break;

				// Meridians and parallels share the MapGridLines type and its reader. Only the
				// element name tells them apart.
				case "MapMeridians":
					mapViewportItem.MapMeridians = ReadElement<MapGridLines>(reader, ReadMapGridLines);
					break;

				case "MapParallels":
					mapViewportItem.MapParallels = ReadElement<MapGridLines>(reader, ReadMapGridLines);
					break;

				case "GridUnderContent":
					mapViewportItem.GridUnderContent = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "SimplificationResolution":
					mapViewportItem.SimplificationResolution = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Writes the Style first and then each margin and the ZIndex, with "0in" and "0" as the
		/// defaults passed to Write. The viewport writer calls this before anything else.
		/// </summary>
		private void WriteMapSubItem(XmlWriter writer, MapSubItem mapSubItem)
		{
			Write(writer, mapSubItem.Style);

			Write(writer, mapSubItem, m => m.LeftMargin, "0in");
			Write(writer, mapSubItem, m => m.RightMargin, "0in");
			Write(writer, mapSubItem, m => m.TopMargin, "0in");
			Write(writer, mapSubItem, m => m.BottomMargin, "0in");
			Write(writer, mapSubItem, m => m.ZIndex, "0");
		}

		private void WriteMapViewport(XmlWriter writer, MapViewport mapViewport)
		{
			WriteMapSubItem(writer, mapViewport);

			// The location is written when any one of its parts differs from Left "0", Top "0" and
			// unit Percentage. For example, Left "0", Top "5", Percentage differs in Top, so it is
			// written. A null location writes nothing.
			if (mapViewport.MapLocation != null)
			{
				// MapUnit.Percentage.ToString() gives the enum member name "Percentage", the same
				// text the size check below uses as a literal.
				if (!ExprEqualTo(mapViewport.MapLocation.Left, "0") ||
					!ExprEqualTo(mapViewport.MapLocation.Top, "0") ||
					!ExprEqualTo(mapViewport.MapLocation.Unit, MapUnit.Percentage.ToString()))
				{
					Write(writer, mapViewport.MapLocation, WriteMapLocation);
				}
			}

			if (mapViewport.MapSize != null)
			{
				// The size is skipped only when Width is "100", Height is "100" and Unit is
				// "Percentage", all three at once.
				if (!ExprEqualTo(mapViewport.MapSize.Width, "100") ||
					!ExprEqualTo(mapViewport.MapSize.Height, "100") ||
					!ExprEqualTo(mapViewport.MapSize.Unit, "Percentage"))
				{
					Write(writer, mapViewport.MapSize, WriteMapSize);
				}
			}

			Write(writer, mapViewport, m => m.MapCoordinateSystem, MapCoordinateSystem.Planar);
			Write(writer, mapViewport, m => m.MapProjection, MapProjection.Equirectangular);
			Write(writer, mapViewport, m => m.ProjectionCenterX, double.NaN);
			Write(writer, mapViewport, m => m.ProjectionCenterY, double.NaN);

			// Limits are written only when at least one bound is set to something other than null
			// or "NaN". See MapLimitsAreDefault.
			if (!MapLimitsAreDefault(mapViewport.MapLimits))
			{
				Write(writer, mapViewport.MapLimits, WriteMapLimits);
			}

			Write(writer, mapViewport, m => m.MaximumZoom, 20000d);
			Write(writer, mapViewport, m => m.MinimumZoom, 20d);
			Write(writer, mapViewport, m => m.ContentMargin, "10pt");
			Write(writer, mapViewport, m => m.GridUnderContent, false.ToString());
			Write(writer, mapViewport, m => m.SimplificationResolution, 0d);

			// Each as-cast yields null unless MapView is of that type. The matching writer
			// therefore receives the object and the others receive null.
			Write(writer, mapViewport.MapView as MapCustomView, WriteMapCustomView);
			Write(writer, mapViewport.MapView as MapElementView, WriteMapElementView);
			Write(writer, mapViewport.MapView as MapDataBoundView, WriteMapDataBoundView);

			// The element name is passed explicitly because both properties use the same
			// MapGridLines writer and could not otherwise be told apart.
			Write(writer, "MapMeridians", mapViewport.MapMeridians, WriteMapGridLines);
			Write(writer, "MapParallels", mapViewport.MapParallels, WriteMapGridLines);
		}

		/// <summary>
		/// Treats a null MapLimits, or one whose four bounds are each null or the text "NaN", as
		/// the default. For example, MinimumX "NaN" with the other bounds null gives true, while
		/// MaximumX "100" gives false, so the limits get written.
		/// </summary>
		private static bool MapLimitsAreDefault(MapLimits mapLimits)
		{
			if (mapLimits == null)
				return true;

			// Uses the invariant culture so the comparison text is "NaN" whatever the current
			// culture is.
			var defaultLimit = double.NaN.ToString(CultureInfo.InvariantCulture);

			Func<ExpressionInfo, bool> isAutoLimit = e => e == null || e.ToString() == defaultLimit;

			return isAutoLimit(mapLimits.MinimumX) && isAutoLimit(mapLimits.MaximumX) &&
				   isAutoLimit(mapLimits.MinimumY) && isAutoLimit(mapLimits.MaximumY);
		}

		/// <summary>
		/// Handles Zoom, the one element common to every view type. Each view reader calls this
		/// before its own switch.
		/// </summary>
		private bool ReadMapView(ManagedXmlReader reader, MapView mapView)
		{
			switch (reader.LocalName)
			{
				case "Zoom":
					mapView.Zoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// CenterX and CenterY are parsed as Float expressions like the viewport's numeric
		/// settings.
		/// </summary>
		private bool ReadMapCustomView(ManagedXmlReader reader, MapCustomView mapCustomView)
		{
			if (ReadMapView(reader, mapCustomView))
			{
				return true;
			}

			switch (reader.LocalName)
			{
				case "CenterX":
					mapCustomView.CenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "CenterY":
					mapCustomView.CenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
			}

			return true;
		}

		private void WriteMapView(XmlWriter writer, MapView mapView)
		{
			Write(writer, mapView, m => m.Zoom, false);
		}

		/// <summary>
		/// Writes Zoom itself with 100 as the default instead of calling WriteMapView. The CenterX
		/// and CenterY defaults are 50.
		/// </summary>
		private void WriteMapCustomView(XmlWriter writer, MapCustomView mapCustomView)
		{
			Write(writer, mapCustomView, m => m.Zoom, 100d);
			Write(writer, mapCustomView, m => m.CenterX, 50d);
			Write(writer, mapCustomView, m => m.CenterY, 50d);
		}

		private bool ReadMapElementView(ManagedXmlReader reader, MapElementView mapElementView)
		{
			if (ReadMapView(reader, mapElementView))
			{
				return true;
			}

			switch (reader.LocalName)
			{
				case "LayerName":
					// LayerName is built by an explicit cast of the string rather than by
					// ExpressionInfo.Parse, so no result type is supplied.
					mapElementView.LayerName = (ExpressionInfo)reader.ReadString();
					break;

				case "MapBindingFieldPairs":
					// AddRange appends to the existing list, so pairs from repeated
					// MapBindingFieldPairs elements add up rather than replace each other.
					mapElementView.MapBindingFieldPairs.AddRange(
						ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
					break;

				default:
					return false;
			}

			return true;
		}

		private void WriteMapElementView(XmlWriter writer, MapElementView mapElementView)
		{
			WriteMapView(writer, mapElementView);

			Write(writer, mapElementView, m => m.LayerName, false);
			WriteCollection(writer, "MapBindingFieldPair", mapElementView.MapBindingFieldPairs, WriteMapBindingFieldPair);
		}

		/// <summary>
		/// A data-bound view has no elements of its own, so only Zoom is recognised.
		/// </summary>
		private bool ReadMapDataBoundView(ManagedXmlReader reader, MapDataBoundView mapDataBoundView)
		{
			return ReadMapView(reader, mapDataBoundView);
		}

		private void WriteMapDataBoundView(XmlWriter writer, MapDataBoundView mapDataBoundView)
		{
			WriteMapView(writer, mapDataBoundView);
		}

		private bool ReadMapGridLines(ManagedXmlReader reader, MapGridLines mapGridLines)
		{
			switch (reader.LocalName)
			{
				// Style is read through its own surrogate, as in ReadMapSubItem, rather than
				// parsed as an expression.
				case "Style":
					mapGridLines.Style = ReadUsingSurrogate<Style>("Style", reader);
					break;

				case "Hidden":
					mapGridLines.Hidden = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "Interval":
					// Interval is typed as Float. Hidden, ShowLabels and LabelPosition stay
					// untyped.
					mapGridLines.Interval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "ShowLabels":
					mapGridLines.ShowLabels = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "LabelPosition":
					mapGridLines.LabelPosition = ExpressionInfo.Parse(reader.ReadString());
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike WriteMapSubItem, this writes Style after the scalar settings. The Interval
		/// default NaN matches the text that MapLimitsAreDefault treats as automatic.
		/// </summary>
		private void WriteMapGridLines(XmlWriter writer, MapGridLines mapGridLines)
		{
			Write(writer, mapGridLines, m => m.Hidden, false.ToString());
			Write(writer, mapGridLines, m => m.Interval, double.NaN);
			Write(writer, mapGridLines, m => m.ShowLabels, false.ToString());
			Write(writer, mapGridLines, m => m.LabelPosition, MapGridLines.LabelPositionType.Near);
			Write(writer, mapGridLines.Style);
		}

		private bool ReadMapLimits(ManagedXmlReader reader, MapLimits mapLimits)
		{
			switch (reader.LocalName)
			{
				case "MaximumX":
					mapLimits.MaximumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "MaximumY":
					mapLimits.MaximumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "MinimumX":
					mapLimits.MinimumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				case "MinimumY":
					mapLimits.MinimumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Writes the minimum bounds before the maximum bounds, each with NaN as the default passed
		/// to Write. The reader accepts them in any order.
		/// </summary>
		private void WriteMapLimits(XmlWriter writer, MapLimits mapLimits)
		{
			Write(writer, mapLimits, m => m.MinimumX, double.NaN);
			Write(writer, mapLimits, m => m.MinimumY, double.NaN);
			Write(writer, mapLimits, m => m.MaximumX, double.NaN);
			Write(writer, mapLimits, m => m.MaximumY, double.NaN);
		}

		/// <summary>
		/// Offers the element to ReadMapSubItem first, then handles the action, visibility, tooltip
		/// and docking settings that only dockable items carry.
		/// </summary>
		private bool ReadMapDockableSubItem(ManagedXmlReader reader, MapDockableSubItem mapDockableSubItem)
		{
			if (ReadMapSubItem(reader, mapDockableSubItem))
			{
				return true;
			}

			switch (reader.LocalName)
			{
				case "ActionInfo":
					// ActionInfo is read through its own surrogate because it is a nested
					// structure, not a single expression.
					mapDockableSubItem.ActionInfo = ReadUsingSurrogate<ActionInfo>("ActionInfo", reader);
					break;

				case "Hidden":
					mapDockableSubItem.Hidden = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "ToolTip":
					mapDockableSubItem.ToolTip = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "DockOutsideViewport":
					mapDockableSubItem.DockOutsideViewport = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "Position":
					mapDockableSubItem.Position = ExpressionInfo.Parse(reader.ReadString());
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Base reader for all map sub-items. Both the viewport reader and the dockable-item reader
		/// try it before their own switches, so these names are recognised the same way for every
		/// sub-item.
		/// </summary>
		private bool ReadMapSubItem(ManagedXmlReader reader, MapSubItem mapSubItem)
		{
			switch (reader.LocalName)
			{
				case "Style":
					mapSubItem.Style = ReadUsingSurrogate<Style>("Style", reader);
					break;

				case "LeftMargin":
					mapSubItem.LeftMargin = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "RightMargin":
					mapSubItem.RightMargin = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "TopMargin":
					mapSubItem.TopMargin = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "BottomMargin":
					mapSubItem.BottomMargin = ExpressionInfo.Parse(reader.ReadString());
					break;

				case "MapSize":
					// Size and location are nested elements, read through ReadElement with their
					// own readers.
					mapSubItem.MapSize = ReadElement<MapSize>(reader, ReadMapSize);
					break;

				case "MapLocation":
					mapSubItem.MapLocation = ReadElement<MapLocation>(reader, ReadMapLocation);
					break;

				case "ZIndex":
					// ZIndex is the only setting in this file parsed with
					// ExpressionResultType.Integer.
					mapSubItem.ZIndex = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;

				default:
					return false;
			}

			return true;
		}
	}
}
