/*
 * Loads a chart part into a ChartObject whose parent is a GraphicFrame, creating both when no
 * chart object is passed in. Load walks the root's child elements once: it stores simple settings
 * directly and hands nested content to the objects' own Import methods. It holds the shape
 * properties back until the walk ends, then merges them with any transform the frame already has.
 * Finally it follows the part's relationships and loads the color-style and chart-style parts
 * through their own readers. The static ReadExtLst and ReadSourceExt helpers work as a pair: the
 * first walks an extension list, and the second is a callback that recognises one extension URI.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
	internal sealed class ChartReader : PackagePartReader<ChartObject>
	{
		/// <summary>
		/// Extension URI that ReadSourceExt recognises; any other ext is left for the caller to
		/// skip.
		/// </summary>
		internal const string OFFICE_2012_CHART_EXT = "{02D57815-91ED-43cb-92C2-25804820EDAC}";

		public override ChartObject Load(PackagePart packagePart, ImportContext context, ChartObject chartObject = null)
		{
			GraphicFrame graphicFrame;
			// check if chartobject is created and loaded already
			if (chartObject == null)
			{
				chartObject = new ChartObject();
				graphicFrame = new GraphicFrame(null);
				chartObject._parent = graphicFrame;
			}
			else
			{
				// A supplied chart object must already have a GraphicFrame parent, otherwise this
				// cast throws.
				graphicFrame = (GraphicFrame)chartObject._parent;
			}
			// InitChart runs for both new and reused objects, before any element is read into
			// them.
			chartObject.InitChart(context.Worksheet);
			ShapeProperties shapeProperties = null;
			using (XmlReader xmlReader = PackagePartReaderBase.GetReader(packagePart, false, false))
			{
				bool endReached = false;
				while (!endReached && xmlReader.Read())
				{
					switch (xmlReader.NodeType)
					{
						// Each handled child consumes its own element, so the first end tag seen
						// at this level closes the root and stops the walk.
						case XmlNodeType.EndElement:
							endReached = true;
							break;
						case XmlNodeType.Element:
							{
								switch (xmlReader.LocalName)
								{
									case "date1904":
										{
											chartObject._date1904 = Charts.Extensions.GetValAttributeAsBoolean(xmlReader, true);
										}
										break;
									case "lang":
										{
											chartObject._lang = Charts.Extensions.GetValAttributeAsText(xmlReader);
										}
										break;
									case "roundedCorners":
										{
											chartObject._roundedCorners = Charts.Extensions.GetValAttributeAsBoolean(xmlReader, true);
										}
										break;
									case "style":
										{
											chartObject._style = Charts.Extensions.GetValAttributeAsInt(xmlReader);
										}
										break;
									case "AlternateContent":
										{
											OpenXmlHelper.ReadAlternateContent<ChartObject>(xmlReader, chartObject, this.ChartObjectAlternateContentReader);
										}
										break;
									case "protection":
										{
											chartObject._protection = this.ReadChartProtection(xmlReader);
										}
										break;
									case "chart":
										{
											// Import is called through the ChartObjectEx type when
											// the instance is one, so chart content goes to the
											// extended chart's own reader.
											ChartObjectEx exInstance = chartObject as ChartObjectEx;
											if (exInstance != null)
											{
												exInstance.Import(xmlReader, packagePart, context);
											}
											else
											{
												chartObject.Import(xmlReader, packagePart, context);
											}
										}
										break;
									case "spPr":
										{
											// The properties are read into a temporary and only
											// applied after the loop, where they are merged with
											// the frame's existing transform.
											ShapeProperties tempProperties = new ShapeProperties(false);
											tempProperties.Import(xmlReader, packagePart, context, graphicFrame);
											shapeProperties = tempProperties;
										}
										break;
									case "txPr":
										{
											graphicFrame._txBody = new TextDocument(true);
											graphicFrame._txBody.ReadBody(xmlReader, packagePart, context, context.Worksheet, false);
										}
										break;
									case "userShapes":
										{
											string relationshipId = null;
											if (xmlReader.MoveToFirstAttribute())
											{
												do
												{
													if (xmlReader.LocalName == "id")
													{
														// The id is accepted from either relationship
														// namespace; the first matching attribute wins and
														// ends the attribute scan.
														if (xmlReader.NamespaceURI == "http://schemas.openxmlformats.org/package/2006/relationships" || xmlReader.NamespaceURI == "http://schemas.openxmlformats.org/officeDocument/2006/relationships")
														{
															relationshipId = xmlReader.Value;
															break;
														}
													}
												}
												while (xmlReader.MoveToNextAttribute());
											}

											// The user shapes part is imported only when the
											// workbook's ChartEngine feature is on; relationshipId
											// stays null if no id attribute was found.
											if (context.Workbook.CompatibleFeatures.ChartEngine)
											{
												chartObject.ImportUserShapes(packagePart, relationshipId, context, context.Worksheet);
											}
											break;
										}
									// The hard casts here and under fmtOvrs mean a plain
									// ChartObject meeting either element throws
									// InvalidCastException.
									case "chartData":
										{
											// chart's extended properties.
											((ChartObjectEx)chartObject).ImportEx(xmlReader, packagePart, context);
										}
										break;
									case "fmtOvrs":
										{
											ChartObjectEx exInstance = (ChartObjectEx)chartObject;
											exInstance.FormatOverrides.Import(xmlReader, packagePart, context, exInstance);
										}
										break;
									default:
										OpenXmlHelper.IgnoreReadingElement(xmlReader);
										break;
								}
							}
							break;
						default:
							{
							}
							break;
					}
				}
			}
			// If the frame already carries a non-empty transform, that transform is kept: the
			// chart's spPr replaces the frame's properties but inherits it, and with no spPr the
			// existing properties stay. Otherwise the frame gets the properties just read, or
			// ShapeProperties.Empty when none were read, so this branch never leaves it null.
			if (graphicFrame.ShapeProperties != null && !graphicFrame.ShapeProperties._transform2D.IsEmpty())
			{
				if (shapeProperties != null)
				{
					shapeProperties._transform2D = graphicFrame.ShapeProperties._transform2D;
					graphicFrame.ShapeProperties = shapeProperties;
				}
			}
			else
				graphicFrame.ShapeProperties = shapeProperties ?? ShapeProperties.Empty;
			foreach (PackageRelationship relationship in packagePart.GetRelationships())
			{
				string relationshipType = relationship.RelationshipType;
				// Relationship types are matched by suffix with ordinal comparison, so the
				// namespace prefix of the type URI does not matter.
				if (relationshipType.EndsWith("/chartColorStyle", StringComparison.Ordinal))
				{
					ChartColorStyleReader colorStyleReader = context._xlsxReader.GetExplicitPackagePartReader<ChartColorStyleReader>();
					packagePart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, relationship);
					chartObject.ColorStyle = colorStyleReader.Load(packagePart, context);
				}
				else if (relationshipType.EndsWith("/chartStyle", StringComparison.Ordinal))
				{
					packagePart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, relationship);
					ChartStyleReader chartStyleReader = context._xlsxReader.GetExplicitPackagePartReader<ChartStyleReader>();
					chartObject.Style = chartStyleReader.Load(packagePart, context);
				}
			}
			return chartObject;
		}

		private ChartProtection ReadChartProtection(XmlReader reader)
		{
			// Starts from Default and clears one flag for each known child whose val parses to
			// false. For example, a chartObject child whose val parses to false clears ChartObject
			// and leaves the other bits of Default unchanged.
			ChartProtection protection = ChartProtection.Default;
			bool endReached = false;
			while (!endReached && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						endReached = true;
						break;
					case XmlNodeType.Element:
						{
							switch (reader.LocalName)
							{
								case "chartObject":
									if (!OpenXmlHelper.ParseBoolean(reader.GetAttribute("val"), true))
									{
										protection &= ~ChartProtection.ChartObject;
									}
									break;
								case "data":
									if (!OpenXmlHelper.ParseBoolean(reader.GetAttribute("val"), true))
									{
										protection &= ~ChartProtection.Data;
									}
									break;
								case "formatting":
									if (!OpenXmlHelper.ParseBoolean(reader.GetAttribute("val"), true))
									{
										protection &= ~ChartProtection.Formatting;
									}
									break;
								case "selection":
									if (!OpenXmlHelper.ParseBoolean(reader.GetAttribute("val"), true))
									{
										protection &= ~ChartProtection.Selection;
									}
									break;
								case "userInterface":
									if (!OpenXmlHelper.ParseBoolean(reader.GetAttribute("val"), true))
									{
										protection &= ~ChartProtection.UserInterface;
									}
									break;
								default: break;
							}
						}
						break;
					default:
						{
						}
						break;
				}
			}
			return protection;
		}

		private void ChartObjectAlternateContentReader(XmlReader reader, ChartObject chartObject)
		{
			// Callback for ReadAlternateContent. Only a style element in the 2007/8/2 chart
			// namespace is applied, overwriting _style; other elements are left untouched here.
			switch (reader.LocalName)
			{
				case "style":
					if (reader.NamespaceURI == "http://schemas.microsoft.com/office/drawing/2007/8/2/chart")
					{
						chartObject._style = Charts.Extensions.GetValAttributeAsInt(reader);
					}
					break;
			}
		}

		/// <summary>
		/// Returns true when the ext's uri equals OFFICE_2012_CHART_EXT, meaning the element was
		/// consumed, even if it was empty. Any other uri returns false with refersTo and filterRef
		/// still null, so the caller skips the element.
		/// </summary>
		internal static bool ReadSourceExt(XmlReader reader, PackagePart packagePart, ImportContext context, string uri, out string refersTo, out string filterRef)
		{
			refersTo = null;
			filterRef = null;
			if (uri == OFFICE_2012_CHART_EXT)
			{
				// This ext contains reference where data come from.
				if (!reader.IsEmptyElement)
				{
					bool isFilter;
					bool endReached = false;
					while (!endReached && reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.EndElement:
								endReached = true;
								break;
							case XmlNodeType.Element:
								{
									switch (reader.LocalName)
									{
										// formulaRef and fullRef feed refersTo, while levelRef
										// feeds filterRef; if several appear, the last sqref read
										// wins.
										case "formulaRef":
											isFilter = false;
											break;
										case "fullRef":
											isFilter = false;
											break;
										case "levelRef":
											isFilter = true;
											break;
										default:
											OpenXmlHelper.IgnoreReadingElement(reader);
											// continue applies to the enclosing while loop, so an
											// unknown child is skipped without reaching the sqref
											// scan below.
											continue;
									}
									if (!reader.IsEmptyElement)
									{
										bool innerEndReached = false;
										while (!innerEndReached && reader.Read())
										{
											switch (reader.NodeType)
											{
												case XmlNodeType.EndElement:
													innerEndReached = true;
													break;
												case XmlNodeType.Element:
													{
														switch (reader.LocalName)
														{
															case "sqref": // ST_RefNode union with ST_FormulaRef.
																if (isFilter)
																	filterRef = OpenXmlHelper.ReadContentText(reader);
																else
																	refersTo = OpenXmlHelper.ReadContentText(reader);
																break;
															default:
																OpenXmlHelper.IgnoreReadingElement(reader);
																break;
														}
													}
													break;
												default:
													{
													}
													break;
											}
										}
									}
								}
								break;
							default:
								{
								}
								break;
						}
					}
				}
				return true;// was read
			}
			return false;// Not handled anything.
		}

		/// <summary>
		/// Reads the extended attribute part of chart.
		/// </summary>
		internal static bool ReadExtLst(XmlReader reader, PackagePart packagePart, ImportContext context, Func<XmlReader, PackagePart, ImportContext, string, bool> ExtReader)
		{
			// Calls ExtReader for each ext child with its uri attribute (null when absent) and
			// skips any ext it does not handle. The result is true if at least one ext was
			// handled: with two ext children where only the second has a recognised uri, read goes
			// from false to true. An empty extLst, or input that ends before the closing tag,
			// returns false.
			if (!reader.IsEmptyElement)
			{
				bool read = false;
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							string uri = reader.GetAttribute("uri");
							bool isRead = ExtReader(reader, packagePart, context, uri);
							read |= isRead;
							if (!isRead)
							{
								OpenXmlHelper.IgnoreReadingElement(reader);
							}
							break;

						case XmlNodeType.EndElement:
							// Each ext is consumed by ExtReader or skipped, so this end tag is the
							// extLst's own.
							return read;
					}
				}
			}
			return false;
		}
	}
}
