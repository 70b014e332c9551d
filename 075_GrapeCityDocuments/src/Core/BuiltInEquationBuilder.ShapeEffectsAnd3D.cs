/*
 * Converts shape effects (reflection, glow, soft edge, blur, fill overlay) and 3-D shape and scene
 * settings between DrawingML elements and the document model, and imports and builds permission
 * range start and end markers and endnote parts. Each Read method fills an existing model object
 * from an element that may be null or partial, leaving unmentioned properties untouched. Each
 * Build method creates a fresh element and mostly writes only properties whose HasDirect flag is
 * set, so inherited values are not emitted. Lengths pass through EmuToPoints/PointsToEmu and
 * angles and ratios through the thousandths and sixty-thousandths helpers, so a Read/Build pair
 * for the same property must use matching helpers. Permission ranges are matched by id through the
 * body's EditableRangeMap, so a start must be imported before its end.
 */
using System;
using OX = DocumentFormat.OpenXml;
using OXD = DocumentFormat.OpenXml.Drawing;
using OXP = DocumentFormat.OpenXml.Packaging;
using OXW = DocumentFormat.OpenXml.Wordprocessing;
using System.Linq;
using System.Drawing;
using GrapeCity.Documents.Word;

#nullable enable

namespace GrapeCity.Documents.Core
{
  internal partial class BuiltInEquationBuilder
  {
    /// <summary>
    /// Builds a reflection element from only the properties set directly on the effect, converting
    /// each through the helper matching its Read side: distances and blur via PointsToEmu, angles
    /// and skews via sixty-thousandths, and scale, opacity and position values via thousandths.
    /// </summary>
    OXD.Reflection BuildReflection(Reflection effect)
    {
      var reflection = new OXD.Reflection();
      if (effect.HasDirectDistance)
      {
        reflection.Distance = (long)PointsToEmu(effect.Distance);
      }
      if (effect.HasDirectAngle)
      {
        reflection.Direction = (int)UnitsToSixtyThousandths(effect.Angle);
      }
      if (effect.HasDirectBlur)
      {
        reflection.BlurRadius = (long)PointsToEmu(effect.Blur);
      }
      if (effect.HasDirectAlignment)
      {
        // A null Alignment still needs an attribute. So an enum value is assigned to create it,
        // and then its serialized text is replaced with the literal "none", which the enum has no
        // member for.
        if (effect.Alignment != null)
          reflection.Alignment = (OXD.RectangleAlignmentValues)effect.Alignment.Value;
        else
        {
          reflection.Alignment = OXD.RectangleAlignmentValues.BottomLeft;
          reflection.Alignment.InnerText = "none";
        }
      }

      if (effect.HasDirectScaleX)
      {
        reflection.HorizontalRatio = UnitsToThousandths(effect.ScaleX);
      }
      if (effect.HasDirectScaleY)
      {
        reflection.VerticalRatio = UnitsToThousandths(effect.ScaleY);
      }
      if (effect.HasDirectSkewX)
      {
        reflection.HorizontalSkew = UnitsToSixtyThousandths(effect.SkewX);
      }
      if (effect.HasDirectSkewY)
      {
        reflection.VerticalSkew = UnitsToSixtyThousandths(effect.SkewY);
      }
      if (effect.HasDirectRotateWithObject)
      {
        reflection.RotateWithShape = effect.RotateWithObject;
      }
      if (effect.HasDirectStartOpacity)
      {
        reflection.StartOpacity = UnitsToThousandths(effect.StartOpacity);
      }
      if (effect.HasDirectEndOpacity)
      {
        reflection.EndAlpha = UnitsToThousandths(effect.EndOpacity);
      }
      if (effect.HasDirectStartOpacityPosition)
      {
        reflection.StartPosition = UnitsToThousandths(effect.StartOpacityPosition);
      }
      if (effect.HasDirectEndOpacityPosition)
      {
        reflection.EndPosition = UnitsToThousandths(effect.EndOpacityPosition);
      }
      if (effect.HasDirectOpacityAngle)
      {
        reflection.FadeDirection = UnitsToSixtyThousandths(effect.OpacityAngle);
      }

      return reflection;
    }

    /// <summary>
    /// Reads the rad attribute as a radius in points and the color from the element's solid color
    /// children. A missing rad leaves the current radius unchanged.
    /// </summary>
    void ReadGlow(OX.OpenXmlElement? element, Glow glow)
    {
      if (TryGetIntAttribute(element, "rad", out var val))
      {
        glow.Radius = EmuToPoints(val);
      }
      if (element.HasChildren)
      {
        ReadSolidColorChildren(element, glow.Color);
      }
    }

    /// <summary>
    /// The radius is optional, but a glow with no directly set solid color raises
    /// ShapeEffectAbsentColorException naming "Glow" rather than producing an element without a
    /// color.
    /// </summary>
    OXD.Glow BuildGlow(Glow source)
    {
      var glow = new OXD.Glow();
      if (source.HasDirectRadius)
      {
        glow.Radius = ((long)PointsToEmu(source.Radius));
      }

      if (!source.HasDirectSolidColor)
        throw new ShapeEffectAbsentColorException("Glow");
      WriteSolidColorChild(glow, source.Color);

      return glow;
    }

    void ReadSoftEdge(OXD.SoftEdge? element, SoftEdge softEdge)
    {
      if (element == null)
        return;
      if (element.Radius?.HasValue ?? false)
      {
        softEdge.Radius = EmuToPoints(element.Radius.Value);
      }
    }

    /// <summary>
    /// Unlike the other builders, always writes the radius, whether or not it was set directly.
    /// </summary>
    OXD.SoftEdge BuildSoftEdge(SoftEdge softEdge)
    {
      return new OXD.SoftEdge() { Radius = (long)PointsToEmu(softEdge.Radius) };
    }

    /// <summary>
    /// When isOutput is false, the raw attribute value is stored without EMU conversion, so callers
    /// can keep the value in its original unit. BuildBlur's isInput flag is the matching switch on
    /// the write side.
    /// </summary>
    void ReadBlur(OXD.Blur? element, Blur blur, bool isOutput = true)
    {
      if (element == null)
        return;
      if (element.Radius?.HasValue ?? false)
      {
        float radius = element.Radius.Value;
        if (isOutput)
          radius = EmuToPoints(radius);
        blur.Radius = radius;
      }
      if (element.Grow?.HasValue ?? false)
      {
        blur.GrowBounds = element.Grow.Value;
      }
    }

    OXD.Blur BuildBlur(Blur source, bool isInput = true)
    {
      var blur = new OXD.Blur();
      if (source.HasDirectRadius)
      {
        var val = source.Radius;
        if (isInput)
          val = PointsToEmu(source.Radius);
        // Convert.ToInt64 rounds to the nearest integer, with ties to even, whereas the (long)
        // casts elsewhere in this class truncate toward zero.
        blur.Radius = Convert.ToInt64(val);
      }
      if (source.HasDirectGrowBounds)
      {
        blur.Grow = source.GrowBounds;
      }

      return blur;
    }

    /// <summary>
    /// Copies the blend mode by numeric cast, so the model BlendMode enum must line up with the
    /// OpenXML blend values.
    /// </summary>
    void ReadFillOverlay(OXD.FillOverlay? element, FillOverlay fillOverlay)
    {
      if (element == null)
        return;
      if (element.Blend?.HasValue ?? false)
      {
        fillOverlay.BlendMode = (BlendMode)element.Blend.Value;
      }

      // Every child is offered to TryReadFill, which decides whether the child is a fill it
      // recognizes.
      foreach (var el in element.Elements())
      {
        TryReadFill(el, fillOverlay.Fill);
      }
    }

    /// <summary>
    /// Always writes both the blend mode and a fill child, regardless of HasDirect flags.
    /// </summary>
    OXD.FillOverlay BuildFillOverlay(FillOverlay source)
    {
      var fillOverlay = new OXD.FillOverlay();

      fillOverlay.Blend = (OXD.BlendModeValues)source.BlendMode;
      fillOverlay.AppendChild(CreateFillElement(source.Fill));

      return fillOverlay;
    }

    void ReadThreeDFormat(OX.OpenXmlElement? element, ThreeDFormat format)
    {
      if (element == null)
        return;
      // WarmMatte is the default when prstMaterial is absent. A present value that EnumParser
      // rejects becomes NoMaterial instead. This is how a "none" written by BuildShape3D can come
      // back as NoMaterial.
      format.Material = MaterialType.WarmMatte;

      if (TryGetAttributeValue(element, "prstMaterial", out var val))
      {
        if (EnumParser<OXD.PresetMaterialTypeValues>.TryParse(val, out var pmt))
          format.Material = (MaterialType)pmt;
        else
          format.Material = MaterialType.NoMaterial;
      }
      if (TryGetIntAttribute(element, "contourW", out var val2))
      {
        format.Contour.Width = EmuToPoints(val2);
      }
      if (TryGetIntAttribute(element, "extrusionH", out var val3))
      {
        format.Depth.Width = EmuToPoints(val3);
      }
      if (TryGetIntAttribute(element, "z", out var val4))
      {
        format.DistanceFromGround = EmuToPoints(val4);
      }

      // Children are dispatched by local name. Unrecognized children are skipped, and extLst is
      // deep-cloned so the model keeps its own copy, detached from the source tree.
      foreach (var el in element.Elements())
      {
        switch (el.LocalName)
        {
          case "bevelT":
            ReadBevel(el, format.TopBevel);
            break;
          case "bevelB":
            ReadBevel(el, format.BottomBevel);
            break;
          case "extrusionClr":
            ReadSolidColorChildren(el, format.Depth.Color);
            break;
          case "contourClr":
            ReadSolidColorChildren(el, format.Contour.Color);
            break;
          case "extLst":
            format.ExtensionList = new AdjustValueCollection(el.CloneNode(true));
            break;
        }
      }
    }

    /// <summary>
    /// Contour and depth values are written only when both the outer group and the inner width or
    /// color are set directly. For example, a directly set Depth whose Width is inherited writes no
    /// extrusionH.
    /// </summary>
    OXD.Shape3DType BuildShape3D(ThreeDFormat format)
    {
      var shape3D = new OXD.Shape3DType();
      if (format.HasDirectMaterial)
      {
        var material = format.Material;
        // Mixed and NoMaterial have no preset value. Both are written as the enum attribute with
        // its text overwritten to "none".
        if (material != MaterialType.NoMaterial && material != MaterialType.Mixed)
          shape3D.PresetMaterial = (OXD.PresetMaterialTypeValues)material;
        else
        {
          shape3D.PresetMaterial = OXD.PresetMaterialTypeValues.WarmMatte;
          shape3D.PresetMaterial.InnerText = "none";
        }
      }
      if (format.HasDirectContour && format.Contour.HasDirectWidth)
      {
        shape3D.ContourWidth = ((long)PointsToEmu(format.Contour.Width));
      }
      if (format.HasDirectDepth && format.Depth.HasDirectWidth)
      {
        shape3D.ExtrusionHeight = ((long)PointsToEmu(format.Depth.Width));
      }
      if (format.HasDirectDistanceFromGround)
      {
        shape3D.Z = ((long)PointsToEmu(format.DistanceFromGround));
      }
      if (format.HasDirectTopBevel)
      {
        shape3D.BevelTop = BuildBevelType<OXD.BevelTop>(format.TopBevel);
      }
      if (format.HasDirectBottomBevel)
      {
        shape3D.BevelBottom = BuildBevelType<OXD.BevelBottom>(format.BottomBevel);
      }

      if (format.HasDirectDepth && format.Depth.HasDirectColor)
      {
        shape3D.ExtrusionColor = CreateSolidColorElement<OXD.ExtrusionColor>(format.Depth.Color);
      }
      if (format.HasDirectContour && format.Contour.HasDirectColor)
      {
        shape3D.ContourColor = CreateSolidColorElement<OXD.ContourColor>(format.Contour.Color);
      }

      // The stored extension list is cloned before it is appended, so the model keeps its element
      // and the same format can be built again. The cloned list is added after the typed children.
      if (format.ExtensionList != null)
      {
        shape3D.AppendChild((OXD.ExtensionList)format.ExtensionList.Clone().Element);
      }

      return shape3D;
    }

    void ReadThreeDScene(OX.OpenXmlElement? element, ThreeDScene scene)
    {
      if (element == null)
        return;
      foreach (var el in element.Elements())
      {
        switch (el.LocalName)
        {
          case "camera":
            ReadCamera(el, scene.Camera);
            break;
          case "lightRig":
            ReadLighting(el, scene.Lighting);
            break;
          case "backdrop":
            ReadBackdrop(el as OXD.Backdrop, scene.Backdrop);
            break;
          case "extLst":
            scene.ExtensionList = new AdjustValueCollection(el.CloneNode(true));
            break;
        }
      }
    }

    /// <summary>
    /// Camera and light rig are always written, even if not set directly. The backdrop is written
    /// only when set directly.
    /// </summary>
    OXD.Scene3DType BuildScene3D(ThreeDScene scene)
    {
      var scene3DType = new OXD.Scene3DType();
      scene3DType.Camera = BuildCamera(scene.Camera);
      scene3DType.LightRig = BuildLightRig(scene.Lighting);

      if (scene.HasDirectBackdrop)
      {
        scene3DType.Backdrop = BuildBackdrop(scene.Backdrop);
      }
      if (scene.ExtensionList != null)
      {
        scene3DType.AppendChild((OXD.ExtensionList)scene.ExtensionList.Clone().Element);
      }

      return scene3DType;
    }

    /// <summary>
    /// Bevel type defaults to Circle when no prst attribute is present or the attribute cannot be
    /// read as a BevelPresetValues. Width and height keep their earlier values when missing.
    /// </summary>
    void ReadBevel(OX.OpenXmlElement? element, Bevel bevel)
    {
      bevel.Type = BevelType.Circle;

      if (TryGetIntAttribute(element, "w", out var val))
      {
        bevel.Width = EmuToPoints(val);
      }
      if (TryGetIntAttribute(element, "h", out var val2))
      {
        bevel.Height = EmuToPoints(val2);
      }
      if (TryGetEnumAttribute<OXD.BevelPresetValues>(element, "prst", out var val3))
      {
        bevel.Type = (BevelType)val3;
      }
    }

    /// <summary>
    /// Generic so the same code produces both BevelTop and BevelBottom, which share the BevelType
    /// base. Only directly set width, height and preset are written.
    /// </summary>
    TBevelType BuildBevelType<TBevelType>(Bevel bevel) where TBevelType : OXD.BevelType, new()
    {
      var bevelType = new TBevelType();
      if (bevel.HasDirectWidth)
      {
        bevelType.Width = ((long)PointsToEmu(bevel.Width));
      }
      if (bevel.HasDirectHeight)
      {
        bevelType.Height = ((long)PointsToEmu(bevel.Height));
      }
      if (bevel.HasDirectType)
      {
        bevelType.Preset = (OXD.BevelPresetValues)bevel.Type;
      }

      return bevelType;
    }

    /// <summary>
    /// A missing or unreadable rig attribute sets the type to NoLight, whereas a missing dir leaves
    /// Direction as it was.
    /// </summary>
    void ReadLighting(OX.OpenXmlElement? element, Lighting lighting)
    {
      if (TryGetEnumAttribute<OXD.LightRigValues>(element, "rig", out var val))
      {
        lighting.Type = (LightRigType)val;
      }
      else
      {
        lighting.Type = LightRigType.NoLight;
      }

      if (TryGetEnumAttribute<OXD.LightRigDirectionValues>(element, "dir", out var val2))
      {
        lighting.Direction = (LightRigDirection)val2;
      }

      // Every child element is passed to ReadRotation, which picks up any lat, lon and rev
      // attributes it carries.
      foreach (var el in element.Elements())
      {
        ReadRotation(el, lighting.Rotation);
      }
    }

    OXD.LightRig BuildLightRig(Lighting lighting)
    {
      var lightRig = new OXD.LightRig();

      // NoLight has no OpenXML rig value, so ThreePoints is assigned to create the attribute and
      // its text is then replaced with "none". This mirrors the NoLight default in ReadLighting.
      if (lighting.Type != LightRigType.NoLight)
        lightRig.Rig = (OXD.LightRigValues)lighting.Type;
      else
      {
        lightRig.Rig = OXD.LightRigValues.ThreePoints;
        lightRig.Rig.InnerText = "none";
      }

      // Direction is always written, even if it was never set directly.
      lightRig.Direction = (OXD.LightRigDirectionValues)lighting.Direction;
      if (lighting.HasDirectRotation)
      {
        lightRig.Rotation = BuildRotation(lighting.Rotation);
      }

      return lightRig;
    }

    /// <summary>
    /// The preset is read only when present, since there is no default here. The fov and zoom
    /// attributes go through the sixty-thousandths and thousandths helpers respectively. Every
    /// child is read as a rotation.
    /// </summary>
    void ReadCamera(OX.OpenXmlElement? element, Camera camera)
    {
      if (TryGetEnumAttribute<OXD.PresetCameraValues>(element, "prst", out var val))
      {
        camera.Preset = (CameraPreset)val;
      }
      if (TryGetIntAttribute(element, "fov", out var val2))
      {
        camera.Perspective = SixtyThousandthsToUnits(val2);
      }
      if (TryGetIntAttribute(element, "zoom", out var val3))
      {
        camera.Zoom = ThousandthsToUnits(val3);
      }
      foreach (var el in element.Elements())
      {
        ReadRotation(el, camera.Rotation);
      }
    }

    OXD.Camera BuildCamera(Camera source)
    {
      var camera = new OXD.Camera();

      // The preset is always written by numeric cast, even when it was not set directly, so
      // CameraPreset must line up with PresetCameraValues.
      camera.Preset = (OXD.PresetCameraValues)source.Preset;
      if (source.HasDirectPerspective)
      {
        camera.FieldOfView = (int)UnitsToSixtyThousandths(source.Perspective);
      }
      if (source.HasDirectZoom)
      {
        camera.Zoom = UnitsToThousandths(source.Zoom);
      }
      if (source.HasDirectRotation)
      {
        camera.Rotation = BuildRotation(source.Rotation);
      }

      return camera;
    }

    /// <summary>
    /// Each of lat, lon and rev is read independently, so a missing attribute leaves that component
    /// of the rotation unchanged.
    /// </summary>
    void ReadRotation(OX.OpenXmlElement? element, Rotation rotation)
    {
      if (TryGetIntAttribute(element, "lat", out var val))
      {
        rotation.Latitude = SixtyThousandthsToUnits(val);
      }
      if (TryGetIntAttribute(element, "lon", out var val2))
      {
        rotation.Longitude = SixtyThousandthsToUnits(val2);
      }
      if (TryGetIntAttribute(element, "rev", out var val3))
      {
        rotation.Revolution = SixtyThousandthsToUnits(val3);
      }
    }

    /// <summary>
    /// Always writes all three angles, including zeros, so a rotation read with only some
    /// attributes comes back with all three.
    /// </summary>
    OXD.Rotation BuildRotation(Rotation rotation)
    {
      return new OXD.Rotation() { Latitude = (int)UnitsToSixtyThousandths(rotation.Latitude), Longitude = (int)UnitsToSixtyThousandths(rotation.Longitude), Revolution = (int)UnitsToSixtyThousandths(rotation.Revolution) };
    }

    void ReadBackdrop(OXD.Backdrop? element, Backdrop backdrop)
    {
      if (element == null)
        return;
      // The as-casts yield null for a child that is not the typed class. ReadAnchor and
      // ReadVector3D then return without changes.
      foreach (var el in element.Elements())
      {
        switch (el.LocalName)
        {
          case "anchor":
            ReadAnchor(el as OXD.Anchor, backdrop.Anchor);
            break;
          case "norm":
            ReadVector3D(el as OXD.Vector3DType, backdrop.NormalVector);
            break;
          case "up":
            ReadVector3D(el as OXD.Vector3DType, backdrop.UpVector);
            break;
          case "extLst":
            backdrop.ExtensionList = new AdjustValueCollection(el.CloneNode(true));
            break;
        }
      }
    }

    /// <summary>
    /// Anchor, normal and up vector are always written from the model's current values. The
    /// extension list is appended only as a clone, and only if one was read.
    /// </summary>
    OXD.Backdrop BuildBackdrop(Backdrop source)
    {
      var backdrop = new OXD.Backdrop()
      {
        Anchor = BuildAnchor(source.Anchor),
        Normal = BuildVector3DType<OXD.Normal>(source.NormalVector),
        UpVector = BuildVector3DType<OXD.UpVector>(source.UpVector),
      };

      backdrop.AppendChild((OXD.ExtensionList?)source.ExtensionList?.Clone().Element);

      return backdrop;
    }

    /// <summary>
    /// Each coordinate is converted from EMU only when its attribute is present. The others keep
    /// their current point values.
    /// </summary>
    void ReadAnchor(OXD.Anchor? anchor, Point3D point)
    {
      if (anchor == null)
        return;
      if (anchor.X != null)
        point.X = EmuToPoints((long)anchor.X);
      if (anchor.Y != null)
        point.Y = EmuToPoints((long)anchor.Y);
      if (anchor.Z != null)
        point.Z = EmuToPoints((long)anchor.Z);
    }

    OXD.Anchor BuildAnchor(Point3D point)
    {
      return new OXD.Anchor() { X = ((long)PointsToEmu(point.X)), Y = ((long)PointsToEmu(point.Y)), Z = ((long)PointsToEmu(point.Z)) };
    }

    void ReadVector3D(OXD.Vector3DType? element, Vector3D vector)
    {
      if (element == null)
        return;
      if (element.Dx != null)
        vector.X = EmuToPoints((long)element.Dx);
      if (element.Dy != null)
        vector.Y = EmuToPoints((long)element.Dy);
      if (element.Dz != null)
        vector.Z = EmuToPoints((long)element.Dz);
    }

    /// <summary>
    /// Generic over Normal and UpVector, which share Vector3DType. All three components are always
    /// written.
    /// </summary>
    TVector BuildVector3DType<TVector>(Vector3D vector) where TVector : OXD.Vector3DType, new()
    {
      var vector3DType = new TVector();

      vector3DType.Dx = ((long)PointsToEmu(vector.X));
      vector3DType.Dy = ((long)PointsToEmu(vector.Y));
      vector3DType.Dz = ((long)PointsToEmu(vector.Z));

      return vector3DType;
    }

    /// <summary>
    /// Returns null, importing nothing, when the body does not allow content, when the permStart
    /// has no id, when a range with a matching id already exists in the body, or when neither a
    /// named editor nor an editor group is given.
    /// </summary>
    EditableRangeStart? ImportEditableRangeStart(OXW.PermStart permStart, ContentObject? content, Body body, InsertLocation? location = null)
    {
      #region BODY
      var matcher = new PermStartIdMatcher();
      matcher.permStart = permStart;
      if (!body.AllowsAnyContent)
      {
        return null;
      }
      if (matcher.permStart.Id?.HasValue != true)
      {
        return null;
      }
      if (body.EditableRangeMap.Values.FirstOrDefault(matcher.Matches) != null)
      {
        return null;
      }

      if (matcher.permStart.Ed == null && matcher.permStart.EditorGroup == null)
        return null;

      // A named editor wins over a group when both are present. The editor group is cast
      // numerically into the model's EditorGroup.
      var range = matcher.permStart.Ed != null ?
        new GrapeCity.Documents.Word.EditableRange(body, (int)matcher.permStart.Id, matcher.permStart.Ed.Value) :
        new GrapeCity.Documents.Word.EditableRange(body, (int)matcher.permStart.Id, (EditorGroup)matcher.permStart.EditorGroup.Value);
      if (matcher.permStart.ColumnFirst != null)
        range.FirstCoveredColumn = matcher.permStart.ColumnFirst.Value;
      if (matcher.permStart.ColumnLast != null)
        range.LastCoveredColumn = matcher.permStart.ColumnLast.Value;
      if (matcher.permStart.DisplacedByCustomXml != null)
        range.StartDisplacedByCustomXml = (DisplacedByCustomXml)matcher.permStart.DisplacedByCustomXml.Value;
      // With no target content object, the range start is inserted into currentSection at the
      // given location.
      if (content != null)
        range.Insert(content, location);
      else
        range.Insert(currentSection, location);
      return (EditableRangeStart)range.Start;
      #endregion BODY
    }

    /// <summary>
    /// Appends the new permStart to parent before filling it, so it is already in the tree when
    /// returned. A column value of -1 in the model means unset, and no attribute is written for it.
    /// </summary>
    OXW.PermStart BuildPermStart(OX.OpenXmlElement parent, EditableRangeStart rangeStart)
    {
      #region BODY
      var permStart = parent.AppendChild(new OXW.PermStart());
      var range = (EditableRange)rangeStart.Owner;
      permStart.Id = range.ID;
      if (range.FirstCoveredColumn != -1)
        permStart.ColumnFirst = range.FirstCoveredColumn;
      if (range.LastCoveredColumn != -1)
        permStart.ColumnLast = range.LastCoveredColumn;
      if (range.StartDisplacedByCustomXml != DisplacedByCustomXml.None)
        permStart.DisplacedByCustomXml = (OXW.DisplacedByCustomXmlValues)range.StartDisplacedByCustomXml;
      // Any editor that is not a UserEditor is taken to be a GroupEditor, and its group is written
      // as edGrp.
      if (range.RangeEditor is UserEditor)
        permStart.Ed = (range.RangeEditor as UserEditor).Name;
      else
        permStart.EditorGroup = (OXW.RangePermissionEditingGroupValues)(range.RangeEditor as GroupEditor).Group;
      return permStart;
      #endregion BODY
    }

    /// <summary>
    /// Looks up the range whose id matches the permEnd in the body's EditableRangeMap. If
    /// ImportEditableRangeStart has not created one, nothing is inserted and null is returned.
    /// </summary>
    EditableRangeEnd? ImportEditableRangeEnd(OXW.PermEnd permEnd, ContentObject? content, Body body, InsertLocation? location = null)
    {
      #region BODY
      var matcher = new PermEndIdMatcher();
      matcher.permEnd = permEnd;
      var range = body.EditableRangeMap.Values.FirstOrDefault(matcher.Matches);
      if (range != null)
      {
        // The end is inserted into the given content, or into currentSection when content is null,
        // matching how starts are placed.
        if (content != null)
          range.InsertEnd(content, location);
        else
          range.InsertEnd(currentSection, location);
        if (matcher.permEnd.DisplacedByCustomXml != null)
          range.EndDisplacedByCustomXml = (DisplacedByCustomXml)matcher.permEnd.DisplacedByCustomXml.Value;
      }
      return range?.End as EditableRangeEnd;
      #endregion BODY
    }

    /// <summary>
    /// Writes only the id and any custom XML displacement. Editor and column data are carried only
    /// on the start marker.
    /// </summary>
    OXW.PermEnd BuildPermEnd(OX.OpenXmlElement parent, EditableRangeEnd rangeEnd)
    {
      #region BODY
      var permEnd = parent.AppendChild(new OXW.PermEnd());
      var range = (EditableRange)rangeEnd.Owner;
      permEnd.Id = range.ID;
      if (range.EndDisplacedByCustomXml != DisplacedByCustomXml.None)
        permEnd.DisplacedByCustomXml = (OXW.DisplacedByCustomXmlValues)range.EndDisplacedByCustomXml;
      return permEnd;
      #endregion BODY
    }

    /// <summary>
    /// Imports endnotes only when the main part has an endnotes part, passing along that part's
    /// relationship id.
    /// </summary>
    void ReadMainDocumentEndnotes(OXP.MainDocumentPart mainPart, BrabeVelDocument document)
    {
      if (mainPart.EndnotesPart == null)
        return;
      ImportEndnotes(mainPart.EndnotesPart, mainPart.GetIdOfPart(mainPart.EndnotesPart), document);
    }

    /// <summary>
    /// Same as the main document version, but for a glossary document's endnotes part.
    /// </summary>
    void ReadGlossaryDocumentEndnotes(OXP.GlossaryDocumentPart glossaryPart, GlossaryDocument document)
    {
      if (glossaryPart.EndnotesPart == null)
        return;
      ImportEndnotes(glossaryPart.EndnotesPart, glossaryPart.GetIdOfPart(glossaryPart.EndnotesPart), document);
    }
  }
}
