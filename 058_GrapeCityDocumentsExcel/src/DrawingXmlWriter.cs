/*
 * Serializes drawing-layer models into JSON through a JsonStreamWriter2, with every Start call in
 * each method matched by its End call. WriteChartShapes rebuilds anchored shapes from a
 * worksheet's shape list and passes the qualifying two-cell anchors to WriteTwoCellAnchor. The
 * model writers share one shape: open an object, emit a nested property for the main child, emit a
 * "dataObject" property chosen by the runtime type of Tag, emit "uri" from ClassId, then close the
 * object. WriteColorTransforms turns a color model's lists into named arrays, leaving out empty
 * ones. The small value writers emit bare values or empty objects, so the caller must already have
 * a property name or an open array pending.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter
	{
		/// <summary>
		/// Writes a "charts" property whose array holds one entry per qualifying shape; a worksheet
		/// with no qualifying shapes still produces "charts": [].
		/// </summary>
		public static void WriteChartShapes(Worksheet3 worksheet, JsonStreamWriter2 writer)
		{
			writer.WritePropertyName("charts");
			writer.StartArray();
			// The Loader is cast to IWorksheet to reach Shapes, and each shape is then cast to
			// ShapeBase2, so a shape of any other type throws InvalidCastException and ends the
			// write part-way through the array.
			foreach (Drawing.IShape shape in ((IWorksheet)worksheet.Loader).Shapes)
			{
				// Every shape gets a new AnchoredShape built from its ShapeData against the
				// worksheet's Workbook2, with the flag true.
				AnchoredShape anchoredShape = ((Drawing.ShapeBase2)shape).ShapeData.Create(worksheet.Workbook2, true);
				// A shape whose Grouping is a ShapeGroupInfo belongs to a group, so it is skipped
				// and does not become its own top-level entry in the array.
				if (anchoredShape.Grouping != null && anchoredShape.Grouping is ShapeGroupInfo)
					continue;

				// Only TwoCellAnchor results are written; every other anchor kind is passed over
				// without output.
				if (anchoredShape is TwoCellAnchor)
				{
					// A two-cell anchor with none of Geometry, Definition or Group set has nothing
					// to describe and is left out as well.
					if (anchoredShape.Geometry != null || anchoredShape.Definition != null || anchoredShape.Group != null)
						WriteTwoCellAnchor(writer, anchoredShape as TwoCellAnchor);
				}
			}
			// EndArray must run before EndProperty so that the array closes inside the "charts"
			// property opened above.
			writer.EndArray();
			writer.EndProperty();
		}
		
		/// <summary>
		/// Writes one object for the model: null gives {}, otherwise optional "dataObject", "uri"
		/// and, for an OoTransformModel, "cameraTool".
		/// </summary>
		public static void WriteHyperlink(JsonStreamWriter2 writer, OoModelBase model)
		{
			writer.StartObject();
			if (model != null)
			{
				if (model.Tag != null)
				{
					// The three type tests run independently, and each delegates the Tag's content
					// to its own writer between the property name and EndProperty.
					writer.WritePropertyName("dataObject");
					if (model.Tag is ReferenceHolder)
						WriteExtDataObjectFormat(writer, model.Tag as ReferenceHolder);
					if (model.Tag is FormulaHolder)
						WriteDataLabelRangeExtension(writer, model.Tag as FormulaHolder);
					if (model.Tag is FlagHolder)
						WriteDisplayBlanksExtension(writer, model.Tag as FlagHolder);
					
					writer.EndProperty();
				}				
				if (model.ClassId != null)
				{
					// ClassId is written as-is under "uri" only when it is non-null, so a missing
					// ClassId leaves the key out.
					writer.WriteProperty("uri", model.ClassId);
				}
				// A transform model adds a nested "cameraTool" object whose "cellRange" is the
				// Transform's Name, so Transform must be non-null at this point.
				if (model is OoTransformModel)
				{
					writer.WritePropertyName("cameraTool");
					writer.StartObject();
					var transformModel = model as OoTransformModel;
					writer.WriteProperty("cellRange", transformModel.Transform.Name);					
					writer.EndObject(); // cameratool
				}
			}
			writer.EndObject();
		}
		
		/// <summary>
		/// Same layout as WriteHyperlink, but the main child is Fill, written under "Scene3d" by
		/// WriteScene3D.
		/// </summary>
		public static void WriteShapeNonVisual(JsonStreamWriter2 writer, OoFillModel model)
		{
			writer.StartObject();
			if (model != null)
			{
				if (model.Fill != null)
				{
					writer.WritePropertyName("Scene3d");
					WriteScene3D(writer, model.Fill);
					writer.EndProperty();
				}
				if (model.Tag != null)
				{
					writer.WritePropertyName("dataObject");

					if (model.Tag is ReferenceHolder)
						WriteExtDataObjectFormat(writer, model.Tag as ReferenceHolder);
					if (model.Tag is FormulaHolder)
						WriteDataLabelRangeExtension(writer, model.Tag as FormulaHolder);
					if (model.Tag is FlagHolder)
						WriteDisplayBlanksExtension(writer, model.Tag as FlagHolder);
					
					writer.EndProperty();
				}				
				if (model.ClassId != null)
				{
					writer.WriteProperty("uri", model.ClassId);
				}
			}
			writer.EndObject();
		}
		
		/// <summary>
		/// Same layout, with Border written under "Fill" by WriteFillChoiceA.
		/// </summary>
		public static void WriteFillProperties(JsonStreamWriter2 writer, OoBorderModel model)
		{
			writer.StartObject();
			if (model != null)
			{
				if (model.Border != null)
				{
					writer.WritePropertyName("Fill");
					WriteFillChoiceA(writer, model.Border);
					writer.EndProperty();
				}
				if (model.Tag != null)
				{
					writer.WritePropertyName("dataObject");
					if (model.Tag is ReferenceHolder)
						WriteExtDataObjectFormat(writer, model.Tag as ReferenceHolder);
					if (model.Tag is FormulaHolder)
						WriteDataLabelRangeExtension(writer, model.Tag as FormulaHolder);
					if (model.Tag is FlagHolder)
						WriteDisplayBlanksExtension(writer, model.Tag as FlagHolder);

					writer.EndProperty();
				}				
				if (model.ClassId != null)
				{
					writer.WriteProperty("uri", model.ClassId);
				}
			}
			writer.EndObject();
		}
		
		/// <summary>
		/// Same layout, with Shadow written under "Line".
		/// </summary>
		public static void WriteLineProperties(JsonStreamWriter2 writer, OoShadowModel model)
		{
			writer.StartObject();
			if (model != null)
			{
				if (model.Shadow != null)
				{
					writer.WritePropertyName("Line");
					// Overload resolution on the declared type of Shadow picks which
					// WriteLineProperties overload runs here.
					WriteLineProperties(writer, model.Shadow);
					writer.EndProperty();
				}
				if (model.Tag != null)
				{
					writer.WritePropertyName("dataObject");
					if (model.Tag is ReferenceHolder)
						WriteExtDataObjectFormat(writer, model.Tag as ReferenceHolder);
					if (model.Tag is FormulaHolder)
						WriteDataLabelRangeExtension(writer, model.Tag as FormulaHolder);
					if (model.Tag is FlagHolder)
						WriteDisplayBlanksExtension(writer, model.Tag as FlagHolder);
					
					writer.EndProperty();
				}				
				if (model.ClassId != null)
				{
					writer.WriteProperty("uri", model.ClassId);
				}
			}
			writer.EndObject();
		}
		
		/// <summary>
		/// Same layout, with Effect written under "Shape3d" by WriteShape3D.
		/// </summary>
		public static void WriteShape3dProperties(JsonStreamWriter2 writer, OoEffectModel model)
		{
			writer.StartObject();
			if (model != null)
			{
				if (model.Effect != null)
				{
					writer.WritePropertyName("Shape3d");
					WriteShape3D(writer, model.Effect);
					writer.EndProperty();
				}
				if (model.Tag != null)
				{
					writer.WritePropertyName("dataObject");
					if (model.Tag is ReferenceHolder)
						WriteExtDataObjectFormat(writer, model.Tag as ReferenceHolder);
					if (model.Tag is FormulaHolder)
						WriteDataLabelRangeExtension(writer, model.Tag as FormulaHolder);
					if (model.Tag is FlagHolder)
						WriteDisplayBlanksExtension(writer, model.Tag as FlagHolder);
					
					writer.EndProperty();
				}
				if (model.ClassId != null)
				{
					writer.WriteProperty("uri", model.ClassId);
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// These three write only the integer Value with no object or key, so they are only valid
		/// inside an open array or right after WritePropertyName.
		/// </summary>
		public static void WriteHueOffset(JsonStreamWriter2 writer, OoIntSettingA value)
		{
			writer.WriteValue(value.Value);
		}
		public static void WriteHue(JsonStreamWriter2 writer, OoIntSettingB value)
		{
			writer.WriteValue(value.Value);
		}
		public static void WriteBaseValue(JsonStreamWriter2 writer, OoIntSettingC value)
		{
			writer.WriteValue(value.Value);
		}
		/// <summary>
		/// The grouped variants unwrap one level more and write Setting.Value, so both value and
		/// Setting must be non-null.
		/// </summary>
		public static void WriteModulatedValue(JsonStreamWriter2 writer, OoSettingGroupA value)
		{
			writer.WriteValue(value.Setting.Value);
		}
		public static void WriteOffsetValue(JsonStreamWriter2 writer, OoSettingGroupB value)
		{
			writer.WriteValue(value.Setting.Value);
		}
		public static void WriteFractionValue(JsonStreamWriter2 writer, OoSettingGroupC value)
		{
			writer.WriteValue(value.Setting.Value);
		}

		/// <summary>
		/// Writes the two ends of the range as numerator and denominator: Start 1 and End 4 give
		/// {"n":1,"d":4}; null gives {}.
		/// </summary>
		public static void WriteRatio(JsonStreamWriter2 writer, OoLongRangeA ratio)
		{
			writer.StartObject();
			if (ratio != null)
			{
				// Start and End are cast to double before they are written.
				writer.WriteProperty("n", (double)ratio.Start);
				writer.WriteProperty("d", (double)ratio.End);
			}
			writer.EndObject();
		}

		public static void WriteOffsetPoint(JsonStreamWriter2 writer, OoLongRangeB point)
		{
			writer.StartObject();
			if (point != null)
			{
				// Each coordinate goes through EmuToPoints first and then PixelsToPoints; this
				// order of conversions must be kept so the output stays unchanged.
				writer.WriteProperty("x", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(point.Low)));
				writer.WriteProperty("y", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(point.High)));
			}
			writer.EndObject();
		}
		/// <summary>
		/// Same conversion as WriteOffsetPoint, with Low and High written as "cx" and "cy".
		/// </summary>
		public static void WriteExtentSize(JsonStreamWriter2 writer, OoLongRangeC size)
		{
			writer.StartObject();
			if (size != null)
			{
				writer.WriteProperty("cx", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(size.Low)));
				writer.WriteProperty("cy", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(size.High)));
			}
			writer.EndObject();
		}
		
		/// <summary>
		/// These five writers ignore their argument and always write {}, so a null element in a
		/// list still produces an empty object.
		/// </summary>
		public static void WriteComplement(JsonStreamWriter2 writer, OoEmptyModelA value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteInverse(JsonStreamWriter2 writer, OoEmptyModelB value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteGray(JsonStreamWriter2 writer, OoEmptyModelC value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteGamma(JsonStreamWriter2 writer, OoEmptyModelD value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteInverseGamma(JsonStreamWriter2 writer, OoEmptyModelE value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		
		/// <summary>
		/// Writes the color model as one object in which each list becomes a named array only when
		/// it is non-null and non-empty, in the fixed key order below; null gives {}.
		/// </summary>
		public static void WriteColorTransforms(JsonStreamWriter2 writer, OoDrawingModel model)
		{
			writer.StartObject();
			if (model != null)
			{
				if (model.ShapeAnchors != null && model.ShapeAnchors.Count > 0)
				{
					writer.WritePropertyName("tint");
					
					writer.StartArray();
						
					// ShapeAnchors holds OoSettingGroupC items, and each one is written as a bare
					// number inside the "tint" array.
					foreach (OoSettingGroupC tint in model.ShapeAnchors)
					{
						WriteFractionValue(writer, tint);
					}
					writer.EndArray();
					writer.EndProperty();
				}

				if (model.ShapeOffsets != null && model.ShapeOffsets.Count > 0)
				{
					writer.WritePropertyName("shade");
					
					writer.StartArray();
						
					foreach (OoSettingGroupC shade in model.ShapeOffsets)
					{
						WriteFractionValue(writer, shade);
					}
							
					writer.EndArray();
					writer.EndProperty();
				}

				if (model.Markers != null && model.Markers.Count > 0)
				{
					writer.WritePropertyName("comp");
				
					writer.StartArray();

					// Markers is emitted as "comp", an array of empty objects whose length matches
					// the list.
					foreach (OoEmptyModelA complement in model.Markers)
					{
						WriteComplement(writer, complement);
					}

					writer.EndArray();
					writer.EndProperty();
				}

				if (model.NodesE != null && model.NodesE.Count > 0)
				{
					writer.WritePropertyName("inv");
				
					writer.StartArray();
						
					foreach (OoEmptyModelB inverse in model.NodesE)
					{
						WriteInverse(writer, inverse);
					}
					
					writer.EndArray();
					writer.EndProperty();
				}
				
				if (model.NodesF != null && model.NodesF.Count > 0)
				{
					writer.WritePropertyName("gray");
					
					writer.StartArray();
						
					foreach (OoEmptyModelC gray in model.NodesF)
					{
						WriteGray(writer, gray);
					}

					writer.EndArray();
					writer.EndProperty();
				}

				if (model.AnchorOffsets != null && model.AnchorOffsets.Count > 0)
				{
					writer.WritePropertyName("alpha");
					
					writer.StartArray();
						
					foreach (OoSettingGroupC alpha in model.AnchorOffsets)
					{
						WriteFractionValue(writer, alpha);
					}
					
					writer.EndArray();
					writer.EndProperty();
				}

				if (model.SettingsI != null && model.SettingsI.Count > 0)
				{
					writer.WritePropertyName("alphaMod");
				
					writer.StartArray();

					// SettingsI items are written through WriteModulatedValue, so they must also
					// have a non-null Setting.
					foreach (OoSettingGroupA alphaMod in model.SettingsI)
					{
						WriteModulatedValue(writer, alphaMod);
					}

					writer.EndArray();
					writer.EndProperty();
				}

				if (model.SettingsJ != null && model.SettingsJ.Count > 0)
				{
					writer.WritePropertyName("alphaOff");
				
					writer.StartArray();

					foreach (OoSettingGroupB alphaOff in model.SettingsJ)
					{
						WriteOffsetValue(writer, alphaOff);
					}
							
					writer.EndArray();
					writer.EndProperty();
				}

				// IntSettingsK items are written directly from their own Value under "hue".
				if (model.IntSettingsK != null && model.IntSettingsK.Count > 0)
				{
					writer.WritePropertyName("hue");
	
					writer.StartArray();

					foreach (OoIntSettingB hue in model.IntSettingsK)
					{
						WriteHue(writer, hue);
					}
					
					writer.EndArray();
					writer.EndProperty();
				}

				if (model.SettingsL != null && model.SettingsL.Count > 0)
				{
					writer.WritePropertyName("hueMod");
				
					writer.StartArray();

					foreach (OoSettingGroupA hueMod in model.SettingsL)
					{
						WriteModulatedValue(writer, hueMod);
					}

					writer.EndArray();
					writer.EndProperty();
				}

				if (model.IntSettingsM != null && model.IntSettingsM.Count > 0)
				{
					writer.WritePropertyName("hueOff");
				
					writer.StartArray();

					foreach (OoIntSettingA hueOff in model.IntSettingsM)
					{
						WriteHueOffset(writer, hueOff);
					}
							
					writer.EndArray();
					writer.EndProperty();
				}

				if (model.ValuesN != null && model.ValuesN.Count > 0)
				{
					writer.WritePropertyName("sat");
	
					// The int lists are projected to an int[] and written in one WriteArray call:
					// two settings with Values 50000 and 75000 give "sat": [50000,75000].
					int[] array = model.ValuesN.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesO != null && model.ValuesO.Count > 0)
				{
					writer.WritePropertyName("satMod");

					int[] array = model.ValuesO.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesP != null && model.ValuesP.Count > 0)
				{
					writer.WritePropertyName("satOff");

					int[] array = model.ValuesP.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesQ != null && model.ValuesQ.Count > 0)
				{
					writer.WritePropertyName("lum");
	
					int[] array = model.ValuesQ.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesS != null && model.ValuesS.Count > 0)
				{
					writer.WritePropertyName("lumMod");

					int[] array = model.ValuesS.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesT != null && model.ValuesT.Count > 0)
				{
					writer.WritePropertyName("lumOff");

					int[] array = model.ValuesT.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesU != null && model.ValuesU.Count > 0)
				{
					writer.WritePropertyName("red");
	
					int[] array = model.ValuesU.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesV != null && model.ValuesV.Count > 0)
				{
					writer.WritePropertyName("redMod");

					int[] array = model.ValuesV.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesW != null && model.ValuesW.Count > 0)
				{
					writer.WritePropertyName("redOff");

					int[] array = model.ValuesW.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesX != null && model.ValuesX.Count > 0)
				{
					writer.WritePropertyName("green");
		
					int[] array = model.ValuesX.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesY != null && model.ValuesY.Count > 0)
				{
					writer.WritePropertyName("greenMod");

					int[] array = model.ValuesY.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesZ != null && model.ValuesZ.Count > 0)
				{
					writer.WritePropertyName("greenOff");

					int[] array = model.ValuesZ.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesAa != null && model.ValuesAa.Count > 0)
				{
					writer.WritePropertyName("blue");
					
					int[] array = model.ValuesAa.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesAb != null && model.ValuesAb.Count > 0)
				{
					writer.WritePropertyName("blueMod");

					int[] array = model.ValuesAb.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				if (model.ValuesAc != null && model.ValuesAc.Count > 0)
				{
					writer.WritePropertyName("blueOff");

					int[] array = model.ValuesAc.Select<OoIntSettingC, int>(setting => setting.Value).ToArray<int>();
					writer.WriteArray(array);
					writer.EndProperty();
				}

				// ExtraListAd and ExtraListAe produce arrays of empty objects under "gamma" and
				// "invGamma".
				if (model.ExtraListAd != null && model.ExtraListAd.Count > 0)
				{
					writer.WritePropertyName("gamma");
	
					writer.StartArray();
						
					foreach (OoEmptyModelD gamma in model.ExtraListAd)
					{
						WriteGamma(writer, gamma);
					}

					writer.EndArray();
					writer.EndProperty();
				}

				if (model.ExtraListAe != null && model.ExtraListAe.Count > 0)
				{
					writer.WritePropertyName("invGamma");
					
					writer.StartArray();
						
					foreach (OoEmptyModelE inverseGamma in model.ExtraListAe)
					{
						WriteInverseGamma(writer, inverseGamma);
					}

					writer.EndArray();
					writer.EndProperty();
				}
				// These three keys are written for every non-null model, after all the arrays, so
				// SettingAf, SettingAg and SettingAh must be non-null or a NullReferenceException
				// is thrown.
				writer.WriteProperty("r", model.SettingAf.Value);
				writer.WriteProperty("g", model.SettingAg.Value);
				writer.WriteProperty("b", model.SettingAh.Value);
			}
			// Closes the object opened at the start of the method, whether or not the model was
			// null.
			writer.EndObject();

		}
	}
}
