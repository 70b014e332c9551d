/*
 * Applies one of twelve numbered effect presets to a Word shape or a group of shapes by setting
 * line, shadow, 3D format and 3D scene properties to fixed values. ApplyShapePreset first resets
 * the line, shadow, 3D format and 3D scene, then writes only the values its switch case names, so
 * anything a case leaves out stays at its reset state. ApplyThreeDScenePreset sets lighting and
 * camera on its own and can be called by itself or from ApplyShapePreset. ApplyPresetToGroup walks
 * a group tree, styles each leaf shape without a scene, and then puts the scene on the group.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Word;
using DS = GrapeCity.Documents.Word.ShapeEffectsPreset;

namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// Stateless helper; each call writes directly into the formatting objects of the shape or
	/// group passed in.
	/// </summary>
	internal static class ShapeEffectPresets
	{
		/// <summary>
		/// Recurses through nested groups, so a group holding another group with two shapes styles
		/// both shapes before either group gets its scene. Children that are neither a GroupShape
		/// nor an IShapeFormat are skipped.
		/// </summary>
		public static void ApplyPresetToGroup(GroupShape group, ShapeEffectsPreset preset)
		{
			foreach (var child in group.Children)
			{
				if (child is GroupShape gs)
				{
					// The nested group goes through this same method, so it gets its own scene
					// after its children are styled.
					ApplyPresetToGroup(gs, preset);
				}
				else if (child is IShapeFormat s)
				{
					// False stops each child from getting a scene of its own; its scene stays in
					// the reset state, and only the enclosing group receives the lighting and
					// camera.
					ApplyShapePreset(s, preset, false);
				}
			}

			// Runs after the loop, so the group's scene is set once and no child call undoes it.
			ApplyThreeDScenePreset(group, preset);
		}

		/// <summary>
		/// Replaces the shape's effects rather than merging with them. applyScene defaults to true,
		/// so a lone shape gets its scene from this call; group handling passes false.
		/// </summary>
		public static void ApplyShapePreset(IShapeFormat shape, ShapeEffectsPreset preset, bool applyScene = true)
		{
			// Resetting before the switch keeps values from an earlier preset from persisting. For
			// example, Preset3 sets no shadow, so without these resets a shadow left by Preset4
			// would remain.
			shape.Line.Reset();

			var effects = shape.Effects;
			effects.Shadow.Reset();
			effects.ThreeDFormat.Reset();
			// When applyScene is true, ApplyThreeDScenePreset resets the scene again. This reset
			// still matters when applyScene is false, because it clears the scene on group
			// children.
			effects.ThreeDScene.Reset();

			// Clears the style's theme-effects reference so it is not kept alongside the direct
			// settings below. A shape with a null Style skips this step instead of dereferencing
			// it.
			if (shape.Style != null)
			{
				shape.Style.Effects.ThemeEffects = null;
			}

			if (applyScene)
			{
				ApplyThreeDScenePreset(shape, preset);
			}

			switch (preset)
			{
				// A preset value not listed below leaves the shape with only the resets above: no
				// preset line, shadow or 3D values.
				default:
					break;
				case DS.Preset1:
					// Every preset except Preset10 hides the outline by setting its fill to
					// NoFill.
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 90;
						sdw.Blur = 8.5f;
						sdw.Distance = 1;
						// Preset1 sets no Transparency, so the shadow colour keeps whatever
						// Transparency the reset left.
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
					}

					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.Matte;
						sp.Contour.Width = 3.5f;
						sp.Contour.Color.RGB = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
						var bv = sp.TopBevel;
						bv.Type = BevelType.ArtDeco;
						bv.Width = 5f;
						bv.Height = 5f;
					}

					break;
				case DS.Preset2:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 90;
						sdw.Blur = 3.5f;
						sdw.Distance = 2.2f;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						// Set after RGB on the same colour object. It is the only shadow setting
						// here that is not geometry or colour.
						sdw.Color.Transparency = .68f;
					}

					{
						// Preset2 sets bevel size but not Type, so the bevel type comes from the
						// reset state.
						var bv = shape.Effects.ThreeDFormat.TopBevel;
						bv.Width = 15f;
						bv.Height = 3f;
					}

					break;
				case DS.Preset3:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var bv = shape.Effects.ThreeDFormat.TopBevel;
						bv.Width = 11f;
						bv.Height = 11f;
					}

					break;
				case DS.Preset4:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 45f;
						sdw.Blur = 15f;
						sdw.Distance = 18f;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						sdw.Color.Transparency = .7f;
					}

					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.Matte;
						var bv = sp.TopBevel;
						bv.Width = 10f;
						bv.Height = 5f;
					}

					break;
				case DS.Preset5:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 141f;
						sdw.Blur = 11.81f;
						sdw.Distance = 19.7f;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						sdw.Color.Transparency = .72f;
					}

					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.Metal;
						var bv = sp.TopBevel;
						bv.Width = 7f;
						bv.Height = 7f;
					}
					break;
				case DS.Preset6:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 53f;
						sdw.Blur = 4.55f;
						sdw.Distance = 2.6f;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						sdw.Color.Transparency = .7f;
					}
					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.Metal;
						var bv = sp.TopBevel;
						bv.Type = BevelType.Angle;
						bv.Width = 3;
						bv.Height = 4.5f;
					}
					break;

				case DS.Preset7:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.SoftEdge;
						var bv = sp.TopBevel;
						bv.Type = BevelType.ArtDeco;
						bv.Width = 10f;
					}
					break;

				case DS.Preset8:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.Clear;
						// Preset8 sets only the top bevel's Height; its Width and Type keep their
						// reset values.
						sp.TopBevel.Height = 5f;
					}
					break;

				case DS.Preset9:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 87f;
						sdw.Blur = 17.75f;
						sdw.Distance = 4;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						sdw.Color.Transparency = .67f;
					}

					{
						var sp = shape.Effects.ThreeDFormat;
						// Preset9 is the only case that sets the same type and size on both
						// bevels, 6.5 by 3.5, and it also gives the shape a depth of 20.
						sp.Depth.Width = 20;
						sp.Contour.Width = 1.5f;
						sp.Contour.Color.RGB = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
						var bv = sp.TopBevel;
						bv.Type = BevelType.Angle;
						bv.Width = 6.5f;
						bv.Height = 3.5f;
						var bv2 = sp.BottomBevel;
						bv2.Type = BevelType.Angle;
						bv2.Width = 6.5f;
						bv2.Height = 3.5f;
					}
					break;

				case DS.Preset10:
					{
						var l = shape.Line;
						l.Width = 2.75f;
						l.Fill.Type = GrapeCity.Documents.Word.FillType.Solid;
						l.Fill.SolidFill.RGB = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 45f;
						sdw.Blur = 25f;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						sdw.Color.Transparency = .57f;
					}

					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.Clear;
						sp.Depth.Width = 3f;
						var bv = sp.TopBevel;
						bv.Type = BevelType.SoftRound;
						bv.Width = 20.5f;
						bv.Height = 4f;
						// Only the bottom bevel's Type is set; its size keeps the reset values.
						sp.BottomBevel.Type = BevelType.SoftRound;
					}
					break;

				case DS.Preset11:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 45f;
						sdw.Blur = 10f;
						sdw.Distance = 3;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						sdw.Color.Transparency = .55f;
					}

					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.TranslucentPowder;
						var bv = sp.TopBevel;
						bv.Type = BevelType.SoftRound;
						bv.Width = 16f;
						bv.Height = 4f;
					}
					break;

				case DS.Preset12:
					shape.Line.Fill.Type = GrapeCity.Documents.Word.FillType.NoFill;
					{
						var sdw = shape.Effects.Shadow;
						sdw.Alignment = RectangleAlignment.Center;
						sdw.Angle = 192f;
						sdw.Blur = 14.5f;
						sdw.Distance = 19;
						// Preset12 is the only case that sets shadow scale, with both axes at 110;
						// every other case keeps the reset scale.
						sdw.ScaleX = 110;
						sdw.ScaleY = 110;
						sdw.Color.RGB = Color.FromArgb(0xff, 0, 0, 0);
						sdw.Color.Transparency = .82f;
					}

					{
						var sp = shape.Effects.ThreeDFormat;
						sp.Material = MaterialType.Plastic;
						sp.Depth.Width = 8.5f;
						var bv = sp.TopBevel;
						bv.Type = BevelType.Divot;
						bv.Width = 6.5f;
						bv.Height = 5f;
						// The top and bottom bevels get different types here: Divot on top, Circle
						// on the bottom.
						sp.BottomBevel.Type = BevelType.Circle;
					}
					break;
			}
		}

		/// <summary>
		/// Takes IShapeFormatBase, so one method serves both a single shape and a GroupShape. It
		/// resets the scene itself, so calling it alone still replaces any earlier lighting and
		/// camera.
		/// </summary>
		public static void ApplyThreeDScenePreset(IShapeFormatBase shape, ShapeEffectsPreset preset)
		{
			// Without this reset, an unlisted preset would keep the previous scene, and listed
			// presets would keep any scene fields they do not write.
			shape.Effects.ThreeDScene.Reset();

			switch (preset)
			{
				// Unlisted presets end with the scene in its reset state.
				default:
					break;
				case DS.Preset1:
					{
						var li = shape.Effects.ThreeDScene.Lighting;
						li.Type = LightRigType.Soft;
						// All twelve cases light from the Top direction and zero light latitude
						// and longitude. They differ in rig type and revolution, for example 145
						// for Preset2 and 308 for Preset8.
						li.Direction = LightRigDirection.Top;
						li.Rotation.Latitude = 0;
						li.Rotation.Longitude = 0;
						li.Rotation.Revolution = 0;

						var cam = shape.Effects.ThreeDScene.Camera;
						// Presets 1 through 8 use OrthographicFront with all camera rotation
						// angles at zero.
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset2:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Balanced;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 145;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset3:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Contrasting;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 130;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset4:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Glow;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 80;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset5:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Contrasting;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 25;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset6:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.BrightRoom;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 10;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset7:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Glow;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 235;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset8:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Chilly;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 308;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.OrthographicFront;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 0;
						cam.Rotation.Revolution = 0;
					}
					break;
				case DS.Preset9:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Harsh;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 50;

						var cam = shape.Effects.ThreeDScene.Camera;
						// Presets 9 through 12 use PerspectiveFront, and each sets a Perspective
						// value along with its own camera rotation. Preset9, for example, uses
						// perspective 55 with latitude 8.1, longitude 325.5 and revolution 2.9.
						cam.Preset = CameraPreset.PerspectiveFront;
						cam.Perspective = 55f;
						cam.Rotation.Latitude = 8.1f;
						cam.Rotation.Longitude = 325.5f;
						cam.Rotation.Revolution = 2.9f;
					}
					break;
				case DS.Preset10:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.ThreePoints;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 0;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.PerspectiveFront;
						cam.Perspective = 45f;
						cam.Rotation.Latitude = 318.1f;
						cam.Rotation.Longitude = 317.8f;
						cam.Rotation.Revolution = 51.8f;
					}
					break;
				case DS.Preset11:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Soft;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 0;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.PerspectiveFront;
						cam.Perspective = 45f;
						cam.Rotation.Latitude = 339.6f;
						cam.Rotation.Longitude = 32.3f;
						cam.Rotation.Revolution = 335.2f;
					}
					break;
				case DS.Preset12:
					{
						var l = shape.Effects.ThreeDScene.Lighting;
						l.Type = LightRigType.Flood;
						l.Direction = LightRigDirection.Top;
						l.Rotation.Latitude = 0;
						l.Rotation.Longitude = 0;
						l.Rotation.Revolution = 230;

						var cam = shape.Effects.ThreeDScene.Camera;
						cam.Preset = CameraPreset.PerspectiveFront;
						cam.Perspective = 85f;
						cam.Rotation.Latitude = 0;
						cam.Rotation.Longitude = 35;
						cam.Rotation.Revolution = 0;
					}
					break;
			}
		}
	}
}
