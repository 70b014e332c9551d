namespace GrapeCity.Documents.Excel
{
    using System;
    using System.IO;
    using GrapeCity.Documents.Excel.AutoIo;
    using GrapeCity.Documents.Excel.AutoIo.SlicerCache;

    /// <summary>
    /// Reads a package's slicer cache part (slicerCaches/*.json) back into a SlicerCache3: the
    /// inverse of the SlicerCachePart writer (XlsxWriter.cs), loaded through the AutoIo model the
    /// writer fills, and added to the workbook's shapes as the xlsx ReadSlicerCache result is.
    /// Written from its caller, SjsReader.ReadSlicerCaches.
    /// </summary>
    internal class SlicerCachePartReader : IExcelStreamWriter
    {
        private readonly WorkbookDocument workbook;

        public SlicerCachePartReader(WorkbookDocument workbook)
        {
            this.workbook = workbook;
        }

        public void WriteTo(Stream stream)
        {
            var part = new GrapeCity.Documents.Excel.AutoIo.SlicerCachePart();
            part.Write(stream);
            SlicerCacheDefinition definition = part.Definition?.Cache;
            if (definition == null)
            {
                return;
            }
            var cache = new SlicerCache3(this.workbook);
            cache.Name = definition.Name;
            cache.SourceName = definition.Caption;
            if (definition.Levels?.Levels != null)
            {
                foreach (SlicerCacheLevel level in definition.Levels.Levels)
                {
                    cache.Sources.Add(new SlicerSourceRef { SheetIndex = (int)level.Source.LongValue.GetValueOrDefault(-1), TableName = level.Text });
                }
            }
            SlicerCacheDetails details = definition.Data?.Data;
            if (details != null)
            {
                var state = new SlicerSortState();
                state.CacheId = (int)details.Reference.LongValue.GetValueOrDefault();
                state.SortOrder = (SlicerSortOrder)Enum.Parse(typeof(SlicerSortOrder), details.Caption, true);
                state.ShowAllItems = ValueConversions.IsEnabled(details.SourceName, "1");
                state.ShowSelectedOnly = ValueConversions.IsEnabled(details.Key, "1");
                state.NoDataMode = (PivotEmptyItemMode)Enum.Parse(typeof(PivotEmptyItemMode), details.FilterText, true);
                if (details.Criteria?.Entries != null)
                {
                    foreach (SlicerCacheEntry entry in details.Criteria.Entries)
                    {
                        state.ItemStates.Add(new SlicerItemState
                        {
                            ItemIndex = (int)entry.Source.LongValue.GetValueOrDefault(-1),
                            Selected = ValueConversions.IsEnabled(entry.Name, "0"),
                            HasNoData = ValueConversions.IsEnabled(entry.Value, "0")
                        });
                    }
                }
                cache.sortState = state;
            }
            if (definition.Selection?.Selections != null)
            {
                foreach (SlicerCacheSelectionEntry entry in definition.Selection.Selections)
                {
                    if (entry.Marker != null)
                    {
                        cache.isCustomized = true;
                    }
                    SlicerCacheRange range = entry.Range;
                    if (range != null)
                    {
                        cache.tableState = new SlicerTableState
                        {
                            TableId = int.Parse(range.Start.TextValue),
                            ColumnIndex = int.Parse(range.End.TextValue),
                            SortOrder = (SlicerSortOrder)Enum.Parse(typeof(SlicerSortOrder), range.StartText, true),
                            Filter = range.EndText
                        };
                    }
                }
            }
            this.workbook.DrawingObjects.Shapes.Add(cache);
        }

        /// <summary>A slicer cache is a part of its own and is never read from inside another part.</summary>
        public void WriteTo(JsonReaderBase reader)
        {
            throw new NotSupportedException("A slicer cache part is read from its own stream.");
        }
    }

    /// <summary>
    /// Reads a package's slicers part (slicers/*.json) into the sheet's slicer list: the inverse of
    /// the SlicerPart writer (XlsxWriter.cs), through the AutoIo slicer model, as the xlsx LoadSlicers
    /// does. Written from its caller, SjsReader.ReadSlicers.
    /// </summary>
    internal class SlicerPartReader : IExcelStreamWriter
    {
        private readonly Worksheet3 sheet;

        public SlicerPartReader(Worksheet3 sheet)
        {
            this.sheet = sheet;
        }

        public void WriteTo(Stream stream)
        {
            var part = new GrapeCity.Documents.Excel.AutoIo.SlicerSerializer();
            part.Write(stream);
            if (part.Document?.Data?.Items == null)
            {
                return;
            }
            foreach (GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerDefinition definition in part.Document.Data.Items)
            {
                if (definition == null)
                {
                    continue;
                }
                var slicer = new SlicerCache4();
                slicer.Name = definition.Name;
                slicer.CacheName = definition.Caption;
                slicer.Caption = definition.Key;
                slicer.Scale = (int)definition.SortOrder.LongValue.GetValueOrDefault();
                slicer.IsEnabled = ValueConversions.IsEnabled(definition.Formula, "1");
                slicer.StyleName = definition.Source;
                slicer.IsHidden = ValueConversions.IsEnabled(definition.Comment, "0");
                slicer.Id = definition.Extension.LongValue.GetValueOrDefault();
                slicer.IsFiltered = definition.Filter?.Enabled == true;
                this.sheet.SlicerCache.SlicerList.Add(slicer);
            }
        }

        /// <summary>A slicers part is a part of its own and is never read from inside another part.</summary>
        public void WriteTo(JsonReaderBase reader)
        {
            throw new NotSupportedException("A slicers part is read from its own stream.");
        }
    }
}
