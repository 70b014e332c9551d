/*
 * Converts report items between the page report model and a design-time JSON shape, choosing the
 * concrete class from the "Type" property when reading an abstract item. _nameToType maps each
 * type name to the design class to deserialize and to a mapper delegate for each direction; the
 * constructor inverts it by model class for writing. Reading parses the item into a JsonDocument,
 * deserializes the design class and maps it to the model. Writing maps the model item to its
 * design object and serializes that. Part items skip both paths and go through PartItemCoder and
 * the JsonVariant tree.
 */
using GrapeCity.QuaveRen.Rdl.Json.Coders;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Report = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Converters
{
	internal class ReportItemConverter : JsonConverter<Report.ReportItem>
	{
		/// <summary>
		/// Keys match regardless of case, so "TextBox" and "textbox" select the same entry.
		/// ReadType is deserialized for that name and ReadConverter maps it to the model. WriteType
		/// is the exact model class that selects the entry on write, and WriteConverter maps it
		/// back. Seven names share WriteType Report.CustomReportItem and the same WriteConverter.
		/// </summary>
		private static readonly IDictionary<string, TypeInfo> _nameToType = new Dictionary<string, TypeInfo>(StringComparer.OrdinalIgnoreCase)
		{
			["bandedlist"] = new TypeInfo
			{
				ReadType = typeof(Design.BandedList),
				WriteType = typeof(Report.CustomReportItem),
				ReadConverter = t => Mapper.CustomReportItems.BandedListMapper.Convert((Design.BandedList)t),
				WriteConverter = t => Mapper.CustomReportItems.CustomReportItemMapper.Convert((Report.CustomReportItem)t)
				},
			["barcode"] = new TypeInfo
				{
					ReadType = typeof(Design.Barcode),
					WriteType = typeof(Report.CustomReportItem),
					ReadConverter = t => Mapper.CustomReportItems.BarcodeMapper.Convert((Design.Barcode)t),
					WriteConverter = t => Mapper.CustomReportItems.CustomReportItemMapper.Convert((Report.CustomReportItem)t)
				},
			["bullet"] = new TypeInfo
			{
				ReadType = typeof(Design.Bullet),
				WriteType = typeof(Report.CustomReportItem),
				ReadConverter = t => Mapper.CustomReportItems.BulletMapper.Convert((Design.Bullet)t),
				WriteConverter = t => Mapper.CustomReportItems.CustomReportItemMapper.Convert((Report.CustomReportItem)t)
			},
			["checkbox"] = new TypeInfo
			{
				ReadType = typeof(Design.CheckBox),
				WriteType = typeof(Report.CheckBox),
				ReadConverter = t => Mapper.CheckBoxMapper.Convert((Design.CheckBox)t),
				WriteConverter = t => Mapper.CheckBoxMapper.Convert((Report.CheckBox)t)
				},
			["dvchart"] = new TypeInfo
			{
				ReadType = typeof(Design.DVChart),
				WriteType = typeof(Report.DV.Chart),
				ReadConverter = t => Mapper.ChartMapper.Convert((Design.DVChart)t),
				WriteConverter = t => Mapper.ChartMapper.Convert((Report.DV.Chart)t)
				},
			["formattedtext"] = new TypeInfo
			{
				ReadType = typeof(Design.FormattedText),
				WriteType = typeof(Report.CustomReportItem),
				ReadConverter = t => Mapper.CustomReportItems.FormattedTextMapper.Convert((Design.FormattedText)t),
				WriteConverter = t => Mapper.CustomReportItems.CustomReportItemMapper.Convert((Report.CustomReportItem)t)
				},
			["image"] = new TypeInfo
			{
				ReadType = typeof(Design.Image),
				WriteType = typeof(Report.Image),
				ReadConverter = t => Mapper.ImageMapper.Convert((Design.Image)t),
				WriteConverter = t => Mapper.ImageMapper.Convert((Report.Image)t)
				},
			["inputfield"] = new TypeInfo
			{
				ReadType = typeof(Design.InputField),
				WriteType = typeof(Report.CustomReportItem),
				ReadConverter = t => Mapper.CustomReportItems.InputFieldMapper.Convert((Design.InputField)t),
				WriteConverter = t => Mapper.CustomReportItems.CustomReportItemMapper.Convert((Report.CustomReportItem)t)
				},
			["line"] = new TypeInfo
			{
				ReadType = typeof(Design.Line),
				WriteType = typeof(Report.Line),
				ReadConverter = t => Mapper.LineMapper.Convert((Design.Line)t),
				WriteConverter = t => Mapper.LineMapper.Convert((Report.Line)t)
			},
			["list"] = new TypeInfo
			{
				ReadType = typeof(Design.List),
				WriteType = typeof(Report.List),
				ReadConverter = t => Mapper.ListMapper.Convert((Design.List)t),
				WriteConverter = t => Mapper.ListMapper.Convert((Report.List)t)
				},
			["rectangle"] = new TypeInfo
				{
					ReadType = typeof(Design.Rectangle),
					WriteType = typeof(Report.Container),
					ReadConverter = t => Mapper.RectangleMapper.Convert((Design.Rectangle)t),
					WriteConverter = t => Mapper.RectangleMapper.Convert((Report.Container)t)
				},
			["shape"] = new TypeInfo
			{
				ReadType = typeof(Design.Shape),
				WriteType = typeof(Report.Shape),
				ReadConverter = t => Mapper.ShapeMapper.Convert((Design.Shape)t),
				WriteConverter = t => Mapper.ShapeMapper.Convert((Report.Shape)t)
				},
			["tablix"] = new TypeInfo
			{
				ReadType = typeof(Design.Tablix),
				WriteType = typeof(Report.Tablix),
				ReadConverter = t => Mapper.TablixMapper.Convert((Design.Tablix)t),
				WriteConverter = t => Mapper.TablixMapper.Convert((Report.Tablix)t)
				},
			["tableofcontents"] = new TypeInfo
			{
				ReadType = typeof(Design.TableOfContents),
				WriteType = typeof(Report.TableOfContents),
				ReadConverter = t => Mapper.TableOfContentsMapper.Convert((Design.TableOfContents)t),
				WriteConverter = t => Mapper.TableOfContentsMapper.Convert((Report.TableOfContents)t)
				},
			["textbox"] = new TypeInfo
			{
				ReadType = typeof(Design.TextBox),
				WriteType = typeof(Report.TextBox),
				ReadConverter = t => Mapper.TextBoxMapper.Convert((Design.TextBox)t),
				WriteConverter = t => Mapper.TextBoxMapper.Convert((Report.TextBox)t)
				},
			["sparkline"] = new TypeInfo
				{
					ReadType = typeof(Design.Sparkline),
					WriteType = typeof(Report.CustomReportItem),
					ReadConverter = t => Mapper.CustomReportItems.SparklineMapper.Convert((Design.Sparkline)t),
					WriteConverter = t => Mapper.CustomReportItems.CustomReportItemMapper.Convert((Report.CustomReportItem)t)
				},
			["subreport"] = new TypeInfo
			{
				ReadType = typeof(Design.SubReport),
				WriteType = typeof(Report.Subreport),
				ReadConverter = t => Mapper.SubReportMapper.Convert((Design.SubReport)t),
				WriteConverter = t => Mapper.SubReportMapper.Convert((Report.Subreport)t)
				},
			["table"] = new TypeInfo
			{
				ReadType = typeof(Design.Table),
				WriteType = typeof(Report.Table),
				ReadConverter = t => Mapper.TableMapper.Convert((Design.Table)t),
				WriteConverter = t => Mapper.TableMapper.Convert((Report.Table)t)
				},
			["overflowplaceholder"] = new TypeInfo
			{
				ReadType = typeof(Design.OverflowPlaceHolder),
				WriteType = typeof(Report.OverflowPlaceHolder),
				ReadConverter = t => Mapper.OverflowPlaceHolderMapper.Convert((Design.OverflowPlaceHolder)t),
				WriteConverter = t => Mapper.OverflowPlaceHolderMapper.Convert((Report.OverflowPlaceHolder)t)
			},
			["contentplaceholder"] = new TypeInfo
				{
					ReadType = typeof(Design.ContentPlaceHolder),
					WriteType = typeof(Report.CustomReportItem),
					ReadConverter = t => Mapper.CustomReportItems.ContentPlaceHolderMapper.Convert((Design.ContentPlaceHolder)t),
					WriteConverter = t => Mapper.CustomReportItems.CustomReportItemMapper.Convert((Report.CustomReportItem)t)
				}
		};

		/// <summary>
		/// A reverse lookup from the exact model class to its entry, shared by all instances and
		/// rebuilt by each constructor call.
		/// </summary>
		private static IDictionary<Type, TypeInfo> _typeToName;

		public ReportItemConverter()
		{
			var typeToName = new Dictionary<Type, TypeInfo>();
			foreach (var info in _nameToType)
			{
				var type = info.Value.WriteType;
				// Only the first entry seen for each WriteType is kept. For
				// Report.CustomReportItem every candidate carries the same WriteConverter, so the
				// choice does not change the output.
				if (!typeToName.ContainsKey(type))
				{
					typeToName.Add(type, info.Value);
				}
			}
			_typeToName = typeToName;
		}

		public override Report.ReportItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			// Only abstract targets need the discriminator; a concrete type goes straight to the
			// serializer at the end.
			if(typeToConvert.IsAbstract)
			{
				// Parsing into a document consumes the whole item from the reader. This lets
				// "Type" be found wherever it appears and lets the raw text be reused for the
				// typed deserialization.
				using(var doc = JsonDocument.ParseValue(ref reader))
				{
					if(!doc.RootElement.TryGetProperty("Type", out var typeProp))
					{
						throw new JsonException("Cannot find definition type for abstract type");
					}

					// An unknown name falls back to Design.ReportItemStub with a null typeInfo. A
					// null Type makes the dictionary lookup throw ArgumentNullException, and a
					// non-string Type makes GetString throw InvalidOperationException.
					var type = GetTypeToRead(typeProp.GetString(), out var typeInfo);
					// Unlike the dictionary lookup, this comparison is case sensitive. "partitem"
					// has no entry in the table, so the stub type resolved above goes unused for
					// part items.
					if(typeProp.GetString() == "partitem")
					{
						return doc.RootElement.Read(PartItemCoder.Instance);
					}
					else
					{
						// The design class is deserialized from the raw text with the same options
						// and then mapped to the model.
						var item = JsonSerializer.Deserialize(json: doc.RootElement.GetRawText(), type, options);
						item = ConvertItemAfterRead(item, typeInfo);
						return (Report.ReportItem)item;
					}
				}
			}

			return JsonSerializer.Deserialize<Report.ReportItem>(ref reader, options);
		}

		public override void Write(Utf8JsonWriter writer, Report.ReportItem value, JsonSerializerOptions options)
		{
			// Part items are encoded to an IJsonVariant tree and written directly, without the
			// mapping tables.
			if(value is Report.PartItem partItem)
			{
				PartItemCoder.Instance.Encode(partItem).Write(writer);
			}
			else if(value != null)
			{
				var item = value;
				var converted = ConvertItemBeforeWrite(item);
				// The converted object is passed as object, so the serializer writes it by its
				// runtime design type.
				JsonSerializer.Serialize(writer, converted, options);
			}
			else
			{
				// A null item is written as a JSON null.
				JsonSerializer.Serialize(writer, (object)value, options);
			}
		}

		/// <summary>
		/// The lookup uses the exact runtime type, so a subclass of a mapped model class misses the
		/// table and goes through DefaultReportItemMapper.
		/// </summary>
		private object ConvertItemBeforeWrite(Report.ReportItem value)
		{
			object item = value;

			if(_typeToName.TryGetValue(value.GetType(), out var t) && t.WriteConverter != null)
			{
				item = t.WriteConverter(item);
			}
			else if(item is Report.ReportItem reportItem)
			{
				item = Mapper.DefaultReportItemMapper.Convert(reportItem);
			}

			return item;
		}

		private object ConvertItemAfterRead(object instance, TypeInfo typeInfo)
		{
			if(typeInfo != null && typeInfo.ReadConverter != null)
			{
				// The as cast yields null if the mapper returns something that is not a
				// Report.ReportItem.
				return typeInfo.ReadConverter(instance) as Report.ReportItem;
			}
			else if(instance is Design.ReportItemStub stub)
			{
				return Mapper.DefaultReportItemMapper.Convert(stub);
			}
			else
			{
				return instance;
			}
		}

		/// <summary>
		/// For example, "Line" resolves to Design.Line with its entry, while "foo" returns
		/// Design.ReportItemStub with typeInfo set to null.
		/// </summary>
		private Type GetTypeToRead(string typeStr, out TypeInfo typeInfo)
		{
			if(!_nameToType.TryGetValue(typeStr, out typeInfo))
			{
				return typeof(Design.ReportItemStub);
			}
			return typeInfo.ReadType;
		}
	}
}
