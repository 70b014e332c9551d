/*
 * Maps line formatting, picture bullets and colours between DrawingML/VML elements and the
 * library's Word model objects, in both directions. The Read methods walk child elements by local
 * name and copy any attributes that are present onto the model. The Build/Create methods produce
 * new elements and write only values the model marks as directly set (the HasDirect flags). Colour
 * reading dispatches on element name and sets a ColorSource value; writing switches on that same
 * value. Picture bullets keep a cloned copy of their source XML for output, with relationship ids
 * read and written through relationshipIdMap and the image store.
 */
using System;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using GrapeCity.Documents.Word;
using CT = DocumentFormat.OpenXml.Drawing;
using DV = DocumentFormat.OpenXml.Vml;
using DW = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// OpenXmlプロパティとサーバコンポーネントプロパティをマッピングするユーティリティクラスです。
	/// </summary>
	internal partial class BuiltInEquationBuilder
	{
		#region 罫線

		/// <summary>
		/// Handles one child of a line-properties element at a time; the caller iterates the
		/// children. Names other than the dash and join names fall to the default branch and are
		/// treated as a fill description.
		/// </summary>
		private void ReadLineProperties(OpenXmlElement openXmlElement, LineFormatBase serverComponentObject)
		{
			switch (openXmlElement.LocalName)
			{
				case "prstDash":
					{
						PresetLineDashValues lineDashType;
						// If the val attribute is missing or not parseable, DashType keeps its
						// previous value.
						if (!TryGetEnumAttribute(openXmlElement, "val", out lineDashType))
							break;
						// Converted by a direct cast, so the model's dash values must correspond
						// one-to-one with the DrawingML preset values.
						serverComponentObject.DashType = (GrapeCity.Documents.Word.LineDashType)(lineDashType);
						break;
					}
				case "miter":
					{
						int joinLimit;
						// The join type becomes Miter even without a lim attribute; MiterJoinLimit
						// then keeps its previous value.
						if (TryGetIntAttribute(openXmlElement, "lim", out joinLimit))
						{
							serverComponentObject.MiterJoinLimit = ThousandthsToUnits(joinLimit);
						}
						serverComponentObject.JoinType = LineJoinType.Miter;
						break;
					}
				case "bevel":
					{
						serverComponentObject.JoinType = LineJoinType.Bevel;
						break;
					}
				case "round":
					{
						serverComponentObject.JoinType = LineJoinType.Round;
						break;
					}

				default:
					{
						// The fill is normalised right after it is read, so the fill object is in
						// normalised form when the next child is handled.
						TryReadFill(openXmlElement, serverComponentObject.Fill);
						FillHelper.NormalizeFill(serverComponentObject.Fill);
						break;
					}
			}

		}

		/// <summary>
		/// Extends the base element from CreateLinePropertiesElement with the custom dash, line-end
		/// and colour children. These children are appended after the ones the base method adds.
		/// </summary>
		private T BuildLineProperties<T>(GrapeCity.Documents.Word.LineFormat serverComponentObject) where T : LinePropertiesType, new()
		{
			T LinePropertyType = CreateLinePropertiesElement<T>(serverComponentObject);


			// A custom dash has no preset value, so its stops are written as a custDash child.
			// CreateLinePropertiesElement skips prstDash in this case.
			if (serverComponentObject.DashType == LineDashType.Custom)
			{
				LinePropertyType.AppendChild(CreateCustomDash(serverComponentObject.CustomDashScheme));
			}


			if (serverComponentObject.HasDirectHeadEnd)
			{
				LinePropertyType.AppendChild(CreateLineEndElement<HeadEnd>(serverComponentObject.HeadEnd));
			}

			if (serverComponentObject.MiterJoinLimit)
			{
				LinePropertyType.AppendChild(CreateLineEndElement<TailEnd>(serverComponentObject.TailEnd));
			}

			LinePropertyType.AppendChild((OpenXmlElement)serverComponentObject.Color?.Clone().Element);

			return LinePropertyType;
		}

		/// <summary>
		/// Each attribute or child is written only when its HasDirect flag is set, so inherited
		/// values are not copied into the output. Children are appended in the order fill, preset
		/// dash, join.
		/// </summary>
		private T CreateLinePropertiesElement<T>(LineFormatBase serverComponentObject) where T : LinePropertiesType, new()
		{
			var linePropertyType = new T();

			if (serverComponentObject.HasDirectFill)
				linePropertyType.AppendChild(CreateFillElement(serverComponentObject.Fill));

			if (serverComponentObject.HasDirectWidth)
				linePropertyType.Width = PointsToEmu(serverComponentObject.Width);

			if (serverComponentObject.HasDirectCompoundType)
				linePropertyType.CompoundLineType = (DocumentFormat.OpenXml.Drawing.CompoundLineValues)(serverComponentObject.CompoundType);

			if (serverComponentObject.HasDirectCapType)
				linePropertyType.CapType = (DocumentFormat.OpenXml.Drawing.LineCapValues)(serverComponentObject.CapType);

			if (serverComponentObject.HasDirectAlignment)
				linePropertyType.Alignment = (DocumentFormat.OpenXml.Drawing.PenAlignmentValues)(serverComponentObject.Alignment);

			// prstDash is written only for non-custom dash types that are directly set; custom
			// dashes are written by BuildLineProperties.
			if (serverComponentObject.DashType != LineDashType.Custom && serverComponentObject.HasDirectDashType)
			{
				linePropertyType.AppendChild(new PresetDash { Val = (DocumentFormat.OpenXml.Drawing.PresetLineDashValues)(serverComponentObject.DashType) });
			}


			if (serverComponentObject.HasDirectJoinType)
			{
				// Join types other than Miter, Round and Bevel append no join element.
				switch (serverComponentObject.JoinType)
				{
					case LineJoinType.Miter:
						// The limit goes back through UnitsToThousandths, the inverse of the
						// conversion ReadLineProperties uses for lim.
						linePropertyType.AppendChild(new CT.Miter { Limit = UnitsToThousandths(serverComponentObject.MiterJoinLimit) });
						break;
					case LineJoinType.Round:
						linePropertyType.AppendChild(new CT.Round());
						break;
					case LineJoinType.Bevel:
						linePropertyType.AppendChild(new CT.Bevel());
						break;
				}
			}

			return linePropertyType;
		}

		/// <summary>
		/// A null element leaves lineEnd untouched. Each of type, width and length is copied only
		/// when its attribute is present, so absent attributes keep the model's current values.
		/// </summary>
		private void ReadLineEnd(LineEndPropertiesType endPropertyType, LineEnd lineEnd)
		{
			if (endPropertyType == null)
				return;
			if (endPropertyType.Type != null)
				lineEnd.Type = (GrapeCity.Documents.Word.LineEndType)(endPropertyType.Type.Value);
			if (endPropertyType.Width != null)
				lineEnd.Width = (GrapeCity.Documents.Word.LineEndWidth)(endPropertyType.Width.Value);
			if (endPropertyType.Length != null)
				lineEnd.Length = (GrapeCity.Documents.Word.LineEndLength)(endPropertyType.Length.Value);
		}

		/// <summary>
		/// The inverse of ReadLineEnd: attributes are written only for values flagged as directly
		/// set, so an end with no direct values gives an empty element.
		/// </summary>
		private T CreateLineEndElement<T>(LineEnd lineEnd) where T : LineEndPropertiesType, new()
		{
			var endPropertyType = new T();
			if (lineEnd.HasDirectType)
				endPropertyType.Type = (DocumentFormat.OpenXml.Drawing.LineEndValues)(lineEnd.Type);
			if (lineEnd.HasDirectWidth)
				endPropertyType.Width = (DocumentFormat.OpenXml.Drawing.LineEndWidthValues)(lineEnd.Width);
			if (lineEnd.HasDirectLength)
				endPropertyType.Length = (DocumentFormat.OpenXml.Drawing.LineEndLengthValues)(lineEnd.Length);
			return endPropertyType;
		}

		private void ReadCustomDash(CustomDash customDash, DashStopList dashStops)
		{
			if (customDash == null) return;

			// Only ds children are read, in document order, so the stop list keeps the order of
			// the source; other children are ignored.
			foreach (var element in customDash.Elements())
			{
				if (element.LocalName == "ds")
					ReadDashStop(element as CT.DashStop, dashStops);
			}
		}

		private CustomDash CreateCustomDash(DashStopList dashStops)
		{
			var customDash = new CustomDash();

			// Stops are written in list order, one ds element per stop, so reading back gives the
			// same order.
			foreach (Word.DashStop dashStop in dashStops)
			{
				customDash.AppendChild(CreateDashStop(dashStop));
			}

			return customDash;
		}

		private void ReadDashStop(CT.DashStop dashStop, DashStopList dashStops)
		{
			if (dashStop == null)
				return;
			// A missing d or sp attribute becomes 0, so a stop is still added even when one length
			// is absent.
			float r = dashStop.DashLength.HasValue ? ThousandthsToUnits(dashStop.DashLength.Value) : 0.0f;
			float d = dashStop.SpaceLength.HasValue ? ThousandthsToUnits(dashStop.SpaceLength.Value) : 0.0f;
			dashStops.Add(r, d);
		}

		private CT.DashStop CreateDashStop(Word.DashStop dashStop)
		{
			CT.DashStop r = new CT.DashStop();
			r.DashLength = UnitsToThousandths(dashStop.DashLength);
			r.SpaceLength = UnitsToThousandths(dashStop.SpaceLength);

			return r;
		}
		#endregion

		#region VML

		/// <summary>
		/// The whole element is deep-cloned into SecondaryFormat before its children are read.
		/// CreatePictureBulletBase later writes that clone back, which keeps markup this code does
		/// not model.
		/// </summary>
		private void ReadPictureBullet(DW.PictureBulletBase openXmlElement, GrapeCity.Documents.Word.PictureBullet serverComponentObject, Boolean isNormalPicture)
		{
			if (openXmlElement == null) return;
			serverComponentObject.SecondaryFormat = new AdjustValueCollection(openXmlElement.CloneNode(true));

			foreach (var element in openXmlElement.Elements())
			{
				ReadPictureBulletElement(element, serverComponentObject, isNormalPicture);
			}
		}

		private void ReadPictureBulletElement(OpenXmlElement openXmlElement, GrapeCity.Documents.Word.PictureBullet serverComponentObject, Boolean isNormalPicture)
		{
			// Only VML shape children are read; every other child survives only through the
			// SecondaryFormat clone.
			switch (openXmlElement.LocalName)
			{
				case "shape":
					{
						ReadVmlShape(openXmlElement as DV.Shape, serverComponentObject, isNormalPicture);
						break;
					}
			}
		}

		private DW.PictureBulletBase CreatePictureBulletBase(GrapeCity.Documents.Word.PictureBullet serverComponentObject)
		{
			// When the cloned source markup exists, it is reused. Only the relationship ids of its
			// image data are changed to the image store entry for the current bytes hash, so they
			// point at the part the image is saved under.
			if (serverComponentObject.SecondaryFormat != null)
			{
				DW.PictureBulletBase pictureBullet = (DW.PictureBulletBase)serverComponentObject.SecondaryFormat.Clone().Element;
				// With no bytes hash, the clone is returned with its original relationship ids
				// unchanged.
				if (serverComponentObject.ImageData.BytesHash != null)
				{
					var dvImageDatas = pictureBullet.Descendants<DV.ImageData>();
					var imageData = serverComponentObject.ImageData;
					foreach (var dvImageData in dvImageDatas)
					{
						dvImageData.RelationshipId = imageData.GetImageStore()[imageData.BytesHash].Name;
					}
				}
				return pictureBullet;
			}
			else
			{
				// Without source markup, a minimal bullet is built: one VML shape holding one
				// image data element.
				DW.PictureBulletBase pictureBullet = new DW.PictureBulletBase();
				pictureBullet.AppendChild(CreateVmlShape(serverComponentObject));

				return pictureBullet;
			}
		}

		private void ReadVmlShape(DV.Shape DVS, GrapeCity.Documents.Word.PictureBullet serverComponentObject, Boolean isNormalPicture)
		{
			if (DVS == null)
				return;

			foreach (var element in DVS.Elements())
			{
				ReadVmlShapeElement(element, serverComponentObject, isNormalPicture);
			}
		}

		private void ReadVmlShapeElement(OpenXmlElement openXmlElement, GrapeCity.Documents.Word.PictureBullet serverComponentObject, Boolean isNormalPicture)
		{
			// Only imagedata children are read; other shape content is ignored here.
			if (openXmlElement.LocalName == "imagedata")
			{
				ReadImageData(openXmlElement as DV.ImageData, serverComponentObject.ImageData, isNormalPicture);

			}
		}

		private DV.Shape CreateVmlShape(GrapeCity.Documents.Word.PictureBullet serverComponentObject)
		{
			DV.Shape DVS = new DV.Shape();

			DVS.AppendChild(CreateImageData(serverComponentObject.ImageData));

			return DVS;
		}

		private void ReadImageData(DV.ImageData DVID, ImageData serverComponentObject, Boolean isNormalPicture)
		{
			if (DVID == null)
				return;

			// Both lookups use BuildRelationshipKey with the same isNormalPicture flag, so the
			// keys must have been stored with the same prefix rule. When both the picture id and
			// the relationship id resolve, the relationship id's hash is the one kept because it
			// is assigned second.
			if (DVID.Picture != null && relationshipIdMap.ContainsKey(BuildRelationshipKey(DVID.Picture.Value, isNormalPicture))
				)
			{
				serverComponentObject.BytesHash = relationshipIdMap[BuildRelationshipKey(DVID.Picture.Value, isNormalPicture)];
			}
			if (DVID.RelationshipId != null && relationshipIdMap.ContainsKey(BuildRelationshipKey(DVID.RelationshipId.Value, isNormalPicture)))
			{
				serverComponentObject.BytesHash = relationshipIdMap[BuildRelationshipKey(DVID.RelationshipId.Value, isNormalPicture)];
			}
			if (DVID.RelHref != null)
			{
				// Any exception while resolving the external relationship is swallowed, and Source
				// keeps its previous value.
				try
				{
					serverComponentObject.Source = currentPart.GetExternalRelationship(DVID.RelHref.Value).Uri;
				}
				catch
				{
				}
			}
			if (DVID.Title != null)
			{
				((IDrawingProperties)serverComponentObject).Title = DVID.Title.Value;
			}
		}

		/// <summary>
		/// Each relationship attribute is written from the image store entry's Name. The title is
		/// always written, as an empty string when the model has none.
		/// </summary>
		private DV.ImageData CreateImageData(ImageData serverComponentObject)
		{
			DV.ImageData DVID = new DV.ImageData();


			if (serverComponentObject.Source != null)
			{
				DVID.RelHref = serverComponentObject.GetImageStore()[serverComponentObject.Source.ToString()].Name;
			}

			if (serverComponentObject.BytesHash != null)
			{
				DVID.RelationshipId = serverComponentObject.GetImageStore()[serverComponentObject.BytesHash].Name;
			}
			DVID.Title = ((IDrawingProperties)serverComponentObject).Title ?? string.Empty;

			return DVID;
		}


		private static String BuildRelationshipKey(String key, Boolean isNormalPicture)
		{
			// A built-in picture gets a prefixed key so its ids stay separate from other ids in
			// the same map; for example, key "rId5" with isNormalPicture true gives
			// "builtIn-rId5", and with false it stays "rId5".
			return String.Format(CultureInfo.InvariantCulture, "{0}{1}", (isNormalPicture ? "builtIn-" : String.Empty), key);
		}
		#endregion

		#region Color変換

		private void ReadSolidColorChildren(OpenXmlElement openXmlElement, SolidColor serverComponentObject)
		{
			// Each child is read into the same colour object, so when there are several colour
			// children, later ones overwrite fields set by earlier ones.
			foreach (OpenXmlElement element in openXmlElement.Elements())
			{
				if (element.LocalName == "schemeClr")
				{
					ReadSchemeColor(element, serverComponentObject);
				}
				else
				{
					ReadColorElement(element, serverComponentObject);
				}
			}
		}

		/// <summary>
		/// The first child is read into ifSetSchemeClr and every later child into elseSetSchemeClr.
		/// For example, with three children, child one fills the first colour and children two and
		/// three both write to the second.
		/// </summary>
		private void ReadAlternatingColors(OpenXmlElement openXmlElement, SolidColor ifSetSchemeClr, SolidColor elseSetSchemeClr)
		{
			SolidColor colorUsedElement = ifSetSchemeClr;
			foreach (OpenXmlElement element in openXmlElement.Elements())
			{
				if (element.LocalName == "schemeClr")
				{
					ReadSchemeColor(element, colorUsedElement);
				}
				else
				{
					ReadColorElement(element, colorUsedElement);
				}
				colorUsedElement = elseSetSchemeClr;
			}
		}

		private T CreateSolidColorElement<T>(SolidColor serverComponentObject) where T : OpenXmlElement, new()
		{
			T openXmlElement = new T();
			WriteSolidColorChild(openXmlElement, serverComponentObject);
			return openXmlElement;
		}

		private void WriteSolidColorChild(OpenXmlElement openXmlElement, SolidColor ems)
		{
			// A colour of type Polygon, the value ReadSchemeColor assigns, is written back as a
			// schemeClr element; every other type goes through AppendColorElement.
			if (ems.ColorType == ColorSource.Polygon)
			{
				openXmlElement.AppendChild(CreateSchemeColor(ems));
				return;
			}

			AppendColorElement(openXmlElement, ems);
		}

		private void ReadSchemeColor(OpenXmlElement openXmlElement, SolidColor serverComponentObject)
		{
			// The type is set before the val attribute is checked, so a schemeClr without a usable
			// val still marks the colour as a scheme colour.
			serverComponentObject.ColorType = ColorSource.Polygon;
			SchemeColorValues schemeColorValues;
			if (TryGetEnumAttribute(openXmlElement, "val", out schemeColorValues))
			{
				serverComponentObject.ThemeColor = ToThemeColorId(schemeColorValues);
			}
			if (openXmlElement.HasChildren)
				ReadColorTransforms(openXmlElement, serverComponentObject.ColorAdjustments);
		}

		private SchemeColor CreateSchemeColor(SolidColor serverComponentObject)
		{
			SchemeColor schemeColor = new SchemeColor
			{
				Val = ToSchemeColorValues(serverComponentObject.ThemeColor)
			};
			// Adjustments are appended as children of schemeClr, the same place ReadSchemeColor
			// reads them from.
			schemeColor.Append(WriteColorTransforms(serverComponentObject.ColorAdjustments));
			return schemeColor;
		}

		/// <summary>
		/// Scheme values with no matching case map to None. Written back through
		/// ToSchemeColorValues, None becomes PhColor, so such values do not keep their original
		/// scheme value.
		/// </summary>
		private ThemeColorId ToThemeColorId(SchemeColorValues schemeColorValues)
		{
			switch (schemeColorValues)
			{
				case SchemeColorValues.Accent1:
					return ThemeColorId.Accent1;
				case SchemeColorValues.Accent2:
					return ThemeColorId.Accent2;
				case SchemeColorValues.Accent3:
					return ThemeColorId.Accent3;
				case SchemeColorValues.Accent4:
					return ThemeColorId.Accent4;
				case SchemeColorValues.Accent5:
					return ThemeColorId.Accent5;
				case SchemeColorValues.Accent6:
					return ThemeColorId.Accent6;
				case SchemeColorValues.Background1:
					return ThemeColorId.Background1;
				case SchemeColorValues.Background2:
					return ThemeColorId.Background2;
				case SchemeColorValues.Dark1:
					return ThemeColorId.Dark1;
				case SchemeColorValues.Dark2:
					return ThemeColorId.Dark2;
				case SchemeColorValues.FollowedHyperlink:
					return ThemeColorId.FollowedHyperlink;
				case SchemeColorValues.Hyperlink:
					return ThemeColorId.Hyperlink;
				case SchemeColorValues.Light1:
					return ThemeColorId.Light1;
				case SchemeColorValues.Light2:
					return ThemeColorId.Light2;
				case SchemeColorValues.Text1:
					return ThemeColorId.Text1;
				case SchemeColorValues.Text2:
					return ThemeColorId.Text2;
				default:
					return ThemeColorId.None;
			}
		}

		/// <summary>
		/// The reverse of ToThemeColorId. None and any unmatched id become PhColor.
		/// </summary>
		private SchemeColorValues ToSchemeColorValues(ThemeColorId themeColor)
	 	{	
			 switch (themeColor)
			{
				case ThemeColorId.Accent1:
					return SchemeColorValues.Accent1;
				case ThemeColorId.Accent2:
					return SchemeColorValues.Accent2;
				case ThemeColorId.Accent3:
					return SchemeColorValues.Accent3;
				case ThemeColorId.Accent4:
					return SchemeColorValues.Accent4;
				case ThemeColorId.Accent5:
					return SchemeColorValues.Accent5;
				case ThemeColorId.Accent6:
					return SchemeColorValues.Accent6;
				case ThemeColorId.Background1:
					return SchemeColorValues.Background1;
				case ThemeColorId.Background2:
					return SchemeColorValues.Background2;
				case ThemeColorId.Dark1:
					return SchemeColorValues.Dark1;
				case ThemeColorId.Dark2:
					return SchemeColorValues.Dark2;
				case ThemeColorId.FollowedHyperlink:
					return SchemeColorValues.FollowedHyperlink;
				case ThemeColorId.Hyperlink:
					return SchemeColorValues.Hyperlink;
				case ThemeColorId.Light1:
					return SchemeColorValues.Light1;
				case ThemeColorId.Light2:
					return SchemeColorValues.Light2;
				case ThemeColorId.Text1:
					return SchemeColorValues.Text1;
				case ThemeColorId.Text2:
					return SchemeColorValues.Text2;
				case ThemeColorId.None:
				default:
					return SchemeColorValues.PhColor;
			}
		}

		private void ReadColorChildren(OpenXmlElement openXmlElement, ColorBase serverComponentObject)
		{
			foreach (OpenXmlElement element in openXmlElement.Elements())
			{
				ReadColorElement(element, serverComponentObject);
			}
		}

		/// <summary>
		/// Children with any other local name are ignored and leave the colour unchanged.
		/// </summary>
		private void ReadColorElement(OpenXmlElement openXmlElement, ColorBase serverComponentObject)
		{
			switch (openXmlElement.LocalName)
			{
				case "hslClr":
					{
						ReadHslColor(openXmlElement as CT.HslColor, serverComponentObject);
						break;
					}
				case "prstClr":
					{
						ReadPresetColor(openXmlElement as PresetColor, serverComponentObject);
						break;
					}
				case "srgbClr":
					{
						ReadRgbColorHex(openXmlElement, serverComponentObject);
						break;
					}
				case "scrgbClr":
					{
						ReadRgbColor(openXmlElement as RgbColorModelPercentage, serverComponentObject);
						break;
					}
				case "sysClr":
					{
						ReadSystemColor(openXmlElement as SystemColor, serverComponentObject);
						break;
					}
			}
		}

		private void AppendColorElement(OpenXmlElement openXmlElement, ColorBase serverComponentObject)
		{
			// Each ColorSource value here pairs with the element name whose reader assigns it, for
			// example prstClr with Line and srgbClr with Arrow. A type with no case appends no
			// colour child.
			switch (serverComponentObject.ColorType)
			{
				case ColorSource.Ellipse:
					{
						openXmlElement.AppendChild(CreateHslColor(serverComponentObject));
						break;
					}
				case ColorSource.Line:
					{
						openXmlElement.AppendChild(CreatePresetColor(serverComponentObject));
						break;
					}
				case ColorSource.Arrow:
					{
						openXmlElement.AppendChild(CreateRgbColorHex(serverComponentObject));
						break;
					}
				case ColorSource.Triangle:
					{
						openXmlElement.AppendChild(WriteRgbColor(serverComponentObject));
						break;
					}
				case ColorSource.Diamond:
					{
						openXmlElement.AppendChild(WriteSystemColor(serverComponentObject));
						break;
					}
			}
		}

		private void ReadHslColor(CT.HslColor hslColor, ColorBase serverComponentObject)
		{
			// Missing hue, saturation or luminance attributes, or a null element, leave that
			// component at 0. An Hsl value is therefore always assigned, even for a null element.
			Single hueInDegrees = 0;
			Single saturationInPercentage = 0;
			Single luminanceInPercentage = 0;

			if (hslColor != null)
			{
				if (hslColor.HueValue != null)
				{
					// Hue goes through the sixty-thousandths conversion, while saturation and
					// luminance use the thousandths conversion, the same pairing CreateHslColor
					// uses in reverse.
					hueInDegrees = SixtyThousandthsToUnits(hslColor.HueValue.Value);
				}

				if (hslColor.SatValue != null)
				{
					saturationInPercentage = ThousandthsToUnits(hslColor.SatValue.Value);
				}

				if (hslColor.LumValue != null)
				{
					luminanceInPercentage = ThousandthsToUnits(hslColor.LumValue.Value);
				}
			}

			serverComponentObject.Hsl = new HslColor(hueInDegrees, saturationInPercentage, luminanceInPercentage);

			if (hslColor != null && hslColor.HasChildren)
				ReadColorTransforms(hslColor, serverComponentObject.ColorAdjustments);

		}
		private CT.HslColor CreateHslColor(ColorBase serverComponentObject)
		{
			HslColor hsl = serverComponentObject.Hsl;
			// All three components are always written, including zeros, unlike the HasDirect-gated
			// line attributes.
			var hslColor = new CT.HslColor
			{
				HueValue = UnitsToSixtyThousandths(hsl.Hue),
				SatValue = UnitsToThousandths(hsl.Saturation),
				LumValue = UnitsToThousandths(hsl.Lightness)
			};

			hslColor.Append(WriteColorTransforms(serverComponentObject.ColorAdjustments));

			return hslColor;
		}

		private void ReadPresetColor(PresetColor presetColor, ColorBase serverComponentObject)
		{
			serverComponentObject.ColorType = ColorSource.Line;

			if (presetColor != null)
			{
				if (presetColor.Val != null)
				{
					// The preset name is stored as the attribute's raw text, not as an enum value,
					// so names the enum does not list can still be kept.
					serverComponentObject.Preset = presetColor.Val.InnerText;
				}

				if (presetColor.HasChildren)
					ReadColorTransforms(presetColor, serverComponentObject.ColorAdjustments);
			}
		}
		private PresetColor CreatePresetColor(ColorBase serverComponentObject)
		{
			// Val's inner text is then replaced by the stored preset string, so the name written
			// out is exactly the text that was read.
			var presetColor = new PresetColor { Val = PresetColorValues.AliceBlue };

			presetColor.Val.InnerText = serverComponentObject.Preset;
			presetColor.Append(WriteColorTransforms(serverComponentObject.ColorAdjustments));

			return presetColor;
		}

		private void ReadRgbColorHex(OpenXmlElement openXmlElement, ColorBase serverComponentObject)
		{
			serverComponentObject.ColorType = ColorSource.Arrow;

			if (openXmlElement != null)
			{
				Int32 rgb;

				// If val is missing or not parseable as hex, IntRgb keeps its previous value; the
				// colour type is still set to Arrow.
				if (TryGetHexAttribute(openXmlElement, "val", out rgb))
				{
					serverComponentObject.IntRgb = rgb;
				}
				if (openXmlElement.HasChildren)
					ReadColorTransforms(openXmlElement, serverComponentObject.ColorAdjustments);
			}
		}
		private RgbColorModelHex CreateRgbColorHex(ColorBase serverComponentObject)
		{
			// X6 gives upper-case hex padded to at least six digits; for example, IntRgb 255 is
			// written as "0000FF" and 0xFF0000 as "FF0000".
			var rgbColorModelHex = new RgbColorModelHex { Val = serverComponentObject.IntRgb.ToString("X6", CultureInfo.InvariantCulture) };

			rgbColorModelHex.Append(WriteColorTransforms(serverComponentObject.ColorAdjustments));

			return rgbColorModelHex;
		}

		#endregion
	}
}
