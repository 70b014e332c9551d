/*
 * Moves slicer data between a JSON stream and the Document property, and declares the JSON mapping
 * for slicer lists, slicer definitions and their lossless flag. Write parses the stream into
 * Document and Read serializes Document back out, so Document must be set before Read.
 * ConfigureSteps puts a string-property rewriter ahead of the base steps, and ApplyConfiguration
 * binds each property to a fixed JSON key.
 */
using System;
using System.IO;
using GrapeCity.Documents.Excel.AutoIo.Slicer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using SlicerItemList = GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList; // the outer namespace holds this name too: the one this file means
#pragma warning disable 1591
    internal class SlicerSerializer : SourceGenerator
    {
        private SlicerData _slicers;

        public SlicerData Document
        {
            get => _slicers;
            set => _slicers = value;
        }

        public override string FolderName => "Slicer";

        public override void Write(Stream stream)
        {
            // Disposing the JsonTextReader also closes the StreamReader and the caller's stream,
            // because Json.NET closes its input by default.
            using (var jsonTextReader = new JsonTextReader(new StreamReader(stream)))
            {
                // Keeps strings that look like dates as plain strings instead of converting them
                // to DateTime.
                jsonTextReader.DateParseHandling = DateParseHandling.None;
                this.Document = SlicerJsonReader.ReadSlicerRoot(jsonTextReader, new UnknownValueHandler());
            }
        }

        public override void Read(Stream stream)
        {
            // Disposing the writer flushes buffered output and, by Json.NET's default, closes the
            // caller's stream as well.
            using (var jsonTextWriter = new JsonTextWriter(new StreamWriter(stream)))
            {
                SlicerJsonWriter.WriteSlicerRoot(jsonTextWriter, this.Document);
            }
        }

        protected override void ConfigureSteps(MetadataBuilder builder)
        {
            // Added before base.ConfigureSteps runs, so this rewriter comes ahead of any
            // definitions the base adds.
            builder.Definitions.Add(new StringPropertyRewriter());
            base.ConfigureSteps(builder);
        }

        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            builder.AddEntity((MemberListBuilder<SlicerData> e) => e.Optional((SlicerData d) => d.Data).Name("slicers"));

            builder.AddEntity((MemberListBuilder<SlicerItemList> e) =>
            {
                e.Named("CT_Slicers");
                e.Many((SlicerItemList list) => list.Items).Name("slicer");
            });

            builder.AddEntity((MemberListBuilder<SlicerDefinition> e) =>
            {
                e.Named("CT_Slicer");
                // Each binding uses the key passed to Name, not the property name: for example,
                // Caption reads and writes cache, Key uses caption and SortOrder uses columnCount.
                e.Required((SlicerDefinition d) => d.Name).Name("name");
                e.Required((SlicerDefinition d) => d.Caption).Name("cache");
                e.Required((SlicerDefinition d) => d.Key).Name("caption");
                // columnCount takes an integer token into LongValue or a string token into
                // TextValue, and falls back to "1" when it is absent.
                e.Optional((SlicerDefinition d) => d.SortOrder).Name("columnCount").Configure((TokenMapBuilder<IntegerValue> t) =>
                {
                    t.AddToken(JTokenType.Integer).Required((IntegerValue v) => v.LongValue);
                    t.AddToken(JTokenType.String).Required((IntegerValue v) => v.TextValue);
                }).Default("1");
                // The two-value enum limits showCaption to "1" or "0" and defaults it to "1",
                // while lockedPosition below defaults to "0".
                e.Required((SlicerDefinition d) => d.Formula).Name("showCaption").EnumType("1", "0").Default("1");
                e.Required((SlicerDefinition d) => d.Source).Name("style");
                e.Required((SlicerDefinition d) => d.Comment).Name("lockedPosition").EnumType("1", "0").Default("0");
                // This uses the same integer-or-string handling as columnCount but has no default
                // value.
                e.Optional((SlicerDefinition d) => d.Extension).Name("rowHeight").Configure((TokenMapBuilder<IntegerValue> t) =>
                {
                    t.AddToken(JTokenType.Integer).Required((IntegerValue v) => v.LongValue);
                    t.AddToken(JTokenType.String).Required((IntegerValue v) => v.TextValue);
                });
                e.Optional((SlicerDefinition d) => d.Filter).Name("lossless");
            });

            builder.AddEntity((MemberListBuilder<SlicerFilterFlag> e) =>
            {
                e.Named("CT_Lossless_Slicer");
                e.Required((SlicerFilterFlag d) => d.Enabled).Name("multiSelect");
                TypeExclusionExtensions.ExcludeTypeOf(e);
            });
        }
    }
#pragma warning restore 1591
}
