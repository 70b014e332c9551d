/*
 * Declares a holder for style-related delegates and a part that moves form-control properties
 * between a JSON stream and a ControlPropertyBag. StyleCallbacks only stores three delegates and
 * runs none of them. In ControlPropertiesPart, Write parses JSON from the stream into
 * ControlProperties through FormControlJsonReader. Read serializes ControlProperties back out
 * through FormControlJsonWriter, so a bag must be loaded or assigned before Read runs. The two
 * configuration overrides describe the model: the bag maps to a "formControlPr" object of type
 * "CT_FormControlPr", whose members get JSON names, allowed values and defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Excel.AutoIo.ControlProperties;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Holds three delegates and has no logic of its own; each property is a plain get/set over its
    /// backing field, so a null handler is stored as given.
    /// </summary>
    internal class StyleCallbacks
	{
		private Action<StyleSheetData> styleHandler;
		private Action<FormatSettings> worksheetStyleHandler;
		private Action<StyleSheetData> styleCallback;

		public Action<StyleSheetData> StyleHandler
		{
			get
			{
				return this.styleHandler;
			}
			set
			{
				this.styleHandler = value;
			}
		}

		public Action<FormatSettings> WorksheetStyleHandler
		{
			get
			{
				return this.worksheetStyleHandler;
			}
			set
			{
				this.worksheetStyleHandler = value;
			}
		}

		public Action<StyleSheetData> StyleCallback
		{
			get
			{
				return this.styleCallback;
			}
			set
			{
				this.styleCallback = value;
			}
		}
	}
	/// <summary>
	/// ControlProperties is the state shared by the two stream methods: Write fills it and Read
	/// emits it.
	/// </summary>
	internal class ControlPropertiesPart : SourceGenerator
	{
		private ControlPropertyBag controlProperties;

		public ControlPropertyBag ControlProperties
		{
			get
			{
				return this.controlProperties;
			}
			set
			{
				this.controlProperties = value;
			}
		}

		/// <summary>
		/// Fixed folder name reported to the SourceGenerator base.
		/// </summary>
		public override string FolderName
		{
			get
			{
				return "ControlProperties";
			}
		}

		/// <summary>
		/// Replaces any previous bag with the one parsed from the stream; a fresh
		/// UnknownValueHandler is created for each call.
		/// </summary>
		public override void Write(Stream stream)
		{
			// Json.NET's CloseInput defaults to true, so disposing the reader also closes the
			// StreamReader and the stream, which the caller cannot reuse afterwards.
			using (JsonTextReader reader = new JsonTextReader(new StreamReader(stream)))
			{
				// Keeps date-shaped strings, such as formula text, as raw strings instead of
				// letting Json.NET convert them to DateTime values.
				reader.DateParseHandling = DateParseHandling.None;
				this.ControlProperties = FormControlJsonReader.ReadFormControl(reader, new UnknownValueHandler());
			}
		}

		/// <summary>
		/// Emits whatever ControlProperties currently holds, so it depends on an earlier Write or
		/// an assignment.
		/// </summary>
		public override void Read(Stream stream)
		{
			// Disposal flushes the buffered StreamWriter and, with Json.NET's default CloseOutput,
			// closes the stream; without the using block the output could stay in the buffer.
			using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(stream)))
			{
				FormControlJsonWriter.WriteFormControl(writer, this.ControlProperties);
			}
		}

		protected override void ConfigureSteps(MetadataBuilder builder)
		{
			// Added before delegating to the base so the rewriter is already in Definitions when
			// the base configuration runs.
			builder.Definitions.Add(new StringPropertyRewriter());
			base.ConfigureSteps(builder);
		}

		protected override void ApplyConfiguration(ModelBuilder builder)
		{
            // The root bag exposes its optional Properties under the key "formControlPr".
            builder.AddEntity<ControlPropertyBag>(root => root.Optional<ControlPropertySet>(e => e.Properties).Name("formControlPr"));
            builder.AddEntity<ControlPropertySet>(delegate(MemberListBuilder<ControlPropertySet> map)
            {
                map.Named("CT_FormControlPr");
                // Each JSON key comes from Name(), not from the member name; for example, Title is
                // stored under "checked" and Font under "dropLines".
                map.Required<string>(e => e.Name)
                    .Name("objectType")
                    .EnumType(new object[]
                    {
                        "Button", 
                        "CheckBox", 
                        "Drop", 
                        "GBox", 
                        "Label", 
                        "List", 
                        "Radio", 
                        "Scroll", 
                        "Spin"
                    });
                map.Required<string>(e => e.Title)
                    .Name("checked")
                    .EnumType(new object[]
                    {
                        "Unchecked", 
                        "Checked", 
                        "Mixed"
                    });
                // An IntegerValue accepts either a JSON integer, stored in LongValue, or a JSON
                // string, stored in TextValue, so both 8 and "8" fit; the default is written as
                // text.
                map.Optional<IntegerValue>(e => e.Font)
                    .Name("dropLines")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    })
                    .Default("8");
                map.Required<string>(e => e.Text)
                    .Name("dropStyle")
                    .EnumType(new object[]
                    {
                        "combo", 
                        "comboedit", 
                        "simple"
                    });
                map.Optional<IntegerValue>(e => e.Border)
                    .Name("dx")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    })
                    .Default("80");
                // This on/off flag, like lockText, horiz, noThreeD and noThreeD2, is a string
                // limited to "1" or "0" and defaults to "0".
                map.Required<string>(e => e.Tag)
                    .Name("firstButton")
                    .EnumType(new object[]
                    {
                        "1", 
                        "0"
                    })
                    .Default("0");
                // The two formula fields are free strings with no enum and no default.
                map.Required<string>(e => e.Label)
                    .Name("fmlaLink");
                map.Required<string>(e => e.Formula)
                    .Name("fmlaRange");
                map.Required<string>(e => e.Format)
                    .Name("horiz")
                    .EnumType(new object[]
                    {
                        "1", 
                        "0"
                    })
                    .Default("0");
                map.Optional<IntegerValue>(e => e.Fill)
                    .Name("inc")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    })
                    .Default("1");
                map.Required<string>(e => e.Value)
                    .Name("lockText")
                    .EnumType(new object[]
                    {
                        "1", 
                        "0"
                    })
                    .Default("0");
                // Unlike dropLines, dx, inc and min, the max field declares no default; page, sel
                // and val have none either.
                map.Optional<IntegerValue>(e => e.Line)
                    .Name("max")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    });
                map.Optional<IntegerValue>(e => e.Shadow)
                    .Name("min")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    })
                    .Default("0");
                // multiSel is held as a list of ints but carried as a single string through
                // IntListConverter.
                map.Required<List<int>>(e => e.SelectedIndices)
                    .Name("multiSel")
                    .WithConverter<string, IntListConverter>();
                map.Required<string>(e => e.Linked)
                    .Name("noThreeD")
                    .EnumType(new object[]
                    {
                        "1", 
                        "0"
                    })
                    .Default("0");
                map.Required<string>(e => e.Source)
                    .Name("noThreeD2")
                    .EnumType(new object[]
                    {
                        "1", 
                        "0"
                    })
                    .Default("0");
                map.Optional<IntegerValue>(e => e.Alignment)
                    .Name("page")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    });
                map.Optional<IntegerValue>(e => e.Margin)
                    .Name("sel")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    });
                // The selection type is restricted to three values and defaults to "single".
                map.Required<string>(e => e.Placeholder)
                    .Name("seltype")
                    .EnumType(new object[]
                    {
                        "single", 
                        "multi", 
                        "extended"
                    })
                    .Default("single");
                // Last mapped member; val uses the same dual integer/string token mapping as the
                // other numeric fields.
                map.Optional<IntegerValue>(e => e.Effects)
                    .Name("val")
                    .Configure(delegate(TokenMapBuilder<IntegerValue> tokens)
                    {
                        tokens.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
                        tokens.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
                    });
            });
		}
	}
}
