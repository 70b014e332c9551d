/*
 * Serializes drawing-related chart models into JSON through a Newtonsoft JsonWriter: text run
 * properties, shape properties, 3D scene and shape settings, fills, line settings and a long
 * family of effect wrappers. Every static method follows one pattern. A null model becomes a JSON
 * null; otherwise the method opens an object, writes a key and value only for each non-null member
 * in a fixed order, and closes the object. Nested members are handed to sibling Write methods, so
 * one call on an outer model such as shape properties walks down through scene, camera and
 * rotation, all writing into the same writer. The methods keep no state of their own, so the
 * writer's position is the only thing they share, and each call must leave the writer just after
 * one complete value.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    #region 使用的命名空间

    using global::System;
    using global::System.Collections.Generic;
    using global::GrapeCity.Documents.Excel.AutoIo;
    using global::GrapeCity.Documents.Excel.AutoIo.Drawing;
    using global::Newtonsoft.Json;
    #endregion

    internal partial class ChartJsonWriter
    {
        /// <summary>
        /// 写 CT_TextCharacterProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The text character properties</param>
        private static void WriteTextCharacterProperties(JsonWriter writer, ShapeProperties5 cm)
        {
            // A null model yields a JSON null rather than no output. The caller has usually just
            // written a property name, and the writer needs exactly one value after it; writing
            // nothing would leave that name dangling before the next key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            // Null members are skipped entirely, so a null member and a missing key look the same
            // to whoever reads the JSON. For example, a model with only Name and Geometry set
            // produces an object holding just lang and sz.
            writer.WriteStartObject();
            // Keys come out in the order of these checks, not in the order the members are
            // declared. String members such as Name pass through the XmlEntityEscaper converter's
            // ConvertBack before they are written.
            if (cm.Name != null)
            {
                writer.WritePropertyName("lang");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Name));
            }

            if (cm.Label != null)
            {
                writer.WritePropertyName("altLang");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Label));
            }

            // Geometry is a nested chart value. WriteNullableChartValue writes the single value
            // that the sz key needs.
            if (cm.Geometry != null)
            {
                writer.WritePropertyName("sz");
                WriteNullableChartValue(writer, cm.Geometry);
            }

            if (cm.Description != null)
            {
                writer.WritePropertyName("b");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Description));
            }

            if (cm.Title != null)
            {
                writer.WritePropertyName("i");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Title));
            }

            if (cm.Subtitle != null)
            {
                writer.WritePropertyName("u");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Subtitle));
            }

            if (cm.Caption != null)
            {
                writer.WritePropertyName("strike");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Caption));
            }

            // Border goes through WriteNullableChartText rather than the chart value helper, so
            // baseline takes that helper's output form.
            if (cm.Border != null)
            {
                writer.WritePropertyName("baseline");
                WriteNullableChartText(writer, cm.Border);
            }

            // Font is an outline model, written in full by WriteOutlineFull under ln.
            // WriteShapeProperties uses the same helper for its own ln key.
            if (cm.Font != null)
            {
                writer.WritePropertyName("ln");
                WriteOutlineFull(writer, cm.Font);
            }

            // Top, Left, Width and Height all go through the same WriteTypeface helper, under
            // latin, ea, cs and sym respectively. A model with only Top and Height set writes
            // latin and sym and nothing else.
            if (cm.Top != null)
            {
                writer.WritePropertyName("latin");
                WriteTypeface(writer, cm.Top);
            }

            if (cm.Left != null)
            {
                writer.WritePropertyName("ea");
                WriteTypeface(writer, cm.Left);
            }

            if (cm.Width != null)
            {
                writer.WritePropertyName("cs");
                WriteTypeface(writer, cm.Width);
            }

            if (cm.Height != null)
            {
                writer.WritePropertyName("sym");
                WriteTypeface(writer, cm.Height);
            }

            // Margin is the only member of this model written by WriteValAttribute, and its key is
            // rtl.
            if (cm.Margin != null)
            {
                writer.WritePropertyName("rtl");
                WriteValAttribute(writer, cm.Margin);
            }

            // Closing the object leaves the writer just after a complete value, so the caller can
            // write its next key.
            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_ShapeProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The shape properties</param>
        private static void WriteShapeProperties(JsonWriter writer, SheetElement cm)
        {
            // The same null rule applies as in the other writers here: null becomes a JSON null,
            // so the caller's pending property name still gets a value.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Name is written under bwMode after ConvertBack.
            if (cm.Name != null)
            {
                writer.WritePropertyName("bwMode");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Name));
            }

            // Layout is written as a 2D transform by WriteTransform2D. WriteTransformEffect writes
            // its xfrm key through the same helper, so both xfrm values have one shape.
            if (cm.Layout != null)
            {
                writer.WritePropertyName("xfrm");
                WriteTransform2D(writer, cm.Layout);
            }

            // Fill is written as a full outline under ln, the same helper and key that
            // WriteTextCharacterProperties uses for its Font member.
            if (cm.Fill != null)
            {
                writer.WritePropertyName("ln");
                WriteOutlineFull(writer, cm.Fill);
            }

            // Legend starts the 3D chain. WriteScene3D calls WriteCamera, WriteLightRig and
            // WriteBackdrop, and the camera and light rig each call WriteRotation, so one shape
            // can produce several nested object levels.
            if (cm.Legend != null)
            {
                writer.WritePropertyName("scene3d");
                WriteScene3D(writer, cm.Legend);
            }

            // Axis holds the shape's 3D settings. WriteShape3DProperties writes them, including
            // two bevels and two color choices.
            if (cm.Axis != null)
            {
                writer.WritePropertyName("sp3d");
                WriteShape3DProperties(writer, cm.Axis);
            }

            // Plot is written as an extension list. WriteScene3D, WriteBackdrop and
            // WriteShape3DProperties use the same WriteExtensionList helper for their extLst keys.
            if (cm.Plot != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, cm.Plot);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_CustomGeometry2D 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The custom geometry 2D</param>
        private static void WriteCustomGeometry(JsonWriter writer, SettingsHolder cm)
        {
            // Null gives a JSON null, while a non-null holder whose Settings is null gives an
            // empty object {}. The two cases differ in the output.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Settings is the only member read, and it is written under custGeom, so the output is
            // an object with at most one key.
            if (cm.Settings != null)
            {
                writer.WritePropertyName("custGeom");
                WriteCustomGeometry(writer, cm.Settings);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_PresetGeometry2D 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The preset geometry 2D</param>
        private static void WritePresetGeometry(JsonWriter writer, OptionsHolder cm)
        {
            // A null holder writes null. A holder without Options writes {}.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Options is the only member read, and it is written under prstGeom.
            if (cm.Options != null)
            {
                writer.WritePropertyName("prstGeom");
                WritePresetGeometry(writer, cm.Options);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_EffectList 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The effect list</param>
        private static void WriteEffectListProperties(JsonWriter writer, FormattingHolder cm)
        {
            // A null input writes a JSON null, so a property name the caller has already written
            // still receives a value.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Formatting goes through WriteEffectContainer, the same writer
            // WriteEffectContainerChoice uses for its effectLst key. Both places therefore produce
            // the same inner object shape.
            if (cm.Formatting != null)
            {
                writer.WritePropertyName("effectLst");
                WriteEffectContainer(writer, cm.Formatting);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_EffectContainer 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The effect container</param>
        private static void WriteEffectDagProperties(JsonWriter writer, GeometryHolder cm)
        {
            // A null input writes a JSON null. A holder whose Geometry is null writes an empty
            // object.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Geometry is written by WriteDrawingGeometry under effectDag.
            // WriteEffectContainerChoice and WriteEffectContent use the same helper, for effectDag
            // and cont.
            if (cm.Geometry != null)
            {
                writer.WritePropertyName("effectDag");
                WriteDrawingGeometry(writer, cm.Geometry);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_Camera 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The camera</param>
        private static void WriteCamera(JsonWriter writer, StrokeStyle cm)
        {
            // A null camera model writes a JSON null rather than an empty object.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Name becomes the prst key after ConvertBack.
            if (cm.Name != null)
            {
                writer.WritePropertyName("prst");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Name));
            }

            // Brush is written by the chart value helper under fov, while Pen uses the chart text
            // helper under zoom, so these two keys are written by different helpers.
            if (cm.Brush != null)
            {
                writer.WritePropertyName("fov");
                WriteNullableChartValue(writer, cm.Brush);
            }

            if (cm.Pen != null)
            {
                writer.WritePropertyName("zoom");
                WriteNullableChartText(writer, cm.Pen);
            }

            // Effects is a three-part model written by WriteRotation under rot. WriteLightRig
            // writes its own Effects member through the same method and key.
            if (cm.Effects != null)
            {
                writer.WritePropertyName("rot");
                WriteRotation(writer, cm.Effects);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_SphereCoords 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The sphere coords</param>
        private static void WriteRotation(JsonWriter writer, ThreeColorScheme cm)
        {
            // Both WriteCamera and WriteLightRig reach this method. A null input writes a JSON
            // null under their rot key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Primary, Secondary and Tertiary map to lat, lon and rev in that order. With Primary
            // and Tertiary set and Secondary null, the output is an object holding only lat and
            // rev.
            if (cm.Primary != null)
            {
                writer.WritePropertyName("lat");
                WriteNullableChartValue(writer, cm.Primary);
            }

            if (cm.Secondary != null)
            {
                writer.WritePropertyName("lon");
                WriteNullableChartValue(writer, cm.Secondary);
            }

            if (cm.Tertiary != null)
            {
                writer.WritePropertyName("rev");
                WriteNullableChartValue(writer, cm.Tertiary);
            }

            // Closing here finishes the rot value, and control returns to the camera or light rig
            // writer to continue with its remaining keys.
            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_LightRig 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The light rig</param>
        private static void WriteLightRig(JsonWriter writer, TextStyle4 cm)
        {
            // A null input writes a JSON null for the caller's lightRig key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Text and Font are both strings in this model. Each passes through ConvertBack, under
            // rig and dir respectively.
            if (cm.Text != null)
            {
                writer.WritePropertyName("rig");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Text));
            }

            if (cm.Font != null)
            {
                writer.WritePropertyName("dir");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Font));
            }

            // Effects is written by WriteRotation, so a light rig's rot value has the same lat,
            // lon and rev layout as a camera's.
            if (cm.Effects != null)
            {
                writer.WritePropertyName("rot");
                WriteRotation(writer, cm.Effects);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_Scene3D 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The scene 3D</param>
        private static void WriteScene3D(JsonWriter writer, ElementFormat cm)
        {
            // A null scene writes a JSON null for the caller's scene3d key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Outline holds a camera model, written through WriteCamera, which may go one level
            // deeper into WriteRotation.
            if (cm.Outline != null)
            {
                writer.WritePropertyName("camera");
                WriteCamera(writer, cm.Outline);
            }

            // TextStyle is the light rig, written by WriteLightRig under lightRig.
            if (cm.TextStyle != null)
            {
                writer.WritePropertyName("lightRig");
                WriteLightRig(writer, cm.TextStyle);
            }

            // Shadow is written as the backdrop by WriteBackdrop, which in turn calls
            // WriteAnchorPoint3D once and WriteOffset3D twice.
            if (cm.Shadow != null)
            {
                writer.WritePropertyName("backdrop");
                WriteBackdrop(writer, cm.Shadow);
            }

            // Layout becomes the scene's extLst through the shared extension list helper.
            if (cm.Layout != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, cm.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_Point3D 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The point 3D</param>
        private static void WriteAnchorPoint3D(JsonWriter writer, CornerRadii cm)
        {
            // A null point writes a JSON null for the backdrop's anchor key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Top, Bottom and Side map to x, y and z. Each coordinate is checked on its own, so a
            // point with only Side set writes just z.
            if (cm.Top != null)
            {
                writer.WritePropertyName("x");
                WriteNullableChartValue(writer, cm.Top);
            }

            if (cm.Bottom != null)
            {
                writer.WritePropertyName("y");
                WriteNullableChartValue(writer, cm.Bottom);
            }

            if (cm.Side != null)
            {
                writer.WritePropertyName("z");
                WriteNullableChartValue(writer, cm.Side);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_Vector3D 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The vector 3D</param>
        private static void WriteOffset3D(JsonWriter writer, Padding cm)
        {
            // A null vector writes a JSON null. WriteBackdrop reaches this method for both norm
            // and up.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Left, Top and Right map to dx, dy and dz in that order, each written by the chart
            // value helper.
            if (cm.Left != null)
            {
                writer.WritePropertyName("dx");
                WriteNullableChartValue(writer, cm.Left);
            }

            if (cm.Top != null)
            {
                writer.WritePropertyName("dy");
                WriteNullableChartValue(writer, cm.Top);
            }

            if (cm.Right != null)
            {
                writer.WritePropertyName("dz");
                WriteNullableChartValue(writer, cm.Right);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_Backdrop 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The backdrop</param>
        private static void WriteBackdrop(JsonWriter writer, ShadowFormat cm)
        {
            // A null backdrop writes a JSON null for the scene's backdrop key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Corners is the anchor point, written by WriteAnchorPoint3D with x, y and z keys.
            if (cm.Corners != null)
            {
                writer.WritePropertyName("anchor");
                WriteAnchorPoint3D(writer, cm.Corners);
            }

            // Inner and Outer share the vector writer, under norm and up, so both produce objects
            // with only dx, dy and dz keys.
            if (cm.Inner != null)
            {
                writer.WritePropertyName("norm");
                WriteOffset3D(writer, cm.Inner);
            }

            if (cm.Outer != null)
            {
                writer.WritePropertyName("up");
                WriteOffset3D(writer, cm.Outer);
            }

            // Frame is written through the shared extension list helper under extLst.
            if (cm.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, cm.Frame);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_LineProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The line properties</param>
        private static void WriteLineProperties(JsonWriter writer, AxisLabel cm)
        {
            // A null line model writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Anchor is written as the w chart value. Label, Format and Unit are strings,
            // converted and written as cap, cmpd and algn.
            if (cm.Anchor != null)
            {
                writer.WritePropertyName("w");
                WriteNullableChartValue(writer, cm.Anchor);
            }

            if (cm.Label != null)
            {
                writer.WritePropertyName("cap");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Label));
            }

            if (cm.Format != null)
            {
                writer.WritePropertyName("cmpd");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Format));
            }

            if (cm.Unit != null)
            {
                writer.WritePropertyName("algn");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Unit));
            }

            // Start and End both use WriteArrowEnd, under headEnd and tailEnd, so the two line
            // ends share one output shape.
            if (cm.Start != null)
            {
                writer.WritePropertyName("headEnd");
                WriteArrowEnd(writer, cm.Start);
            }

            if (cm.End != null)
            {
                writer.WritePropertyName("tailEnd");
                WriteArrowEnd(writer, cm.End);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_GradientFillProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The gradient fill properties</param>
        private static void WriteGradientFillProperties(JsonWriter writer, SeriesEntry cm)
        {
            // A null gradient model writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Name and Path are strings, converted with ConvertBack and written under flip and
            // rotWithShape.
            if (cm.Name != null)
            {
                writer.WritePropertyName("flip");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Name));
            }

            if (cm.Path != null)
            {
                writer.WritePropertyName("rotWithShape");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Path));
            }

            // Marker is the gradient stop list, written by WriteGradientStopList under gsLst.
            if (cm.Marker != null)
            {
                writer.WritePropertyName("gsLst");
                WriteGradientStopList(writer, cm.Marker);
            }

            // Offset is a relative rectangle. WriteBlipFillProperties uses the same
            // WriteRelativeRect helper for its srcRect key.
            if (cm.Offset != null)
            {
                writer.WritePropertyName("tileRect");
                WriteRelativeRect(writer, cm.Offset);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_LinearShadeProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The outline linear gradient</param>
        private static void WriteLineStyleFill(JsonWriter writer, DataHolder cm)
        {
            // A null input writes a JSON null. A holder without Data writes an empty object.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Data goes to WriteLinearGradient under lin, the same call WriteStrokeAndPath makes
            // for its Content member.
            if (cm.Data != null)
            {
                writer.WritePropertyName("lin");
                WriteLinearGradient(writer, cm.Data);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_PathShadeProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The outline path gradient</param>
        private static void WriteGeometryPathFill(JsonWriter writer, ValuesHolder cm)
        {
            // A null input writes a JSON null. A holder without Values writes an empty object.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Values goes to WritePathGradient under path, which matches what WriteStrokeAndPath
            // writes for its Image member.
            if (cm.Values != null)
            {
                writer.WritePropertyName("path");
                WritePathGradient(writer, cm.Values);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_GradientStop 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The gradient stop</param>
        private static void WriteFillPosition(JsonWriter writer, ColorHolder2 cm)
        {
            // A null input writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Color is the only member read. It is written through WriteNullableChartText under
            // pos, so the position takes that helper's text form.
            if (cm.Color != null)
            {
                writer.WritePropertyName("pos");
                WriteNullableChartText(writer, cm.Color);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_LinearShadeProperties 或 CT_PathShadeProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The gradient fill</param>
        private static void WriteStrokeAndPath(JsonWriter writer, ContentFormats cm)
        {
            // A null input writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Content and Image are checked on their own. When both are set the object carries
            // both lin and path, and when neither is set it is {}.
            if (cm.Content != null)
            {
                writer.WritePropertyName("lin");
                WriteLinearGradient(writer, cm.Content);
            }

            if (cm.Image != null)
            {
                writer.WritePropertyName("path");
                WritePathGradient(writer, cm.Image);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_BlipFillProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The blip fill properties</param>
        private static void WriteBlipFillProperties(JsonWriter writer, ChartTitle cm)
        {
            // A null blip fill writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Brush becomes dpi through the chart value helper, and Text becomes rotWithShape
            // after ConvertBack.
            if (cm.Brush != null)
            {
                writer.WritePropertyName("dpi");
                WriteNullableChartValue(writer, cm.Brush);
            }

            if (cm.Text != null)
            {
                writer.WritePropertyName("rotWithShape");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Text));
            }

            // Layout is the image reference, written by WriteBlip under blip.
            if (cm.Layout != null)
            {
                writer.WritePropertyName("blip");
                WriteBlip(writer, cm.Layout);
            }

            // Effects is a relative rectangle written under srcRect by the same helper the
            // gradient writer uses for tileRect.
            if (cm.Effects != null)
            {
                writer.WritePropertyName("srcRect");
                WriteRelativeRect(writer, cm.Effects);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_TileInfoProperties 或 CT_StretchInfoProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The fill mode</param>
        private static void WriteFillModeProperties(JsonWriter writer, ShapeLayout cm)
        {
            // A null input writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Shape and Layout are separate checks, so tile and stretch both appear when both are
            // set, and the object is {} when neither is.
            if (cm.Shape != null)
            {
                writer.WritePropertyName("tile");
                WriteFillTile(writer, cm.Shape);
            }

            if (cm.Layout != null)
            {
                writer.WritePropertyName("stretch");
                WriteStretch(writer, cm.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_Shape3D 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The shape 3D</param>
        private static void WriteShape3DProperties(JsonWriter writer, PlotArea cm)
        {
            // A null 3D shape writes a JSON null for the sp3d key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Top, Bottom and Right are chart values, written as z, extrusionH and contourW in
            // that order.
            if (cm.Top != null)
            {
                writer.WritePropertyName("z");
                WriteNullableChartValue(writer, cm.Top);
            }

            if (cm.Bottom != null)
            {
                writer.WritePropertyName("extrusionH");
                WriteNullableChartValue(writer, cm.Bottom);
            }

            if (cm.Right != null)
            {
                writer.WritePropertyName("contourW");
                WriteNullableChartValue(writer, cm.Right);
            }

            // Name becomes prstMaterial after ConvertBack.
            if (cm.Name != null)
            {
                writer.WritePropertyName("prstMaterial");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Name));
            }

            // Series and Secondary are both bevels written by WriteBevelProperties, as bevelT and
            // bevelB. Either can be present without the other.
            if (cm.Series != null)
            {
                writer.WritePropertyName("bevelT");
                WriteBevelProperties(writer, cm.Series);
            }

            if (cm.Secondary != null)
            {
                writer.WritePropertyName("bevelB");
                WriteBevelProperties(writer, cm.Secondary);
            }

            // Primary and Labels are both written by WriteColorChoice, under extrusionClr and
            // contourClr.
            if (cm.Primary != null)
            {
                writer.WritePropertyName("extrusionClr");
                WriteColorChoice(writer, cm.Primary);
            }

            if (cm.Labels != null)
            {
                writer.WritePropertyName("contourClr");
                WriteColorChoice(writer, cm.Labels);
            }

            // Layout becomes this shape's extLst through the shared extension list helper.
            if (cm.Layout != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, cm.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_Bevel 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The bevel</param>
        private static void WriteBevelProperties(JsonWriter writer, Segment cm)
        {
            // A null bevel writes a JSON null, so a pending bevelT or bevelB key still gets a
            // value.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Start and End become w and h through the chart value helper, and Label becomes prst
            // after ConvertBack.
            if (cm.Start != null)
            {
                writer.WritePropertyName("w");
                WriteNullableChartValue(writer, cm.Start);
            }

            if (cm.End != null)
            {
                writer.WritePropertyName("h");
                WriteNullableChartValue(writer, cm.End);
            }

            if (cm.Label != null)
            {
                writer.WritePropertyName("prst");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Label));
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_EffectList 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The effect list</param>
        private static void WriteEffectContainer(JsonWriter writer, ChartFormat2 cm)
        {
            // A null effect list writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            // Each of the eight effect members is written under its own key whenever it is
            // non-null. Nothing limits the output to one effect, so a model with Format and Title
            // set yields blur and softEdge together.
            writer.WriteStartObject();
            // Format uses WriteBlur, the same helper WriteBlurEffect calls for its ErrorBars
            // member.
            if (cm.Format != null)
            {
                writer.WritePropertyName("blur");
                WriteBlur(writer, cm.Format);
            }

            // Data is written by WriteFillOverlay, and Options by WriteGlow. The standalone
            // fillOverlay and glow wrappers further down call the same helpers.
            if (cm.Data != null)
            {
                writer.WritePropertyName("fillOverlay");
                WriteFillOverlay(writer, cm.Data);
            }

            if (cm.Options != null)
            {
                writer.WritePropertyName("glow");
                WriteGlow(writer, cm.Options);
            }

            // Axis goes through WriteInnerShadowProperties, so the innerShdw value here can itself
            // hold several color keys.
            if (cm.Axis != null)
            {
                writer.WritePropertyName("innerShdw");
                WriteInnerShadowProperties(writer, cm.Axis);
            }

            // Grid, Legend and Marker use the same outer shadow, preset shadow and reflection
            // writers as their standalone effect wrappers.
            if (cm.Grid != null)
            {
                writer.WritePropertyName("outerShdw");
                WriteOuterShadow(writer, cm.Grid);
            }

            if (cm.Legend != null)
            {
                writer.WritePropertyName("prstShdw");
                WritePresetShadow(writer, cm.Legend);
            }

            if (cm.Marker != null)
            {
                writer.WritePropertyName("reflection");
                WriteReflection(writer, cm.Marker);
            }

            // Title is written by WriteSoftEdge under softEdge, which is the last key in the list
            // order.
            if (cm.Title != null)
            {
                writer.WritePropertyName("softEdge");
                WriteSoftEdge(writer, cm.Title);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写阴影的 blurRad、dist、dir 属性对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The shadow</param>
        private static void WriteShadowBaseProperties(JsonWriter writer, TriColor cm)
        {
            // A null shadow writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Start, Middle and End become blurRad, dist and dir. These are the same three keys
            // WriteInnerShadowProperties writes first, with the same chart value helper.
            if (cm.Start != null)
            {
                writer.WritePropertyName("blurRad");
                WriteNullableChartValue(writer, cm.Start);
            }

            if (cm.Middle != null)
            {
                writer.WritePropertyName("dist");
                WriteNullableChartValue(writer, cm.Middle);
            }

            if (cm.End != null)
            {
                writer.WritePropertyName("dir");
                WriteNullableChartValue(writer, cm.End);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_InnerShadowEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The inner shadow</param>
        private static void WriteInnerShadowProperties(JsonWriter writer, ShapeFormat5 cm)
        {
            // A null inner shadow writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // LineColor, FillColor and ShadowColor supply blurRad, dist and dir through the chart
            // value helper.
            if (cm.LineColor != null)
            {
                writer.WritePropertyName("blurRad");
                WriteNullableChartValue(writer, cm.LineColor);
            }

            if (cm.FillColor != null)
            {
                writer.WritePropertyName("dist");
                WriteNullableChartValue(writer, cm.FillColor);
            }

            if (cm.ShadowColor != null)
            {
                writer.WritePropertyName("dir");
                WriteNullableChartValue(writer, cm.ShadowColor);
            }

            // Each of the next six members writes a different color form: scrgbClr, srgbClr,
            // hslClr, sysClr, schemeClr and prstClr. Every non-null one is written, and nothing
            // here picks a single color.
            if (cm.Position != null)
            {
                writer.WritePropertyName("scrgbClr");
                WriteRgbColorModel(writer, cm.Position);
            }

            if (cm.Size != null)
            {
                writer.WritePropertyName("srgbClr");
                WriteSrgbColor(writer, cm.Size);
            }

            if (cm.Rotation != null)
            {
                writer.WritePropertyName("hslClr");
                WriteHslColor(writer, cm.Rotation);
            }

            if (cm.Flip != null)
            {
                writer.WritePropertyName("sysClr");
                WriteSysColor(writer, cm.Flip);
            }

            if (cm.Anchor != null)
            {
                writer.WritePropertyName("schemeClr");
                WriteSchemeColor(writer, cm.Anchor);
            }

            if (cm.Margin != null)
            {
                writer.WritePropertyName("prstClr");
                WritePresetColor(writer, cm.Margin);
            }

            // Closing here ends the innerShdw value, whether it was reached from the effect list
            // or from WriteInnerShadowEffect.
            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 EG_EffectProperties 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The effect properties</param>
        private static void WriteEffectContainerChoice(JsonWriter writer, TextStyle5 cm)
        {
            // A null input writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Font and Effects are checked separately, so effectLst and effectDag can appear
            // together, or the object can be empty.
            if (cm.Font != null)
            {
                writer.WritePropertyName("effectLst");
                WriteEffectContainer(writer, cm.Font);
            }

            if (cm.Effects != null)
            {
                writer.WritePropertyName("effectDag");
                WriteDrawingGeometry(writer, cm.Effects);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 type 和 name 属性对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The type and name</param>
        private static void WriteCustomEffectProperty(JsonWriter writer, KeyValueEntry cm)
        {
            // A null input writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Name is written under type and Value under name, each after ConvertBack, so the key
            // names are swapped relative to the member names.
            if (cm.Name != null)
            {
                writer.WritePropertyName("type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Name));
            }

            if (cm.Value != null)
            {
                writer.WritePropertyName("name");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(cm.Value));
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaModulateEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha modulate effect</param>
        private static void WriteEffectContent(JsonWriter writer, FillWrapper cm)
        {
            // A null input writes a JSON null. WriteAlphaModulateEffect reaches this method for
            // its alphaMod key.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Fill is written by WriteDrawingGeometry under cont, so a full alphaMod value nests
            // as an object containing cont.
            if (cm.Fill != null)
            {
                writer.WritePropertyName("cont");
                WriteDrawingGeometry(writer, cm.Fill);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_EffectReference 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The effect reference</param>
        private static void WriteEffectElement(JsonWriter writer, TitleWrapper cm)
        {
            // A null input writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Title is the only member read, written by WriteEffectReference under effect.
            if (cm.Title != null)
            {
                writer.WritePropertyName("effect");
                WriteEffectReference(writer, cm.Title);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaBiLevelEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha bi level effect</param>
        private static void WriteAlphaBiLevelEffect(JsonWriter writer, AxisWrapper cm)
        {
            // Every wrapper from here on has the same shape. Null gives a JSON null, a populated
            // wrapper gives an object with exactly one key, and a wrapper with a null member gives
            // {}.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Axis is written by WriteAlphaBiLevel under alphaBiLevel.
            if (cm.Axis != null)
            {
                writer.WritePropertyName("alphaBiLevel");
                WriteAlphaBiLevel(writer, cm.Axis);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaCeilingEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha ceiling effect</param>
        private static void WriteAlphaCeilingEffect(JsonWriter writer, LegendWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Legend is written by WriteAlphaCeiling under alphaCeiling.
            if (cm.Legend != null)
            {
                writer.WritePropertyName("alphaCeiling");
                WriteAlphaCeiling(writer, cm.Legend);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaFloorEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha floor effect</param>
        private static void WriteAlphaFloorEffect(JsonWriter writer, PlotWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Plot is written by WriteAlphaFloor under alphaFloor.
            if (cm.Plot != null)
            {
                writer.WritePropertyName("alphaFloor");
                WriteAlphaFloor(writer, cm.Plot);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaInverseEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha inverse effect</param>
        private static void WriteAlphaInverseEffect(JsonWriter writer, SeriesWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Series goes through WriteColorChoice under alphaInv, the same color helper used for
            // clrRepl and the 3D extrusion and contour colors.
            if (cm.Series != null)
            {
                writer.WritePropertyName("alphaInv");
                WriteColorChoice(writer, cm.Series);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaModulateEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha modulate effect</param>
        private static void WriteAlphaModulateEffect(JsonWriter writer, FormatWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Format goes through WriteEffectContent, which adds its own object. The result nests
            // two levels, for example an alphaMod object whose value is an object with a cont key.
            if (cm.Format != null)
            {
                writer.WritePropertyName("alphaMod");
                WriteEffectContent(writer, cm.Format);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaModulateFixedEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha mod fixed effect</param>
        private static void WriteAlphaModulateFixedEffect(JsonWriter writer, BorderWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Border is written by WriteAlphaModFix under alphaModFix.
            if (cm.Border != null)
            {
                writer.WritePropertyName("alphaModFix");
                WriteAlphaModFix(writer, cm.Border);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaOutsetEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha outset effect</param>
        private static void WriteAlphaOutsetEffect(JsonWriter writer, MarkerWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Marker is written by WriteAlphaOutset under alphaOutset.
            if (cm.Marker != null)
            {
                writer.WritePropertyName("alphaOutset");
                WriteAlphaOutset(writer, cm.Marker);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_AlphaReplaceEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The alpha replace effect</param>
        private static void WriteAlphaReplaceEffect(JsonWriter writer, LabelWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Label is written by WriteAlphaReplace under alphaRepl.
            if (cm.Label != null)
            {
                writer.WritePropertyName("alphaRepl");
                WriteAlphaReplace(writer, cm.Label);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_BiLevelEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The bi level effect</param>
        private static void WriteBiLevelEffect(JsonWriter writer, GridWrapper cm)
        {
            // A null wrapper writes a JSON null, and a wrapper with null Gridlines writes {}.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (cm.Gridlines != null)
            {
                writer.WritePropertyName("biLevel");
                WriteBiLevelEffect(writer, cm.Gridlines);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_BlendEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The blend effect</param>
        private static void WriteBlendEffect(JsonWriter writer, TextBodyWrapper cm)
        {
            // A null wrapper writes a JSON null, and a wrapper with null TextBody writes {}.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (cm.TextBody != null)
            {
                writer.WritePropertyName("blend");
                WriteBlendEffect(writer, cm.TextBody);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_BlurEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The blur effect</param>
        private static void WriteBlurEffect(JsonWriter writer, ErrorBarWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // ErrorBars is written by WriteBlur under blur, matching the blur entry inside the
            // effect list.
            if (cm.ErrorBars != null)
            {
                writer.WritePropertyName("blur");
                WriteBlur(writer, cm.ErrorBars);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_ColorChangeEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The color change effect</param>
        private static void WriteColorChangeEffect(JsonWriter writer, TrendlineWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Trendline is written by WriteColorChange under clrChange.
            if (cm.Trendline != null)
            {
                writer.WritePropertyName("clrChange");
                WriteColorChange(writer, cm.Trendline);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_ColorReplaceEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The color replace effect</param>
        private static void WriteColorReplaceEffect(JsonWriter writer, DataPointWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // DataPoint goes through WriteColorChoice under clrRepl.
            if (cm.DataPoint != null)
            {
                writer.WritePropertyName("clrRepl");
                WriteColorChoice(writer, cm.DataPoint);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_DuotoneEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The duo tone effect</param>
        private static void WriteDuotoneEffect(JsonWriter writer, DataPointList cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // DataPoints is written by WriteShapeGuideList under duotone.
            if (cm.DataPoints != null)
            {
                writer.WritePropertyName("duotone");
                WriteShapeGuideList(writer, cm.DataPoints);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_FillEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The fill effect</param>
        private static void WriteFillEffect(JsonWriter writer, SeriesDataWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // SeriesData is written by WriteFillProperties under fill.
            if (cm.SeriesData != null)
            {
                writer.WritePropertyName("fill");
                WriteFillProperties(writer, cm.SeriesData);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_FillOverlayEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The fill overlay effect</param>
        private static void WriteFillOverlayEffect(JsonWriter writer, TickWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Ticks is written by WriteFillOverlay under fillOverlay, the same helper and key the
            // effect list uses for Data.
            if (cm.Ticks != null)
            {
                writer.WritePropertyName("fillOverlay");
                WriteFillOverlay(writer, cm.Ticks);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_GlowEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The glow effects</param>
        private static void WriteGlowEffect(JsonWriter writer, DataLabelsWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // DataLabels is written by WriteGlow under glow, matching the effect list's glow
            // entry.
            if (cm.DataLabels != null)
            {
                writer.WritePropertyName("glow");
                WriteGlow(writer, cm.DataLabels);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_GrayscaleEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The gray scale effect</param>
        private static void WriteGrayscaleEffect(JsonWriter writer, ChartAreaWrapper cm)
        {
            // A null wrapper writes a JSON null, and a wrapper with null ChartArea writes {}.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (cm.ChartArea != null)
            {
                writer.WritePropertyName("grayscl");
                WriteGrayscaleEffect(writer, cm.ChartArea);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_HSLEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The hue saturation luminance effect</param>
        private static void WriteHslEffect(JsonWriter writer, LayoutWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Layout is written by WriteHsl under hsl.
            if (cm.Layout != null)
            {
                writer.WritePropertyName("hsl");
                WriteHsl(writer, cm.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_InnerShadowEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The inner shadow effects</param>
        private static void WriteInnerShadowEffect(JsonWriter writer, ShapeWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Shape goes through WriteInnerShadowProperties, so the standalone innerShdw and the
            // one inside the effect list have the same layout, color keys included.
            if (cm.Shape != null)
            {
                writer.WritePropertyName("innerShdw");
                WriteInnerShadowProperties(writer, cm.Shape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_LuminanceEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The luminance effect</param>
        private static void WriteLuminanceEffect(JsonWriter writer, ViewWrapper cm)
        {
            // A null wrapper writes a JSON null, and a wrapper with null View writes {}.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (cm.View != null)
            {
                writer.WritePropertyName("lum");
                WriteLuminanceEffect(writer, cm.View);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_OuterShadowEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The outer shadow effect</param>
        private static void WriteOuterShadowEffect(JsonWriter writer, SheetWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Sheet is written by WriteOuterShadow under outerShdw, matching the effect list's
            // outerShdw entry.
            if (cm.Sheet != null)
            {
                writer.WritePropertyName("outerShdw");
                WriteOuterShadow(writer, cm.Sheet);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_PresetShadowEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The preset shadow effect</param>
        private static void WritePresetShadowEffect(JsonWriter writer, WorkbookWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Workbook is written by WritePresetShadow under prstShdw, matching the effect list's
            // prstShdw entry.
            if (cm.Workbook != null)
            {
                writer.WritePropertyName("prstShdw");
                WritePresetShadow(writer, cm.Workbook);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_ReflectionEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The reflection effect</param>
        private static void WriteReflectionEffect(JsonWriter writer, CommentWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Comment is written by WriteReflection under reflection, matching the effect list's
            // reflection entry.
            if (cm.Comment != null)
            {
                writer.WritePropertyName("reflection");
                WriteReflection(writer, cm.Comment);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_RelativeOffsetEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The relative offset effect</param>
        private static void WriteRelativeOffsetEffect(JsonWriter writer, HyperlinkWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Hyperlink is written by WriteRelativeOffset under relOff.
            if (cm.Hyperlink != null)
            {
                writer.WritePropertyName("relOff");
                WriteRelativeOffset(writer, cm.Hyperlink);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_SoftEdgesEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The soften edge effect</param>
        private static void WriteSoftEdgeEffect(JsonWriter writer, ImageWrapper2 cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Image is written by WriteSoftEdge under softEdge, matching the effect list's
            // softEdge entry.
            if (cm.Image != null)
            {
                writer.WritePropertyName("softEdge");
                WriteSoftEdge(writer, cm.Image);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_TintEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The tint effect</param>
        private static void WriteTintEffect(JsonWriter writer, ConnectorWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Connector is written by WriteTint under tint.
            if (cm.Connector != null)
            {
                writer.WritePropertyName("tint");
                WriteTint(writer, cm.Connector);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// 写 CT_TransformEffect 对象。
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="cm">The transform effect</param>
        private static void WriteTransformEffect(JsonWriter writer, GroupWrapper cm)
        {
            // A null wrapper writes a JSON null.
            if (cm == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Group is written by WriteTransform2D under xfrm, the same helper and key
            // WriteShapeProperties uses for its Layout member.
            if (cm.Group != null)
            {
                writer.WritePropertyName("xfrm");
                WriteTransform2D(writer, cm.Group);
            }

            writer.WriteEndObject();
        }
    }
}
