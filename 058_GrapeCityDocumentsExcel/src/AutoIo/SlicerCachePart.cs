/*
 * Maps a slicer cache definition between JSON and the SlicerCache object model, and moves that
 * model in and out of a stream. Write parses JSON from the stream into Definition through
 * SlicerCacheReader. Read serializes whatever Definition holds through SlicerCacheJsonWriter, so
 * Definition is the state the two share and must be filled before Read. ApplyConfiguration
 * registers an entity per SlicerCache type, naming each with a schema type and binding each
 * property to an element or attribute name. ConfigureSteps adds a StringPropertyRewriter before
 * the base steps are configured.
 */
using System;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal class SlicerCachePart : SourceGenerator
	{
		public override string FolderName
		{
			get
			{
				return "SlicerCache";
			}
		}
		// ROOT ELEMENT IS <slicerCacheDefinition>.
		public SlicerCache.SlicerCacheRoot Definition { get; set; }

		public override void Write(System.IO.Stream stream)
		{
			// JsonTextReader closes its input by default, so disposing it also disposes the
			// StreamReader and the stream passed in.
			using (JsonTextReader jsonTextReader = new JsonTextReader(new System.IO.StreamReader(stream)))
			{
				// Date-like strings stay plain strings instead of being turned into DateTime
				// values before the loader sees them.
				jsonTextReader.DateParseHandling = DateParseHandling.None;
				// A new UnknownValueHandler is made for each load.
				this.Definition = SlicerCacheReader.LoadSlicerCacheRoot(jsonTextReader, new UnknownValueHandler());
			}
		}

		public override void Read(System.IO.Stream stream)
		{
			// Disposing the writer flushes buffered output and, by default, closes the stream too.
			using (JsonTextWriter jsonTextWriter = new JsonTextWriter(new System.IO.StreamWriter(stream)))
			{
				SlicerCacheJsonWriter.WriteSlicerCache(jsonTextWriter, this.Definition);
			}
		}

		protected override void ConfigureSteps(MetadataBuilder builder)
		{
			// The rewriter is added before base.ConfigureSteps runs.
			builder.Definitions.Add(new StringPropertyRewriter());
			base.ConfigureSteps(builder);
		}

		protected override void ApplyConfiguration(ModelBuilder builder)
		{
			builder.AddEntity<SlicerCache.SlicerCacheRoot>(_ =>
				 _.Optional<SlicerCache.SlicerCacheDefinition>(__ => __.Cache).Name("slicerCacheDefinition"));

			builder.AddEntity<SlicerCache.SlicerCacheDefinition>(_ =>
			{
				_.Named("CT_SlicerCacheDefinition");
				// Property names do not follow element names here: Caption binds to sourceName,
				// Levels to pivotTables and Selection to extLst.
				_.Required<string>(__ => __.Name).Name("name");
				_.Required<string>(__ => __.Caption).Name("sourceName");
				_.Optional<SlicerCache.SlicerCacheLevels>(__ => __.Levels).Name("pivotTables");
				_.Optional<SlicerCache.SlicerCacheDataHost>(__ => __.Data).Name("data");
				_.Optional<SlicerCache.SlicerCacheSelection>(__ => __.Selection).Name("extLst");
			});
			builder.AddEntity<SlicerCache.SlicerCacheLevels>(_ =>
			{
				_.Named("CT_SlicerCachePivotTables");
				_.Many<SlicerCache.SlicerCacheLevel>(__ => __.Levels).Name("pivotTable");
			});
			builder.AddEntity<SlicerCache.SlicerCacheLevel>(_ =>
			{
				_.Named("CT_SlicerCachePivotTable");
				// tabId accepts an integer token, kept as a long in LongValue, or a string token,
				// kept in TextValue; for example 3 fills LongValue and "3" fills TextValue.
				_.Optional<IntegerValue>(__ => __.Source).Name("tabId").Configure(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				_.Required<string>(__ => __.Text).Name("name");
			});

			builder.AddEntity<SlicerCache.SlicerCacheDataHost>(_ =>
			{
				_.Named("CT_SlicerCacheData");
				_.Optional<SlicerCache.SlicerCacheDetails>(__ => __.Data).Name("tabular");
			});
			builder.AddEntity<SlicerCache.SlicerCacheDetails>(_ =>
			{
				_.Named("CT_TabularSlicerCache");
				// pivotCacheId is bound to Reference with the same integer-or-string mapping.
				_.Optional<IntegerValue>(__ => __.Reference).Name("pivotCacheId").Configure(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				// These four are required string fields, each limited to its enum with a declared
				// default; for example sortOrder defaults to ascending and crossFilter to
				// showItemsWithDataAtTop.
				_.Required<string>(__ => __.Caption).Name("sortOrder").EnumType("ascending", "descending").Default("ascending");
				// The flags are strings "1" or "0", not booleans.
				_.Required<string>(__ => __.SourceName).Name("customListSort").EnumType("1", "0").Default("1");
				_.Required<string>(__ => __.Key).Name("showMissing").EnumType("1", "0").Default("1");
				_.Required<string>(__ => __.FilterText).Name("crossFilter").EnumType("none", "showItemsWithDataAtTop", "showItemsWithNoData").Default("showItemsWithDataAtTop");
				_.Optional<SlicerCache.SlicerCacheCriteria>(__ => __.Criteria).Name("items");
				_.Optional<SlicerCache.SlicerCacheSortOrder>(__ => __.Sort).Name("extLst");
			});

			builder.AddEntity<SlicerCache.SlicerCacheCriteria>(_ =>
			{
				_.Named("CT_TabularSlicerCacheItems");
				// count binds to Owner and takes an integer or a string token.
				_.Optional<IntegerValue>(__ => __.Owner).Name("count").Configure(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				// Each item element is named i.
				_.Many<SlicerCache.SlicerCacheEntry>(__ => __.Entries).Name("i");
			});
			builder.AddEntity<SlicerCache.SlicerCacheEntry>(_ =>
			{
				_.Named("CT_TabularSlicerCacheItem");
				_.Optional<IntegerValue>(__ => __.Source).Name("x").Configure(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				// s and nd are string flags limited to 1 or 0, both defaulting to 0.
				_.Required<string>(__ => __.Name).Name("s").EnumType("1", "0").Default("0");
				_.Required<string>(__ => __.Value).Name("nd").EnumType("1", "0").Default("0");
			});
			builder.AddEntity<SlicerCache.SlicerCacheSortOrder>(_ =>
			{
				// In this extension list each ext keeps only its uri, held in Name.
				_.Named("CT_ExtensionList");
				_.Many<SlicerCache.SlicerCacheSortKey>(__ => __.Keys).Name("ext");
			});
			builder.AddEntity<SlicerCache.SlicerCacheSortKey>(_ =>
			{
				_.Named("CT_Extension");
				_.Required<string>(__ => __.Name).Name("uri");
			});

			builder.AddEntity<SlicerCache.SlicerCacheSelection>(_ =>
			{
				_.Named("CT_SlicerCacheExtensionList");
				// In this extension list each ext may carry a tableSlicerCache range and a
				// slicerCacheHideItemsWithNoData marker.
				_.Many<SlicerCache.SlicerCacheSelectionEntry>(__ => __.Selections).Name("ext");
			});
			builder.AddEntity<SlicerCache.SlicerCacheSelectionEntry>(_ =>
			{
				_.Named("CT_SlicerCacheExt");
				_.Optional<SlicerCache.SlicerCacheRange>(__ => __.Range).Name("tableSlicerCache");
				_.Optional<SlicerCache.SlicerCacheMarker>(__ => __.Marker).Name("slicerCacheHideItemsWithNoData");
			});
			builder.AddEntity<SlicerCache.SlicerCacheRange>(_ =>
			{
				_.Named("CT_SlicerCacheTableSlicerCache");
				// tableId binds to Start and column to End, each taking an integer or a string
				// token.
				_.Optional<IntegerValue>(__ => __.Start).Name("tableId").Configure(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				_.Optional<IntegerValue>(__ => __.End).Name("column").Configure(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				// StartText and EndText use the same enums and defaults as sortOrder and
				// crossFilter on the tabular cache.
				_.Required<string>(__ => __.StartText).Name("sortOrder").EnumType("ascending", "descending").Default("ascending");
				_.Required<string>(__ => __.EndText).Name("crossFilter").EnumType("none", "showItemsWithDataAtTop", "showItemsWithNoData").Default("showItemsWithDataAtTop");
			});
			builder.AddEntity<SlicerCache.SlicerCacheMarker>(_ => _.Named("CT_SlicerCacheHideItemsWithNoData")); // EMPTY
		}
	}
}
