using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.IO.Compression;

#if !UWP
namespace GrapeCity.Documents.Excel.Reader
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    internal class ChartExReader : ChartReaderBase
    {
        GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel chartModel;
        GrapeCity.Documents.Excel.Drawing.OOModels.ChartDataBinding dataBinding;
        GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesBinding seriesBinding;
        Dictionary<string, List<object>> sharedObjects;

        public ChartExReader(GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesBinding chart, WorkbookContext loadContext)
        {
            sharedObjects = new Dictionary<string, List<object>>();
            seriesBinding = chart;
            dataBinding = chart.Binding;
            base.Context = loadContext;
        }

        public override void ReadChart(Stream a)
        {
            var d = new GrapeCity.Documents.Excel.AutoIo.ChartExDocument();
            d.Read(a);
            
            chartModel = this.ConvertDataHolder(d.Root);
            if (chartModel.Background != null && GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.HasExtendedChartKind(chartModel.Background.Container))
            {
                ChartXmlReaders.ApplySeriesColors(chartModel.Background.Container.Palette.Shapes, chartModel.DataLabels.DataSets);
            }
            
            dataBinding.Value = chartModel;
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel ConvertDataHolder(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExDataHolder a)
        {
            if (a == null)
            {
                return null;
            }

            return this.ConvertDocument(a.Document);
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel ConvertDocument(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExDocument a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ChartPartModel
            {
                DataLabels = ConvertChartData(a.Sheet),
                Background = ConvertDrawingModel(a.Workbook),
                Fill = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Effects = DrawingPartLoader.ConvertTableGrid(a.Chart, sharedObjects),
                AxisSet = ConvertAxisSet(a.Strings),
                Theme = ConvertExportOptions(a.Styles),
                Transform = ConvertExtensionList(a.Metadata),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry ConvertExtensionEntry(GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItem a)
        {
            if (a == null)
                return null;

            return new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry
            {
                Guid = a.Text
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList ConvertExtensionList(GrapeCity.Documents.Excel.AutoIo.ChartEx.TextItemList a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList
            {
                Entries = a.Items?.Select(this.ConvertExtensionEntry).ToList()
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.FlaggedText ConvertFlaggedText(GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesReference a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.FlaggedText
            {
                Name = a.Formula,
                Visible = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.CachedText, null)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel ConvertDataLabel(GrapeCity.Documents.Excel.AutoIo.ChartEx.FormatCode a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel
            {
                Text = a.Code,
                Owner = (GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag)GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Display, null),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.IdValuePair ConvertIdValuePair(GrapeCity.Documents.Excel.AutoIo.ChartEx.TextPair a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.IdValuePair
            {
                Id = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Key, Drawing.OOModels.PlotDirection.col),
                Value = a.Value
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.Counter ConvertCounter(GrapeCity.Documents.Excel.AutoIo.ChartEx.CellReference a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.Counter
            {
                Count = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Reference)
            };

        }

        GrapeCity.Documents.Excel.Drawing.OOModels.CategoryItem ConvertCategoryItem(GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.CategoryItem
            {
                Id = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Reference),
                Text = a.Text,
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.CategoryLevel ConvertCategoryLevel(GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLevel a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.CategoryLevel
            {
                Level = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Reference),
                Items = a.Points?.Select(this.ConvertCategoryItem).ToList(),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.CategoryAxisRange ConvertCategoryAxisRange(GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryDataSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.CategoryAxisRange
            {
                Settings = a.Name == null ? GrapeCity.Documents.Excel.Drawing.OOModels.MapDataColumn.cat : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.MapDataColumn>(a.Name).Value,
                Start = this.ConvertIdValuePair(a.Header),
                Levels = a.Levels?.Select(this.ConvertCategoryLevel).ToList(),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.NumericPoint ConvertNumericPoint(GrapeCity.Documents.Excel.AutoIo.ChartEx.DataItem a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.NumericPoint
            {
                Index = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Reference),
                Value = GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.Value),
            };
            
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.NumericSeriesData ConvertNumericSeriesData(GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueData a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.NumericSeriesData
            {
                Count = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Reference),
                Formula = a.Text,
                Points = a.Items?.Select(this.ConvertNumericPoint).ToList(),
            };
        }


        GrapeCity.Documents.Excel.Drawing.OOModels.DataSourceRange ConvertDataSourceRange(GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueSeriesSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.DataSourceRange
            {
                Options = a.Name == null ? GrapeCity.Documents.Excel.Drawing.OOModels.BubbleDataField.val : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.BubbleDataField>(a.Name).Value,
                Start = this.ConvertIdValuePair(a.Header),
                Series = a.Items?.Select(this.ConvertNumericSeriesData).ToList(),
            };
            
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.CategoryDataSet ConvertCategoryDataSet(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.CategoryDataSet
            {
                Order = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Reference),
                Transform = this.ConvertExtensionList(a.Texts),
                Ranges = a.Series?.Select(this.ConvertDataSourceRange).ToList(),
                Axes = a.Categories?.Select(this.ConvertCategoryAxisRange).ToList(),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ChartDataModel ConvertChartData(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataSource a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ChartDataModel
            {
                Layout = this.ConvertDataLabel(a.Format),
                DataSets = a.Data?.Select(this.ConvertCategoryDataSet).ToList(),
                Transform =this.ConvertExtensionList(a.Texts)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ExternalReference ConvertExternalReference(GrapeCity.Documents.Excel.AutoIo.ChartEx.ShapeBinding a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ExternalReference
            {
                Id = this.ConvertIdValuePair(a.Name),
                Name = a.Shape?.Text
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.GroupedExtension ConvertGroupedExtension(GrapeCity.Documents.Excel.AutoIo.ChartEx.DataFormatPair a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.GroupedExtension
            {
                Layout = this.ConvertExternalReference(a.Data),
                Font = DrawingPartLoader.ConvertTableGrid(a.Format, sharedObjects),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries ConvertDataSeries(GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesEntry a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries
            {
                ArrowType = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Name, Drawing.OOModels.DataLabelAnchor.t),
                Alignment = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Caption, Drawing.OOModels.ScaleAnchor.ctr),
                Geometry = (GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag)GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Tag, null),
                Position = this.ConvertGroupedExtension(a.DataPair),
                Transform = DrawingPartLoader.ConvertChartShape(a.Layout, sharedObjects),
                Outline = DrawingPartLoader.ConvertTableGrid(a.Format, sharedObjects),
                Format = this.ConvertExtensionList(a.Options)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.IntegerValue ConvertIntegerValue(GrapeCity.Documents.Excel.AutoIo.ChartEx.SizeHolder a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.IntegerValue
            {
                Value = System.Convert.ToInt32(GrapeCity.Documents.Excel.AutoIo.ChartEx.NumericValueSource.ToDouble(a.Size) * 100d)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.NamespaceDeclaration ConvertNamespaceDeclaration(GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.NamespaceDeclaration
            {
                Prefix = GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue.ToDisplayString(a.LeftBorder),
                Namespace = GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue.ToDisplayString(a.RightBorder),
                SchemaUri = GrapeCity.Documents.Excel.AutoIo.ChartEx.NumericTextValue.ToDisplayString(a.TopBorder),
                Alias = GrapeCity.Documents.Excel.AutoIo.ChartEx.NumericTextValue.ToDisplayString(a.BottomBorder),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries ConvertLabelSeries(GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLabelSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries
            {
                Position = this.ConvertGroupedExtension(a.Data),
                Transform = DrawingPartLoader.ConvertChartShape(a.Position, sharedObjects),
                Outline = DrawingPartLoader.ConvertTableGrid(a.Format, sharedObjects),
                Format = this.ConvertExtensionList(a.Options)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ChartEntryList ConvertEntryList(GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPointSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ChartEntryList
            {
                Marker = this.ConvertGroupedExtension(a.Data),
                Style = DrawingPartLoader.ConvertChartShape(a.Position, sharedObjects),
                Shadow = DrawingPartLoader.ConvertTableGrid(a.Format, sharedObjects),
                Entries = this.ConvertExtensionList(a.Options)?.Entries
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ChartExtensionModel ConvertExtensionModel(GrapeCity.Documents.Excel.AutoIo.ChartEx.CategorySet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ChartExtensionModel
            {
                Options = a.Name == null ? Drawing.OOModels.DisplayUnitType.hundreds : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.DisplayUnitType>(a.Name).Value,
                Container = this.ConvertEntryList(a.Points),
                Entries = this.ConvertExtensionList(a.Options)?.Entries
            };
        }


        GrapeCity.Documents.Excel.Drawing.OOModels.EntryList ConvertPositionEntries(GrapeCity.Documents.Excel.AutoIo.ChartEx.PositionSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.EntryList
            {
                Settings = DrawingPartLoader.ConvertChartShape(a.Position, sharedObjects),
                Entries = this.ConvertExtensionList(a.Options)?.Entries
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.AxisTickSettings ConvertTickSettings(GrapeCity.Documents.Excel.AutoIo.ChartEx.TitleSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.AxisTickSettings
            {
                Mark = a.Text == null ? Drawing.TickMark.None : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.TickMark>(a.Text).Value,
                Items = this.ConvertExtensionList(a.Options)?.Entries
            };    
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.LegendEntryList ConvertLegendEntries(GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2 a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.LegendEntryList
            {
                LegendEntries = this.ConvertExtensionList(a.Options)?.Entries
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeModel ConvertShapeModel(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeModel
            {
                ZOrder = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Source),
                Visible = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Name, null),
                Effect = ConvertLabelSeries(a.LabelSet),
                Shadow3 = ConvertExtensionModel(a.CategorySet),
                Entries = ConvertPositionEntries(a.StartPosition),
                Options = ConvertPositionEntries(a.EndPosition),
                StartArrow = ConvertTickSettings(a.TopTitle),
                EndArrow = ConvertTickSettings(a.BottomTitle),
                TextBody  = ConvertLegendEntries(a.OptionsHolder),
                Fill = ConvertFlaggedText(a.Extent),
                Style = DrawingPartLoader.ConvertChartShape(a.Position, sharedObjects),
                Shadow = DrawingPartLoader.ConvertTableGrid(a.Format, sharedObjects),
                Items = this.ConvertExtensionList(a.Options)?.Entries,
                Fill2 = this.ConvertIntegerValue(a.Sizes),
                Line = this.ConvertNamespaceDeclaration(a.Borders),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer ConvertStyleContainer(GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer
            {
                Style = a.Value == null ? GrapeCity.Documents.Excel.Drawing.OOModels.TitleOverlayMode.none : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.TitleOverlayMode>(a.Value).Value,
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFlags ConvertShapeFlags(GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFlags
            {
                Hidden = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Family, null),
                Selected = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.FontSize, null),
                Printable = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Color, null),
                Resizable = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Weight, null),
                Editable = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Alignment, null),                
            };

        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMarker ConvertShapeMarker(GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMarker
            {
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.LayoutMetrics ConvertLayoutMetrics(GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyleFacade a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.LayoutMetrics
            {
                Alignment = a.Name == null ? Drawing.OOModels.SideAlignment.l : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.SideAlignment>(a.Name).Value,
                Name = GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue.ToDisplayString(a.Start),
                Description = GrapeCity.Documents.Excel.AutoIo.ChartEx.NumberOrTextValue.ToDisplayString(a.End),
                Scale =  a.Context == null ? 0.0 : GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.Context.Context),
                Offset =  a.Source == null ? 0L : GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(a.Source.Source),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ConnectionInfo ConvertConnectionInfo(GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelHolder a)
        {
            if (a == null)
                return null;
            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ConnectionInfo
            {
                Target = a.Label == null ? Drawing.OOModels.RangeBoundary.inclusive : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.RangeBoundary>(a.Label).Value, 
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.IndexList ConvertIndexList(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextItemCollection a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.IndexList
            {
                Indices = a.Items?.Select(b => b == null ? 0 : GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(b.Text)).ToList()
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeSpec ConvertShapeSpec(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartContainer a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeSpec
            {
                Style = this.ConvertStyleContainer(a.Format),
                Flags = this.ConvertShapeFlags(a.Layout),
                Connection = this.ConvertConnectionInfo(a.Data),
                Indices = this.ConvertIndexList(a.Items),
                Items = this.ConvertExtensionList(a.Extensions)?.Entries,
                Marker = this.ConvertShapeMarker(a.Axis),
                Metrics = this.ConvertLayoutMetrics(a.Legend),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape ConvertComplexShape(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartTextContainer a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape
            {
                Paragraph = new GrapeCity.Documents.Excel.Drawing.OOModels.UIntValue { Index = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Text) },
                Transform = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Format = this.ConvertExtensionList(a.Extensions),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags ConvertTextFlags(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartNameInfo a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags
            {
                Wrapped = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Name, null),
                Vertical = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Title, null),
                Locked = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Description, null),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame ConvertTextFrame(GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2 a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame
            {
                Id = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Text),
                Placement = a.Name == null ? Drawing.OOModels.DataLabelPosition2.bestFit : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelPosition2>(a.Name).Value,
                Info = this.ConvertFlaggedText(a.Label),
                Content = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Layout = DrawingPartLoader.ConvertTableGrid(a.Line, sharedObjects),
                Formatting = this.ConvertTextFlags(a.Info),
                Name = a.Effect?.Text,
                Items = this.ConvertExtensionList(a.Extensions)?.Entries,
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue ConvertShapeId(GrapeCity.Documents.Excel.AutoIo.ChartEx.CategoryTextItem a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue
            {
                Id = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Text)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.TextDocument ConvertTextDocument(GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesBody a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.TextDocument
            {
                Placement = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Name, Drawing.OOModels.DataLabelPosition2.bestFit),
                Info = this.ConvertFlaggedText(a.Label),
                Content = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Layout = DrawingPartLoader.ConvertTableGrid(a.Line, sharedObjects),
                Formatting = this.ConvertTextFlags(a.Info),
                Name = a.Effect?.Text,
                Frames = a.Items?.Select(this.ConvertTextFrame).ToList(),
                Ids = a.Categories?.Select(this.ConvertShapeId).ToList(),
                Box = this.ConvertExtensionList(a.Extensions)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup ConvertChartGroup(GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesBody a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup
            {
                Marker = new GrapeCity.Documents.Excel.Drawing.OOModels.MarkerRef
                {
                    Marker = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Name, Drawing.OOModels.DataLabelPosition2.bestFit)
                },
                TextBody = this.ConvertFlaggedText(a.Label),
                Transform = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Outline = DrawingPartLoader.ConvertTableGrid(a.Line, sharedObjects),
                AltText = this.ConvertTextFlags(a.Info),
                Name = a.Effect?.Text,
                Children = a.Items?.Select(this.ConvertGroupShape).ToList(),
                Comments = a.Categories?.Select(this.ConvertShapeId).ToList(),
                Reflection = new Drawing.OOModels.ExtensionList2
                {
                    Extensions = a.Extensions == null || a.Extensions.Items == null ? null : a.Extensions.Items.Select(x => new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionItem { Uri = x.Text }).ToList()
                }
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape ConvertGroupShape(GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2 a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape
            {
                Paragraph = new GrapeCity.Documents.Excel.Drawing.OOModels.UIntValue
                {
                    Index = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.Text)
                },
                Marker = a.Name == null ? null : new Drawing.OOModels.MarkerRef { Marker = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelPosition2>(a.Name).Value },
                TextBody = this.ConvertFlaggedText(a.Label),
                Transform = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Outline = DrawingPartLoader.ConvertTableGrid(a.Line, sharedObjects),
                AltText = this.ConvertTextFlags(a.Info),
                Name = a.Effect?.Text,
                GlowPart = new Drawing.OOModels.SeriesCollection
                {
                    Series = a.Extensions == null || a.Extensions.Items == null ? null : a.Extensions.Items.Select(x => new GrapeCity.Documents.Excel.Drawing.OOModels.Series { Name = x.Text }).ToList()
                }
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData ConvertShapeData(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDocument a)
        {
            if (a == null)
                return null;

            var result = new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData
            {
                Locks = a.Name == null ? GrapeCity.Documents.Excel.Drawing.OOModels.ExtendedChartType.boxWhisker : GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.ExtendedChartType>(a.Name).Value,
                IsHidden = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Title, null),
                Id = a.Text?.ToNullableUInt(),
                Drawings = a.Description,
                Labels = a.Subtitle?.ToNullableUInt(),
                PrimaryAxis = this.ConvertGroupedExtension(a.Colors),
                SecondaryAxis = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Layout = a.Elements?.Select(this.ConvertComplexShape).ToList(),
                ChartGroups = this.ConvertTextDocument(a.Series),
            };
            ((GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel)result).Frame = this.ConvertChartGroup(a.Series);
            result.Frame = this.ConvertCounter(a.Style);
            result.Picture = this.ConvertShapeSpec(a.Chart);
            result.Connections = a.Values?.Select(x => new GrapeCity.Documents.Excel.Drawing.OOModels.IndexHolder { Index = x == null || x.Text == null ? 0u : GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(x.Text) }).ToList();
            result.Extensions = this.ConvertExtensionList(a.Extensions)?.Entries;
            return result;

        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions ConvertShapeOptions(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSeriesInfo a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions
            {
                Size = new GrapeCity.Documents.Excel.Drawing.OOModels.FormatRef
                {
                    Value = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Name, Drawing.OOModels.LegendLayoutPosition.r)
                },
                Mode = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Title, GrapeCity.Documents.Excel.Drawing.OOModels.ScaleAnchor.ctr),
                Owner = (GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag)GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Description, null),
                Frame = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Style = DrawingPartLoader.ConvertTableGrid(a.Line, sharedObjects),
                Fill = this.ConvertExtensionList(a.Extensions)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOutlineGroup ConvertOutlineGroup(GrapeCity.Documents.Excel.AutoIo.ChartEx.DrawingHolder a)
        {
            if (a == null)
                return null;
            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOutlineGroup
            {
                Outline = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects),
                Extensions = this.ConvertExtensionList(a.Extensions)?.Entries
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainer2 ConvertDrawingContainer(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartSheet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainer2
            {
                OutlineGroup = this.ConvertOutlineGroup(a.Drawing),
                Shapes = a.Charts?.Select(this.ConvertShapeData).ToList(),
                Extensions = this.ConvertExtensionList(a.Extensions)?.Entries
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ObjectContainer ConvertObjectContainer(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartWorkbook a)
        {
            if (a == null)
                return null;

            var b =  new GrapeCity.Documents.Excel.Drawing.OOModels.ObjectContainer();

            b.Palette = this.ConvertDrawingContainer(a.Sheet);
            b.Links = a.Labels == null ? new List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFormatDetail> { } :
            a.Labels.Select<GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFormatDetail>(this.ConvertShapeModel).ToList();
            b.Theme = DrawingPartLoader.ConvertChartShape(a.Drawing, sharedObjects);
            b.Format = this.ConvertExtensionList(a.Extensions);

            if (a.Tables != null)
            {
                foreach (var c in a.Tables)
                {
                    if (c.Axis != null)
                    {
                        b.Palette = this.ConvertDrawingContainer(c.Axis);
                    }
                    else if (c.Text != null)
                    {
                        b.Links.Add(this.ConvertShapeModel(c.Text));
                    }
                    else if (c.Layout != null)
                    {
                        b.Theme = DrawingPartLoader.ConvertChartShape(c.Layout, sharedObjects);
                    }
                    else if (c.Meta != null)
                    {
                       b.Format = this.ConvertExtensionList(c.Meta);
                    }
                }
            }

            return b;
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModel ConvertDrawingModel(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPackage a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModel
            {
                Layout = this.ConvertDataSeries(a.Title),
                Container = this.ConvertObjectContainer(a.Workbook),
                Options = this.ConvertShapeOptions(a.Series),
                Effects = this.ConvertExtensionList(a.Extensions)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.PrintSettings ConvertPrintSettings(GrapeCity.Documents.Excel.AutoIo.ChartEx.EffectStyles a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.PrintSettings
            {
                ShowGridlines = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Name, "1"),
                ShowHeaders = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Title, "0"),
                ShowFormulas = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.Description, "0"),
                Header = a.Shadow?.Text,
                Footer = a.Glow?.Text,
                Prefix = a.SoftEdge?.Text,
                Suffix = a.Reflection?.Text,
                Label = a.Bevel?.Text,
                Caption = a.Outline?.Text,
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.Margins2 ConvertMargins(GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderStyles a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.Margins2
            {
                Top = GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.Top),
                Bottom = GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.Bottom),
                Left = GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.Left),
                Right = GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.Right),
                HeaderMargin = GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.DiagonalDown),
                FooterMargin = GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue.ToDouble(a.DiagonalUp)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ViewSettings ConvertViewSettings(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExPartSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ViewSettings
            {
                Scale = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.MainSection),
                Zoom = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.AltSection),
                ViewMode = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.TitleText, GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2.@default),
                ShowGrid = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.SubtitleText, "0"),
                ShowRuler = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.FormulaText, "0"),
                ShowHeadings = GrapeCity.Documents.Excel.AutoIo.ValueConversions.IsEnabled(a.FormatCode, "0"),
                PageWidth = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToIntOrZero(a.LegendPart),
                PageHeight = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToIntOrZero(a.PlotPart),
                PrintScale = GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToUIntOrZero(a.AxisPart),
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.ExportOptions ConvertExportOptions(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStyleSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.ExportOptions
            {
                Print = this.ConvertPrintSettings(a.DataPart),
                Margins = this.ConvertMargins(a.ViewPart),
                View = this.ConvertViewSettings(a.StylePart)
            };
        }

        GrapeCity.Documents.Excel.Drawing.OOModels.AxisSet ConvertAxisSet(GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartExStringSet a)
        {
            if (a == null)
                return null;

            return new  GrapeCity.Documents.Excel.Drawing.OOModels.AxisSet
            {
                SecondaryYAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Suffix, Drawing.OOModels.EmptyStyleSetModel.accent1),
                CategoryAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Unit, Drawing.OOModels.EmptyStyleSetModel.accent2),
                ValueAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Source, Drawing.OOModels.EmptyStyleSetModel.accent3),
                SeriesAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Category, Drawing.OOModels.EmptyStyleSetModel.accent4),
                MajorGridlines = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Series, Drawing.OOModels.EmptyStyleSetModel.accent5),
                MinorGridlines = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Value, Drawing.OOModels.EmptyStyleSetModel.accent6),

                XAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Heading, Drawing.OOModels.EmptyStyleSetModel.lt1),
                ZAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Footnote, Drawing.OOModels.EmptyStyleSetModel.lt2),
                YAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Subheading, Drawing.OOModels.EmptyStyleSetModel.dk1),
                SecondaryXAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Prefix, Drawing.OOModels.EmptyStyleSetModel.dk2),

                TitleAxis = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Note, Drawing.OOModels.EmptyStyleSetModel.hlink),
                DisplayUnits = GrapeCity.Documents.Excel.AutoIo.ValueConversions.ParseEnum(a.Tag, Drawing.OOModels.EmptyStyleSetModel.folHlink)
            };
        }
    }
}
#endif
