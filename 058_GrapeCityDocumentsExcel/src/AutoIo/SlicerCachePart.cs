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
			// Disposing the reader also closes the StreamReader and the stream passed in, so the
			// caller cannot use the stream afterwards.
			using (JsonTextReader jsonTextReader = new JsonTextReader(new System.IO.StreamReader(stream)))
			{
				// Keeps date-like strings as plain strings so they load unchanged instead of
				// becoming DateTime values.
				jsonTextReader.DateParseHandling = DateParseHandling.None;
				// Replaces Definition completely with what the stream holds. Values the schema
				// does not recognize go to the handler.
				this.Definition = SlicerCacheReader.LoadSlicerCacheRoot(jsonTextReader, new UnknownValueHandler());
			}
		}

		public override void Read(System.IO.Stream stream)
		{
			using (JsonTextWriter jsonTextWriter = new JsonTextWriter(new System.IO.StreamWriter(stream)))
			{
				// Disposing the writer flushes it and closes the stream passed in.
				SlicerCacheJsonWriter.WriteSlicerCache(jsonTextWriter, this.Definition);
			}
		}

		protected override void ConfigureSteps(MetadataBuilder directiveHandlerRegistry)
		{
			directiveHandlerRegistry.Definitions.Add(new StringPropertyRewriter());
			// The rewriter is added before the base configuration runs.
			base.ConfigureSteps(directiveHandlerRegistry);
		}

		protected override void ApplyConfiguration(ModelBuilder builder)
		{
			// The root has a single optional child, slicerCacheDefinition.
			builder.AddEntity<SlicerCache.SlicerCacheRoot>(_ =>
				 _.Optional<SlicerCache.SlicerCacheDefinition>(__ => __.Cache).a("slicerCacheDefinition"));

			builder.AddEntity<SlicerCache.SlicerCacheDefinition>(_ =>
			{
				_.Named("CT_SlicerCacheDefinition");
				_.Required<string>(__ => __.Name).a("name");
				_.Required<string>(__ => __.Caption).a("sourceName");
				_.Optional<SlicerCache.SlicerCacheLevels>(__ => __.Levels).a("pivotTables");
				_.Optional<SlicerCache.SlicerCacheDataHost>(__ => __.Data).a("data");
				_.Optional<SlicerCache.SlicerCacheSelection>(__ => __.Selection).a("extLst");
			});
			builder.AddEntity<SlicerCache.SlicerCacheLevels>(_ =>
			{
				_.Named("CT_SlicerCachePivotTables");
				_.Many<SlicerCache.SlicerCacheLevel>(__ => __.Levels).a("pivotTable");
			});
			builder.AddEntity<SlicerCache.SlicerCacheLevel>(_ =>
			{
				_.Named("CT_SlicerCachePivotTable");
				// Accepts either a JSON integer, kept in LongValue, or a string, kept in
				// TextValue, so quoted numbers also load. The other integer attributes below use
				// the same two-token map.
				_.Optional<IntegerValue>(__ => __.Source).a("tabId").f(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				_.Required<string>(__ => __.Text).a("name");
			});

			builder.AddEntity<SlicerCache.SlicerCacheDataHost>(_ =>
			{
				_.Named("CT_SlicerCacheData");
				_.Optional<SlicerCache.SlicerCacheDetails>(__ => __.Data).a("tabular");
			});
			builder.AddEntity<SlicerCache.SlicerCacheDetails>(_ =>
			{
				_.Named("CT_TabularSlicerCache");
				_.Optional<IntegerValue>(__ => __.Reference).a("pivotCacheId").f(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				// Only "ascending" or "descending" are allowed. "ascending" is the default when
				// the attribute is absent.
				_.Required<string>(__ => __.Caption).a("sortOrder").e("ascending", "descending").c("ascending");
				// These flags are the strings "1" or "0", not booleans, and each defaults to "1".
				_.Required<string>(__ => __.SourceName).a("customListSort").e("1", "0").c("1");
				_.Required<string>(__ => __.Key).a("showMissing").e("1", "0").c("1");
				// Three cross-filter modes are allowed, defaulting to "showItemsWithDataAtTop".
				_.Required<string>(__ => __.FilterText).a("crossFilter").e("none", "showItemsWithDataAtTop", "showItemsWithNoData").c("showItemsWithDataAtTop");
				_.Optional<SlicerCache.SlicerCacheCriteria>(__ => __.Criteria).a("items");
				// This extLst holds generic extensions identified only by uri. The
				// definition-level extLst maps to a different type with typed slicer-cache
				// extensions.
				_.Optional<SlicerCache.SlicerCacheSortOrder>(__ => __.Sort).a("extLst");
			});

			builder.AddEntity<SlicerCache.SlicerCacheCriteria>(_ =>
			{
				_.Named("CT_TabularSlicerCacheItems");
				// The count is mapped separately from the entries, so nothing here keeps it equal
				// to the number of "i" items.
				_.Optional<IntegerValue>(__ => __.Owner).a("count").f(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				_.Many<SlicerCache.SlicerCacheEntry>(__ => __.Entries).a("i");
			});
			builder.AddEntity<SlicerCache.SlicerCacheEntry>(_ =>
			{
				_.Named("CT_TabularSlicerCacheItem");
				_.Optional<IntegerValue>(__ => __.Source).a("x").f(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				// Both item flags default to "0".
				_.Required<string>(__ => __.Name).a("s").e("1", "0").c("0");
				_.Required<string>(__ => __.Value).a("nd").e("1", "0").c("0");
			});
			builder.AddEntity<SlicerCache.SlicerCacheSortOrder>(_ =>
			{
				_.Named("CT_ExtensionList");
				_.Many<SlicerCache.SlicerCacheSortKey>(__ => __.Keys).a("ext");
			});
			builder.AddEntity<SlicerCache.SlicerCacheSortKey>(_ =>
			{
				_.Named("CT_Extension");
				_.Required<string>(__ => __.Name).a("uri");
			});

			builder.AddEntity<SlicerCache.SlicerCacheSelection>(_ =>
			{
				_.Named("CT_SlicerCacheExtensionList");
				_.Many<SlicerCache.SlicerCacheSelectionEntry>(__ => __.Selections).a("ext");
			});
			builder.AddEntity<SlicerCache.SlicerCacheSelectionEntry>(_ =>
			{
				_.Named("CT_SlicerCacheExt");
				// Either child may be absent. An entry can carry a table source, the hide-items
				// marker, both or neither.
				_.Optional<SlicerCache.SlicerCacheRange>(__ => __.Range).a("tableSlicerCache");
				_.Optional<SlicerCache.SlicerCacheMarker>(__ => __.Marker).a("slicerCacheHideItemsWithNoData");
			});
			builder.AddEntity<SlicerCache.SlicerCacheRange>(_ =>
			{
				_.Named("CT_SlicerCacheTableSlicerCache");
				_.Optional<IntegerValue>(__ => __.Start).a("tableId").f(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				_.Optional<IntegerValue>(__ => __.End).a("column").f(map =>
				{
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.Integer).Required<long?>(value => value.LongValue);
					map.AddToken(Newtonsoft.Json.Linq.JTokenType.String).Required<string>(value => value.TextValue);
				});
				_.Required<string>(__ => __.StartText).a("sortOrder").e("ascending", "descending").c("ascending");
				// Uses the same allowed values and defaults as the tabular cache's sortOrder and
				// crossFilter.
				_.Required<string>(__ => __.EndText).a("crossFilter").e("none", "showItemsWithDataAtTop", "showItemsWithNoData").c("showItemsWithDataAtTop");
			});
			// Has no attributes, so only its presence carries meaning.
			builder.AddEntity<SlicerCache.SlicerCacheMarker>(_ => _.Named("CT_SlicerCacheHideItemsWithNoData")); // EMPTY
		}
	}
}
