/*
 * Builds one worksheet drawing part: it assigns relationship ids to the charts, images and
 * hyperlinks the drawing refers to, and converts every anchored shape into an output model tree
 * that is written to a stream. The constructor collects the relations from the shape collection
 * and registers them on the shared write context at once. WriteTo looks up this drawing's
 * FormatEntry and builds the relationships before the anchors. The ids it stores on model objects
 * are then in place when the anchor converters read them. The many static Convert methods each map
 * one source model (the Oo namespace) to one output model (the Io namespace) and return null for
 * null input, so a missing part of the source leaves its slot empty. Several of them pass the
 * FormatEntry down so that style ids and names can be resolved while converting.
 */
using System;
using ShapeLayout = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLayout; // two imported namespaces hold this name: the one this file means
using IntegerValue = GrapeCity.Documents.Excel.AutoIo.IntegerValue; // two imported namespaces hold this name: the one this file means
using DataLabel = GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel; // two imported namespaces hold this name: the one this file means
using MarkerFormat = GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat; // two imported namespaces hold this name: the one this file means
using PlotArea = GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea; // two imported namespaces hold this name: the one this file means
using FlagSet = GrapeCity.Documents.Excel.AutoIo.Drawing.FlagSet; // two imported namespaces hold this name: the one this file means
using SeriesList = GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList; // two imported namespaces hold this name: the one this file means
using FormatHolder = GrapeCity.Documents.Excel.Drawing.OOModels.FormatHolder; // two imported namespaces hold this name: the one this file means
using FormatOptions = GrapeCity.Documents.Excel.AutoIo.Drawing.FormatOptions; // two imported namespaces hold this name: the one this file means
using ChartSeries = GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries; // two imported namespaces hold this name: the one this file means
using ShapeLink = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLink; // two imported namespaces hold this name: the one this file means
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using Newtonsoft.Json.Linq;
using ShapeStyle = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle; // two imported namespaces hold this name: the one this file means
using Io = GrapeCity.Documents.Excel.AutoIo.Drawing;
using Oo = GrapeCity.Documents.Excel.Drawing.OOModels;
using FormatEntry = GrapeCity.Documents.Excel.Drawing.FormatEntry;
using StyleRegistry = GrapeCity.Documents.Excel.Drawing.StyleRegistry;
using StyleIdResolver = GrapeCity.Documents.Excel.Drawing.StyleIdResolver;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// A drawing part with root label "wsDr" that reports relationships and is written as binary;
	/// one instance covers one ShapeCollection and one index into the drawing style registry.
	/// </summary>
	internal class DrawingRelsPart : XmlPart, IPartWriter
	{
		/// <summary>
		/// Source shapes; BuildAnchors walks its Shapes list in order and adds at most one output
		/// entry per shape.
		/// </summary>
		private readonly ShapeCollection shapes;

		/// <summary>
		/// Shared write context: the constructor appends to its ChartEntries2, WriteTo reads
		/// DrawingState2, and BuildRelationships registers images in MediaStore2.
		/// </summary>
		private readonly WriteContext context;

		/// <summary>
		/// Counters supplied by the caller: Primary numbers chart parts and Tertiary numbers
		/// chartEx parts. Both are post-incremented here and never reset, so part names keep rising
		/// across every part built with the same Counters object.
		/// </summary>
		private readonly Counters counters;

		/// <summary>
		/// Relations collected once in the constructor; BuildRelationships hands out ids in this
		/// list's order.
		/// </summary>
		private readonly List<DrawingRelation> relations;

		/// <summary>
		/// Key into the style registry's Entries that selects the FormatEntry passed to the
		/// converters.
		/// </summary>
		private readonly int drawingIndex;

		/// <summary>
		/// Next relationship number; it starts at 1, so the first id handed out is "rId1".
		/// </summary>
		private int nextRelId = 1;

		/// <summary>
		/// Each id built in BuildRelationships reads this value and then increments it, so setting
		/// it before WriteTo moves where this part's numbering begins, e.g. a value of 5 makes the
		/// first id "rId5".
		/// </summary>
		public int NextRelId
		{
			get
			{
				return nextRelId;
			}
			set
			{
				nextRelId = value;
			}
		}

		/// <summary>
		/// Returns true, so the early exit at the top of BuildRelationships is not taken for this
		/// class.
		/// </summary>
		public override bool HasRelationships => true;

		/// <summary>
		/// Collects the drawing relations up front and appends them to the context's shared list
		/// right away, so other code sees them before WriteTo runs; no ids are assigned until
		/// WriteTo.
		/// </summary>
		public DrawingRelsPart(ShapeCollection shapeCollection, WriteContext writeContext, Counters partCounters, int index)
			: base("wsDr")
		{
			shapes = shapeCollection;
			context = writeContext;
			counters = partCounters;
			relations = DrawingXmlWriter2.CollectDrawingItems(shapes);
			context.ChartEntries2.AddRange(relations);
			drawingIndex = index;
		}

		public override bool IsBinary => true;

		/// <summary>
		/// Object initializers run their assignments in the order written, so BuildRelationships
		/// runs before BuildAnchors. The rIds it stores on model objects (a blip formatting's Text,
		/// a styled model's Description, a hyperlink's Name) are therefore already set when the
		/// anchor converters read those members, e.g. ConvertBlipFill reads Text and
		/// ConvertNamedItem reads Name.
		/// </summary>
		public override void WriteTo(Stream stream)
		{
			// A missing registry and a missing entry for drawingIndex both leave entry null, and
			// null is then passed down unchanged to every converter that takes a FormatEntry.
			StyleRegistry registry = context.DrawingState2;
			FormatEntry entry;
			if (registry == null || !registry.Entries.TryGetValue(drawingIndex, out entry))
			{
				entry = null;
			}
			DrawingObjectInfo drawingInfo = new DrawingObjectInfo
			{
				Label = "wsDr",
				Info = new MetadataGroup
				{
					Title = "Relationships",
					Entries = BuildRelationships()
				},
				Children = BuildAnchors(entry)
			};
			// The document wrapper serializes the whole tree built above to the stream in one
			// call.
			new DrawingPartDocument
			{
				Root = drawingInfo
			}.Write(stream);
		}

		/// <summary>
		/// Gives every relation an id in list order and returns one Relationship item per chart,
		/// per distinct image and per hyperlink. The items are grouped by kind (charts, then
		/// images, then hyperlinks), not sorted by id. With relations [hyperlink, chart] the
		/// hyperlink gets "rId1" and the chart "rId2", yet the chart's item comes first in the
		/// result.
		/// </summary>
		private IReadOnlyList<MetadataItem> BuildRelationships()
		{
			if (!HasRelationships)
			{
				return Array.Empty<MetadataItem>();
			}
			// No relations gives an empty array, and NextRelId and the counters stay unchanged.
			if (relations == null || relations.Count == 0)
			{
				return Array.Empty<MetadataItem>();
			}
			// Charts are keyed by part file name. Images are keyed by media store key, so a
			// repeated image shares one id. Hyperlinks keep their arrival order.
			Dictionary<string, ChartDataBinding> charts = new Dictionary<string, ChartDataBinding>();
			Dictionary<string, string> images = new Dictionary<string, string>();
			List<TextBodyProperties> hyperlinks = new List<TextBodyProperties>();
			foreach (DrawingRelation relation in relations)
			{
				switch (relation.Kind)
				{
				case ChartPartKind.Chart:
				{
					ChartDataBinding chart = (ChartDataBinding)relation.Item;
					// Post-increment: with NextRelId at 3 the chart is labelled "rId3" and the
					// next relation gets 4.
					chart.Label = "rId" + NextRelId++;
					// With counters.Primary at 2 the key is "chart2.xml" and Primary becomes 3;
					// the key also decides the relationship type and the "../charts/" target
					// written below.
					string key = "chart" + counters.Primary++ + ".xml";
					charts.Add(key, chart);
					break;
				}
				case ChartPartKind.ChartEx:
				{
					ChartDataBinding chart = (ChartDataBinding)relation.Item;
					chart.Label = "rId" + NextRelId++;
					// chartEx parts use their own counter, so "chartEx1.xml" and "chart1.xml" can
					// both exist; the "Ex" in this key later selects the chartEx relationship
					// type.
					string key = "chartEx" + counters.Tertiary++ + ".xml";
					charts.Add(key, chart);
					break;
				}
				case ChartPartKind.Blip:
				{
					// A blip item is either a ChartFormatting that has image bytes or a styled
					// model whose Style has bytes; any other item, or either form without bytes,
					// gets no id and adds no relationship.
					if (relation.Item is ChartFormatting formatting)
					{
						if (formatting.Image != null && formatting.Image.Bytes != null)
						{
							// AddImage is called for every occurrence, and the key it returns is
							// what deduplicates: two formattings whose images return the same key
							// both receive the id made for the first, and only one image
							// relationship is written.
							string imageKey = context.MediaStore2.AddImage(formatting.Image);
							if (!images.TryGetValue(imageKey, out var imageId))
							{
								imageId = "rId" + NextRelId++;
								images.Add(imageKey, imageId);
							}
							// The id is written back onto the formatting, where ConvertBlipFill
							// picks it up as the starting font family text.
							formatting.Text = imageId;
						}
					}
					else if (relation.Item is OoStyledModel styled && styled.Style != null && styled.Style.Bytes != null)
					{
						string styleKey = context.MediaStore2.AddImage(styled.Style);
						if (!images.TryGetValue(styleKey, out var styleId))
						{
							styleId = "rId" + NextRelId++;
							images.Add(styleKey, styleId);
						}
						// For a styled model the id goes into Description; ConvertBlipFill reads
						// the Description of the last styled model among a formatting's font
						// items.
						styled.Description = styleId;
					}
					break;
				}
				case ChartPartKind.ChartUserShape:
				{
					_ = (RichText)relation.Item;
					throw new NotImplementedException("Chart user shp rels");
				}
				case ChartPartKind.Hyperlink:
				{
					TextBodyProperties hyperlink = relation.Item as TextBodyProperties;
					// The id is stored in Name and becomes the relationship Id below; hyperlinks
					// are not deduplicated, so two equal addresses get two ids.
					hyperlink.Name = "rId" + NextRelId++;
					hyperlinks.Add(relation.Item as TextBodyProperties);
					break;
				}
				case ChartPartKind.ChartColorStyle:
				{
					throw new NotImplementedException("Chart color style rels");
				}
				case ChartPartKind.ChartStyle:
				{
					throw new NotImplementedException("Chart style rels");
				}
				}
			}
			List<MetadataItem> items = new List<MetadataItem>();
			// The "Ex" in the key picks the chartEx relationship type, and any other key gets the
			// standard chart type; the target points into the sibling charts folder.
			foreach (KeyValuePair<string, ChartDataBinding> chartEntry in charts)
			{
				items.Add(new MetadataItem
				{
					Name = "Relationship",
					Source = (chartEntry.Key.Contains("Ex") ? "http://schemas.microsoft.com/office/2014/relationships/chartEx" : "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart"),
					Kind = chartEntry.Value.Label,
					Target = "../charts/" + chartEntry.Key
				});
			}
			// The media store key is used directly as the path below the parent folder, e.g. a key
			// "media/image1.png" would give the target "../media/image1.png".
			foreach (KeyValuePair<string, string> imageEntry in images)
			{
				items.Add(new MetadataItem
				{
					Name = "Relationship",
					Source = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image",
					Kind = imageEntry.Value,
					Target = "../" + imageEntry.Key
				});
			}
			// The target is the stored Caption; Note is "External" unless UrlSchemeHelper.IsSjsUrl
			// accepts the caption, in which case Note stays null.
			foreach (TextBodyProperties hyperlink in hyperlinks)
			{
				items.Add(new MetadataItem
				{
					Name = "Relationship",
					Source = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink",
					Kind = hyperlink.Name,
					Target = hyperlink.Caption,
					Note = (UrlSchemeHelper.IsSjsUrl(hyperlink.Caption) ? null : "External")
				});
			}
			return items;
		}

		/// <summary>
		/// Turns each shape into one ShapeFormat entry, choosing the converter by anchor type, and
		/// fills exactly one of the three format slots per entry. Shapes of none of the three
		/// anchor types are skipped and leave no entry. When nothing is converted, the method
		/// returns null rather than an empty list, so the root gets no Children.
		/// </summary>
		private IReadOnlyList<Io.ShapeFormat> BuildAnchors(FormatEntry formatEntry)
		{
			List<Io.ShapeFormat> list = new List<Io.ShapeFormat>();
			foreach (AnchoredShape item in shapes.Shapes)
			{
				LineFormat lineFormat = null;
				FillFormat2 fillFormat = null;
				EffectFormat effectFormat = null;
				// The type tests run OneCellAnchor, then TwoCellAnchor, then AbsoluteAnchor. The
				// converter names do not follow the anchor names: a OneCellAnchor goes through
				// ConvertGraphicFrame into a LineFormat, and a TwoCellAnchor goes through
				// ConvertOneCellAnchor into a FillFormat2.
				OneCellAnchor oneCellAnchor = item as OneCellAnchor;
				if (oneCellAnchor != null)
				{
					lineFormat = ConvertGraphicFrame(oneCellAnchor, formatEntry);
				}
				else
				{
					TwoCellAnchor twoCellAnchor = item as TwoCellAnchor;
					if (twoCellAnchor != null)
					{
						fillFormat = ConvertOneCellAnchor(twoCellAnchor, formatEntry);
					}
					else
					{
						AbsoluteAnchor absoluteAnchor = item as AbsoluteAnchor;
						if (absoluteAnchor == null)
						{
							continue;
						}
						effectFormat = ConvertSpShape(absoluteAnchor, formatEntry);
					}
				}
				// A shape with a Parent is wrapped in a TextFormat2 whose Content is the parent
				// reference's Identifier, and the same three formats then sit inside its TextStyle
				// instead of directly on the ShapeFormat.
				if (item.Parent != null)
				{
					Io.TextFormat2 textFormat = new Io.TextFormat2
					{
						Style = new Io.TextStyle
						{
							Content = item.Parent.Reference.Identifier,
							Line = lineFormat,
							Fill = fillFormat,
							Effect = effectFormat
						},
						Defaults = new TextDefaults()
					};
					list.Add(new Io.ShapeFormat
					{
						Text = textFormat
					});
				}
				else
				{
					list.Add(new Io.ShapeFormat
					{
						Line = lineFormat,
						Fill = fillFormat,
						Effect = effectFormat
					});
				}
			}
			if (list.Count == 0)
			{
				return null;
			}
			return list;
		}

		/// <summary>
		/// Converts a TwoCellAnchor into a FillFormat2 by passing each member to its own converter;
		/// absent members stay null. Key is the anchor type's name, or null when its numeric value
		/// is 0: a value of 0 gives no Key, and any other value gives its name.
		/// </summary>
		public static FillFormat2 ConvertOneCellAnchor(TwoCellAnchor anchor, FormatEntry formatEntry)
		{
			if (anchor == null)
			{
				return null;
			}
			// anchor.Geometry and anchor.Chart go through ConvertInsets as anchor markers, while
			// the casts to AnchoredShape reach the base members of the same names, which hold a
			// shape geometry and a chart; removing a cast would read the anchor's own marker
			// member instead.
			FillFormat2 result = new FillFormat2
			{
				Key = (((int)anchor.AnchorType != 0) ? anchor.AnchorType.ToString() : null),
				Primary = ConvertInsets(anchor.Geometry),
				Secondary = ConvertInsets(anchor.Chart),
				Text = ConvertSlicerShape(anchor.Grouping, formatEntry),
				Properties = ConvertPicture(anchor.Definition, formatEntry),
				Gradient = ConvertGroupShape(anchor.Group, formatEntry),
				PatternData = ConvertShapeContent(((AnchoredShape)anchor).Geometry, formatEntry),
				Picture = ConvertShapeItem(anchor.Connector, formatEntry),
				Shadow = ConvertShapeAnchor(((AnchoredShape)anchor).Chart, formatEntry),
				Pattern = ConvertNonVisualProps(anchor.Visibility)
			};
			// Each of the four parts that can carry extension flags gets its own ExtensionFlags
			// built from the anchor. ConvertPicture leaves Scene3D null, so this assignment is
			// what fills it.
			if (result.Properties != null)
			{
				result.Properties.Scene3D = ConvertExtensionFlags(anchor);
			}
			if (result.Picture != null)
			{
				result.Picture.Attributes = ConvertExtensionFlags(anchor);
			}
			if (result.Shadow != null)
			{
				result.Shadow.Attributes = ConvertExtensionFlags(anchor);
			}
			if (result.PatternData != null)
			{
				result.PatternData.Attributes = ConvertExtensionFlags(anchor);
			}
			return result;
		}

		/// <summary>
		/// Visible goes into Name and Printable into Value, both through ToFlagString with "1" as
		/// its second argument.
		/// </summary>
		public static Io.NameValuePair ConvertNonVisualProps(ShapeVisibility visibility)
		{
			if (visibility == null)
			{
				return null;
			}
			return new Io.NameValuePair
			{
				Name = ValueConversions.ToFlagString(visibility.Visible, "1"),
				Value = ValueConversions.ToFlagString(visibility.Printable, "1")
			};
		}

		/// <summary>
		/// Copies the alt text and two flags, then converts the text box, layout info, extra data
		/// and layout. The layout info call passes true, so the series options reached from it keep
		/// their legend marker.
		/// </summary>
		public static Io.ShapeProperties ConvertPicture(ShapeDefinition definition, FormatEntry formatEntry)
		{
			if (definition == null)
			{
				return null;
			}
			return new Io.ShapeProperties
			{
				Name = definition.AltText,
				Title = ValueConversions.ToFlagString(definition.Printable, "1"),
				Description = ValueConversions.ToFlagString(definition.AutoFit, "0"),
				Geometry = ConvertConnector(definition.TextBoxInfo, formatEntry),
				SoftEdge = ConvertShapeProperties(definition.LayoutInfo, formatEntry, true),
				ThreeD = ConvertTextBody(definition.ExtraData, formatEntry),
				Reflection = ConvertGeometry(definition.Layout),
				Scene3D = ConvertPictureExtra(definition)
			};
		}

		/// <summary>
		/// Returns null for any definition; the anchor converters assign Scene3D afterwards.
		/// </summary>
		public static ExtensionFlags ConvertPictureExtra(ShapeDefinition definition)
		{
			return null;
		}

		/// <summary>
		/// Origin, ExtentBox and Margin each become a ShapeTransform2 through ConvertPoint, and
		/// Metrics becomes the group text transform.
		/// </summary>
		public static GroupFormat ConvertGeometry(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLayout layout)
		{
			if (layout == null)
			{
				return null;
			}
			return new GroupFormat
			{
				MainTransform = ConvertPoint(layout.Origin),
				LineTransform = ConvertPoint(layout.ExtentBox),
				EffectTransform = ConvertPoint(layout.Margin),
				GroupText = ConvertShapeFrame(layout.Metrics)
			};
		}

		/// <summary>
		/// Copies the six effect members of offset.Bounds into the transform and Size, cast to
		/// long, as Position. Bounds is read without its own null check, so an offset passed here
		/// needs Bounds set; only a null offset is caught.
		/// </summary>
		public static ShapeTransform2 ConvertPoint(ShapeOffset2 offset)
		{
			if (offset == null)
			{
				return null;
			}
			ChartFloor bounds = offset.Bounds;
			return new ShapeTransform2
			{
				Anchor = ConvertFontProps(bounds.SoftEdge),
				Rotation = ConvertShapeStyle(bounds.Fill),
				Scale = ConvertTextStyleSet(bounds.Line),
				Skew = ConvertChartFormat(bounds.Shadow),
				Offset = ConvertChartStyle(bounds.Glow),
				Bounds = ConvertShapeFormatWithText(bounds.ThreeD),
				Position = new GrapeCity.Documents.Excel.AutoIo.IntegerValue((long)offset.Size)
			};
		}

		/// <summary>
		/// Returns null when the style is null or its text content has no line format; TextContent
		/// itself has to be set. The label is the ToString of BodyProperties.
		/// </summary>
		public static TextTransform ConvertShapeFrame(ShapeTextStyle style)
		{
			if (style == null)
			{
				return null;
			}
			ChartFloor bounds = style.TextContent.LineFormat;
			if (bounds == null)
			{
				return null;
			}
			return new TextTransform
			{
				Anchor = ConvertFontProps(bounds.SoftEdge),
				Rotation = ConvertShapeStyle(bounds.Fill),
				Scale = ConvertTextStyleSet(bounds.Line),
				Skew = ConvertChartFormat(bounds.Shadow),
				Offset = ConvertChartStyle(bounds.Glow),
				Bounds = ConvertShapeFormatWithText(bounds.ThreeD),
				Label = style.BodyProperties.ToString()
			};
		}

		/// <summary>
		/// The container gives three parts: shape properties, a picture fill built from its style
		/// layers, and a style collection with one group per paragraph.
		/// </summary>
		public static DocumentStyles ConvertTextBody(Oo.ShapeContainer container, FormatEntry formatEntry)
		{
			if (container == null)
			{
				return null;
			}
			return new DocumentStyles
			{
				ShapeProperties = ConvertTextProperties(container.Shape),
				PictureFill = ConvertStyleLayers(container.Binding, formatEntry),
				Styles = new GrapeCity.Documents.Excel.AutoIo.Drawing.StyleCollection
				{
					ItemList = ConvertParagraphs(container.Items, formatEntry)
				}
			};
		}

		/// <summary>
		/// Null and empty lists both give null rather than an empty collection. Each paragraph
		/// becomes a group named "p", and its fills keep the paragraph's own order.
		/// </summary>
		public static IReadOnlyList<StyleGroup> ConvertParagraphs(List<ShapeLayers> paragraphs, FormatEntry formatEntry)
		{
			if (paragraphs == null || paragraphs.Count == 0)
			{
				return null;
			}
			List<StyleGroup> list = new List<StyleGroup>();
			foreach (ShapeLayers item in paragraphs)
			{
				List<FillSettings> fills = new List<FillSettings>();
				AddRunElements(fills, item, formatEntry);
				list.Add(new StyleGroup
				{
					Name = "p",
					Fills = fills
				});
			}
			return list;
		}

		/// <summary>
		/// Appends one FillSettings per element, with exactly one slot set to record the element's
		/// kind: Primary for the leading layer, Gradient for a named run, Pattern for a text body,
		/// Texture for a series-data field and Solid for the trailing layer. The output order is
		/// leading layer, items in their own order, then trailing layer. Items of any other type
		/// are dropped without an entry.
		/// </summary>
		public static void AddRunElements(List<FillSettings> fills, ShapeLayers layers, FormatEntry formatEntry)
		{
			if (layers == null)
			{
				return;
			}
			if (layers.PrimaryLayer != null)
			{
				fills.Add(new FillSettings
				{
					Primary = ConvertParagraphProps(layers.PrimaryLayer, formatEntry)
				});
			}
			if (layers.Items != null)
			{
				foreach (DrawingBaseOptions item in layers.Items)
				{
					// The type tests exclude each other through continue, and a series-data field
					// is tested last.
					if (item is DrawingNamedOptions run)
					{
						fills.Add(new FillSettings
						{
							Gradient = ConvertHyperlinkRun(run, formatEntry)
						});
						continue;
					}
					ShapeTextBody lineBreak = item as ShapeTextBody;
					if (lineBreak != null)
					{
						fills.Add(new FillSettings
						{
							Pattern = ConvertLineBreak(lineBreak, formatEntry)
						});
						continue;
					}
					ChartSeriesData field = item as ChartSeriesData;
					if (field != null)
					{
						fills.Add(new FillSettings
						{
							Texture = ConvertField(field, formatEntry)
						});
					}
				}
			}
			if (layers.SecondaryLayer != null)
			{
				fills.Add(new FillSettings
				{
					Solid = ConvertRunProperties(layers.SecondaryLayer, formatEntry)
				});
			}
		}

		/// <summary>
		/// The run's Name becomes the text of a single gradient stop, and its options become the
		/// color details.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill ConvertHyperlinkRun(DrawingNamedOptions run, FormatEntry formatEntry)
		{
			if (run == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill
			{
				Color = ConvertRunProperties(run.Options, formatEntry),
				Stops = new GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStop2
				{
					Run = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(run.Name)
				}
			};
		}

		/// <summary>
		/// Only the element's options are carried over.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill ConvertLineBreak(ShapeTextBody lineBreak, FormatEntry formatEntry)
		{
			if (lineBreak == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill
			{
				Color = ConvertRunProperties(lineBreak.Options, formatEntry)
			};
		}

		/// <summary>
		/// Label, Description, the paragraph options and the run options are copied; a stop holding
		/// Name as its text is created only when Name is non-null.
		/// </summary>
		public static TextureFill ConvertField(ChartSeriesData field, FormatEntry formatEntry)
		{
			if (field == null)
			{
				return null;
			}
			return new TextureFill
			{
				Name = field.Label,
				Path = field.Description,
				Stop = ((field.Name != null) ? new GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStop2
				{
					Run = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(field.Name)
				} : null),
				Paint = ConvertParagraphProps(field.ChartOptions, formatEntry),
				Color = ConvertRunProperties(field.Options, formatEntry)
			};
		}

		/// <summary>
		/// Null options give null. Locked, Hidden, Crop and Transform are written only when their
		/// matching Set flag is true, so a false flag hides the value even when one is stored.
		/// ZOrder 0 gives no Anchor, and Reference is always null. Data may be null, in which case
		/// ToNumeric receives null. Layout passes true, keeping the legend marker of the parent
		/// link options.
		/// </summary>
		public static ShapeDetails ConvertRunProperties(DrawingObjectOptions options, FormatEntry formatEntry)
		{
			return (options != null) ? new ShapeDetails
			{
				Code = options.Description,
				Caption = (options.LockedSet ? ValueConversions.ToFlagString(options.Locked, null) : null),
				Format = ValueConversions.ToNumeric(options.Data?.Value),
				Hyperlink = ConvertShapeRun(options.Format, formatEntry),
				Footer = ConvertFontScheme(options.TertiaryImage),
				Subtitle = ConvertFontScheme(options.SecondaryImage),
				OptionSet = ConvertExtensionList(options.Placement, formatEntry),
				Bullet = ConvertSeriesHolder(options.EffectFormat),
				Revision = ConvertPlaceholderMarker(options.TextBodyFormat),
				Alias = (options.HiddenSet ? ValueConversions.ToFlagString(options.Hidden, null) : null),
				Title = options.Title,
				Label = ConvertFontScheme(options.PrimaryImage),
				Layout = ConvertGeometryProps(options.ParentLink, formatEntry, true),
				Paragraph = ConvertEmptyFill(options.FillFormat),
				Comment = ConvertSidePair(options.TextFormat),
				Reference = null,
				TextFormat = ConvertFillProps(options.LineFormat),
				Source = (options.CropSet ? options.Crop.ToString() : null),
				Remark = ConvertFontScheme(options.QuaternaryImage),
				Anchor = ((options.ZOrder != 0) ? new GrapeCity.Documents.Excel.AutoIo.IntegerValue(options.ZOrder) : null),
				Tag = (options.TransformSet ? options.Transform.ToString() : null)
			} : null;
		}

		/// <summary>
		/// Only the image name is carried over.
		/// </summary>
		public static LabelText2 ConvertFontScheme(ShapeImageData image)
		{
			return (image != null) ? new LabelText2
			{
				Text = image.ImageName
			} : null;
		}

		/// <summary>
		/// Count and Offset are nullable and become values only when present, while Width, Height
		/// and Depth are always written, even when 0. Kind gives its name or null, and Mode 0 gives
		/// no title text. Target recurses into ConvertRunProperties. ItemB is filled from Secondary
		/// and ItemC from Tertiary.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo ConvertParagraphProps(ChartElementOptions options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo
			{
				RefA = ((options.Count != null) ? new GrapeCity.Documents.Excel.AutoIo.IntegerValue(options.Count.Value) : null),
				RefB = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(options.Width),
				RefC = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(options.Height),
				RefD = ((options.Offset != null) ? new GrapeCity.Documents.Excel.AutoIo.IntegerValue(options.Offset.Value) : null),
				NameText = (options.Kind?.ToString()),
				RefE = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(options.Depth),
				IdText = ValueConversions.ToFlagString(options.Visible, null),
				LabelText = ValueConversions.ToFlagString(options.Enabled, null),
				TitleText = (((int)options.Mode == 0) ? null : options.Mode.ToString()),
				NoteText = ValueConversions.ToFlagString(options.Locked, null),
				CodeText = ValueConversions.ToFlagString(options.IsDefault, null),
				Detail = ConvertRunProperties(options.Target, formatEntry),
				Transform = ConvertArrowHead(options.Cap),
				Format = ConvertAnyShape(options.Size),
				StyleColor = ConvertShadowEffect(options.Effects),
				StyleLine = ConvertIndent(options.Paint),
				StyleFill = ConvertShadowOffset(options.Stroke),
				TextBody = ConvertSpacingAfter(options.Fill),
				TextLabel = ConvertFontScheme(options.Symbol),
				Geometry = ConvertSpacingBefore(options.Marker),
				Line = ConvertTabStop(options.LineSettings),
				Fill = ConvertBulletFont(options.Label),
				Effects = ConvertBullet(options.Caption, formatEntry),
				ItemA = ConvertSpacing(options.Primary),
				ItemC = ConvertSpacing(options.Tertiary),
				ItemB = ConvertSpacing(options.Secondary)
			};
			return result;
		}

		/// <summary>
		/// Pairs a dash measure taken from the geometry holder's payload with a join measure taken
		/// from the index.
		/// </summary>
		public static LineStyle2 ConvertSpacing(ShapeGeometryInfo geometry)
		{
			if (geometry == null)
			{
				return null;
			}
			return new LineStyle2
			{
				Dash = ConvertPointSize(geometry.Geometry),
				Join = ConvertPercent(geometry.Index)
			};
		}

		public static JoinStyle ConvertPercent(ShapeIndex2 index)
		{
			if (index == null)
			{
				return null;
			}
			return new JoinStyle
			{
				Measure = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(index.Index)
			};
		}

		/// <summary>
		/// The payload's Value is cast to long before it is stored as the measure.
		/// </summary>
		public static DashStyle2 ConvertPointSize(ShapeDataHolder holder)
		{
			if (holder == null)
			{
				return null;
			}
			return new DashStyle2
			{
				Measure = new IntegerValue
				{
					LongValue = (long)holder.Payload.Value
				}
			};
		}

		/// <summary>
		/// Wraps the border's formatting converted through ConvertBlipFill, so any image id stored
		/// on that formatting reaches the output.
		/// </summary>
		public static HyperlinkSettings ConvertBullet(ShapeBorder border, FormatEntry formatEntry)
		{
			if (border == null)
			{
				return null;
			}
			return new HyperlinkSettings
			{
				Link = ConvertBlipFill(border.Border, formatEntry)
			};
		}

		public static HyperlinkTarget ConvertBulletFont(ShapeAltText2 altText)
		{
			if (altText == null)
			{
				return null;
			}
			return new HyperlinkTarget
			{
				Address = altText.AlternativeText
			};
		}

		/// <summary>
		/// Carries the line style's name and the weight as a measure.
		/// </summary>
		public static ReflectionSettings ConvertTabStop(ShapeLine2 line)
		{
			if (line == null)
			{
				return null;
			}
			return new ReflectionSettings
			{
				Name = line.LineStyle.ToString(),
				Measure = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(line.Weight)
			};
		}

		/// <summary>
		/// ConvertSpacingBefore, ConvertSpacingAfter, ConvertShadowEffect and ConvertArrowHead
		/// return an empty object for any non-null input and copy none of its members, so they
		/// record only whether the input exists.
		/// </summary>
		public static ReflectionEffect ConvertSpacingBefore(ShapeShadow shadow)
		{
			if (shadow == null)
			{
				return null;
			}
			return new ReflectionEffect();
		}

		public static GlowEffect ConvertSpacingAfter(ShapeMargins margins)
		{
			if (margins == null)
			{
				return null;
			}
			return new GlowEffect();
		}

		/// <summary>
		/// Only Number is carried, as the measure.
		/// </summary>
		public static ShadowOffset ConvertShadowOffset(FlaggedIntValue value)
		{
			if (value == null)
			{
				return null;
			}
			return new ShadowOffset
			{
				Measure = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(value.Number)
			};
		}

		/// <summary>
		/// Text is set only when the value is present, through ToIntString with null as its second
		/// argument.
		/// </summary>
		public static ShadowText ConvertIndent(FlaggedEvfValue value)
		{
			if (value == null)
			{
				return null;
			}
			return new ShadowText
			{
				Text = (value.HasValue ? ValueConversions.ToIntString(value.Value.Value, null) : null)
			};
		}

		public static ShadowEffect ConvertShadowEffect(ShapeEffectOptions2 options)
		{
			if (options == null)
			{
				return null;
			}
			return new ShadowEffect();
		}

		public static ArrowHead ConvertArrowHead(ShapeOutlineOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new ArrowHead();
		}

		/// <summary>
		/// Converts ten layers, each null-checked on its own inside ConvertParagraphProps, plus the
		/// style reference list as ImageData.
		/// </summary>
		public static PictureFill ConvertStyleLayers(Oo.ShapeStyleSet styleSet, FormatEntry formatEntry)
		{
			if (styleSet == null)
			{
				return null;
			}
			return new PictureFill
			{
				Layer1 = ConvertParagraphProps(styleSet.Layer1, formatEntry),
				ImageData = ConvertExtensionList(styleSet.StyleRef, formatEntry),
				Layer2 = ConvertParagraphProps(styleSet.Layer2, formatEntry),
				Layer3 = ConvertParagraphProps(styleSet.Layer3, formatEntry),
				Layer4 = ConvertParagraphProps(styleSet.Layer4, formatEntry),
				Layer5 = ConvertParagraphProps(styleSet.Layer5, formatEntry),
				Layer6 = ConvertParagraphProps(styleSet.Layer6, formatEntry),
				Layer7 = ConvertParagraphProps(styleSet.Layer7, formatEntry),
				Layer8 = ConvertParagraphProps(styleSet.Layer8, formatEntry),
				Layer9 = ConvertParagraphProps(styleSet.Layer9, formatEntry),
				Layer10 = ConvertParagraphProps(styleSet.Layer10, formatEntry)
			};
		}

		/// <summary>
		/// Nullable numbers go through FromNullableInt and nullable enums through ?.ToString(), so
		/// unset members stay null instead of becoming 0 or a default name. SmallCaps goes through
		/// ToFlagString with "0".
		/// </summary>
		public static ShapeProperties4 ConvertTextProperties(ShapeTextProperties properties)
		{
			if (properties == null)
			{
				return null;
			}
			return new ShapeProperties4
			{
				Tag = properties.Anchor?.ToString(),
				Note = ValueConversions.ToBoolString(properties.Italic, null),
				RotationMeasure = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableInt(properties.BottomInset),
				Label = ValueConversions.ToBoolString(properties.Rtl, null),
				Description = properties.VerticalOverflow?.ToString(),
				WidthMeasure = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableInt(properties.LeftInset),
				OffsetMeasure = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableInt(properties.RightInset),
				AnchorMeasure = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableInt(properties.Rotation),
				HeightMeasure = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromNullableInt(properties.TopInset),
				Keywords = ValueConversions.ToFlagString(properties.SmallCaps, "0"),
				AltText = properties.HorizontalAlignment?.ToString(),
				Title = properties.HorizontalOverflow?.ToString(),
				Caption = properties.Capitalization?.ToString()
			};
		}

		/// <summary>
		/// Converts chart options member by member and always writes ColorMode by name.
		/// includeLegend defaults to false here but is passed to ConvertGeometryProps, whose own
		/// default is true. Every call in this class passes true, so a new caller that omits the
		/// argument drops the legend marker. StyleOptions leads into ConvertShapeGroup and its
		/// recursive container conversion.
		/// </summary>
		public static Io.ShapeStyleSet ConvertShapeProperties(ChartOptions3 options, FormatEntry formatEntry, bool includeLegend = false)
		{
			if (options == null)
			{
				return null;
			}
			return new Io.ShapeStyleSet
			{
				Gradient = ConvertExtensionList(options.AnchorOptions, formatEntry),
				Fill = ConvertLineStyle(options.Title),
				Font = ConvertEffectList(options.PlotOptions),
				LineStyle = ConvertEmptyFill(options.LegendOptions),
				LineDash = ConvertFillProps(options.LineFormat),
				TextSpacing = ConvertSeriesHolder(options.ShadowFormat),
				TextBody = ConvertShapeRun(options.Format, formatEntry),
				TextBorder = ConvertSidePair(options.GlowFormat),
				TextShadow = ConvertPlaceholderMarker(options.ReflectionFormat),
				Border = ConvertGeometryProps(options.SoftEdgeFormat, formatEntry, includeLegend),
				Name = options.ColorMode.ToString(),
				Hyperlink = ConvertChartElementData(options.ChartModel),
				Lock = ConvertShapeGroup(options.StyleOptions, formatEntry),
				Alignment = ConvertChartFormat2(options.SeriesOptions, formatEntry),
				CellFormat = ConvertElementFormat(options.ShapeObject, formatEntry),
				CellBorder = ConvertPlotArea(options.LayoutOptions, formatEntry)
			};
		}

		/// <summary>
		/// The head style becomes Fill through ConvertOffset and the tail style becomes Outline
		/// through ConvertSize; a Size of 0 gives no Color.
		/// </summary>
		public static ShapeAnchor2 ConvertLineStyle(LineEndSettings settings)
		{
			if (settings == null)
			{
				return null;
			}
			return new ShapeAnchor2
			{
				Fill = ConvertOffset(settings.HeadStyle),
				Outline = ConvertSize(settings.TailStyle),
				Color = ((settings.Size == 0) ? null : new GrapeCity.Documents.Excel.AutoIo.IntegerValue(settings.Size)),
				Id = ValueConversions.ToFlagString(settings.HeadEnabled, "0"),
				Label = ValueConversions.ToFlagString(settings.TailEnabled, "0")
			};
		}

		/// <summary>
		/// Low and High are copied unchanged; ConvertOffset below does the same into Start and End.
		/// </summary>
		public static ColorRange ConvertSize(OoLongRangeC range)
		{
			if (range == null)
			{
				return null;
			}
			return new ColorRange
			{
				Low = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(range.Low),
				High = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(range.High)
			};
		}

		public static GradientStops ConvertOffset(OoLongRangeB range)
		{
			if (range == null)
			{
				return null;
			}
			return new GradientStops
			{
				Start = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(range.Low),
				End = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(range.High)
			};
		}

		/// <summary>
		/// Range is always written by name, and the items go through ConvertGroupList.
		/// </summary>
		public static LegendEntry ConvertEffectList(PlotOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new LegendEntry
			{
				Items = ConvertGroupList(options.Items),
				Caption = options.Range.ToString()
			};
		}

		/// <summary>
		/// A null list, null Items and an empty list all give null. Each pair keeps its Name and
		/// Value, and ToArray fixes the entries at the moment of conversion.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList ConvertGroupList(NameValueList list)
		{
			if (list == null || list.Items == null || list.Items.Count == 0)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList
			{
				Entries = list.Items.Select(pair => new ValueTag
				{
					TagValue = pair.Value,
					TagName = pair.Name
				}).ToArray()
			};
		}

		/// <summary>
		/// Returns an empty marker for any non-null plot area; none of its content is copied.
		/// </summary>
		public static EmptyMarker ConvertEmptyFill(ChartPlotArea plotArea)
		{
			if (plotArea == null)
			{
				return null;
			}
			return new EmptyMarker();
		}

		/// <summary>
		/// Builds six effect slots from a floor. The slot each member lands in is set by the
		/// converter's parameter type: SoftEdge goes to Bevel, Fill to Border, Line to Shadow,
		/// Shadow to Glow, Glow to Reflection and ThreeD to ThreeD. The PartFormats builders
		/// further down follow the same layout.
		/// </summary>
		public static PartFormats ConvertFillProps(ChartFloor floor)
		{
			if (floor == null)
			{
				return null;
			}
			return new PartFormats
			{
				Bevel = ConvertFontProps(floor.SoftEdge),
				Border = ConvertShapeStyle(floor.Fill),
				Shadow = ConvertTextStyleSet(floor.Line),
				Glow = ConvertChartFormat(floor.Shadow),
				Reflection = ConvertChartStyle(floor.Glow),
				ThreeD = ConvertShapeFormatWithText(floor.ThreeD)
			};
		}

		/// <summary>
		/// Theme is written by name. Each list member contributes at most its first element through
		/// the list converters, which return null for a null or empty list.
		/// </summary>
		public static ShapeFormat4 ConvertFontProps(DrawingContainerLite container)
		{
			if (container == null)
			{
				return null;
			}
			return new ShapeFormat4
			{
				Text = container.Theme.ToString(),
				BackgroundColor = ConvertColorValue(container.RootItems),
				ForegroundColor = ConvertColorValue(container.Items),
				FillStyle = ConvertFillFormat3(container.Labels),
				EffectStyle = ConvertEffectFormat2(container.Groups),
				TextColor = ConvertColorValue(container.Outlines),
				FillColor = ConvertFillColor(container.Strokes),
				OutlineColor = ConvertStrokeColor(container.Fills),
				ScaleValue = ConvertScaleMeasure(container.Shadows),
				MarginValue = ConvertMarginMeasure(container.Connectors),
				ShadowColor = ConvertStrokeColor(container.Effects),
				Width = ConvertNumericValue(container.LeftShapes),
				Height = ConvertNumericValue(container.TopShapes),
				OffsetX = ConvertNumericValue(container.RightShapes),
				OffsetY = ConvertNumericValue(container.BottomShapes),
				ScaleX = ConvertNumericValue(container.BackShapes),
				ScaleY = ConvertNumericValue(container.FrontShapes)
			};
		}

		/// <summary>
		/// A SeriesIndex of -1 gives no Color and any other value is written, e.g. 0 gives Color 0.
		/// Mode and AxisKind are written by name only when non-zero. MarkerStyle is kept only when
		/// includeLegend is true.
		/// </summary>
		public static ShapeProperties3 ConvertGeometryProps(ChartSeriesOptions3 options, FormatEntry formatEntry, bool includeLegend = true)
		{
			if (options == null)
			{
				return null;
			}
			return new ShapeProperties3
			{
				PathStyle = ConvertEmptyFill(options.Title),
				FontStyle = ConvertFillProps(options.PlotArea),
				MarkerStyle = (includeLegend ? ConvertSeriesHolder(options.Legend) : null),
				TextBody = ConvertSidePair(options.Axis),
				ShapeName = ConvertShapeName(options.LineOptions),
				SeriesList = ConvertSeriesList(options.FillOptions),
				Fill = ConvertFillData(options.MarkerOptions),
				Line = ConvertLineData(options.DataOptions),
				Effect = ConvertEffectData(options.BorderOptions),
				PrimaryText = ConvertTextStyle3(options.ValueTrackerA),
				SecondaryText = ConvertTextStyle3(options.ValueTrackerB),
				Nodes = ConvertExtensionList(options.DataLabels, formatEntry),
				Color = ((options.SeriesIndex != -1) ? new GrapeCity.Documents.Excel.AutoIo.IntegerValue(options.SeriesIndex) : null),
				Title = options.Kind?.ToString(),
				Description = ((options.Mode != 0) ? options.Mode.ToString() : null),
				Alias = ((options.AxisKind != 0) ? options.AxisKind.ToString() : null)
			};
		}

		/// <summary>
		/// Converts the text box metadata and the non-visual link; ConvertTextBoxGeometry builds
		/// the same structure from the same input.
		/// </summary>
		public static Io.ShapeGeometry ConvertConnector(ShapeTextBox textBox, FormatEntry formatEntry)
		{
			if (textBox == null)
			{
				return null;
			}
			return new Io.ShapeGeometry
			{
				Metadata = ConvertShapeMetadata(textBox.TextBox, formatEntry),
				Link = ConvertNonVisualShape(textBox.TextBoxBody, formatEntry)
			};
		}

		/// <summary>
		/// The flag list becomes the hyperlink, IsDecorative goes through ToFlagString with "0",
		/// and the color list becomes Arrow.
		/// </summary>
		public static ShapeLink ConvertNonVisualShape(ShapeAltText altText, FormatEntry formatEntry)
		{
			if (altText == null)
			{
				return null;
			}
			return new ShapeLink
			{
				Hyperlink = ConvertShapeHyperlink(altText.Flags, formatEntry),
				Address = ValueConversions.ToFlagString(altText.IsDecorative, "0"),
				Arrow = ConvertExtensionList(altText.Color, formatEntry)
			};
		}

		public static ShapeHyperlink ConvertShapeHyperlink(ShapeFlagsB flags, FormatEntry formatEntry)
		{
			if (flags == null)
			{
				return null;
			}
			return new ShapeHyperlink
			{
				Arrow = ConvertExtensionList(flags.Color, formatEntry),
				Target = ValueConversions.ToFlagString(flags.Bordered, "0"),
				First = ValueConversions.ToFlagString(flags.AutoSize, "0")
			};
		}

		/// <summary>
		/// Crop and Border become named items, and Color becomes the extension list. Tag uses
		/// IsVisible when it has a value and falls back to IsLinked when IsVisible is null. Id is
		/// resolved through StyleIdResolver from the FormatEntry and this options object, with null
		/// as the third argument.
		/// </summary>
		public static ShapeMetadata ConvertShapeMetadata(ImageOptions options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			ShapeMetadata result = new ShapeMetadata
			{
				Offset = ConvertNamedItem(options.Crop, formatEntry),
				Size = ConvertNamedItem(options.Border, formatEntry),
				Arrow = ConvertExtensionList(options.Color, formatEntry),
				Label = ((options.Caption != null) ? options.Caption : null),
				Hint = ((options.SourceUrl != null) ? options.SourceUrl : null),
				AltText = ((options.LinkTarget != null) ? options.LinkTarget : null),
				Tag = ValueConversions.ToFlagString(options.IsVisible ?? options.IsLinked, "0"),
				Id = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(StyleIdResolver.ResolveStyleId(formatEntry, options, null))
			};
			return result;
		}

		/// <summary>
		/// Splits a marker into four corners: A is the column index, B the column offset, C the row
		/// index and D the row offset. ConvertAnchorQuad builds the same mapping.
		/// </summary>
		public static AnchorQuad ConvertInsets(AnchorMarker marker)
		{
			if (marker == null)
			{
				return null;
			}
			return new AnchorQuad
			{
				CornerA = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.ColIndex)
				},
				CornerC = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.RowIndex)
				},
				CornerB = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.ColOffset)
				},
				CornerD = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.RowOffset)
				}
			};
		}

		/// <summary>
		/// Converts a OneCellAnchor into a LineFormat. The anchor's own Group and Connector are a
		/// marker and a range, and they go to Primary and Stops. The casts to AnchoredShape reach
		/// the base Group and Connector, which hold the group and connector shapes. Extension flags
		/// are then attached as in ConvertOneCellAnchor.
		/// </summary>
		public static LineFormat ConvertGraphicFrame(OneCellAnchor anchor, FormatEntry formatEntry)
		{
			if (anchor == null)
			{
				return null;
			}
			LineFormat result = new LineFormat
			{
				Primary = ConvertAnchorQuad(anchor.Group),
				Stops = ConvertSize(anchor.Connector),
				Pattern = ConvertNonVisualProps(anchor.Visibility),
				Properties = ConvertPicture(((AnchoredShape)anchor).Definition, formatEntry),
				Gradient = ConvertGroupShape(((AnchoredShape)anchor).Group, formatEntry),
				PatternData = ConvertShapeContent(anchor.Geometry, formatEntry),
				Picture = ConvertShapeItem(((AnchoredShape)anchor).Connector, formatEntry),
				Shadow = ConvertShapeAnchor(anchor.Chart, formatEntry),
				Text = ConvertSlicerShape(anchor.Grouping, formatEntry)
			};
			if (result.Properties != null)
			{
				result.Properties.Scene3D = ConvertExtensionFlags(anchor);
			}
			if (result.Picture != null)
			{
				result.Picture.Attributes = ConvertExtensionFlags(anchor);
			}
			if (result.Shadow != null)
			{
				result.Shadow.Attributes = ConvertExtensionFlags(anchor);
			}
			if (result.PatternData != null)
			{
				result.PatternData.Attributes = ConvertExtensionFlags(anchor);
			}
			return result;
		}

		/// <summary>
		/// Follows the same pattern for an AbsoluteAnchor and gives an EffectFormat. Its own
		/// Definition, a range, goes to Colors through ConvertOffset, and its own Group goes to
		/// Stops through ConvertSize. The base Definition and Group reached through the cast give
		/// the picture and the group shape.
		/// </summary>
		public static EffectFormat ConvertSpShape(AbsoluteAnchor anchor, FormatEntry formatEntry)
		{
			if (anchor == null)
			{
				return null;
			}
			EffectFormat result = new EffectFormat
			{
				Colors = ConvertOffset(anchor.Definition),
				Stops = ConvertSize(anchor.Group),
				Pattern = ConvertNonVisualProps(anchor.Visibility),
				Properties = ConvertPicture(((AnchoredShape)anchor).Definition, formatEntry),
				Gradient = ConvertGroupShape(((AnchoredShape)anchor).Group, formatEntry),
				PatternData = ConvertShapeContent(anchor.Geometry, formatEntry),
				Picture = ConvertShapeItem(anchor.Connector, formatEntry),
				Shadow = ConvertShapeAnchor(anchor.Chart, formatEntry),
				Text = ConvertSlicerShape(anchor.Grouping, formatEntry)
			};
			if (result.Properties != null)
			{
				result.Properties.Scene3D = ConvertExtensionFlags(anchor);
			}
			if (result.Picture != null)
			{
				result.Picture.Attributes = ConvertExtensionFlags(anchor);
			}
			if (result.Shadow != null)
			{
				result.Shadow.Attributes = ConvertExtensionFlags(anchor);
			}
			if (result.PatternData != null)
			{
				result.PatternData.Attributes = ConvertExtensionFlags(anchor);
			}
			return result;
		}

		public static Io.ShapeGeometry ConvertTextBoxGeometry(ShapeTextBox textBox, FormatEntry formatEntry)
		{
			if (textBox == null)
			{
				return null;
			}
			return new Io.ShapeGeometry
			{
				Metadata = ConvertShapeMetadata(textBox.TextBox, formatEntry),
				Link = ConvertNonVisualShape(textBox.TextBoxBody, formatEntry)
			};
		}

		/// <summary>
		/// Margin and ShapeData come first, then the children in list order. A nested group is
		/// converted recursively and added as an entry named "grpSp" holding the child's shapes, so
		/// nesting depth is kept. Children of any other type are skipped. The result is never null
		/// for a non-null group, even when it has no parts.
		/// </summary>
		public static SeriesInfo ConvertGroupShape(GroupedShape group, FormatEntry formatEntry)
		{
			if (group == null)
			{
				return null;
			}
			List<ChartSeries> list = new List<ChartSeries>();
			if (group.Margin != null)
			{
				list.Add(new ChartSeries
				{
					Format = ConvertGroupItem(group.Margin, formatEntry)
				});
			}
			if (group.ShapeData != null)
			{
				list.Add(new ChartSeries
				{
					Text = ConvertPictureItem(group.ShapeData, formatEntry)
				});
			}
			if (group.Children != null && group.Children.Count > 0)
			{
				foreach (ShapeBase3 item in group.Children)
				{
					if (item is ShapeDefinition)
					{
						list.Add(new ChartSeries
						{
							Layout2 = ConvertPicture(item as ShapeDefinition, formatEntry)
						});
					}
					else if (item is GroupedShape)
					{
						SeriesInfo child = ConvertGroupShape(item as GroupedShape, formatEntry);
						if (child != null)
						{
							list.Add(new ChartSeries
							{
								Name = "grpSp",
								Shapes = child.Shapes,
								Layout = child.Layout
							});
						}
					}
					else if (item is Oo.ShapeGeometry)
					{
						list.Add(new ChartSeries
						{
							Content = ConvertShapeContent(item as Oo.ShapeGeometry, formatEntry)
						});
					}
					else if (item is ShapeConnector)
					{
						list.Add(new ChartSeries
						{
							Drawing = ConvertShapeItem(item as ShapeConnector, formatEntry)
						});
					}
					else if (item is ShapeChart)
					{
						list.Add(new ChartSeries
						{
							Target = ConvertShapeAnchor(item as ShapeChart, formatEntry)
						});
					}
				}
			}
			return new SeriesInfo
			{
				Name = "grpSp",
				Shapes = list
			};
		}

		/// <summary>
		/// The margin's metadata becomes the style and its margin data becomes the line.
		/// </summary>
		public static ShapeFormat2 ConvertGroupItem(ShapeMargin margin, FormatEntry formatEntry)
		{
			if (margin == null)
			{
				return null;
			}
			return new ShapeFormat2
			{
				Style = ConvertShapeMetadata(margin.Margin, formatEntry),
				Line = ConvertConnectorItem(margin.MarginData, formatEntry)
			};
		}

		public static Io.ShapeLine ConvertConnectorItem(ChartLegendOptions options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			return new Io.ShapeLine
			{
				Properties = ConvertLocks(options.Flags, formatEntry),
				Fill = ConvertExtensionList(options.Color, formatEntry)
			};
		}

		/// <summary>
		/// Seven flags each go through ToFlagString with "0", and the color extension list becomes
		/// Shadow.
		/// </summary>
		public static LineProperties ConvertLocks(ShapeFlagsD flags, FormatEntry formatEntry)
		{
			if (flags == null)
			{
				return null;
			}
			return new LineProperties
			{
				FontName = ValueConversions.ToFlagString(flags.Bold, "0"),
				FontStyle = ValueConversions.ToFlagString(flags.Italic, "0"),
				FontColor = ValueConversions.ToFlagString(flags.Underline, "0"),
				FontSize = ValueConversions.ToFlagString(flags.Strikethrough, "0"),
				Spacing = ValueConversions.ToFlagString(flags.AllCaps, "0"),
				Kerning = ValueConversions.ToFlagString(flags.Shadowed, "0"),
				Language = ValueConversions.ToFlagString(flags.Outlined, "0"),
				Shadow = ConvertExtensionList(flags.Color, formatEntry)
			};
		}

		/// <summary>
		/// Converts the root node's line ends, the extent list, the geometry marker, the frame
		/// through ConvertAnyShape, the lock flags, effects, outline and shadow into one text
		/// format.
		/// </summary>
		public static TextFormat3 ConvertPictureItem(ShapeData2 data, FormatEntry formatEntry)
		{
			if (data == null)
			{
				return null;
			}
			return new TextFormat3
			{
				Style = ConvertLineEnds(data.RootNode),
				Gradient = ConvertExtensionList(data.Extent, formatEntry),
				LineStyle = ConvertEmptyFill(data.Geometry),
				LineDash = ConvertAnyShape(data.Frame),
				TextSpacing = ConvertSeriesHolder(data.LockFlags),
				TextBody = ConvertShapeRun(data.Effects, formatEntry),
				TextBorder = ConvertSidePair(data.Outline),
				TextShadow = ConvertPlaceholderMarker(data.Shadow)
			};
		}

		/// <summary>
		/// Weight goes through FromInt. The start and the end each have a head range, converted
		/// through ConvertOffset, and a tail range, converted through ConvertSize.
		/// </summary>
		public static TextStyle2 ConvertLineEnds(LineEndPair pair)
		{
			if (pair == null)
			{
				return null;
			}
			return new TextStyle2
			{
				Coordinate = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(pair.Weight),
				Text = ValueConversions.ToFlagString(pair.StartEnabled, "0"),
				Label = ValueConversions.ToFlagString(pair.EndEnabled, "0"),
				PrimaryColor = ConvertOffset(pair.StartHead),
				PrimaryScheme = ConvertSize(pair.StartTail),
				SecondaryColor = ConvertOffset(pair.EndHead),
				SecondaryScheme = ConvertSize(pair.EndTail)
			};
		}

		/// <summary>
		/// Copies the name and the flag, then converts the transform, the data source through
		/// ConvertLineStyle, and the content series set. The slicer path later replaces Geometry,
		/// ColorInfo and Effects on this result.
		/// </summary>
		public static ShapeContent ConvertShapeContent(Oo.ShapeGeometry geometry, FormatEntry formatEntry)
		{
			if (geometry == null)
			{
				return null;
			}
			return new ShapeContent
			{
				Name = geometry.Name,
				Label = ValueConversions.ToFlagString(geometry.Flagged, "0"),
				Geometry = ConvertGraphicItem(geometry.Transform, formatEntry),
				ColorInfo = ConvertLineStyle(geometry.DataSource),
				Effects = ConvertShapeEffects(geometry.Content)
			};
		}

		public static ShapeGeometry2 ConvertGraphicItem(Oo.ShapeTransform transform, FormatEntry formatEntry)
		{
			if (transform == null)
			{
				return null;
			}
			return new ShapeGeometry2
			{
				Bounds = ConvertShapeMetadata(transform.Transform, formatEntry),
				Path = ConvertGeometryPath(transform.TransformData, formatEntry)
			};
		}

		public static GeometryPath ConvertGeometryPath(ChartTitleOptions options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			return new GeometryPath
			{
				PathData = ConvertPathProperties(options.Flags, formatEntry),
				Gradient = ConvertExtensionList(options.Color, formatEntry)
			};
		}

		public static PathProperties ConvertPathProperties(ShapeFlagsE flags, FormatEntry formatEntry)
		{
			if (flags == null)
			{
				return null;
			}
			return new PathProperties
			{
				Start = ValueConversions.ToFlagString(flags.Subscript, "0"),
				End = ValueConversions.ToFlagString(flags.Superscript, "0"),
				Step = ValueConversions.ToFlagString(flags.Kerning, "0"),
				Stop = ValueConversions.ToFlagString(flags.Spacing, "0"),
				Offset = ValueConversions.ToFlagString(flags.Ligatures, "0"),
				Scale = ValueConversions.ToFlagString(flags.Numbered, "0"),
				Fill = ConvertExtensionList(flags.Color, formatEntry)
			};
		}

		/// <summary>
		/// Wraps a single series binding; ConvertSlicerShape feeds it a set built on the spot.
		/// </summary>
		public static Io.ShapeEffects ConvertShapeEffects(ChartSeriesSet seriesSet)
		{
			if (seriesSet == null)
			{
				return null;
			}
			return new Io.ShapeEffects
			{
				Settings = ConvertEffectSettings(seriesSet.Series)
			};
		}

		/// <summary>
		/// Value holds the binding's label only when Binding is set, and Effect holds the formula
		/// text only when Reference is set; a binding with only a reference gives Name, no Value,
		/// and the formula.
		/// </summary>
		public static EffectSettings ConvertEffectSettings(ChartSeriesBinding binding)
		{
			if (binding == null)
			{
				return null;
			}
			return new EffectSettings
			{
				Name = binding.Name,
				Value = ((binding.Binding != null) ? new ColorName
				{
					Value = binding.Binding.Label
				} : null),
				Effect = ((binding.Reference != null) ? new EffectValue
				{
					Text = binding.Reference.Formula
				} : null)
			};
		}

		/// <summary>
		/// Copies the name and the lock flag, then converts the line, the layout info (keeping the
		/// legend marker) and the layout.
		/// </summary>
		public static ShapeDrawing ConvertShapeItem(ShapeConnector connector, FormatEntry formatEntry)
		{
			if (connector == null)
			{
				return null;
			}
			return new ShapeDrawing
			{
				Name = connector.Name,
				Label = ValueConversions.ToFlagString(connector.IsLocked, "0"),
				Transform = ConvertShapeTransform(connector.Line, formatEntry),
				Style = ConvertShapeProperties(connector.LayoutInfo, formatEntry, true),
				Effects = ConvertGeometry(connector.Layout)
			};
		}

		public static Io.ShapeTransform ConvertShapeTransform(Oo.ShapeLine line, FormatEntry formatEntry)
		{
			if (line == null)
			{
				return null;
			}
			return new Io.ShapeTransform
			{
				Bounds = ConvertShapeMetadata(line.Line, formatEntry),
				Data = ConvertTransformData(line.LineBody, formatEntry)
			};
		}

		/// <summary>
		/// Primary and Secondary both go through ConvertTransformSize, into Size and Scale
		/// respectively.
		/// </summary>
		public static TransformData ConvertTransformData(GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			return new TransformData
			{
				Offset = ConvertTransformOffset(options.Flags, formatEntry),
				Size = ConvertTransformSize(options.Primary),
				Scale = ConvertTransformSize(options.Secondary),
				Fill = ConvertExtensionList(options.Color, formatEntry)
			};
		}

		/// <summary>
		/// The initializer sets First with the color extension list; the cast then assigns First,
		/// as declared on ShapeStrings, from the AutoSize flag.
		/// </summary>
		public static TransformOffset ConvertTransformOffset(ShapeFlagsA flags, FormatEntry formatEntry)
		{
			if (flags == null)
			{
				return null;
			}
			TransformOffset result = new TransformOffset
			{
				First = ConvertExtensionList(flags.Color, formatEntry)
			};
			((ShapeStrings)result).First = ValueConversions.ToFlagString(flags.AutoSize, "0");
			return result;
		}

		/// <summary>
		/// Width and Height go through FromInt.
		/// </summary>
		public static TransformSize ConvertTransformSize(SizePair size)
		{
			if (size == null)
			{
				return null;
			}
			return new TransformSize
			{
				Width = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(size.Width),
				Height = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(size.Height)
			};
		}

		/// <summary>
		/// Copies the title and the Enabled flag, then converts the effect anchor, the effects run,
		/// the layout info (keeping the legend marker) and the layout.
		/// </summary>
		public static ShapeAnchor ConvertShapeAnchor(ShapeChart chart, FormatEntry formatEntry)
		{
			if (chart == null)
			{
				return null;
			}
			return new ShapeAnchor
			{
				Name = chart.Title,
				Label = ValueConversions.ToFlagString(chart.Enabled, "0"),
				Anchor = ConvertAnchorInfo(chart.Effect, formatEntry),
				Position = ConvertShapeRun(chart.Effects, formatEntry),
				Style = ConvertShapeProperties(chart.LayoutInfo, formatEntry, true),
				Effects = ConvertGeometry(chart.Layout)
			};
		}

		public static AnchorInfo ConvertAnchorInfo(ShapeEffect effect, FormatEntry formatEntry)
		{
			if (effect == null)
			{
				return null;
			}
			return new AnchorInfo
			{
				Bounds = ConvertShapeMetadata(effect.EffectBase, formatEntry),
				Info = ConvertAnchorPoint(effect.EffectBody, formatEntry)
			};
		}

		/// <summary>
		/// IsVisible uses "1" as ToFlagString's second argument, unlike most flags here, which use
		/// "0".
		/// </summary>
		public static AnchorPoint ConvertAnchorPoint(ChartAxisOptions options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			return new AnchorPoint
			{
				Name = ValueConversions.ToFlagString(options.IsVisible, "1"),
				Mode = ConvertShapeLabel(options.Flags, formatEntry),
				Offset = ConvertExtensionList(options.Color, formatEntry)
			};
		}

		/// <summary>
		/// The initializer sets First from Embedded; the cast after it assigns First, as declared
		/// on ShapeStrings, from Focusable.
		/// </summary>
		public static ShapeLabel ConvertShapeLabel(ShapeFlagsC flags, FormatEntry formatEntry)
		{
			if (flags == null)
			{
				return null;
			}
			ShapeLabel result = new ShapeLabel
			{
				First = ValueConversions.ToFlagString(flags.Embedded, "0"),
				Style = ConvertExtensionList(flags.Color, formatEntry)
			};
			((ShapeStrings)result).First = ValueConversions.ToFlagString(flags.Focusable, "0");
			return result;
		}

		public static ValueTag ConvertValueTag(Oo.NameValuePair pair)
		{
			if (pair == null)
			{
				return null;
			}
			return new ValueTag
			{
				TagName = pair.Name,
				TagValue = pair.Value
			};
		}

		/// <summary>
		/// Layout is written by name and IsSmooth goes through ToFlagString with null; then the
		/// trendlines, colors, markers and labels are converted.
		/// </summary>
		public static SeriesHolder2 ConvertSeriesHolder(ChartDataSeries series)
		{
			if (series == null)
			{
				return null;
			}
			return new SeriesHolder2
			{
				Title = series.Layout.ToString(),
				Formula = ValueConversions.ToFlagString(series.IsSmooth, null),
				Values = ConvertValueCollection(series.Trendlines),
				Format = ConvertFormatOptions(series.Colors),
				Content = ConvertContentBlock(series.Markers),
				Image = ConvertImageData(series.Labels)
			};
		}

		/// <summary>
		/// Accepts any object and tests three model types in order: ChartElement2, Oo.ShapeFormat,
		/// Oo.ShapeProperties. Any other type gives null, as null does. The branches differ only in
		/// which source member feeds each slot, e.g. a ShapeFormat's Glow feeds Glow and its Shadow
		/// feeds Reflection, matching each converter's parameter type.
		/// </summary>
		public static PartFormats ConvertAnyShape(object shape)
		{
			if (shape == null)
			{
				return null;
			}
			if (shape is ChartElement2 element)
			{
				return new PartFormats
				{
					Border = ConvertShapeStyle(element.Fill),
					Shadow = ConvertTextStyleSet(element.Line),
					Glow = ConvertChartFormat(element.Shadow),
					Reflection = ConvertChartStyle(element.Glow),
					Bevel = ConvertFontProps(element.SoftEdge),
					ThreeD = ConvertShapeFormatWithText(element.ThreeD)
				};
			}
			if (shape is Oo.ShapeFormat format)
			{
				return new PartFormats
				{
					Border = ConvertShapeStyle(format.Fill),
					Shadow = ConvertTextStyleSet(format.Line),
					Glow = ConvertChartFormat(format.Glow),
					Reflection = ConvertChartStyle(format.Shadow),
					Bevel = ConvertFontProps(format.Effects),
					ThreeD = ConvertShapeFormatWithText(format.Reflection)
				};
			}
			if (shape is Oo.ShapeProperties properties)
			{
				return new PartFormats
				{
					Border = ConvertShapeStyle(properties.Fill),
					Shadow = ConvertTextStyleSet(properties.Line),
					Glow = ConvertChartFormat(properties.Shadow),
					Reflection = ConvertChartStyle(properties.Glow),
					Bevel = ConvertFontProps(properties.SoftEdge),
					ThreeD = ConvertShapeFormatWithText(properties.ThreeD)
				};
			}
			return null;
		}

		/// <summary>
		/// The Layout value is converted as a percent value, and the six effect members fill the
		/// usual slots.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint ConvertDataPoint(ChartTrendline trendline)
		{
			if (trendline == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint
			{
				Fill = ToPercentValue(trendline.Layout.Value),
				Border = ConvertShapeStyle(trendline.Fill),
				Shadow = ConvertTextStyleSet(trendline.Line),
				Glow = ConvertChartFormat(trendline.Shadow),
				Reflection = ConvertChartStyle(trendline.Glow),
				Bevel = ConvertFontProps(trendline.SoftEdge),
				ThreeD = ConvertShapeFormatWithText(trendline.ThreeD)
			};
		}

		/// <summary>
		/// Items is iterated without a null check, so the trendline list has to carry a list. Each
		/// entry is converted in order, and a null entry becomes a null DataPoint instead of being
		/// dropped.
		/// </summary>
		public static ValueCollection2 ConvertValueCollection(TrendlineList trendlines)
		{
			if (trendlines == null)
			{
				return null;
			}
			List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> list = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint>();
			foreach (ChartTrendline trendline in trendlines.Items)
			{
				list.Add(ConvertDataPoint(trendline));
			}
			return new ValueCollection2
			{
				Items = list
			};
		}

		/// <summary>
		/// Size goes through FromInt, and Weight through ToFlagString with null.
		/// </summary>
		public static ContentBlock ConvertContentBlock(LineFormatState state)
		{
			if (state == null)
			{
				return null;
			}
			return new ContentBlock
			{
				Color = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(state.Size),
				Text = ValueConversions.ToFlagString(state.Weight, null)
			};
		}

		public static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData ConvertImageData(DataLabelFormat format)
		{
			if (format == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData
			{
				Source = format.Outline.ToString(),
				Options = ConvertFormatOptions(format.Brush)
			};
		}

		/// <summary>
		/// Maps Left to Body, Top to Outline, Right to Effects and Bottom to Background, each as a
		/// percent value; ConvertEdgeOptions below does the same.
		/// </summary>
		public static FormatOptions ConvertFormatOptions(EdgeValues edges)
		{
			if (edges == null)
			{
				return null;
			}
			return new FormatOptions
			{
				Body = ToPercentValue(edges.Left.Value),
				Outline = ToPercentValue(edges.Top.Value),
				Effects = ToPercentValue(edges.Right.Value),
				Background = ToPercentValue(edges.Bottom.Value)
			};
		}

		/// <summary>
		/// Index goes through FromLong, and Details goes through ConvertBlipFill, which brings in
		/// the image id text.
		/// </summary>
		public static ShapeRun ConvertShapeRun(ChartDataPoint point, FormatEntry formatEntry)
		{
			if (point == null)
			{
				return null;
			}
			return new ShapeRun
			{
				Color = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(point.Index),
				Text = ValueConversions.ToFlagString(point.Visible, null),
				Style = ConvertBlipFill(point.Details, formatEntry),
				Options = ConvertFormatOptions(point.Fill3),
				Shape = ConvertShapeProperties2(point.Layout),
				Layout = ConvertLayoutOptions(point.Geometry)
			};
		}

		/// <summary>
		/// Builds font settings from a formatting. Spacing is set only when the border converts to
		/// something, so a border of a type ConvertAnyShape does not handle leaves it null.
		/// FamilyName starts as the formatting's Text, where BuildRelationships stores an image id,
		/// and is then overwritten by the Description of each OoStyledModel in Font.Items, so the
		/// last one wins.
		/// </summary>
		public static Io.FontSettings ConvertBlipFill(ChartFormatting formatting, FormatEntry formatEntry)
		{
			if (formatting == null)
			{
				return null;
			}
			List<PartFormats> list = new List<PartFormats>();
			PartFormats border = ConvertAnyShape(formatting.Border);
			if (border != null)
			{
				list.Add(border);
			}
			string text = formatting.Text;
			// Example: items [styled "rId3", other, styled "rId5"] leave text as "rId5"; with no
			// styled item, the formatting's Text is kept.
			if (formatting.Font != null && formatting.Font.Items != null)
			{
				foreach (OoModelBase item in formatting.Font.Items)
				{
					if (item is OoStyledModel)
					{
						text = (item as OoStyledModel).Description;
					}
				}
			}
			return new Io.FontSettings
			{
				FamilyName = text,
				StyleName = formatting.Kind.ToString(),
				Size = ConvertFontSize(formatting.ErrorBar),
				Spacing = ((list.Count <= 0) ? null : new SpacingInfo
				{
					Paragraphs = list
				}),
				Decoration = ConvertDecoration(formatting.Options),
				Emphasis = ConvertEmphasis(formatting.Padding),
				Theme = ConvertExtensionList(formatting.Font, formatEntry),
				Kerning = ConvertKerning(formatting.Marker)
			};
		}

		/// <summary>
		/// Only the Limits value is carried, as a percent value; ConvertFontSize below does the
		/// same for group data.
		/// </summary>
		public static KerningInfo ConvertKerning(ShapeRenderOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new KerningInfo
			{
				Value = ToPercentValue(options.Limits.Value)
			};
		}

		public static FontSize ConvertFontSize(ShapeGroupData data)
		{
			if (data == null)
			{
				return null;
			}
			return new FontSize
			{
				Value = ToPercentValue(data.Limits.Value)
			};
		}

		public static DecorationMarker ConvertDecoration(PlaceholderOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new DecorationMarker();
		}

		/// <summary>
		/// Top becomes Bold and Bottom becomes Italic, both as percent values.
		/// </summary>
		public static EmphasisInfo ConvertEmphasis(GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions padding)
		{
			if (padding == null)
			{
				return null;
			}
			return new EmphasisInfo
			{
				Bold = ToPercentValue(padding.Top.Value),
				Italic = ToPercentValue(padding.Bottom.Value)
			};
		}

		/// <summary>
		/// Width and Height go through FromLong, Margin and Padding become percent values, and
		/// Alignment and Anchor are written by name.
		/// </summary>
		public static ShapeProperties2 ConvertShapeProperties2(ChartSeriesLayout layout)
		{
			if (layout == null)
			{
				return null;
			}
			return new ShapeProperties2
			{
				Primary = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(layout.Width),
				Secondary = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(layout.Height),
				Fill = ToPercentValue(layout.Margin.Value),
				Stroke = ToPercentValue(layout.Padding.Value),
				Name = layout.Alignment.ToString(),
				Description = layout.Anchor.ToString()
			};
		}

		public static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions ConvertLayoutOptions(PlotAreaOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions
			{
				Options = ConvertFormatOptions(options.Fill)
			};
		}

		/// <summary>
		/// Scale is written by name, and both sides go through ConvertAnyShape, so a side of any
		/// other type becomes null.
		/// </summary>
		public static SidePair ConvertSidePair(ChartAxisLink link)
		{
			if (link == null)
			{
				return null;
			}
			return new SidePair
			{
				Name = link.Scale.ToString(),
				Left = ConvertAnyShape(link.Primary),
				Right = ConvertAnyShape(link.Secondary)
			};
		}

		public static PlaceholderMarker ConvertPlaceholderMarker(ChartScatterElement element)
		{
			if (element == null)
			{
				return null;
			}
			return new PlaceholderMarker();
		}

		/// <summary>
		/// Only the holder's Format is carried, by name.
		/// </summary>
		public static ShapeName ConvertShapeName(FormatHolder holder)
		{
			if (holder == null)
			{
				return null;
			}
			return new ShapeName
			{
				Value = holder.Format.ToString()
			};
		}

		public static DataRange ConvertDataRange(RangePair pair)
		{
			if (pair == null)
			{
				return null;
			}
			return new DataRange
			{
				Minimum = ToPercentValue(pair.First.Value),
				Maximum = ToPercentValue(pair.Second.Value)
			};
		}

		/// <summary>
		/// Ranges is iterated without a null check. Each pair gives a DataRange, and a null pair
		/// gives a null entry.
		/// </summary>
		public static SeriesList ConvertSeriesList(GrapeCity.Documents.Excel.Drawing.OOModels.RangeList ranges)
		{
			if (ranges == null)
			{
				return null;
			}
			List<DataRange> list = new List<DataRange>();
			foreach (RangePair pair in ranges.Ranges)
			{
				list.Add(ConvertDataRange(pair));
			}
			return new SeriesList
			{
				Items = list
			};
		}

		/// <summary>
		/// FillData2 and LineData2 only record that the options exist; none of their members are
		/// copied.
		/// </summary>
		public static FillData2 ConvertFillData(GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new FillData2();
		}

		public static LineData2 ConvertLineData(MarkerOptions2 options)
		{
			if (options == null)
			{
				return null;
			}
			return new LineData2();
		}

		/// <summary>
		/// Only the Border value is carried, as the percent Color.
		/// </summary>
		public static EffectData ConvertEffectData(BorderOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new EffectData
			{
				Color = ToPercentValue(options.Border.Value)
			};
		}

		/// <summary>
		/// Value, Mode and Kind are each written by name.
		/// </summary>
		public static TextStyle3 ConvertTextStyle3(ValueTracker tracker)
		{
			if (tracker == null)
			{
				return null;
			}
			return new TextStyle3
			{
				FontName = tracker.Value.ToString(),
				FontSize = tracker.Mode.ToString(),
				FontColor = tracker.Kind.ToString()
			};
		}

		/// <summary>
		/// Three settings become percent values. Each list member contributes only its first
		/// element, and a null or empty list leaves its slot null.
		/// </summary>
		public static ShapeStyle ConvertShapeStyle(OoDrawingModel model)
		{
			if (model == null)
			{
				return null;
			}
			return new ShapeStyle
			{
				Fill = ToPercentValue(model.SettingAf.Value),
				Line = ToPercentValue(model.SettingAg.Value),
				Effect = ToPercentValue(model.SettingAh.Value),
				Outline = ConvertColorValue(model.ShapeAnchors),
				OutlineAlt = ConvertColorValue(model.ShapeOffsets),
				Shadow = ConvertFillFormat3(model.NodesE),
				Glow = ConvertEffectFormat2(model.NodesF),
				OutlineCopy = ConvertColorValue(model.AnchorOffsets),
				SoftEdge = ConvertFillColor(model.SettingsJ),
				Reflection = ConvertStrokeColor(model.SettingsI),
				Theme = ConvertScaleMeasure(model.IntSettingsK),
				Scene = ConvertMarginMeasure(model.IntSettingsM),
				ReflectionCopy = ConvertStrokeColor(model.SettingsL),
				Shape3D = ConvertNumericValue(model.ValuesN),
				Shape3DAlt = ConvertNumericValue(model.ValuesP),
				Shape3DTop = ConvertNumericValue(model.ValuesO),
				Shape3DBottom = ConvertNumericValue(model.ValuesQ),
				Shape3DSide = ConvertNumericValue(model.ValuesT),
				Shape3DDepth = ConvertNumericValue(model.ValuesS)
			};
		}

		/// <summary>
		/// Caption is a hex color built from the first three payload entries. A null payload, or
		/// one shorter than three, leaves it null, and entries after the third are ignored, e.g. a
		/// four-entry payload uses entries 0, 1 and 2.
		/// </summary>
		public static TextStyleSet ConvertTextStyleSet(SheetDrawingModel model)
		{
			if (model == null)
			{
				return null;
			}
			string color = null;
			if (model.Payload != null && model.Payload.Length >= 3)
			{
				color = ValueConversions.ToHexColor(model.Payload[0], model.Payload[1], model.Payload[2]);
			}
			return new TextStyleSet
			{
				Caption = color,
				Outline = ConvertColorValue(model.Anchors),
				OutlineAlt = ConvertColorValue(model.Guides),
				Shadow = ConvertFillFormat3(model.Groups),
				Glow = ConvertEffectFormat2(model.Legends),
				OutlineCopy = ConvertColorValue(model.Notes),
				SoftEdge = ConvertFillColor(model.Borders),
				Reflection = ConvertStrokeColor(model.Fills),
				Theme = ConvertScaleMeasure(model.Lines),
				Scene = ConvertMarginMeasure(model.Textures),
				ReflectionCopy = ConvertStrokeColor(model.Shadows),
				Shape3D = ConvertNumericValue(model.Paths),
				Shape3DAlt = ConvertNumericValue(model.Labels),
				Shape3DTop = ConvertNumericValue(model.Markers),
				Shape3DBottom = ConvertNumericValue(model.Images),
				Shape3DSide = ConvertNumericValue(model.Charts),
				Shape3DDepth = ConvertNumericValue(model.Tables)
			};
		}

		/// <summary>
		/// TextBody, Nodes and EffectNodes are always created, even when the list they wrap is null
		/// or empty; only their Reference is null then. The other slots follow the usual
		/// null-for-empty rule.
		/// </summary>
		public static ChartFormat ConvertChartFormat(SheetDrawingInfo info)
		{
			if (info == null)
			{
				return null;
			}
			return new ChartFormat
			{
				Outline = ConvertColorValue(info.Anchors),
				OutlineAlt = ConvertColorValue(info.Guides),
				Shadow = ConvertFillFormat3(info.Groups),
				Glow = ConvertEffectFormat2(info.Legends),
				OutlineCopy = ConvertColorValue(info.Notes),
				SoftEdge = ConvertFillColor(info.Borders),
				Reflection = ConvertStrokeColor(info.Fills),
				Scene = ConvertMarginMeasure(info.Textures),
				ReflectionCopy = ConvertStrokeColor(info.Shadows),
				Shape3D = ConvertNumericValue(info.Labels),
				Shape3DAlt = ConvertNumericValue(info.Markers),
				Shape3DTop = ConvertNumericValue(info.Tables),
				Shape3DBottom = ConvertNumericValue(info.Images),
				TextBody = new IntValueSource
				{
					Reference = ConvertScaleMeasure(info.Lines)
				},
				Nodes = new DoubleValueSource
				{
					Reference = ConvertNumericValue(info.Paths)
				},
				EffectNodes = new DoubleValueSource
				{
					Reference = ConvertNumericValue(info.Charts)
				}
			};
		}

		/// <summary>
		/// Uses the same three-entry payload rule as ConvertTextStyleSet, here into AltText, and
		/// writes Theme by name.
		/// </summary>
		public static Io.ChartStyle ConvertChartStyle(DrawingContainer container)
		{
			if (container == null)
			{
				return null;
			}
			string color = null;
			if (container.Payload != null && container.Payload.Length >= 3)
			{
				color = ValueConversions.ToHexColor(container.Payload[0], container.Payload[1], container.Payload[2]);
			}
			return new Io.ChartStyle
			{
				Name = container.Theme.ToString(),
				AltText = color,
				Outline = ConvertColorValue(container.RootItems),
				OutlineAlt = ConvertColorValue(container.Items),
				Shadow = ConvertFillFormat3(container.Labels),
				Glow = ConvertEffectFormat2(container.Groups),
				OutlineCopy = ConvertColorValue(container.Outlines),
				SoftEdge = ConvertFillColor(container.Strokes),
				Reflection = ConvertStrokeColor(container.Fills),
				Theme = ConvertScaleMeasure(container.Shadows),
				Scene = ConvertMarginMeasure(container.Connectors),
				ReflectionCopy = ConvertStrokeColor(container.Effects),
				Shape3D = ConvertNumericValue(container.LeftShapes),
				Shape3DAlt = ConvertNumericValue(container.TopShapes),
				Shape3DTop = ConvertNumericValue(container.RightShapes),
				Shape3DBottom = ConvertNumericValue(container.BottomShapes),
				Shape3DSide = ConvertNumericValue(container.BackShapes),
				Shape3DDepth = ConvertNumericValue(container.FrontShapes)
			};
		}

		/// <summary>
		/// ThemeSettings is written by name; each segment or entry list contributes only its first
		/// element to its slot.
		/// </summary>
		public static ShapeFormatWithText ConvertShapeFormatWithText(DrawingModelCollections collections)
		{
			if (collections == null)
			{
				return null;
			}
			return new ShapeFormatWithText
			{
				Text = collections.ThemeSettings.ToString(),
				BackgroundColor = ConvertColorValue(collections.ShapeEntries),
				ForegroundColor = ConvertColorValue(collections.GroupEntries),
				FillStyle = ConvertFillFormat3(collections.TextEntries),
				EffectStyle = ConvertEffectFormat2(collections.FillEntries),
				TextColor = ConvertColorValue(collections.FrameEntries),
				FillColor = ConvertFillColor(collections.GuideEntries),
				OutlineColor = ConvertStrokeColor(collections.PathEntries),
				ScaleValue = ConvertScaleMeasure(collections.LayerEntries),
				MarginValue = ConvertMarginMeasure(collections.HyperlinkEntries),
				ShadowColor = ConvertStrokeColor(collections.AltPathEntries),
				Width = ConvertNumericValue(collections.LineSegments),
				Height = ConvertNumericValue(collections.CurveSegments),
				OffsetX = ConvertNumericValue(collections.ArcSegments),
				OffsetY = ConvertNumericValue(collections.CubicSegments),
				ScaleX = ConvertNumericValue(collections.CloseSegments),
				ScaleY = ConvertNumericValue(collections.QuadSegments)
			};
		}

		/// <summary>
		/// Only the first setting counts, and the rest are ignored. Its int value is stored as a
		/// double unchanged, e.g. 50 gives 50.0, not 0.5.
		/// </summary>
		public static ColorValue ConvertColorValue(List<OoSettingGroupC> settings)
		{
			if (settings == null)
			{
				return null;
			}
			if (settings.Count == 0)
			{
				return null;
			}
			return new ColorValue
			{
				Data = ToPercentValue(settings[0].Setting.Value)
			};
		}

		/// <summary>
		/// Records only that the model exists.
		/// </summary>
		public static PlaceholderFormat ConvertPlaceholderFormat(OoEmptyModelA model)
		{
			if (model == null)
			{
				return null;
			}
			return new PlaceholderFormat();
		}

		/// <summary>
		/// Null and empty lists both give null, and a non-empty list gives an empty marker.
		/// CreateFillFormat3 differs: it returns a marker for an empty list too.
		/// </summary>
		public static FillFormat3 ConvertFillFormat3(List<OoEmptyModelB> models)
		{
			if (models == null || models.Count == 0)
			{
				return null;
			}
			return new FillFormat3();
		}

		public static EffectFormat2 ConvertEffectFormat2(List<OoEmptyModelC> models)
		{
			if (models == null || models.Count == 0)
			{
				return null;
			}
			return new EffectFormat2();
		}

		public static FillColorValue ConvertFillColor(List<OoSettingGroupB> settings)
		{
			if (settings == null)
			{
				return null;
			}
			if (settings.Count == 0)
			{
				return null;
			}
			return new FillColorValue
			{
				Data = ToPercentValue(settings[0].Setting.Value)
			};
		}

		public static StrokeColorValue ConvertStrokeColor(List<OoSettingGroupA> settings)
		{
			if (settings == null)
			{
				return null;
			}
			if (settings.Count == 0)
			{
				return null;
			}
			return new StrokeColorValue
			{
				Data = ToPercentValue(settings[0].Setting.Value)
			};
		}

		/// <summary>
		/// The first value goes through FromInt; ConvertFirstScaleMeasure stores it as LongValue
		/// directly.
		/// </summary>
		public static ScaleMeasure ConvertScaleMeasure(List<OoIntSettingB> settings)
		{
			if (settings == null)
			{
				return null;
			}
			if (settings.Count == 0)
			{
				return null;
			}
			return new ScaleMeasure
			{
				Measure = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(settings[0].Value)
			};
		}

		public static MarginMeasure ConvertMarginMeasure(List<OoIntSettingA> settings)
		{
			if (settings == null)
			{
				return null;
			}
			if (settings.Count == 0)
			{
				return null;
			}
			return new MarginMeasure
			{
				Measure = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(settings[0].Value)
			};
		}

		/// <summary>
		/// The first int value becomes the DoubleValue unchanged.
		/// </summary>
		public static NumericValue ConvertNumericValue(List<OoIntSettingC> settings)
		{
			if (settings == null)
			{
				return null;
			}
			if (settings.Count == 0)
			{
				return null;
			}
			return new NumericValue
			{
				Data = new PercentValue
				{
					DoubleValue = settings[0].Value
				}
			};
		}

		/// <summary>
		/// ConvertAnchorPoint2 and ConvertAnchorOffset only record that their model exists.
		/// </summary>
		public static AnchorPoint2 ConvertAnchorPoint2(OoEmptyModelD model)
		{
			if (model == null)
			{
				return null;
			}
			return new AnchorPoint2();
		}

		public static AnchorOffset ConvertAnchorOffset(OoEmptyModelE model)
		{
			if (model == null)
			{
				return null;
			}
			return new AnchorOffset();
		}

		/// <summary>
		/// Name is copied as is. For a TextBodyProperties that BuildRelationships handled as a
		/// hyperlink, it holds the rId assigned there, because relationships are built before
		/// anchors. Id is always null. Empty Description and Hint become null, while Tooltip is
		/// copied even when empty. Wrap uses "1" as ToFlagString's second argument, and AutoFit and
		/// Locked use "0".
		/// </summary>
		public static NamedItem ConvertNamedItem(TextBodyProperties properties, FormatEntry formatEntry)
		{
			if (properties == null)
			{
				return null;
			}
			return new NamedItem
			{
				Name = properties.Name,
				Id = null,
				Kind = (string.IsNullOrEmpty(properties.Description) ? null : properties.Description),
				Key = (string.IsNullOrEmpty(properties.Hint) ? null : properties.Hint),
				Value = properties.Tooltip,
				Label = ValueConversions.ToFlagString(properties.Wrap, "1"),
				Description = ValueConversions.ToFlagString(properties.AutoFit, "0"),
				Note = ValueConversions.ToFlagString(properties.Locked, "0"),
				Pair = ConvertLabelPair(properties.TextSettings),
				Group = ConvertExtensionList(properties.ItemList, formatEntry)
			};
		}

		/// <summary>
		/// Gives the same corner mapping as ConvertInsets: A and B are the column index and offset,
		/// C and D the row index and offset.
		/// </summary>
		public static AnchorQuad ConvertAnchorQuad(AnchorMarker marker)
		{
			if (marker == null)
			{
				return null;
			}
			return new AnchorQuad
			{
				CornerA = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.ColIndex)
				},
				CornerB = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.ColOffset)
				},
				CornerC = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.RowIndex)
				},
				CornerD = new AnchorHolder
				{
					Anchor = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(marker.RowOffset)
				}
			};
		}

		/// <summary>
		/// Text goes to First and AltText to Second.
		/// </summary>
		public static LabelPair ConvertLabelPair(TextSettings settings)
		{
			if (settings == null)
			{
				return null;
			}
			return new LabelPair
			{
				First = settings.Text,
				Second = settings.AltText
			};
		}

		/// <summary>
		/// Name is the model's ClassId. An OoTransformModel gets a Value carrying its transform's
		/// Name only when Transform is set. An OoTextModel gets a Detail whose text is resolved
		/// through StyleIdResolver.ResolveName with the FormatEntry. A model of neither kind gives
		/// an item with only Name.
		/// </summary>
		public static OptionItem ConvertExtension(OoModelBase model, FormatEntry formatEntry)
		{
			if (model == null)
			{
				return null;
			}
			OptionValue value = null;
			if (model is OoTransformModel && (model as OoTransformModel).Transform != null)
			{
				value = new OptionValue();
				value.Text = (model as OoTransformModel).Transform.Name;
			}
			OptionDetail detail = null;
			if (model is OoTextModel textModel)
			{
				detail = new OptionDetail();
				detail.Text = StyleIdResolver.ResolveName(formatEntry, textModel.Text);
			}
			return new OptionItem
			{
				Name = model.ClassId,
				Value = ((model is OoTransformModel) ? value : null),
				Detail = ((model is OoTextModel) ? detail : null)
			};
		}

		/// <summary>
		/// Items is iterated without a null check. Every element yields an entry, and a null
		/// element yields a null entry. An empty list still gives a group holding an empty list,
		/// unlike the converters that return null for empty input.
		/// </summary>
		public static OptionGroup ConvertExtensionList(ShapeItemList list, FormatEntry formatEntry)
		{
			if (list == null)
			{
				return null;
			}
			List<OptionItem> items = new List<OptionItem>();
			foreach (OoModelBase item in list.Items)
			{
				items.Add(ConvertExtension(item, formatEntry));
			}
			return new OptionGroup
			{
				List = new OptionList
				{
					Items = items
				}
			};
		}

		/// <summary>
		/// Copies four flags and the payload. The payload has to be null or a JObject, since
		/// casting any other type throws. extraPayload decides FlagSet: a boxed int sets Count, a
		/// boxed bool sets Flag, and anything else, including null, leaves FlagSet unset. Each call
		/// builds a new object, but Extras refers to the shape's own payload object.
		/// </summary>
		private static ExtensionFlags ConvertExtensionFlags(AnchoredShape shape)
		{
			if (shape == null)
			{
				return null;
			}
			ExtensionFlags flags = new ExtensionFlags
			{
				FlagB = shape.selectable,
				FlagC = shape.printable,
				Extras = (JObject)shape.payload,
				FlagA = shape.lockedOverride,
				FlagD = shape.visibleOverride
			};
			// Example: an extraPayload of 3 gives FlagSet.Count 3, true gives FlagSet.Flag true,
			// and a string gives no FlagSet.
			object extra = shape.extraPayload;
			if (extra is int count)
			{
				flags.FlagSet = new FlagSet
				{
					Count = count
				};
			}
			else
			{
				extra = shape.extraPayload;
				if (extra is bool flag)
				{
					flags.FlagSet = new FlagSet
					{
						Flag = flag
					};
				}
			}
			return flags;
		}

		/// <summary>
		/// Converts the group's reference first. For a ShapeGroupInfo whose reference produced
		/// shape content, it then replaces that content's geometry, color info and effects with
		/// slicer values. The string Reference read through ShapeGroupInfo is a different member
		/// from the ShapeReference3 reached as group.Reference.
		/// </summary>
		public static Io.TextFormat2 ConvertSlicerShape(ShapeGroup2 group, FormatEntry formatEntry)
		{
			if (group == null)
			{
				return null;
			}
			Io.TextStyle style = ConvertSlicerBase(group.Reference, formatEntry);
			if (group is ShapeGroupInfo && style != null && style.PatternData != null)
			{
				style.PatternData.Geometry = ConvertSlicerGeometry(group as ShapeGroupInfo);
				// ColorInfo is written with all four values set to 0, whatever the source held.
				style.PatternData.ColorInfo = new ShapeAnchor2
				{
					Fill = new GradientStops
					{
						Start = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(0),
						End = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(0)
					},
					Outline = new ColorRange
					{
						Low = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(0),
						High = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(0)
					}
				};
				// The effects carry one series binding, named with the slicer namespace URI, whose
				// formula text is the ShapeGroupInfo's Reference. With no Binding set,
				// ConvertEffectSettings leaves Value null.
				style.PatternData.Effects = ConvertShapeEffects(new ChartSeriesSet
				{
					Series = new ChartSeriesBinding
					{
						Name = "http://schemas.microsoft.com/office/drawing/2010/slicer",
						Reference = new ChartFormulaRef
						{
							Formula = (group as ShapeGroupInfo).Reference
						}
					}
				});
			}
			return new Io.TextFormat2
			{
				Style = style,
				Defaults = new TextDefaults()
			};
		}

		/// <summary>
		/// Walks Reference.Geometry.Transform, guarding each step. Tag is "1" only when the
		/// transform exists and is linked. PathData is created only when Ligatures or Numbered is
		/// set, and then reports each as "1" or "0", e.g. Ligatures true and Numbered false give
		/// Offset "1" and Scale "0". Path itself is always created. Id is fixed at 2, and Label is
		/// the group's Reference, or empty when info is null.
		/// </summary>
		private static ShapeGeometry2 ConvertSlicerGeometry(ShapeGroupInfo info)
		{
			bool hasTransform = info != null && ((ShapeGroup2)info).Reference?.Geometry != null && ((ShapeGroup2)info).Reference.Geometry.Transform != null;
			bool hasBounds = hasTransform && ((ShapeGroup2)info).Reference.Geometry.Transform.Transform != null;
			bool hasData = hasTransform && ((ShapeGroup2)info).Reference.Geometry.Transform.TransformData != null && ((ShapeGroup2)info).Reference.Geometry.Transform.TransformData.Flags != null;
			bool linked = false;
			bool hasFlags = hasData && (((ShapeGroup2)info).Reference.Geometry.Transform.TransformData.Flags.Ligatures || ((ShapeGroup2)info).Reference.Geometry.Transform.TransformData.Flags.Numbered);
			bool ligatures = false;
			bool numbered = false;
			if (hasBounds && ((ShapeGroup2)info).Reference.Geometry.Transform.Transform.IsLinked)
			{
				linked = true;
			}
			if (hasFlags)
			{
				if (((ShapeGroup2)info).Reference.Geometry.Transform.TransformData.Flags.Ligatures)
				{
					ligatures = true;
				}
				if (((ShapeGroup2)info).Reference.Geometry.Transform.TransformData.Flags.Numbered)
				{
					numbered = true;
				}
			}
			return new ShapeGeometry2
			{
				Bounds = new ShapeMetadata
				{
					Id = new GrapeCity.Documents.Excel.AutoIo.IntegerValue(2),
					Label = ((info != null) ? info.Reference : ""),
					Tag = (linked ? "1" : "0")
				},
				Path = new GeometryPath
				{
					PathData = (hasFlags ? new PathProperties
					{
						Offset = (ligatures ? "1" : "0"),
						Scale = (numbered ? "1" : "0")
					} : null)
				}
			};
		}

		/// <summary>
		/// Converts both anchor kinds a slicer reference may hold. ConvertOneCellAnchor and
		/// ConvertGraphicFrame call ConvertSlicerShape on their Grouping, so conversion can recurse
		/// through nested references until one of them is null.
		/// </summary>
		public static Io.TextStyle ConvertSlicerBase(ShapeReference3 reference, FormatEntry formatEntry)
		{
			if (reference == null)
			{
				return null;
			}
			return new Io.TextStyle
			{
				Content = reference.Identifier,
				Fill = ConvertOneCellAnchor(reference.TwoCellAnchor, formatEntry),
				Line = ConvertGraphicFrame(reference.OneCellAnchor, formatEntry),
				PatternData = ConvertShapeContent(reference.Geometry, formatEntry),
				Shadow = ConvertShapeAnchor(reference.Chart, formatEntry)
			};
		}

		/// <summary>
		/// Spreads a shape object across thirty slots. Parent, Group and SmartArt each lead back
		/// into ConvertShapeGroup, so nested shape objects convert recursively, and the recursion
		/// stops only where those members are null. FontStyle's part formats are wrapped through
		/// ValueConversions.ToList.
		/// </summary>
		internal static Io.ShapeContainer ConvertShapeContainer(ShapeObject shape, FormatEntry formatEntry)
		{
			if (shape == null)
			{
				return null;
			}
			return new Io.ShapeContainer
			{
				Fill = ConvertShapeGroup(shape.Parent, formatEntry),
				Title = ConvertTitleText(shape.Text),
				Axis = ConvertAxisFormat(shape.Style),
				Legend = ConvertLegendFormat(shape.FillFormat),
				Plot = ConvertPlotFormat(shape.LineFormat),
				Series = ConvertEffectSet(shape.ShadowFormat),
				Format = ConvertFillWrapper(shape.Group, formatEntry),
				Border = ConvertBorderFormat(shape.Picture),
				Marker = ConvertMarkerFormat(shape.Chart),
				Label = ConvertLabelFormat(shape.Table),
				Gridlines = ConvertGroupFontSize(shape.Comment),
				TextBody = ConvertTextBodyFormat(shape.SmartArt, formatEntry),
				ErrorBars = ConvertErrorBarFormat(shape.Hyperlink),
				Trendline = ConvertTrendlineFormat(shape.MarkerStyle),
				DataPoint = ConvertAreaFormat(shape.BorderStyle),
				DataPoints = ValueConversions.ToList<PartFormats>(ConvertShapeFormatParts(shape.FontStyle)),
				SeriesData = ConvertShapeSettings(shape.ShapeStyle, formatEntry),
				Ticks = ConvertValueAxisFormat(shape.ShapeEffects, formatEntry),
				DataLabels = ConvertDataLabelsFormat(shape.TextStyle),
				ChartArea = ConvertDecorationMarker(shape.ParagraphStyle),
				Layout = ConvertLayoutFormat(shape.ListStyle),
				Shape = ConvertShapeFormat5(shape.LayoutStyle),
				View = ConvertEmphasisInfo(shape.AnchorStyle),
				Sheet = ConvertShapeAppearanceWrapper(shape.WidthStyle),
				Workbook = ConvertTextBodyWrapper(shape.HeightStyle),
				Comment = ConvertShapeAppearance(shape.PositionStyle),
				Hyperlink = ConvertHyperlinkFormat(shape.ExtensionStyle),
				Image = ConvertImageFormat(shape.ExtensionData),
				Connector = ConvertConnectorFormat(shape.ExtensionList),
				Group = ConvertGroupFormat2(shape.Extension)
			};
		}

		/// <summary>
		/// The two item lists become the primary and secondary entry lists. Plot, legend and title
		/// details and the series entries go through their own converters.
		/// </summary>
		internal static ChartElementData ConvertChartElementData(ChartModel model)
		{
			if (model == null)
			{
				return null;
			}
			return new ChartElementData
			{
				PrimaryAxis = ConvertEntryList(model.Items),
				SecondaryAxis = ConvertEntryList(model.SecondaryItems),
				Effects = ConvertEffectWrapper(model.PlotDetails),
				DataLabels = ConvertDataLabelList(model.LegendDetails),
				LabelStyle = ConvertLabelData(model.TitleText),
				SeriesList = ConvertChartSeriesList(model.Entries)
			};
		}

		/// <summary>
		/// Wraps exactly one converted container in the group's child list.
		/// </summary>
		internal static Io.ShapeGroup ConvertShapeGroup(ShapeObject shape, FormatEntry formatEntry)
		{
			if (shape == null)
			{
				return null;
			}
			return new Io.ShapeGroup
			{
				Children = new List<Io.ShapeContainer>
				{
					ConvertShapeContainer(shape, formatEntry)
				}
			};
		}

		/// <summary>
		/// Maps each chart style element to its converter. PlotArea goes through
		/// ConvertValueAxisFormat and so receives the FormatEntry.
		/// </summary>
		internal static ChartFormat2 ConvertChartFormat2(Oo.ChartStyle style, FormatEntry formatEntry)
		{
			if (style == null)
			{
				return null;
			}
			return new ChartFormat2
			{
				Format = ConvertErrorBarFormat(style.Title),
				Data = ConvertValueAxisFormat(style.PlotArea, formatEntry),
				Options = ConvertDataLabelsFormat(style.Legend),
				Axis = ConvertShapeFormat5(style.Axis),
				Grid = ConvertShapeAppearanceWrapper(style.Series),
				Legend = ConvertTextBodyWrapper(style.DataLabels),
				Marker = ConvertShapeAppearance(style.Gridlines),
				Title = ConvertImageFormat(style.Markers)
			};
		}

		internal static ElementFormat ConvertElementFormat(ChartSeriesOptions2 options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			return new ElementFormat
			{
				Outline = ConvertStrokeStyle(options.Display),
				TextStyle = ConvertTextStyle4(options.Labels),
				Shadow = ConvertShadowFormat(options.Trend, formatEntry),
				Layout = ConvertOptionGroup(options.Color, formatEntry)
			};
		}

		/// <summary>
		/// Both offsets become segments, and the start and end become part formats. Blur radius,
		/// distance and angle go through ToIntegerValue, and Matte is written by name.
		/// </summary>
		internal static PlotArea ConvertPlotArea(ShapeEffectOptions options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			return new PlotArea
			{
				Series = ConvertSegment(options.Offset),
				Secondary = ConvertSegment(options.SecondaryOffset),
				Primary = ConvertShapePropertiesParts(options.Start),
				Labels = ConvertShapePropertiesParts(options.End),
				Layout = ConvertOptionGroup(options.Color, formatEntry),
				Top = ToIntegerValue(options.BlurRadius),
				Bottom = ToIntegerValue(options.Distance),
				Right = ToIntegerValue(options.Angle),
				Name = options.Matte.ToString()
			};
		}

		/// <summary>
		/// Text?.ToString leaves a null text null.
		/// </summary>
		internal static TitleText ConvertTitleText(ShapeText2 text)
		{
			if (text == null)
			{
				return null;
			}
			return new TitleText
			{
				Text = text.Text?.ToString()
			};
		}

		internal static AxisFormat ConvertAxisFormat(ShapeSizeLimit limit)
		{
			if (limit == null)
			{
				return null;
			}
			return new AxisFormat
			{
				Style = ToPercentValue(limit.Limits.Value)
			};
		}

		/// <summary>
		/// LegendFormat and PlotFormat only record that their input exists.
		/// </summary>
		internal static LegendFormat ConvertLegendFormat(ShapeSnapshot snapshot)
		{
			if (snapshot == null)
			{
				return null;
			}
			return new LegendFormat();
		}

		internal static PlotFormat ConvertPlotFormat(ShapeBookmark bookmark)
		{
			if (bookmark == null)
			{
				return null;
			}
			return new PlotFormat();
		}

		/// <summary>
		/// Builds six part-format slots from an effect set; its Effect member feeds Bevel and its
		/// Reflection member feeds ThreeD.
		/// </summary>
		internal static PartFormats ConvertEffectSet(ShapeEffectSet effectSet)
		{
			if (effectSet == null)
			{
				return null;
			}
			return new PartFormats
			{
				Border = ConvertShapeStyle(effectSet.Fill),
				Shadow = ConvertTextStyleSet(effectSet.Line),
				Glow = ConvertChartFormat(effectSet.Shadow),
				Reflection = ConvertChartStyle(effectSet.Glow),
				Bevel = ConvertFontProps(effectSet.Effect),
				ThreeD = ConvertShapeFormatWithText(effectSet.Reflection)
			};
		}

		/// <summary>
		/// Converts the group's shape object through ConvertShapeGroup, continuing the container
		/// recursion.
		/// </summary>
		internal static FillWrapper ConvertFillWrapper(Oo.ShapeGroup group, FormatEntry formatEntry)
		{
			if (group == null)
			{
				return null;
			}
			return new FillWrapper
			{
				Fill = ConvertShapeGroup(group.ShapeObject, formatEntry)
			};
		}

		/// <summary>
		/// Only the Limits value is carried, as the percent Stroke.
		/// </summary>
		internal static BorderFormat ConvertBorderFormat(ShapeRenderOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new BorderFormat
			{
				Stroke = ToPercentValue(options.Limits.Value)
			};
		}

		internal static MarkerFormat ConvertMarkerFormat(ShapeTimeOffset offset)
		{
			if (offset == null)
			{
				return null;
			}
			return new MarkerFormat
			{
				Fill = ToIntegerValue(offset.Duration)
			};
		}

		internal static LabelFormat ConvertLabelFormat(ShapeIndex index)
		{
			if (index == null)
			{
				return null;
			}
			return new LabelFormat
			{
				Font = ToPercentValue(index.Index)
			};
		}

		internal static FontSize ConvertGroupFontSize(ShapeGroupData data)
		{
			if (data == null)
			{
				return null;
			}
			return new FontSize
			{
				Value = ToPercentValue(data.Limits.Value)
			};
		}

		/// <summary>
		/// Converts the reference's shape object recursively and writes Transform by its ToString.
		/// </summary>
		internal static TextBodyFormat ConvertTextBodyFormat(ShapeReference2 reference, FormatEntry formatEntry)
		{
			if (reference == null)
			{
				return null;
			}
			return new TextBodyFormat
			{
				Properties = ConvertShapeGroup(reference.ShapeObject, formatEntry),
				Content = reference.Transform.ToString()
			};
		}

		/// <summary>
		/// Offset is widened to an integer value, and Visible is always written, as "1" or "0".
		/// </summary>
		internal static ErrorBarFormat ConvertErrorBarFormat(ScaleOptions2 options)
		{
			if (options == null)
			{
				return null;
			}
			return new ErrorBarFormat
			{
				Color = ToIntegerValue(options.Offset),
				Caption = (options.Visible ? "1" : "0")
			};
		}

		/// <summary>
		/// Outline and Shadow become part formats, and Enabled is always written, as "1" or "0".
		/// </summary>
		internal static TrendlineFormat ConvertTrendlineFormat(GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet borderSet)
		{
			if (borderSet == null)
			{
				return null;
			}
			return new TrendlineFormat
			{
				Start = ConvertShapePropertiesParts(borderSet.Outline),
				End = ConvertShapePropertiesParts(borderSet.Shadow),
				Name = (borderSet.Enabled ? "1" : "0")
			};
		}

		/// <summary>
		/// Uses the chart-specific converters ConvertChartSeriesHolder, ConvertChartShapeRun and
		/// ConvertChartSidePair. They write flags as "1" or "0" and do not pull image ids into a
		/// family name.
		/// </summary>
		internal static ShapeSettings ConvertShapeSettings(ShapeStyle3 style, FormatEntry formatEntry)
		{
			if (style == null)
			{
				return null;
			}
			return new ShapeSettings
			{
				Shapes = ConvertPlotAreaMarker(style.FillFormat),
				Group = ConvertFloorParts(style.LineFormat),
				Transform = ConvertChartSeriesHolder(style.ShadowFormat),
				Drawing = ConvertChartShapeRun(style.GlowFormat, formatEntry),
				TextBox = ConvertChartSidePair(style.ReflectionFormat),
				Layout = ConvertChartPlaceholder(style.SoftEdgeFormat)
			};
		}

		/// <summary>
		/// Uses the same chart-specific converters as ConvertShapeSettings and also writes
		/// Transform3D by name.
		/// </summary>
		internal static ValueAxisFormat ConvertValueAxisFormat(Oo.ShapeEffects effects, FormatEntry formatEntry)
		{
			if (effects == null)
			{
				return null;
			}
			return new ValueAxisFormat
			{
				Data = ConvertPlotAreaMarker(effects.FillFormat),
				Categories = ConvertFloorParts(effects.LineFormat),
				Interval = ConvertChartSeriesHolder(effects.ShadowFormat),
				Offset = ConvertChartShapeRun(effects.GlowFormat, formatEntry),
				Markers = ConvertChartSidePair(effects.ReflectionFormat),
				Orientation = ConvertChartPlaceholder(effects.SoftEdgeFormat),
				Name = effects.Transform3D.ToString()
			};
		}

		/// <summary>
		/// Six effect slots plus Angle, which is widened to an integer value.
		/// </summary>
		internal static DataLabelsFormat ConvertDataLabelsFormat(Oo.TextFormat2 format)
		{
			if (format == null)
			{
				return null;
			}
			return new DataLabelsFormat
			{
				Position = ConvertShapeStyle(format.Fill),
				Format = ConvertTextStyleSet(format.Line),
				Alignment = ConvertChartFormat(format.Glow),
				Offset = ConvertChartStyle(format.Shadow),
				Spacing = ConvertFontProps(format.Effects),
				Visibility = ConvertShapeFormatWithText(format.Reflection),
				Fill = ToIntegerValue(format.Angle)
			};
		}

		internal static DecorationMarker ConvertDecorationMarker(PlaceholderOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new DecorationMarker();
		}

		/// <summary>
		/// Gap becomes an integer value, and Left and Right become the percent Width and Height.
		/// </summary>
		internal static LayoutFormat ConvertLayoutFormat(ErrorBarOptions2 options)
		{
			if (options == null)
			{
				return null;
			}
			return new LayoutFormat
			{
				Area = ToIntegerValue(options.Gap),
				Width = ToPercentValue(options.Left.Value),
				Height = ToPercentValue(options.Right.Value)
			};
		}

		/// <summary>
		/// Six effect slots, plus Width, Height and Depth as integer values.
		/// </summary>
		internal static ShapeFormat5 ConvertShapeFormat5(ChartSeriesFormat format)
		{
			if (format == null)
			{
				return null;
			}
			return new ShapeFormat5
			{
				Position = ConvertShapeStyle(format.Fill),
				Size = ConvertTextStyleSet(format.Line),
				Rotation = ConvertChartFormat(format.Glow),
				Flip = ConvertChartStyle(format.Shadow),
				Anchor = ConvertFontProps(format.Effects),
				Margin = ConvertShapeFormatWithText(format.Reflection),
				LineColor = ToIntegerValue(format.Width),
				FillColor = ToIntegerValue(format.Height),
				ShadowColor = ToIntegerValue(format.Depth)
			};
		}

		internal static EmphasisInfo ConvertEmphasisInfo(GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions padding)
		{
			if (padding == null)
			{
				return null;
			}
			return new EmphasisInfo
			{
				Bold = ToPercentValue(padding.Top.Value),
				Italic = ToPercentValue(padding.Bottom.Value)
			};
		}

		/// <summary>
		/// Kind is always written by name, and Visible as "1" or "0"; MinBound and MaxBound become
		/// percent values.
		/// </summary>
		internal static ShapeAppearanceWrapper ConvertShapeAppearanceWrapper(ChartPlotOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new ShapeAppearanceWrapper
			{
				Layout = ConvertShapeStyle(options.Fill),
				Transform = ConvertTextStyleSet(options.Line),
				Connector = ConvertChartFormat(options.Glow),
				Anchor = ConvertChartStyle(options.Shadow),
				Guide = ConvertFontProps(options.Effects),
				Hyperlink = ConvertShapeFormatWithText(options.Reflection),
				PrimaryFill = ToIntegerValue(options.Opacity),
				SecondaryFill = ToIntegerValue(options.Scale),
				TertiaryFill = ToIntegerValue(options.Rank),
				LineStyle = ToPercentValue(options.MinBound.Value),
				DashStyle = ToPercentValue(options.MaxBound.Value),
				ShadowColor = ToIntegerValue(options.Spacing),
				GlowColor = ToIntegerValue(options.Order),
				AltTitle = options.Kind.ToString(),
				AltDescription = (options.Visible ? "1" : "0")
			};
		}

		internal static TextBodyWrapper2 ConvertTextBodyWrapper(ChartLegendOptions2 options)
		{
			if (options == null)
			{
				return null;
			}
			return new TextBodyWrapper2
			{
				Layout = ConvertShapeStyle(options.Fill),
				Transform = ConvertTextStyleSet(options.Line),
				Connector = ConvertChartFormat(options.Glow),
				Anchor = ConvertChartStyle(options.Shadow),
				Guide = ConvertFontProps(options.Effects),
				Hyperlink = ConvertShapeFormatWithText(options.Reflection),
				Caption = options.Layout.ToString(),
				Padding = ToIntegerValue(options.Offset),
				Spacing = ToIntegerValue(options.Position)
			};
		}

		/// <summary>
		/// Enabled is always written as "1" or "0", and Mode by name.
		/// </summary>
		internal static ShapeAppearance ConvertShapeAppearance(ChartTextOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new ShapeAppearance
			{
				Fill = ToIntegerValue(options.Timeout),
				Outline = ToPercentValue(options.Start.Value),
				Shadow = ToPercentValue(options.End.Value),
				Glow = ToPercentValue(options.Step.Value),
				SoftEdge = ToPercentValue(options.Range.Value),
				Reflection = ToIntegerValue(options.Delay),
				Bevel = ToIntegerValue(options.Repeat),
				Scene = ToIntegerValue(options.Interval),
				Texture = ToPercentValue(options.Left.Value),
				Pattern = ToPercentValue(options.Right.Value),
				Effect = ToIntegerValue(options.Top),
				Highlight = ToIntegerValue(options.Bottom),
				Title = options.Mode.ToString(),
				Description = (options.Enabled ? "1" : "0")
			};
		}

		internal static HyperlinkFormat ConvertHyperlinkFormat(RangeSpacing spacing)
		{
			if (spacing == null)
			{
				return null;
			}
			return new HyperlinkFormat
			{
				Address = ToPercentValue(spacing.Start.Value),
				Target = ToPercentValue(spacing.End.Value)
			};
		}

		internal static ImageFormat ConvertImageFormat(PositionOffset offset)
		{
			if (offset == null)
			{
				return null;
			}
			return new ImageFormat
			{
				Source = ToIntegerValue(offset.Value)
			};
		}

		internal static ConnectorFormat ConvertConnectorFormat(BorderSpacing spacing)
		{
			if (spacing == null)
			{
				return null;
			}
			return new ConnectorFormat
			{
				Start = ToIntegerValue(spacing.Index),
				End = ToPercentValue(spacing.Style.Value)
			};
		}

		/// <summary>
		/// Start and End become percent values, and Rows, Columns, Min and Max become integer
		/// values.
		/// </summary>
		internal static GroupFormat2 ConvertGroupFormat2(ChartGridOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new GroupFormat2
			{
				Fill = ToPercentValue(options.Start.Value),
				Line = ToPercentValue(options.End.Value),
				Shadow = ToIntegerValue(options.Rows),
				Glow = ToIntegerValue(options.Columns),
				Outline = ToIntegerValue(options.Min),
				Effects = ToIntegerValue(options.Max)
			};
		}

		/// <summary>
		/// Unlike ConvertGroupList, only a null list gives null; the items are mapped through
		/// ConvertValueTag by ValueConversions.SelectList.
		/// </summary>
		internal static GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList ConvertEntryList(NameValueList list)
		{
			if (list == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList
			{
				Entries = ValueConversions.SelectList(list.Items, new Func<Oo.NameValuePair, ValueTag>(ConvertValueTag))
			};
		}

		/// <summary>
		/// Only the first text style and the first paragraph style are converted.
		/// </summary>
		internal static EffectWrapper ConvertEffectWrapper(StyleList styles)
		{
			if (styles == null)
			{
				return null;
			}
			return new EffectWrapper
			{
				Shadow = ConvertFirstShadow(styles.TextStyles),
				Glow = ConvertFirstGlow(styles.ParagraphStyles)
			};
		}

		internal static DataLabelList ConvertDataLabelList(StyleSet styleSet)
		{
			if (styleSet == null)
			{
				return null;
			}
			return new DataLabelList
			{
				Labels = ValueConversions.SelectList(styleSet.LinkedStyles, new Func<LinkedStyle, DataLabel>(ConvertDataLabel))
			};
		}

		/// <summary>
		/// Each string becomes a text-valued IntegerValue, and a null string gives no value.
		/// </summary>
		internal static LabelData ConvertLabelData(Oo.FontSettings settings)
		{
			if (settings == null)
			{
				return null;
			}
			return new LabelData
			{
				Font = ToTextValue(settings.Family),
				Background = ToTextValue(settings.Size),
				Border = ToTextValue(settings.Color),
				Padding = ToTextValue(settings.Style)
			};
		}

		internal static ChartSeriesList ConvertChartSeriesList(List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry> entries)
		{
			if (entries == null)
			{
				return null;
			}
			return new ChartSeriesList
			{
				Series = ValueConversions.SelectList(entries, new Func<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry, ChartSeriesEntry>(ConvertChartSeriesEntry))
			};
		}

		/// <summary>
		/// Offset and Length become integer values, Kind is written by name, and the two flags are
		/// always written, as "1" or "0".
		/// </summary>
		internal static ChartSeriesEntry ConvertChartSeriesEntry(GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry entry)
		{
			if (entry == null)
			{
				return null;
			}
			return new ChartSeriesEntry
			{
				Color = ToIntegerValue(entry.Offset),
				Background = ToIntegerValue(entry.Length),
				Font = entry.Kind.ToString(),
				Language = (entry.IsVisible ? "1" : "0"),
				Alignment = (entry.IsLocked ? "1" : "0")
			};
		}

		internal static StrokeStyle ConvertStrokeStyle(ChartDisplayOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new StrokeStyle
			{
				Effects = ConvertColorScheme(options.LabelFormat),
				Name = options.ErrorBars.ToString(),
				Brush = ToIntegerValue(options.Count),
				Pen = ToPercentValue(options.Limits.Value)
			};
		}

		internal static TextStyle4 ConvertTextStyle4(ChartLabelOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new TextStyle4
			{
				Effects = ConvertColorScheme(options.Format),
				Text = options.Label.ToString(),
				Font = options.Marker.ToString()
			};
		}

		/// <summary>
		/// Axis becomes corner radii, Marker and Secondary become padding, and Color becomes the
		/// option group.
		/// </summary>
		internal static ShadowFormat ConvertShadowFormat(ChartTrendOptions options, FormatEntry formatEntry)
		{
			if (options == null)
			{
				return null;
			}
			return new ShadowFormat
			{
				Corners = ConvertCornerRadii(options.Axis),
				Inner = ConvertPadding(options.Marker),
				Outer = ConvertPadding(options.Secondary),
				Frame = ConvertOptionGroup(options.Color, formatEntry)
			};
		}

		internal static OptionGroup ConvertOptionGroup(ShapeItemList list, FormatEntry formatEntry)
		{
			if (list == null)
			{
				return null;
			}
			return new OptionGroup
			{
				List = ConvertOptionList(list.Items, formatEntry)
			};
		}

		internal static Segment ConvertSegment(ShapeOffset offset)
		{
			if (offset == null)
			{
				return null;
			}
			return new Segment
			{
				Start = ToIntegerValue(offset.Horizontal),
				End = ToIntegerValue(offset.Vertical),
				Label = offset.ShapeType.ToString()
			};
		}

		/// <summary>
		/// int arguments widen to long implicitly, so this one helper serves both widths.
		/// </summary>
		internal static IntegerValue ToIntegerValue(long value)
		{
			return new IntegerValue
			{
				LongValue = value
			};
		}

		/// <summary>
		/// Stores the int as a double unchanged; no scaling is applied.
		/// </summary>
		internal static PercentValue ToPercentValue(int value)
		{
			return new PercentValue
			{
				DoubleValue = value
			};
		}

		/// <summary>
		/// Converting long to double can round above 2^53, e.g. 9007199254740993 is stored as
		/// 9007199254740992.
		/// </summary>
		internal static PercentValue ToPercentValueLong(long value)
		{
			return new PercentValue
			{
				DoubleValue = value
			};
		}

		internal static EmptyMarker ConvertPlotAreaMarker(ChartPlotArea plotArea)
		{
			if (plotArea == null)
			{
				return null;
			}
			return new EmptyMarker();
		}

		/// <summary>
		/// Has the same fields as ConvertSeriesHolder, but Formula is always written, as "1" or
		/// "0".
		/// </summary>
		internal static SeriesHolder2 ConvertChartSeriesHolder(ChartDataSeries series)
		{
			if (series == null)
			{
				return null;
			}
			return new SeriesHolder2
			{
				Values = ConvertTrendlineValues(series.Trendlines),
				Content = ConvertLineContentBlock(series.Markers),
				Image = ConvertLabelImageData(series.Labels),
				Format = ConvertEdgeOptions(series.Colors),
				Title = series.Layout.ToString(),
				Formula = (series.IsSmooth ? "1" : "0")
			};
		}

		/// <summary>
		/// Index is widened through ToIntegerValue and Visible is always written. Style comes from
		/// ConvertChartFontSettings, which sets no FamilyName.
		/// </summary>
		internal static ShapeRun ConvertChartShapeRun(ChartDataPoint point, FormatEntry formatEntry)
		{
			if (point == null)
			{
				return null;
			}
			return new ShapeRun
			{
				Style = ConvertChartFontSettings(point.Details, formatEntry),
				Options = ConvertEdgeOptions(point.Fill3),
				Shape = ConvertChartLayoutProperties(point.Layout),
				Layout = ConvertChartLayoutOptions(point.Geometry),
				Color = ToIntegerValue(point.Index),
				Text = (point.Visible ? "1" : "0")
			};
		}

		internal static SidePair ConvertChartSidePair(ChartAxisLink link)
		{
			if (link == null)
			{
				return null;
			}
			return new SidePair
			{
				Left = ConvertShapePropertiesParts(link.Primary),
				Right = ConvertShapePropertiesParts(link.Secondary),
				Name = link.Scale.ToString()
			};
		}

		internal static PlaceholderMarker ConvertChartPlaceholder(ChartScatterElement element)
		{
			if (element == null)
			{
				return null;
			}
			return new PlaceholderMarker();
		}

		/// <summary>
		/// Only the first style in a non-empty list is converted; null and empty lists give null.
		/// </summary>
		internal static ShadowData ConvertFirstShadow(List<Oo.TextStyle> styles)
		{
			if (styles != null && styles.Count != 0)
			{
				return ConvertShadowData(styles[0]);
			}
			return null;
		}

		/// <summary>
		/// CreateSeriesList and CreateGlowData only test for null; the items themselves are not
		/// read.
		/// </summary>
		internal static ChartSeriesList CreateSeriesList(List<object> items)
		{
			if (items == null)
			{
				return null;
			}
			return new ChartSeriesList();
		}

		internal static GlowData CreateGlowData(List<object> items)
		{
			if (items == null)
			{
				return null;
			}
			return new GlowData();
		}

		internal static ThreeColorScheme ConvertColorScheme(IntTriple triple)
		{
			if (triple == null)
			{
				return null;
			}
			return new ThreeColorScheme
			{
				Primary = ToIntegerValue(triple.Primary),
				Secondary = ToIntegerValue(triple.Secondary),
				Tertiary = ToIntegerValue(triple.Tertiary)
			};
		}

		/// <summary>
		/// Primary goes to Top, Secondary to Bottom and Tertiary to Side; ConvertPadding maps the
		/// same three members to Left, Top and Right.
		/// </summary>
		internal static CornerRadii ConvertCornerRadii(LongTriple triple)
		{
			if (triple == null)
			{
				return null;
			}
			return new CornerRadii
			{
				Top = ToIntegerValue(triple.Primary),
				Bottom = ToIntegerValue(triple.Secondary),
				Side = ToIntegerValue(triple.Tertiary)
			};
		}

		internal static Padding ConvertPadding(LongTriple2 triple)
		{
			if (triple == null)
			{
				return null;
			}
			return new Padding
			{
				Left = ToIntegerValue(triple.Primary),
				Top = ToIntegerValue(triple.Secondary),
				Right = ToIntegerValue(triple.Tertiary)
			};
		}

		/// <summary>
		/// Passes the FormatEntry on to ConvertExtension for each item through
		/// ValueConversions.SelectListWith.
		/// </summary>
		internal static OptionList ConvertOptionList(List<OoModelBase> items, FormatEntry formatEntry)
		{
			if (items == null)
			{
				return null;
			}
			return new OptionList
			{
				Items = ValueConversions.SelectListWith(items, formatEntry, new Func<OoModelBase, FormatEntry, OptionItem>(ConvertExtension))
			};
		}

		/// <summary>
		/// The ConvertFirst helpers repeat the earlier list converters: they return null for a null
		/// or empty list and read only element 0.
		/// </summary>
		internal static ColorValue ConvertFirstColorValue(List<OoSettingGroupC> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new ColorValue
			{
				Data = ToPercentValue(settings[0].Setting.Value)
			};
		}

		/// <summary>
		/// CreateFillFormat3 and CreateEffectFormat2 return a marker for any non-null list,
		/// including an empty one.
		/// </summary>
		internal static FillFormat3 CreateFillFormat3(List<OoEmptyModelB> models)
		{
			if (models == null)
			{
				return null;
			}
			return new FillFormat3();
		}

		internal static EffectFormat2 CreateEffectFormat2(List<OoEmptyModelC> models)
		{
			if (models == null)
			{
				return null;
			}
			return new EffectFormat2();
		}

		internal static StrokeColorValue ConvertFirstStrokeColor(List<OoSettingGroupA> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new StrokeColorValue
			{
				Data = ToPercentValue(settings[0].Setting.Value)
			};
		}

		internal static FillColorValue ConvertFirstFillColor(List<OoSettingGroupB> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new FillColorValue
			{
				Data = ToPercentValue(settings[0].Setting.Value)
			};
		}

		internal static ScaleMeasure ConvertFirstScaleMeasure(List<OoIntSettingB> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new ScaleMeasure
			{
				Measure = new IntegerValue
				{
					LongValue = (long)settings[0].Value
				}
			};
		}

		internal static MarginMeasure ConvertFirstMarginMeasure(List<OoIntSettingA> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new MarginMeasure
			{
				Measure = new IntegerValue
				{
					LongValue = (long)settings[0].Value
				}
			};
		}

		internal static NumericValue ConvertFirstNumericValue(List<OoIntSettingC> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new NumericValue
			{
				Data = new PercentValue
				{
					DoubleValue = settings[0].Value
				}
			};
		}

		/// <summary>
		/// Sets Value from the first setting, whereas ConvertChartFormat fills Reference instead.
		/// </summary>
		internal static IntValueSource ConvertIntValueSource(List<OoIntSettingB> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new IntValueSource
			{
				Value = settings[0].Value
			};
		}

		internal static DoubleValueSource ConvertDoubleValueSource(List<OoIntSettingC> settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return null;
			}
			return new DoubleValueSource
			{
				Value = settings[0].Value
			};
		}

		internal static ValueCollection2 ConvertTrendlineValues(TrendlineList trendlines)
		{
			if (trendlines == null)
			{
				return null;
			}
			return new ValueCollection2
			{
				Items = ValueConversions.SelectList(trendlines.Items, new Func<ChartTrendline, GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint>(ConvertDataPoint))
			};
		}

		internal static ContentBlock ConvertLineContentBlock(LineFormatState state)
		{
			if (state == null)
			{
				return null;
			}
			return new ContentBlock
			{
				Color = ToIntegerValue(state.Size),
				Text = (state.Weight ? "1" : "0")
			};
		}

		internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData ConvertLabelImageData(DataLabelFormat format)
		{
			if (format == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData
			{
				Options = ConvertEdgeOptions(format.Brush),
				Source = format.Outline.ToString()
			};
		}

		internal static FormatOptions ConvertEdgeOptions(EdgeValues edges)
		{
			if (edges == null)
			{
				return null;
			}
			return new FormatOptions
			{
				Body = ToPercentValue(edges.Left.Value),
				Outline = ToPercentValue(edges.Top.Value),
				Effects = ToPercentValue(edges.Right.Value),
				Background = ToPercentValue(edges.Bottom.Value)
			};
		}

		/// <summary>
		/// Counterpart of ConvertBlipFill without FamilyName. Spacing is built from the border
		/// through ConvertSpacingInfo whenever the border is non-null.
		/// </summary>
		internal static Io.FontSettings ConvertChartFontSettings(ChartFormatting formatting, FormatEntry formatEntry)
		{
			if (formatting == null)
			{
				return null;
			}
			return new Io.FontSettings
			{
				Kerning = ConvertChartKerning(formatting.Marker),
				Size = ConvertGroupFontSize(formatting.ErrorBar),
				Spacing = ConvertSpacingInfo(formatting.Border),
				Decoration = ConvertDecorationMarker(formatting.Options),
				Emphasis = ConvertEmphasisInfo(formatting.Padding),
				Theme = ConvertOptionGroup(formatting.Font, formatEntry),
				StyleName = formatting.Kind.ToString()
			};
		}

		internal static ShapeProperties2 ConvertChartLayoutProperties(ChartSeriesLayout layout)
		{
			if (layout == null)
			{
				return null;
			}
			return new ShapeProperties2
			{
				Primary = ToIntegerValue(layout.Width),
				Secondary = ToIntegerValue(layout.Height),
				Fill = ToPercentValue(layout.Margin.Value),
				Stroke = ToPercentValue(layout.Padding.Value),
				Name = layout.Alignment.ToString(),
				Description = layout.Anchor.ToString()
			};
		}

		internal static GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions ConvertChartLayoutOptions(PlotAreaOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions
			{
				Options = ConvertEdgeOptions(options.Fill)
			};
		}

		internal static KerningInfo ConvertChartKerning(ShapeRenderOptions options)
		{
			if (options == null)
			{
				return null;
			}
			return new KerningInfo
			{
				Value = ToPercentValue(options.Limits.Value)
			};
		}

		/// <summary>
		/// Wraps the border's part formats through ValueConversions.ToList.
		/// </summary>
		internal static SpacingInfo ConvertSpacingInfo(Oo.ShapeFormat format)
		{
			if (format == null)
			{
				return null;
			}
			return new SpacingInfo
			{
				Paragraphs = ValueConversions.ToList<PartFormats>(ConvertShapeFormatParts(format))
			};
		}

		internal static GlowData ConvertFirstGlow(List<ParagraphStyle> styles)
		{
			if (styles != null && styles.Count != 0)
			{
				return ConvertGlowData(styles[0]);
			}
			return null;
		}

		/// <summary>
		/// Strings go through ToTextValue, so null members give no value, while FontFamily and
		/// FontStyle are copied as plain strings. The slot each member fills is fixed here, e.g.
		/// FontSize fills Color and FontColor fills Size; ConvertGlowData uses the same mapping.
		/// </summary>
		internal static ShadowData ConvertShadowData(Oo.TextStyle style)
		{
			if (style == null)
			{
				return null;
			}
			return new ShadowData
			{
				Anchor = ConvertDataPoint2(style.Link),
				Name = style.FontFamily,
				Color = ToTextValue(style.FontSize),
				Size = ToTextValue(style.FontColor),
				Style = style.FontStyle,
				Fill = ToTextValue(style.Alignment),
				Opacity = ToTextValue(style.Spacing)
			};
		}

		internal static DataPoint2 ConvertDataPoint2(LinkTarget target)
		{
			if (target == null)
			{
				return null;
			}
			return new DataPoint2
			{
				XValue = ToTextValue(target.Address),
				YValue = ToTextValue(target.DisplayText)
			};
		}

		/// <summary>
		/// A null string gives null, so absent text leaves its slot empty instead of holding an
		/// empty value.
		/// </summary>
		internal static IntegerValue ToTextValue(string text)
		{
			if (text == null)
			{
				return null;
			}
			return new IntegerValue
			{
				TextValue = text
			};
		}

		internal static GlowData ConvertGlowData(ParagraphStyle style)
		{
			if (style == null)
			{
				return null;
			}
			return new GlowData
			{
				Anchor = ConvertDataPoint2(style.Link),
				Name = style.FontFamily,
				Color = ToTextValue(style.FontSize),
				Size = ToTextValue(style.FontColor),
				Style = style.FontStyle,
				Fill = ToTextValue(style.Alignment),
				Opacity = ToTextValue(style.Spacing)
			};
		}

		/// <summary>
		/// The link becomes the point, and the Name goes through ToTextValue.
		/// </summary>
		internal static DataLabel ConvertDataLabel(LinkedStyle style)
		{
			if (style == null)
			{
				return null;
			}
			return new DataLabel
			{
				Point = ConvertDataPoint2(style.Link),
				Text = ToTextValue(style.Name)
			};
		}

		/// <summary>
		/// ConvertAreaFormat, ConvertShapeFormatParts, ConvertShapePropertiesParts and
		/// ConvertFloorParts each build the six-slot PartFormats from the members their source type
		/// offers; each converter's parameter type decides which slot a member fills.
		/// </summary>
		internal static PartFormats ConvertAreaFormat(ChartAreaFormat format)
		{
			if (format == null)
			{
				return null;
			}
			return new PartFormats
			{
				Border = ConvertShapeStyle(format.Fill),
				Shadow = ConvertTextStyleSet(format.Line),
				Glow = ConvertChartFormat(format.Glow),
				Reflection = ConvertChartStyle(format.Shadow),
				Bevel = ConvertFontProps(format.Effects),
				ThreeD = ConvertShapeFormatWithText(format.Reflection)
			};
		}

		internal static PartFormats ConvertShapeFormatParts(Oo.ShapeFormat format)
		{
			if (format == null)
			{
				return null;
			}
			return new PartFormats
			{
				Border = ConvertShapeStyle(format.Fill),
				Shadow = ConvertTextStyleSet(format.Line),
				Glow = ConvertChartFormat(format.Glow),
				Reflection = ConvertChartStyle(format.Shadow),
				Bevel = ConvertFontProps(format.Effects),
				ThreeD = ConvertShapeFormatWithText(format.Reflection)
			};
		}

		internal static PartFormats ConvertShapePropertiesParts(Oo.ShapeProperties properties)
		{
			if (properties == null)
			{
				return null;
			}
			return new PartFormats
			{
				Border = ConvertShapeStyle(properties.Fill),
				Shadow = ConvertTextStyleSet(properties.Line),
				Glow = ConvertChartFormat(properties.Shadow),
				Reflection = ConvertChartStyle(properties.Glow),
				Bevel = ConvertFontProps(properties.SoftEdge),
				ThreeD = ConvertShapeFormatWithText(properties.ThreeD)
			};
		}

		internal static PartFormats ConvertFloorParts(ChartFloor floor)
		{
			if (floor == null)
			{
				return null;
			}
			return new PartFormats
			{
				Border = ConvertShapeStyle(floor.Fill),
				Shadow = ConvertTextStyleSet(floor.Line),
				Glow = ConvertChartFormat(floor.Shadow),
				Reflection = ConvertChartStyle(floor.Glow),
				Bevel = ConvertFontProps(floor.SoftEdge),
				ThreeD = ConvertShapeFormatWithText(floor.ThreeD)
			};
		}
	}
}
