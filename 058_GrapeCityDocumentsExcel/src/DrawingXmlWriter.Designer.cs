namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter
    {
        public static void WriteTextParagraphs(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.MarkerStyle2 model)
        {
            writer.StartObject();
            if (model != null && model.Link != null)
            {
                writer.WritePropertyName("pt");
                WritePointCoordinates(writer, model.Link);
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WriteTextBodyParagraphs(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LabelStyle model)
        {
            writer.StartObject();
            if (model != null && model.Link != null)
            {
                writer.WritePropertyName("pt");
                WritePointCoordinates(writer, model.Link);
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WriteArcGeometry(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.FontName != null)
                {
                    writer.WriteProperty("wR", model.FontName);
                }
                if (model.FontSize != null)
                {
                    writer.WriteProperty("hR", model.FontSize);
                }
                if (model.FontColor != null)
                {
                    writer.WriteProperty("stAng", model.FontColor);
                }
                if (model.FontStyle != null)
                {
                    writer.WriteProperty("swAng", model.FontStyle);
                }
            }
            writer.EndObject();
        }

        public static void WritePolygonPath(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ColorList model)
        {
            writer.StartObject();
            if (model != null && model.Colors != null && model.Colors.Count > 0)
            {
                writer.WritePropertyName("pt");
                writer.StartArray();
                foreach (GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget point in model.Colors)
                {
                    WritePointCoordinates(writer, point);
                }
                writer.EndArray();
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WritePolylinePath(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PaletteList model)
        {
            writer.StartObject();
            if (model != null && model.Colors != null && model.Colors.Count > 0)
            {
                writer.WritePropertyName("pt");
                writer.StartArray();
                foreach (GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget point in model.Colors)
                {
                    WritePointCoordinates(writer, point);
                }
                writer.EndArray();
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WriteConnectorGeometry(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteRectangleGeometry(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteEllipseGeometry(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WritePathList(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Values != null && model.Values.Count > 0)
                {
                    writer.WritePropertyName("PtList");
                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget point in model.Values)
                    {
                        WritePointCoordinates(writer, point);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                writer.WriteProperty("pathToType", (int)model.Range);
            }
            writer.EndObject();
        }

        public static void WritePathSegment(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model is GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2)
                {
                    GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 series = model as GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2;
                    writer.WritePropertyName("PtList");
                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget point in series.Values)
                    {
                        writer.StartObject();
                        writer.WriteProperty("x", point.Address);
                        writer.WriteProperty("y", point.DisplayText);
                        writer.EndObject();
                    }
                    writer.EndArray();
                    writer.WriteProperty("typeName", 0);
                    int pathType;
                    if (series.Range == GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove)
                    {
                        pathType = 1;
                    }
                    else if (series.Range == GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathQuadBez)
                    {
                        pathType = 2;
                    }
                    else if (series.Range == GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathCubicBez)
                    {
                        pathType = 3;
                    }
                    else
                    {
                        pathType = 0;
                    }
                    writer.WriteProperty("pathToType", pathType);
                }
                else if (model is GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension)
                {
                    writer.WriteProperty("typeName", 2);
                }
                else if (model is GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle)
                {
                    writer.WriteProperty("typeName", 1);
                }
            }
            writer.EndObject();
        }

        public static void WriteCustomPath(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Items != null && model.Items.Count > 0)
                {
                    writer.WritePropertyName("pathToList");
                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase segment in model.Items)
                    {
                        WritePathSegment(writer, segment);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                writer.WriteProperty("w", (double)model.Offset);
                writer.WriteProperty("h", (double)model.Length);
                writer.WriteProperty("fill", (int)model.Kind);
                writer.WriteProperty("stroke", model.IsVisible);
                writer.WriteProperty("extrusionOk", model.IsLocked);
            }
            writer.EndObject();
        }

        public static void WriteCustomPathList(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesList model)
        {
            writer.StartObject();
            if (model != null && model.Entries != null && model.Entries.Count > 0)
            {
                writer.WritePropertyName("path");
                writer.StartArray();
                foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry path in model.Entries)
                {
                    WriteCustomPath(writer, path);
                }
                writer.EndArray();
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WritePresetGeometry(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PlotOptions model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Items != null)
                {
                    writer.WritePropertyName("");
                    WriteGuideList(writer, model.Items);
                    writer.EndProperty();
                }
                writer.WriteProperty("prst", (int)model.Range);
            }
            writer.EndObject();
        }

        public static void WritePresetGeometryBase(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.FormatOptions model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Items != null)
                {
                    writer.WritePropertyName("");
                    WriteGuideList(writer, model.Items);
                    writer.EndProperty();
                }
                writer.WriteProperty("prst", (int)model.Range);
            }
            writer.EndObject();
        }

        public static void WriteCustomGeometry(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Items != null)
                {
                    writer.WritePropertyName("");
                    WriteGuideList(writer, model.Items);
                    writer.EndProperty();
                }
                if (model.SecondaryItems != null)
                {
                    writer.WritePropertyName("");
                    WriteGuideList(writer, model.SecondaryItems);
                    writer.EndProperty();
                }
                if (model.PlotDetails != null)
                {
                    writer.WritePropertyName("");
                    WriteAdjustHandles(writer, model.PlotDetails);
                    writer.EndProperty();
                }
                if (model.LegendDetails != null)
                {
                    writer.WritePropertyName("");
                    WriteConnectionSites(writer, model.LegendDetails);
                    writer.EndProperty();
                }
                if (model.TitleText != null)
                {
                    writer.WritePropertyName("rect");
                    WriteGuideRectangle(writer, model.TitleText);
                    writer.EndProperty();
                }
                if (model.Entries != null && model.Entries.Count > 0)
                {
                    writer.WritePropertyName("pathLst");
                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry path in model.Entries)
                    {
                        WriteCustomPath(writer, path);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteFillNone(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LineEndType model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteFillSolid(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LineEndSize model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteFillGradient(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LineEndLength model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteLineEnd(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ValueTracker model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("type", (int)model.Value);
                writer.WriteProperty("w", (int)model.Mode);
                writer.WriteProperty("len", (int)model.Kind);
            }
            writer.EndObject();
        }

        public static void WriteLineJoinBevel(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.MarkerOptions2 model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteLineJoinRound(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions model)
        {
            writer.WriteValue(true);
        }

        public static void WriteLineJoinMiter(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.BorderOptions model)
        {
            writer.StartObject();
            writer.WriteProperty("lim", model.Border.Value);
            writer.EndObject();
        }

        public static void WriteFillPattern(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LineDashStyle2 model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteDashPreset(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.FormatHolder model)
        {
            writer.WriteValue((int)model.Format);
        }

        public static void WriteDashStop(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.RangePair model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("d", model.First.Value);
                writer.WriteProperty("sp", model.Second.Value);
            }
            writer.EndObject();
        }

        public static void WriteCustomDash(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.RangeList model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Ranges != null && model.Ranges.Count > 0)
                {
                    writer.WritePropertyName("ds");
                    writer.StartArray();
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.RangePair stop in model.Ranges)
                    {
                        WriteDashStop(writer, stop);
                    }
                    writer.EndArray();
                    writer.EndProperty();
                }
                writer.WriteProperty("dumy", model.IsEnabled);
            }
            writer.EndObject();
        }

        public static void WriteFillGroup(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LineCapStyle2 model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteFillBlip(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PenAlignment model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteFillTile(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LineCompoundType model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteLineProperties(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesOptions3 model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Title != null)
                {
                    writer.WritePropertyName("noFill");
                    WriteNoFill(writer, model.Title);
                    writer.EndProperty();
                }
                if (model.PlotArea != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteSolidFill(writer, model.PlotArea);
                    writer.EndProperty();
                }
                if (model.Legend != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, model.Legend);
                    writer.EndProperty();
                }
                if (model.Axis != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, model.Axis);
                    writer.EndProperty();
                }
                if (model.LineOptions != null)
                {
                    writer.WritePropertyName("prstDash");
                    WriteDashPreset(writer, model.LineOptions);
                    writer.EndProperty();
                }
                if (model.FillOptions != null)
                {
                    writer.WritePropertyName("custDash");
                    WriteCustomDash(writer, model.FillOptions);
                    writer.EndProperty();
                }
                if (model.MarkerOptions != null)
                {
                    writer.WritePropertyName("round");
                    WriteLineJoinRound(writer, model.MarkerOptions);
                    writer.EndProperty();
                }
                if (model.DataOptions != null)
                {
                    writer.WritePropertyName("bevel");
                    WriteLineJoinBevel(writer, model.DataOptions);
                    writer.EndProperty();
                }
                if (model.BorderOptions != null)
                {
                    writer.WritePropertyName("miter");
                    WriteLineJoinMiter(writer, model.BorderOptions);
                    writer.EndProperty();
                }
                if (model.ValueTrackerA != null)
                {
                    writer.WritePropertyName("headEnd");
                    WriteLineEnd(writer, model.ValueTrackerA);
                    writer.EndProperty();
                }
                if (model.ValueTrackerB != null)
                {
                    writer.WritePropertyName("tailEnd");
                    WriteLineEnd(writer, model.ValueTrackerB);
                    writer.EndProperty();
                }
                if (model.DataLabels != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, model.DataLabels);
                    writer.EndProperty();
                }
                if (model.SeriesIndex > 0L)
                {
                    writer.WriteProperty("w", System.Math.Round(model.SeriesIndex / 9525d, 2));
                }
                if (model.Kind.HasValue)
                {
                    writer.WriteProperty("cap", (int)model.Kind.Value);
                }
                if ((int)model.Mode != 0)
                {
                    writer.WriteProperty("cmpd", (int)model.Mode);
                }
                if ((int)model.AxisKind != 0)
                {
                    writer.WriteProperty("algn", (int)model.AxisKind);
                }
            }
            writer.EndObject();
        }

        public static void WriteBlipFill(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.IFormatHolder model)
        {
            writer.StartObject();
            if (model != null && model.Format != null)
            {
                writer.WritePropertyName("blipFill");
                WriteBlipFill(writer, model.Format);
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WriteShapeProperties(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions3 model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Title != null)
                {
                    writer.WritePropertyName("xfrm");
                    WriteTransform2D(writer, model.Title);
                    writer.EndProperty();
                }
                if (model.ChartModel != null)
                {
                    writer.WritePropertyName("custGeom");
                    WriteCustomGeometry(writer, model.ChartModel);
                    writer.EndProperty();
                }
                if (model.PlotOptions != null)
                {
                    writer.WritePropertyName("prstGeom");
                    WritePresetGeometry(writer, model.PlotOptions);
                    writer.EndProperty();
                }
                if (model.LegendOptions != null)
                {
                    writer.WritePropertyName("noFill");
                    WriteNoFill(writer, model.LegendOptions);
                    writer.EndProperty();
                }
                if (model.LineFormat != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteSolidFill(writer, model.LineFormat);
                    writer.EndProperty();
                }
                if (model.ShadowFormat != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, model.ShadowFormat);
                    writer.EndProperty();
                }
                if (model.Format != null)
                {
                    writer.WritePropertyName("blipFill");
                    WriteBlipFill(writer, model.Format);
                    writer.EndProperty();
                }
                if (model.GlowFormat != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, model.GlowFormat);
                    writer.EndProperty();
                }
                if (model.ReflectionFormat != null)
                {
                    writer.WritePropertyName("grpFill");
                    WriteGroupFill(writer, model.ReflectionFormat);
                    writer.EndProperty();
                }
                if (model.SoftEdgeFormat != null)
                {
                    writer.WritePropertyName("ln");
                    WriteLineProperties(writer, model.SoftEdgeFormat);
                    writer.EndProperty();
                }
                if (model.SeriesOptions != null)
                {
                    writer.WritePropertyName("effectLst");
                    WriteEffectListItems(writer, model.SeriesOptions);
                    writer.EndProperty();
                }
                if (model.StyleOptions != null)
                {
                    writer.WritePropertyName("effectDag");
                    WriteEffectContainer(writer, model.StyleOptions);
                    writer.EndProperty();
                }
                if (model.ShapeObject != null)
                {
                    writer.WritePropertyName("scene3d");
                    WriteScene3D(writer, model.ShapeObject);
                    writer.EndProperty();
                }
                if (model.LayoutOptions != null)
                {
                    writer.WritePropertyName("sp3d");
                    WriteShape3D(writer, model.LayoutOptions);
                    writer.EndProperty();
                }
                if (model.AnchorOptions != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, model.AnchorOptions);
                    writer.EndProperty();
                }
                if ((int)model.ColorMode != 0)
                {
                    writer.WriteProperty("bwMode", (int)model.ColorMode);
                }
            }
            writer.EndObject();
        }

        public static void WriteBackgroundProperties(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData2 model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.RootNode != null)
                {
                    writer.WritePropertyName("xfrm");
                    WriteGroupTransform2D(writer, model.RootNode);
                    writer.EndProperty();
                }
                if (model.Geometry != null)
                {
                    writer.WritePropertyName("noFill");
                    WriteNoFill(writer, model.Geometry);
                    writer.EndProperty();
                }
                if (model.Frame != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteSolidFill(writer, model.Frame);
                    writer.EndProperty();
                }
                if (model.LockFlags != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, model.LockFlags);
                    writer.EndProperty();
                }
                if (model.Effects != null)
                {
                    writer.WritePropertyName("blipFill");
                    WriteBlipFill(writer, model.Effects);
                    writer.EndProperty();
                }
                if (model.Outline != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, model.Outline);
                    writer.EndProperty();
                }
                if (model.Shadow != null)
                {
                    writer.WritePropertyName("grpFill");
                    WriteGroupFill(writer, model.Shadow);
                    writer.EndProperty();
                }
                if (model.TextBody != null)
                {
                    writer.WritePropertyName("effectLst");
                    WriteEffectListItems(writer, model.TextBody);
                    writer.EndProperty();
                }
                if (model.TextStyle != null)
                {
                    writer.WritePropertyName("effectDag");
                    WriteEffectContainer(writer, model.TextStyle);
                    writer.EndProperty();
                }
                if (model.Color != null)
                {
                    writer.WritePropertyName("scene3d");
                    WriteScene3D(writer, model.Color);
                    writer.EndProperty();
                }
                if (model.Extent != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, model.Extent);
                    writer.EndProperty();
                }
                if (model.Visible)
                {
                    writer.WriteProperty("bwMode", (int)model.Cache);
                }
            }
            writer.EndObject();
        }

        public static void WriteColorReference(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOffset2 model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("idx", (double)model.Size);
                if (model.Bounds != null)
                {
                    writer.WritePropertyName("ColorProp");
                    WriteSolidFill(writer, model.Bounds);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteTextCharacterReference(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextStyle model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.TextContent != null)
                {
                    writer.WritePropertyName("TextCharacterProperties");
                    WriteRunProperties(writer, model.TextContent);
                    writer.EndProperty();
                }
                writer.WriteProperty("idx", (int)model.BodyProperties);
            }
            writer.EndObject();
        }

        public static void WriteShapeStyle(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLayout model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Origin != null)
                {
                    writer.WritePropertyName("lnRef");
                    WriteColorReference(writer, model.Origin);
                    writer.EndProperty();
                }
                if (model.ExtentBox != null)
                {
                    writer.WritePropertyName("fillRef");
                    WriteColorReference(writer, model.ExtentBox);
                    writer.EndProperty();
                }
                if (model.Margin != null)
                {
                    writer.WritePropertyName("effectRef");
                    WriteColorReference(writer, model.Margin);
                    writer.EndProperty();
                }
                if (model.Metrics != null)
                {
                    writer.WritePropertyName("fontRef");
                    WriteTextCharacterReference(writer, model.Metrics);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteTransform2D(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions4 model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.DataPoints != null)
                {
                    writer.WritePropertyName("off");
                    WriteOffsetPoint(writer, model.DataPoints);
                    writer.EndProperty();
                }
                if (model.DataValues != null)
                {
                    writer.WritePropertyName("ext");
                    WriteExtentSize(writer, model.DataValues);
                    writer.EndProperty();
                }
                writer.WriteProperty("rot", model.Index);
                if (model.Enabled)
                {
                    writer.WriteProperty("flipH", model.Enabled);
                }
                if (model.Hidden)
                {
                    writer.WriteProperty("flipV", model.Hidden);
                }
            }
            writer.EndObject();
        }

        public static void WriteShapeNonVisual(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.TextOptions model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.FirstRun != null)
                {
                    writer.WritePropertyName("hlinkClick");
                    WriteHyperlinkSettings(writer, model.FirstRun);
                    writer.EndProperty();
                }
                if (model.SecondRun != null)
                {
                    writer.WritePropertyName("hlinkHover");
                    WriteHyperlinkSettings(writer, model.SecondRun);
                    writer.EndProperty();
                }
                if (model.StyleRef != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, model.StyleRef);
                    writer.EndProperty();
                }
                writer.WriteProperty("id", (double)model.Size);
                if (model.Label != null)
                {
                    writer.WriteProperty("name", model.Label);
                }
                if (model.Placeholder != null)
                {
                    writer.WriteProperty("descr", model.Placeholder);
                }
                writer.WriteProperty("hidden", model.ShowLabel);
            }
            writer.EndObject();
        }

        public static void WriteGraphicFrameNonVisual(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesOptions4 model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Series != null)
                {
                    writer.WritePropertyName("graphicFrameLocks");
                    WriteGraphicFrameLocks(writer, model.Series);
                    writer.EndProperty();
                }
                if (model.StyleRef != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, model.StyleRef);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteGraphicFrameLocks(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.FlagOptions model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.StyleRef != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, model.StyleRef);
                    writer.EndProperty();
                }
                writer.WriteProperty("noGrp", model.ShowValue);
                writer.WriteProperty("noDrilldown", model.ShowCategory);
                writer.WriteProperty("noSelect", model.ShowSeries);
                writer.WriteProperty("noChangeAspect", model.ShowLegend);
                writer.WriteProperty("noMove", model.ShowBubble);
                writer.WriteProperty("noResize", model.ShowPercent);
            }
            writer.EndObject();
        }

        public static void WriteShapeProperties2(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeVisibility model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("fLocksWithSheet", model.Visible);
                writer.WriteProperty("fPrintsWithSheet", model.Printable);
            }
            writer.EndObject();
        }

        public static void WriteTextBoxProperties(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextBox model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.TextBox != null)
                {
                    writer.WritePropertyName("");
                    WriteNonVisualDrawingProps(writer, model.TextBox);
                    writer.EndProperty();
                }
                if (model.TextBoxBody != null)
                {
                    writer.WritePropertyName("");
                    WriteNonVisualShapeProps(writer, model.TextBoxBody);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteShape(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeDefinition model)
        {
            writer.StartObject();
            writer.WriteProperty("shapeType", 5);
            if (model != null)
            {
                if (model.TextBoxInfo != null)
                {
                    writer.WritePropertyName("");
                    WriteTextBoxProperties(writer, model.TextBoxInfo);
                    writer.EndProperty();
                }
                if (model.LayoutInfo != null)
                {
                    writer.WritePropertyName("spPr");
                    WriteShapeProperties(writer, model.LayoutInfo);
                    writer.EndProperty();
                }
                if (model.Layout != null)
                {
                    writer.WritePropertyName("style");
                    WriteShapeStyle(writer, model.Layout);
                    writer.EndProperty();
                }
                if (model.ExtraData != null)
                {
                    writer.WritePropertyName("txBody");
                    WriteTextBody(writer, model.ExtraData);
                    writer.EndProperty();
                }
                if (model.Name != null)
                {
                    writer.WriteProperty("macro", model.Name);
                }
                if (model.AltText != null)
                {
                    writer.WriteProperty("textlink", model.AltText);
                }
                if (model.Alignment != null)
                {
                    writer.WritePropertyName("control");
                    ControlWriter.Serialize(writer, model.Alignment);
                    writer.EndProperty();
                }
                writer.WriteProperty("fLocksText", model.Printable);
                writer.WriteProperty("fPublished", model.AutoFit);
            }
            writer.EndObject();
        }

        public static void WriteConnectorNonVisual(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLine model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Line != null)
                {
                    writer.WritePropertyName("");
                    WriteNonVisualDrawingProps(writer, model.Line);
                    writer.EndProperty();
                }
                if (model.LineBody != null)
                {
                    writer.WritePropertyName("");
                    WriteConnectorNonVisualProps(writer, model.LineBody);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteConnectorShape(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeConnector model)
        {
            writer.StartObject();
            writer.WriteProperty("shapeType", 4);
            if (model != null)
            {
                if (model.Line != null)
                {
                    writer.WritePropertyName("");
                    WriteConnectorNonVisual(writer, model.Line);
                    writer.EndProperty();
                }
                if (model.LayoutInfo != null)
                {
                    writer.WritePropertyName("spPr");
                    WriteShapeProperties(writer, model.LayoutInfo);
                    writer.EndProperty();
                }
                if (model.Layout != null)
                {
                    writer.WritePropertyName("style");
                    WriteShapeStyle(writer, model.Layout);
                    writer.EndProperty();
                }
                if (model.Name != null)
                {
                    writer.WriteProperty("macro", model.Name);
                }
                writer.WriteProperty("fPublished", model.IsLocked);
            }
            writer.EndObject();
        }

        public static void WritePictureNonVisual(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEffect model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.EffectBase != null)
                {
                    writer.WritePropertyName("");
                    WriteNonVisualDrawingProps(writer, model.EffectBase);
                    writer.EndProperty();
                }
                if (model.EffectBody != null)
                {
                    writer.WritePropertyName("");
                    WritePictureNonVisualProps(writer, model.EffectBody);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteAlternateContent(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2 model)
        {
            if (model is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupInfo)
            {
                return;
            }
            writer.StartObject();
            if (model != null)
            {
                if (model.Name != null)
                {
                    writer.WriteProperty("AlternateContent", model.Name);
                }
                if (model.Reference != null)
                {
                    writer.WritePropertyName("Choice");
                    WriteChoice(writer, model.Reference);
                    writer.EndProperty();
                }
                if (model.Container != null)
                {
                    writer.WritePropertyName("Fallback");
                    WriteFallback(writer, model.Container);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteSlicerAlternateContent(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupInfo model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Reference != null)
                {
                    writer.WriteProperty("Name", model.Reference);
                }
                if (model.Container != null)
                {
                    writer.WriteProperty("SlicerName", model.Container);
                }
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2)model).Name != null)
                {
                    writer.WriteProperty("AlternateContent", ((GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2)model).Name);
                }
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2)model).Reference != null)
                {
                    writer.WritePropertyName("Choice");
                    WriteChoice(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2)model).Reference);
                    writer.EndProperty();
                }
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2)model).Container != null)
                {
                    writer.WritePropertyName("Fallback");
                    WriteFallback(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2)model).Container);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteFallback(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeWrapper model)
        {
            writer.StartObject();
            if (model != null && model.Shape != null)
            {
                writer.WritePropertyName("Shape");
                WriteShape(writer, model.Shape);
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WriteChoice(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeReference3 model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Geometry != null)
                {
                    writer.WritePropertyName("GraphicalObjectFrame");
                    WriteGraphicFrame(writer, model.Geometry);
                    writer.EndProperty();
                }
                if (model.Identifier != null)
                {
                    writer.WriteProperty("Requires", model.Identifier);
                }
            }
            writer.EndObject();
        }

        public static void WritePicture(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart model)
        {
            writer.StartObject();
            writer.WriteProperty("shapeType", 1);
            if (model != null)
            {
                if (model.Effect != null)
                {
                    writer.WritePropertyName("");
                    WritePictureNonVisual(writer, model.Effect);
                    writer.EndProperty();
                }
                if (model.Effects != null)
                {
                    writer.WritePropertyName("blipFill");
                    WriteBlipFill(writer, model.Effects);
                    writer.EndProperty();
                }
                if (model.LayoutInfo != null)
                {
                    writer.WritePropertyName("spPr");
                    WriteShapeProperties(writer, model.LayoutInfo);
                    writer.EndProperty();
                }
                if (model.Layout != null)
                {
                    writer.WritePropertyName("style");
                    WriteShapeStyle(writer, model.Layout);
                    writer.EndProperty();
                }
                if (model.Title != null)
                {
                    writer.WriteProperty("macro", model.Title);
                }
                if (HasCameraTool(model))
                {
                    writer.WriteProperty("cameraTool", true);
                }
                writer.WriteProperty("fPublished", model.Enabled);
            }
            writer.EndObject();
        }

        public static void WriteGraphicFrameNonVisualProps(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTransform model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Transform != null)
                {
                    writer.WritePropertyName("");
                    WriteNonVisualDrawingProps(writer, model.Transform);
                    writer.EndProperty();
                }
                if (model.TransformData != null)
                {
                    writer.WritePropertyName("cNvGraphicFramePr");
                    WriteGraphicFrameNonVisualProps(writer, model.TransformData);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        private static bool HasGraphicData(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry model)
        {
            if (model?.Content?.Series?.Binding != null)
            {
                return true;
            }
            return false;
        }

        public static void WriteGraphicFrame(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry model)
        {
            writer.StartObject();
            if (HasGraphicData(model))
            {
                writer.WriteProperty("shapeType", 8);
            }
            if (model != null)
            {
                if (model.Transform != null)
                {
                    writer.WritePropertyName("nvGraphicFramePr");
                    WriteGraphicFrameNonVisualProps(writer, model.Transform);
                    writer.EndProperty();
                }
                if (model.DataSource != null)
                {
                    writer.WritePropertyName("xfrm");
                    WriteTransform2D(writer, model.DataSource);
                    writer.EndProperty();
                }
                if (model.Content != null)
                {
                    writer.WritePropertyName("graphic");
                    WriteGraphicData(writer, model.Content);
                    writer.EndProperty();
                }
                if (model.Name != null)
                {
                    writer.WriteProperty("macro", model.Name);
                }
                writer.WriteProperty("fPublished", model.Flagged);
            }
            writer.EndObject();
        }

        public static void WriteTextProperties(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMargin model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Margin != null)
                {
                    writer.WritePropertyName("");
                    WriteNonVisualDrawingProps(writer, model.Margin);
                    writer.EndProperty();
                }
                if (model.MarginData != null)
                {
                    writer.WritePropertyName("");
                    WriteGroupNonVisualProps(writer, model.MarginData);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        public static void WriteShapeGroupEnd(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBase3 model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static bool HasCameraTool(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart model)
        {
            bool hasExtensions = model.Effect != null && model.Effect.EffectBody != null && model.Effect.EffectBody.Color != null && model.Effect.EffectBody.Color.Items != null;
            if (hasExtensions)
            {
                bool found = false;
                for (int index = 0; index < model.Effect.EffectBody.Color.Items.Count; index++)
                {
                    if (model.Effect.EffectBody.Color.Items[index] is GrapeCity.Documents.Excel.Drawing.OOModels.OoTransformModel)
                    {
                        found = true;
                    }
                }
                hasExtensions = found;
            }
            return hasExtensions;
        }

        public static void WriteGroupShape(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.GroupedShape model)
        {
            writer.StartObject();
            writer.WriteProperty("shapeType", 3);
            if (model != null)
            {
                if (model.Margin != null)
                {
                    writer.WritePropertyName("");
                    WriteTextProperties(writer, model.Margin);
                    writer.EndProperty();
                }
                if (model.ShapeData != null)
                {
                    writer.WritePropertyName("");
                    WriteBackgroundProperties(writer, model.ShapeData);
                    writer.EndProperty();
                }
                writer.WritePropertyName("sp");
                writer.StartArray();
                if (model.Children != null && model.Children.Count > 0)
                {
                    foreach (GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBase3 child in model.Children)
                    {
                        if (child is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeDefinition)
                        {
                            WriteShape(writer, child as GrapeCity.Documents.Excel.Drawing.OOModels.ShapeDefinition);
                        }
                        else if (child is GrapeCity.Documents.Excel.Drawing.OOModels.GroupedShape)
                        {
                            WriteGroupShape(writer, child as GrapeCity.Documents.Excel.Drawing.OOModels.GroupedShape);
                        }
                        else if (child is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry)
                        {
                            WriteGraphicFrame(writer, child as GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry);
                        }
                        else if (child is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeConnector)
                        {
                            WriteConnectorShape(writer, child as GrapeCity.Documents.Excel.Drawing.OOModels.ShapeConnector);
                        }
                        else if (child is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart)
                        {
                            WritePicture(writer, child as GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart);
                        }
                        else if (!(child is GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroup2))
                        {
                            string prefix = GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionInvalidArgument2;
                            string description = child?.ToString();
                            string message = string.Concat(prefix, description);
                            Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, message);
                            throw new System.NotSupportedException(message);
                        }
                    }
                }
                writer.EndArray();
                writer.EndProperty();
            }
            writer.EndObject();
        }

        public static void WriteAnchorMarker(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.AnchorMarker model)
        {
            writer.StartObject();
            if (model != null)
            {
                writer.WriteProperty("col", model.ColIndex);
                writer.WriteProperty("colOff", (double)model.ColOffset);
                writer.WriteProperty("row", model.RowIndex);
                writer.WriteProperty("rowOff", (double)model.RowOffset);
            }
            writer.EndObject();
        }

        public static void WriteAnchorEnd(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.AnchorBehavior model)
        {
            writer.StartObject();
            writer.EndObject();
        }

        public static void WriteTwoCellAnchor(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor model)
        {
            writer.StartObject();
            if (model != null)
            {
                if (model.Geometry != null)
                {
                    writer.WritePropertyName("from");
                    WriteAnchorMarker(writer, model.Geometry);
                    writer.EndProperty();
                }
                if (model.Chart != null)
                {
                    writer.WritePropertyName("to");
                    WriteAnchorMarker(writer, model.Chart);
                    writer.EndProperty();
                }
                writer.WriteProperty("editAs", (int)model.AnchorType);
                if (model.Definition != null)
                {
                    writer.WritePropertyName("sp");
                    WriteShape(writer, model.Definition);
                    writer.EndProperty();
                }
                if (model.Group != null)
                {
                    writer.WritePropertyName("");
                    WriteGroupShape(writer, model.Group);
                    writer.EndProperty();
                }
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.AnchoredShape)model).Geometry != null)
                {
                    writer.WritePropertyName("graphicFrame");
                    WriteGraphicFrame(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.AnchoredShape)model).Geometry);
                    writer.EndProperty();
                }
                if (model.Connector != null)
                {
                    writer.WritePropertyName("");
                    WriteConnectorShape(writer, model.Connector);
                    writer.EndProperty();
                }
                if (((GrapeCity.Documents.Excel.Drawing.OOModels.AnchoredShape)model).Chart != null)
                {
                    writer.WritePropertyName("pic");
                    WritePicture(writer, ((GrapeCity.Documents.Excel.Drawing.OOModels.AnchoredShape)model).Chart);
                    writer.EndProperty();
                }
                if (model.Grouping != null)
                {
                    writer.WritePropertyName("AlternateContent");
                    WriteAlternateContent(writer, model.Grouping);
                    writer.EndProperty();
                }
                if (model.Visibility != null)
                {
                    writer.WritePropertyName("clientData");
                    WriteShapeProperties2(writer, model.Visibility);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }
    }
}
