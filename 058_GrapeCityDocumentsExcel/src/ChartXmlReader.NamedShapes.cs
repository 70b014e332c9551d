/*
 * Collects the drawing-model elements whose name text equals one given string: image slots on
 * anchored shapes, text body properties on anchored and grouped shapes, and format holders across
 * a chart part. CollectNamedShapeRefs and CollectNamedDrawingObjects each walk a list of anchored
 * shapes. CollectNamedShapesInContainer walks a chart part and hands series, series details, plot
 * areas and shape sets to smaller helpers, each returning its own list for the caller to append.
 * Names are compared with plain case-sensitive string equality, and nothing is kept between calls.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartXmlReader
    {
        /// <summary>
        /// Each shape takes at most one of three branches, chosen in order: Chart, then Definition
        /// with its full LayoutInfo.Format.Details chain, then Group. A chart shape can add up to
        /// three entries: effect details, the first matching font child, and layout details.
        /// Missing Image or Style slots are created and stored back into the model before being
        /// added, so every returned entry is non-null and already attached to its shape.
        /// </summary>
        private static List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData> CollectNamedShapeRefs(string groupName, IList<AnchoredShape> shapes)
        {
            List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData> imageList = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData>();
            foreach (AnchoredShape shape in shapes)
            {
                // When Chart is set, the Definition and Group branches are skipped even if they
                // would also match.
                if (shape.Chart != null)
                {
                    if (shape.Chart.Effects != null && shape.Chart.Effects.Details != null && shape.Chart.Effects.Details.Text == groupName)
                    {
                        // The slot is created lazily so callers can fill the returned object and
                        // have it land in the model.
                        if (shape.Chart.Effects.Details.Image == null)
                        {
                            shape.Chart.Effects.Details.Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                        }
                        imageList.Add(shape.Chart.Effects.Details.Image);
                    }
                    if (shape.Chart.Effects != null && shape.Chart.Effects.Details != null && shape.Chart.Effects.Details.Font != null)
                    {
                        OoStyledModel styledChild = null;
                        // Only the first OoStyledModel whose Description matches is taken; the
                        // break stops the scan, so a font list with two matching children
                        // contributes one entry. Children that are not OoStyledModel are skipped.
                        foreach (OoModelBase childElement in shape.Chart.Effects.Details.Font.Items)
                        {
                            styledChild = childElement as OoStyledModel;
                            if (styledChild != null && styledChild.Description == groupName)
                            {
                                if (styledChild.Style == null)
                                {
                                    styledChild.Style = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                                }
                                imageList.Add(styledChild.Style);
                                break;
                            }
                        }
                    }
                    // LayoutInfo itself is read without a null check, so chart shapes reaching
                    // here must carry it; only Format and Details are guarded.
                    if (shape.Chart.LayoutInfo.Format != null && shape.Chart.LayoutInfo.Format.Details != null && shape.Chart.LayoutInfo.Format.Details.Text == groupName)
                    {
                        if (shape.Chart.LayoutInfo.Format.Details.Image == null)
                        {
                            shape.Chart.LayoutInfo.Format.Details.Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                        }
                        imageList.Add(shape.Chart.LayoutInfo.Format.Details.Image);
                    }
                }
                else if (shape.Definition != null && shape.Definition.LayoutInfo != null && shape.Definition.LayoutInfo.Format != null && shape.Definition.LayoutInfo.Format.Details != null)
                {
                    // The null checks in the else-if condition cover this whole chain, so Details
                    // can be read directly here.
                    if (shape.Definition.LayoutInfo.Format.Details.Text == groupName)
                    {
                        if (shape.Definition.LayoutInfo.Format.Details.Image == null)
                        {
                            shape.Definition.LayoutInfo.Format.Details.Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                        }
                        imageList.Add(shape.Definition.LayoutInfo.Format.Details.Image);
                    }
                    // Same first-match font scan as in the chart branch, applied to the
                    // definition's layout details.
                    if (shape.Definition.LayoutInfo.Format.Details.Font != null)
                    {
                        OoStyledModel styledChild = null;
                        foreach (OoModelBase childElement in shape.Definition.LayoutInfo.Format.Details.Font.Items)
                        {
                            styledChild = childElement as OoStyledModel;
                            if (styledChild != null && styledChild.Description == groupName)
                            {
                                if (styledChild.Style == null)
                                {
                                    styledChild.Style = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                                }
                                imageList.Add(styledChild.Style);
                                break;
                            }
                        }
                    }
                }
                else if (shape.Group != null)
                {
                    // The group's own effect details are matched before anything gathered from
                    // inside the group.
                    if (shape.Group.ShapeData != null && shape.Group.ShapeData.Effects != null && shape.Group.ShapeData.Effects.Details != null)
                    {
                        if (shape.Group.ShapeData.Effects.Details.Text == groupName)
                        {
                            if (shape.Group.ShapeData.Effects.Details.Image == null)
                            {
                                shape.Group.ShapeData.Effects.Details.Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                            }
                            imageList.Add(shape.Group.ShapeData.Effects.Details.Image);
                        }
                        if (shape.Group.ShapeData.Effects.Details.Font != null)
                        {
                            OoStyledModel styledChild = null;
                            foreach (OoModelBase childElement in shape.Group.ShapeData.Effects.Details.Font.Items)
                            {
                                styledChild = childElement as OoStyledModel;
                                if (styledChild != null && styledChild.Description == groupName)
                                {
                                    if (styledChild.Style == null)
                                    {
                                        styledChild.Style = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
                                    }
                                    imageList.Add(styledChild.Style);
                                    break;
                                }
                            }
                        }
                    }
                    // Entries from CollectImages are appended after the group's own entries, in
                    // the order it returns them.
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ImageData image in CollectImages(shape.Group, groupName))
                    {
                        imageList.Add(image);
                    }
                }
            }
            // An empty shapes list, or one with no matches, yields an empty list; a null list
            // makes the foreach throw.
            return imageList;
        }

        /// <summary>
        /// The Geometry check stands alone, while the remaining checks form an else-if chain in
        /// which the first satisfied condition wins. The name test is part of each condition, so a
        /// Grouping path whose crop has a different name falls through to the Definition, Connector
        /// and Chart checks. For example, a shape whose Geometry crop and Connector crop are both
        /// named "A" yields two entries for "A". The Group branch is entered whenever Group is set
        /// and no earlier branch in the chain matched.
        /// </summary>
        public static List<TextBodyProperties> CollectNamedDrawingObjects(string groupName, IList<AnchoredShape> shapes)
        {
            List<TextBodyProperties> textBodyList = new List<TextBodyProperties>();
            foreach (AnchoredShape shape in shapes)
            {
                // Independent of the chain below, so this match never blocks the others.
                if (shape.Geometry != null && shape.Geometry.Transform != null && shape.Geometry.Transform.Transform != null && shape.Geometry.Transform.Transform.Crop != null && shape.Geometry.Transform.Transform.Crop.Name == groupName)
                {
                    textBodyList.Add(shape.Geometry.Transform.Transform.Crop);
                }
                // Reaching into the referenced shape's geometry lets a grouping reference match
                // under the same name as a plain geometry.
                if (shape.Grouping != null && shape.Grouping.Reference != null && shape.Grouping.Reference.Geometry != null && shape.Grouping.Reference.Geometry.Transform != null && shape.Grouping.Reference.Geometry.Transform.Transform != null && shape.Grouping.Reference.Geometry.Transform.Transform.Crop != null && shape.Grouping.Reference.Geometry.Transform.Transform.Crop.Name == groupName)
                {
                    textBodyList.Add(shape.Grouping.Reference.Geometry.Transform.Transform.Crop);
                }
                else if (shape.Definition != null && shape.Definition.TextBoxInfo != null && shape.Definition.TextBoxInfo.TextBox != null && shape.Definition.TextBoxInfo.TextBox.Crop != null && shape.Definition.TextBoxInfo.TextBox.Crop.Name == groupName)
                {
                    textBodyList.Add(shape.Definition.TextBoxInfo.TextBox.Crop);
                }
                else if (shape.Connector != null && shape.Connector.Line != null && shape.Connector.Line.Line != null && shape.Connector.Line.Line.Crop != null && shape.Connector.Line.Line.Crop.Name == groupName)
                {
                    textBodyList.Add(shape.Connector.Line.Line.Crop);
                }
                else if (shape.Chart != null && shape.Chart.Effect != null && shape.Chart.Effect.EffectBase != null && shape.Chart.Effect.EffectBase.Crop != null && shape.Chart.Effect.EffectBase.Crop.Name == groupName)
                {
                    textBodyList.Add(shape.Chart.Effect.EffectBase.Crop);
                }
                else if (shape.Group != null)
                {
                    // The group's own margin crop is added before any matches found among its
                    // children.
                    if (shape.Group.Margin != null && shape.Group.Margin.Margin != null && shape.Group.Margin.Margin.Crop != null && shape.Group.Margin.Margin.Crop.Name == groupName)
                    {
                        textBodyList.Add(shape.Group.Margin.Margin.Crop);
                    }
                    // Recursion covers nested groups of any depth; the Count test only skips
                    // appending an empty list.
                    List<TextBodyProperties> groupTextBodyList = CollectNamedShapesInGroup(shape.Group, groupName);
                    if (groupTextBodyList.Count > 0)
                    {
                        textBodyList.AddRange(groupTextBodyList);
                    }
                }
            }
            return textBodyList;
        }

        /// <summary>
        /// Walks group.Children depth-first in child order, testing each child against the shape
        /// types in turn; a child of none of these types that is not a GroupedShape is ignored. For
        /// a group holding text box T named "A" and then subgroup H, whose margin and inner
        /// connector are both named "A", the result is T's crop, H's margin crop, then the
        /// connector's crop.
        /// </summary>
        private static List<TextBodyProperties> CollectNamedShapesInGroup(GroupedShape group, string groupName)
        {
            List<TextBodyProperties> textBodyList = new List<TextBodyProperties>();
            // Children is iterated without a null check, so every group passed in must have a
            // child collection.
            foreach (ShapeBase3 child in group.Children)
            {
                if (child is ShapeDefinition)
                {
                    ShapeDefinition definition = child as ShapeDefinition;
                    if (definition != null && definition.TextBoxInfo != null && definition.TextBoxInfo.TextBox != null && definition.TextBoxInfo.TextBox.Crop != null && definition.TextBoxInfo.TextBox.Crop.Name == groupName)
                    {
                        textBodyList.Add(definition.TextBoxInfo.TextBox.Crop);
                    }
                }
                else if (child is ShapeGeometry)
                {
                    // A direct cast is enough here because the type test above has already passed.
                    ShapeGeometry geometry = (ShapeGeometry)child;
                    if (geometry.Transform != null && geometry.Transform.Transform != null && geometry.Transform.Transform.Crop != null && geometry.Transform.Transform.Crop.Name == groupName)
                    {
                        textBodyList.Add(geometry.Transform.Transform.Crop);
                    }
                }
                else if (child is ShapeConnector)
                {
                    ShapeConnector connector = child as ShapeConnector;
                    if (connector != null && connector.Line != null && connector.Line.Line != null && connector.Line.Line.Crop != null && connector.Line.Line.Crop.Name == groupName)
                    {
                        textBodyList.Add(connector.Line.Line.Crop);
                    }
                }
                else if (child is ShapeChart)
                {
                    ShapeChart chart = child as ShapeChart;
                    if (chart != null && chart.Effect != null && chart.Effect.EffectBase != null && chart.Effect.EffectBase.Crop != null && chart.Effect.EffectBase.Crop.Name == groupName)
                    {
                        textBodyList.Add(chart.Effect.EffectBase.Crop);
                    }
                }
                else
                {
                    // Anything left over is tried as a nested group; its margin is matched before
                    // recursing into its own children.
                    GroupedShape childGroup = child as GroupedShape;
                    if (childGroup != null)
                    {
                        if (childGroup.Margin != null && childGroup.Margin.Margin != null && childGroup.Margin.Margin.Crop != null && childGroup.Margin.Margin.Crop.Name == groupName)
                        {
                            textBodyList.Add(childGroup.Margin.Margin.Crop);
                        }
                        List<TextBodyProperties> groupTextBodyList = CollectNamedShapesInGroup(childGroup, groupName);
                        if (groupTextBodyList.Count > 0)
                        {
                            textBodyList.AddRange(groupTextBodyList);
                        }
                    }
                }
            }
            return textBodyList;
        }

        /// <summary>
        /// Results come in a fixed order: chart part Fill, the series tree under Background.Layout,
        /// container Theme, each link detail, every plot area of every chart group, then the Style,
        /// Fill, Line and Shadow transforms. Background, Background.Container and Container.Links
        /// are read without null checks, so they must be present; the other optional parts are
        /// guarded.
        /// </summary>
        private static List<IFormatHolder> CollectNamedShapesInContainer(string groupName, ChartPartModel chartPart)
        {
            List<IFormatHolder> chartShapeCopyPasteList = new List<IFormatHolder>();
            if (HasShapeName(chartPart.Fill, groupName))
            {
                chartShapeCopyPasteList.Add(chartPart.Fill);
            }
            // Layout is optional; CollectNamedInShapeTree checks both its own transform and its
            // outline shape set.
            if (chartPart.Background.Layout != null)
            {
                chartShapeCopyPasteList.AddRange(CollectNamedInShapeTree(chartPart.Background.Layout, groupName));
            }
            if (HasShapeName(chartPart.Background.Container.Theme, groupName))
            {
                chartShapeCopyPasteList.Add(chartPart.Background.Container.Theme);
            }
            // A null entry in Links adds nothing, because CollectNamedInGroupShape returns an
            // empty list for null.
            foreach (SeriesFormatDetail detail in chartPart.Background.Container.Links)
            {
                chartShapeCopyPasteList.AddRange(CollectNamedInGroupShape(detail, groupName));
            }
            if (chartPart.Background.Container.Items != null)
            {
                // Items may be null, but each chart group's Children is iterated directly and each
                // child is treated as a plot area.
                foreach (ChartGroupBase chartGroup in chartPart.Background.Container.Items)
                {
                    foreach (PlotAreaModel plotArea in chartGroup.Children)
                    {
                        chartShapeCopyPasteList.AddRange(CollectNamedInDrawingPart(plotArea, groupName));
                    }
                }
            }
            // These four optional parts are checked only through their Transform holders, after
            // any null test on the part itself.
            if (chartPart.Background.Container.Style != null && HasShapeName(chartPart.Background.Container.Style.Transform, groupName))
            {
                chartShapeCopyPasteList.Add(chartPart.Background.Container.Style.Transform);
            }
            if (chartPart.Background.Fill != null && HasShapeName(chartPart.Background.Fill.Transform, groupName))
            {
                chartShapeCopyPasteList.Add(chartPart.Background.Fill.Transform);
            }
            if (chartPart.Background.Line != null && HasShapeName(chartPart.Background.Line.Transform, groupName))
            {
                chartShapeCopyPasteList.Add(chartPart.Background.Line.Transform);
            }
            if (chartPart.Background.Shadow != null && HasShapeName(chartPart.Background.Shadow.Transform, groupName))
            {
                chartShapeCopyPasteList.Add(chartPart.Background.Shadow.Transform);
            }
            return chartShapeCopyPasteList;
        }

        /// <summary>
        /// Matches the detail's Style holder, then the primary layer targets in its Shadow shape
        /// set; a null detail yields an empty list.
        /// </summary>
        private static List<IFormatHolder> CollectNamedInGroupShape(SeriesFormatDetail detail, string groupName)
        {
            List<IFormatHolder> copyPasteChartShapeList = new List<IFormatHolder>();
            if (detail == null)
            {
                return copyPasteChartShapeList;
            }
            if (detail.Style != null && HasShapeName(detail.Style, groupName))
            {
                copyPasteChartShapeList.Add(detail.Style);
            }
            if (detail.Shadow != null)
            {
                copyPasteChartShapeList.AddRange(CollectNamedInShapeSet(detail.Shadow, groupName));
            }
            return copyPasteChartShapeList;
        }

        /// <summary>
        /// Matches the plot area's Fill, then each ComplexShape's transform and line transform,
        /// then the Frame and its child group shapes, then the Layout transform. ChartGroups, and
        /// Frame.Children when Frame is set, are iterated without null checks.
        /// </summary>
        private static List<IFormatHolder> CollectNamedInDrawingPart(PlotAreaModel plotArea, string groupName)
        {
            List<IFormatHolder> copyPasteChartShapeList = new List<IFormatHolder>();
            if (HasShapeName(plotArea.Fill, groupName))
            {
                copyPasteChartShapeList.Add(plotArea.Fill);
            }
            // A complex shape can add two entries when both its transform and its line transform
            // carry the name.
            foreach (ComplexShape complexShape in plotArea.ChartGroups)
            {
                if (HasShapeName(complexShape.Transform, groupName))
                {
                    copyPasteChartShapeList.Add(complexShape.Transform);
                }
                if (complexShape.Line != null && HasShapeName(complexShape.Line.Transform, groupName))
                {
                    copyPasteChartShapeList.Add(complexShape.Line.Transform);
                }
            }
            if (plotArea.Frame != null)
            {
                if (HasShapeName(plotArea.Frame.Transform, groupName))
                {
                    copyPasteChartShapeList.Add(plotArea.Frame.Transform);
                }
                foreach (GroupShape groupShape in plotArea.Frame.Children)
                {
                    if (HasShapeName(groupShape.Transform, groupName))
                    {
                        copyPasteChartShapeList.Add(groupShape.Transform);
                    }
                }
            }
            if (plotArea.Layout != null && HasShapeName(plotArea.Layout.Transform, groupName))
            {
                copyPasteChartShapeList.Add(plotArea.Layout.Transform);
            }
            return copyPasteChartShapeList;
        }

        /// <summary>
        /// A null series yields an empty list; otherwise its transform comes first, followed by
        /// matches in its outline shape set.
        /// </summary>
        private static List<IFormatHolder> CollectNamedInShapeTree(DataSeries series, string groupName)
        {
            List<IFormatHolder> copyPasteChartShapeList = new List<IFormatHolder>();
            if (series == null)
            {
                return copyPasteChartShapeList;
            }
            if (series.Transform != null && HasShapeName(series.Transform, groupName))
            {
                copyPasteChartShapeList.Add(series.Transform);
            }
            if (series.Outline != null)
            {
                copyPasteChartShapeList.AddRange(CollectNamedInShapeSet(series.Outline, groupName));
            }
            return copyPasteChartShapeList;
        }

        /// <summary>
        /// Only each layer's PrimaryLayer.Target is tested, through HasSpecName because the target
        /// is a DrawingObjectOptions rather than a ChartOptions3. A null container or an empty
        /// Items list yields an empty list.
        /// </summary>
        private static List<IFormatHolder> CollectNamedInShapeSet(ShapeContainer container, string groupName)
        {
            List<IFormatHolder> chartShapeCopyPasteList = new List<IFormatHolder>();
            if (container == null)
            {
                return chartShapeCopyPasteList;
            }
            if (container.Items != null && container.Items.Count > 0)
            {
                foreach (ShapeLayers layers in container.Items)
                {
                    if (layers.PrimaryLayer != null && layers.PrimaryLayer.Target != null && HasSpecName(layers.PrimaryLayer.Target, groupName))
                    {
                        chartShapeCopyPasteList.Add(layers.PrimaryLayer.Target);
                    }
                }
            }
            return chartShapeCopyPasteList;
        }

        /// <summary>
        /// Returns false for null options or a missing Format or Details. Otherwise it uses string
        /// equality, which is ordinal and case-sensitive, so "Shape 1" does not match "shape 1". A
        /// null groupName matches a null Text.
        /// </summary>
        private static bool HasShapeName(ChartOptions3 options, string groupName)
        {
            if (options != null && options.Format != null && options.Format.Details != null && options.Format.Details.Text == groupName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the same Format.Details.Text rule as HasShapeName to DrawingObjectOptions,
        /// including the null-name case.
        /// </summary>
        private static bool HasSpecName(DrawingObjectOptions options, string groupName)
        {
            if (options != null && options.Format != null && options.Format.Details != null && options.Format.Details.Text == groupName)
            {
                return true;
            }
            return false;
        }
    }
}
