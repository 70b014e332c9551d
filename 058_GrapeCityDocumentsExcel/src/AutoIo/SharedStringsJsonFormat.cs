/*
 * Moves a workbook's shared strings between a JSON stream and a list of SharedStringEntry values,
 * and declares how that JSON maps onto the model types. Write parses the stream with
 * SharedStringsJsonReader and stores the result in SharedStringItems. Read serializes that same
 * property with SharedStringsJsonWriter, so the property is the state both directions share and
 * must be set before Read is called. ApplyConfiguration gives each model type a schema name and
 * ties each of its members to a JSON property name.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    // Inside the namespace, so this part's models win over the Excel types of the same names.
    using GrapeCity.Documents.Excel.AutoIo.SharedStrings;

    using RichTextRun = GrapeCity.Documents.Excel.AutoIo.SharedStrings.RichTextRun; // the outer namespace holds this name too: the one this file means
    internal class SharedStringsJsonFormat : SourceGenerator
    {
        /// <summary>
        /// Holds whatever the last Write parsed or a caller assigned; null until one of those
        /// happens.
        /// </summary>
        private IReadOnlyList<SharedStringEntry> sharedStringItems;

        public IReadOnlyList<SharedStringEntry> SharedStringItems
        {
            get
            {
                return sharedStringItems;
            }
            set
            {
                sharedStringItems = value;
            }
        }

        public override string FolderName
        {
            get
            {
                return "SharedStrings";
            }
        }

        public override void Write(Stream stream)
        {
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(stream)))
            {
                // Keeps date-like strings as plain strings instead of letting Json.NET turn them
                // into DateTime values.
                reader.DateParseHandling = DateParseHandling.None;
                // The list is fully built here, before the reader is disposed and the stream
                // closed.
                SharedStringItems = SharedStringsJsonReader.ReadSharedStringList(reader, new UnknownValueHandler());
            }
        }

        public override void Read(Stream stream)
        {
            // By default, disposing the JsonTextWriter flushes it and closes the StreamWriter and
            // the caller's stream.
            using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(stream)))
            {
                SharedStringsJsonWriter.WriteSharedStringList(writer, SharedStringItems);
            }
        }

        protected override void ConfigureBuilder(NameCollector collector)
        {
            base.ConfigureBuilder(collector);
            // Adds this name to the collector's ignored names after the base setup has run.
            collector.IgnoredNames.Add("com.grapecity.documents.excel.io.json.autoio");
        }

        protected override void ConfigureSteps(MetadataBuilder steps)
        {
            // Each rule is appended to the step definitions in the order written.
            steps.Definitions.Add(new NestedFirstItemRule());
            steps.Definitions.Add(new TypeRegistrationRule());
        }

        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            builder.AddEntity<SharedStringTable>(map =>
            {
                map.Named("CT_SharedStrings");
                // The JSON root is the entry list itself, so each array element becomes one entry.
                map.Many(e => e.Entries).Name("#root").Configure(item =>
                {
                    // The token type picks the member: a string element fills Key, and an object
                    // element fills Item.
                    item.AddToken(JTokenType.String).Required(e => e.Key);
                    item.AddToken(JTokenType.Object).Optional(e => e.Item);
                });
            });

            builder.AddEntity<SharedStringItem>(map =>
            {
                RuleExtensions.RegisterTypes(map);
                map.Named("CT_RichTextData");
                map.Required(e => e.Text).Name("text");
                map.Required(e => e.Phonetic).Name("value");
                // Runs are read from the richText array; each run may hold further runs under the
                // same name.
                map.Many(e => e.Runs).Name("richText");
            });

            builder.AddEntity<RichTextRun>(map =>
            {
                map.Named("CT_RichTextItem");
                map.Required(e => e.Text).Name("text");
                map.Optional(e => e.Properties).Name("style");
                map.Required(e => e.Size).Name("level");
                map.Required(e => e.Index).Name("type");
                map.Many(e => e.Children).Name("richText");
            });

            builder.AddEntity<RunFormat>(map =>
            {
                map.Named("CT_RichTextItemStyle");
                map.Required(e => e.FontName).Name("font");
                map.Required(e => e.FontSize).Name("vertAlign");
                map.Required(e => e.FontColor).Name("foreColor");
                map.Required(e => e.Charset).Name("textDecoration");
                map.Required(e => e.FontScheme).Name("themeFont");
                map.Required(e => e.FontFamily).Name("fontFamily");
                // Either an integer or a boolean is accepted here, stored in IntegerValue or
                // BooleanValue to match the token found.
                map.Required(e => e.Outline).Name("isOutlineStyle").Configure(outline =>
                {
                    outline.AddToken(JTokenType.Integer).Required(e => e.IntegerValue);
                    outline.AddToken(JTokenType.Boolean).Required(e => e.BooleanValue);
                });
                map.Required(e => e.Shadow).Name("isShadowStyle").Configure(shadow =>
                {
                    shadow.AddToken(JTokenType.Integer).Required(e => e.IntegerValue);
                    shadow.AddToken(JTokenType.Boolean).Required(e => e.BooleanValue);
                });
            });
        }
    }
}
