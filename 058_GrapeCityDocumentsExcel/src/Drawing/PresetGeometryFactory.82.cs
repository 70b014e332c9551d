/*
 * Builds one fresh OOModels.ChartModel per call, filling three parts in turn. LegendDetails gets
 * four named LinkedStyle entries, TitleText gets four string fields, and Entries gets a single
 * SeriesEntry path. That path moves to one coordinate pair, draws three lines, then ends with an
 * OptionalExtension item.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal partial class PresetGeometryFactory
	{
		private OOModels.ChartModel CreateGeometry7()
		{
			var geometry = new OOModels.ChartModel();
			// The list is created before any entries are added. Each LinkedStyle pairs a Name
			// string with a LinkTarget holding an Address and DisplayText pair.
			geometry.LegendDetails = new OOModels.StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
			var topSite = new OOModels.LinkedStyle();
			topSite.Name = "3cd4";
			topSite.Link = new OOModels.LinkTarget();
			topSite.Link.Address = "hc";
			topSite.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(topSite);
			var leftSite = new OOModels.LinkedStyle();
			leftSite.Name = "cd2";
			leftSite.Link = new OOModels.LinkTarget();
			leftSite.Link.Address = "l";
			leftSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(leftSite);
			var bottomSite = new OOModels.LinkedStyle();
			bottomSite.Name = "cd4";
			bottomSite.Link = new OOModels.LinkTarget();
			bottomSite.Link.Address = "hc";
			bottomSite.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(bottomSite);
			var rightSite = new OOModels.LinkedStyle();
			rightSite.Name = "0";
			rightSite.Link = new OOModels.LinkTarget();
			rightSite.Link.Address = "r";
			rightSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(rightSite);
			// Family, Size, Color and Style are set to "l", "t", "r" and "b", the same strings the
			// path points below draw from.
			geometry.TitleText = new OOModels.FontSettings();
			geometry.TitleText.Family = "l";
			geometry.TitleText.Size = "t";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "b";
			geometry.Entries = new List<OOModels.SeriesEntry>();
			// Items keeps segments in the order they are added, so reordering the Add calls would
			// change the traced outline.
			var path = new OOModels.SeriesEntry();
			path.Items = new List<OOModels.CloneableBase>();
			var moveTo = new OOModels.DataSeries2();
			// PathMove starts the path at ("l","t"). Each later PathLine segment continues from
			// the previous point: ("r","t"), then ("r","b"), then ("l","b").
			moveTo.Range = OOModels.PathSegmentType.PathMove;
			var topLeft = new OOModels.LinkTarget();
			topLeft.Address = "l";
			topLeft.DisplayText = "t";
			moveTo.Values.Add(topLeft);
			path.Items.Add(moveTo);
			var lineToTopRight = new OOModels.DataSeries2();
			lineToTopRight.Range = OOModels.PathSegmentType.PathLine;
			var topRight = new OOModels.LinkTarget();
			topRight.Address = "r";
			topRight.DisplayText = "t";
			lineToTopRight.Values.Add(topRight);
			path.Items.Add(lineToTopRight);
			var lineToBottomRight = new OOModels.DataSeries2();
			lineToBottomRight.Range = OOModels.PathSegmentType.PathLine;
			var bottomRight = new OOModels.LinkTarget();
			bottomRight.Address = "r";
			bottomRight.DisplayText = "b";
			lineToBottomRight.Values.Add(bottomRight);
			path.Items.Add(lineToBottomRight);
			var lineToBottomLeft = new OOModels.DataSeries2();
			lineToBottomLeft.Range = OOModels.PathSegmentType.PathLine;
			var bottomLeft = new OOModels.LinkTarget();
			bottomLeft.Address = "l";
			bottomLeft.DisplayText = "b";
			lineToBottomLeft.Values.Add(bottomLeft);
			path.Items.Add(lineToBottomLeft);
			// Added last and carries no values, so it always follows the final line segment.
			var close = new OOModels.OptionalExtension();
			path.Items.Add(close);
			geometry.Entries.Add(path);
			// Every call allocates new objects, so callers may change the returned model without
			// affecting later calls.
			return geometry;
		}
	}
}
