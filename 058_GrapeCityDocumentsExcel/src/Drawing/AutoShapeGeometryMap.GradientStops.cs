/*
 * Builds the default gradient stop lists for shape fills and maps a few drawing settings to their
 * model values. ApplyGradientStops and ApplyTintedStops each pick a stop layout from the fill's
 * GradientStyle and GradientVariant. Both send FromCenter and FromCorner to dedicated helpers,
 * handle every other style inline, and append GradientStop2 entries to the fill's stop collection.
 * The tinted path derives one tint from GradientDegree through ToTintValue and applies it to
 * Accent1 stops. GetGradientAngle gives the angle for a style and variant, while GetImageType and
 * ToCameraPreset are standalone lookups from a file extension and a camera enum.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Text;
using System;
using System.Drawing;
using GrapeCity.Documents.Imaging;

#nullable enable

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class AutoShapeGeometryMap
    {
        /// <summary>
        /// Appends two or three stops to the fill's existing collection. Colors come from the
        /// Accent1 and Light1 theme colors and the fixed RGB value from Color2.c(16777215). Nothing
        /// is removed first, so calling this twice on one fill doubles the stops. For any style
        /// other than FromCorner, a GradientVariant outside 1 to 4 adds no stops at all.
        /// </summary>
        private static void ApplyGradientStops(IShapeInfo shape, FillFormat fill)
        {
            // The two FromCenter and FromCorner styles are handed off whole; every other style
            // falls through to the inline variant table below.
            if (fill.GradientStyle == GradientStyle.FromCenter)
            {
                // Center stops also depend on GradientVariant, but each variant has its own color
                // layout.
                AddCenterStops(shape, fill);
            }
            else if (fill.GradientStyle == GradientStyle.FromCorner)
            {
                // FromCorner ignores GradientVariant entirely and always gets the same two stops.
                AddCornerStops(shape, fill);
            }
            else
            {
                // The value from fill.GradientStops is cast to GradientStopCollection to reach its
                // Stops list, which the branches below append to.
                GradientStopCollection stops = fill.GradientStops as GradientStopCollection;
                // Variant 1: Accent1 at the start blending into Light1 at the end.
                if (fill.GradientVariant == 1)
                {
                    // Position is a fraction along the gradient: 0 is the start, 1 the end and 0.5
                    // the middle. Both colors here are given as theme references rather than fixed
                    // RGB values.
                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 0,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Accent1
                        }
                    });

                    // Light1 is also a theme reference, so this variant uses only theme colors.
                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 1,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Light1
                        }
                    });
                }
                else if (fill.GradientVariant == 2)
                {
                    // Variant 2 keeps Accent1 at the start but ends on the fixed RGB value instead
                    // of the theme's Light1.
                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 0,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Accent1
                        }
                    });

                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 1,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.RGB,
                            Rgb = Color2.c(16777215)
                        }
                    });
                }
                else if (fill.GradientVariant == 3)
                {
                    // Variant 3 is symmetric: Accent1 at both ends with the fixed RGB value at
                    // 0.5, so the blend goes out and back across the gradient.
                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 0,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Accent1
                        }
                    });

                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 0.5,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.RGB,
                            Rgb = Color2.c(16777215)
                        }
                    });

                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 1,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Accent1
                        }
                    });
                }
                else if (fill.GradientVariant == 4)
                {
                    // Variant 4 inverts variant 3, with the fixed RGB value at both edges and
                    // Accent1 at 0.5. The middle stop is appended before the edge stops, so index
                    // order in Stops differs from position order (0.5, 0, 1).
                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 0.5,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Accent1
                        }
                    });

                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 0,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.RGB,
                            Rgb = Color2.c(16777215)
                        }
                    });

                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 1,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.RGB,
                            Rgb = Color2.c(16777215)
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Two stops, Accent1 at position 0 to the fixed RGB value at position 1, with no variant
        /// choice. The cast requires fill.GradientStops to be a GradientStopCollection.
        /// </summary>
        private static void AddCornerStops(IShapeInfo shape, FillFormat fill)
        {
            GradientStopCollection stops = (GradientStopCollection)fill.GradientStops;

            stops.Stops.Add(new GradientStop2(shape)
            {
                Position = 0,
                Color = new SolidColorFormat(shape)
                {
                    ColorType = SolidColorType.Theme,
                    ObjectThemeColor = ThemeColor.Accent1
                }
            });

            // Unlike the center variant 1, the end color here is the fixed RGB value, not Light1.
            stops.Stops.Add(new GradientStop2(shape)
            {
                Position = 1,
                Color = new SolidColorFormat(shape)
                {
                    ColorType = SolidColorType.RGB,
                    Rgb = Color2.c(16777215)
                }
            });
        }

        /// <summary>
        /// Compared with the inline table in ApplyGradientStops, variants 1 and 3 have the same
        /// stops and variant 2 is reversed. Variant 4 has the same colors at the same positions but
        /// is appended in position order. Any variant outside 1 to 4 adds nothing.
        /// </summary>
        private static void AddCenterStops(IShapeInfo shape, FillFormat fill)
        {
            GradientStopCollection stops = fill.GradientStops as GradientStopCollection;

            // Variant 1 matches the inline variant 1: Accent1 to the theme's Light1.
            if (fill.GradientVariant == 1)
            {
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Light1
                    }
                });
            }
            else if (fill.GradientVariant == 2)
            {
                // Variant 2 reverses the inline variant 2, starting at the fixed RGB value and
                // ending on Accent1.
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.RGB,
                        Rgb = Color2.c(16777215)
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });
            }
            else if (fill.GradientVariant == 3)
            {
                // Variant 3 is identical to the inline variant 3: Accent1, the fixed RGB value at
                // 0.5, Accent1.
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0.5,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.RGB,
                        Rgb = Color2.c(16777215)
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });
            }
            else if (fill.GradientVariant == 4)
            {
                // Variant 4 places the fixed RGB value at both edges and Accent1 at 0.5, appended
                // in order 0, 0.5, 1.
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.RGB,
                        Rgb = Color2.c(16777215)
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0.5,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.RGB,
                        Rgb = Color2.c(16777215)
                    }
                });
            }
        }

        /// <summary>
        /// Tinted counterpart of AddCornerStops: the end stop is Accent1 with a TintAndShade
        /// derived from GradientDegree, in place of the fixed RGB value. Like the untinted corner
        /// path it ignores GradientVariant. Example: GradientDegree 0.25 gives (0.25 - 0.5) * 2 =
        /// -0.5.
        /// </summary>
        private static void AddCornerTintStops(IShapeInfo shape, FillFormat fill)
        {
            SolidColorFormat tintColor = new SolidColorFormat(shape)
            {
                ColorType = SolidColorType.Theme,
                ObjectThemeColor = ThemeColor.Accent1,
                TintAndShade = ToTintValue(fill.GradientDegree)
            };
            GradientStopCollection stops = (GradientStopCollection)fill.GradientStops;

            stops.Stops.Add(new GradientStop2(shape)
            {
                Position = 0,
                Color = new SolidColorFormat(shape)
                {
                    ColorType = SolidColorType.Theme,
                    ObjectThemeColor = ThemeColor.Accent1
                },
            });
            // Only the end stop carries the tint; the start stays plain Accent1, so the gradient
            // runs from the accent to its tinted form.
            stops.Stops.Add(new GradientStop2(shape)
            {
                Position = 1,
                Color = tintColor
            });
        }

        /// <summary>
        /// Tinted counterpart of AddCenterStops with the same positions per variant. The tinted
        /// Accent1 takes the place of both Light1 and the fixed RGB value, so every stop is some
        /// form of Accent1. Any variant outside 1 to 4 adds nothing.
        /// </summary>
        private static void AddCenterTintStops(IShapeInfo shape, FillFormat fill)
        {
            // One tint value serves every tinted stop of the chosen variant; in variant 4 this
            // same tintColor is assigned to both edge stops.
            SolidColorFormat tintColor = new SolidColorFormat(shape)
            {
                ColorType = SolidColorType.Theme,
                ObjectThemeColor = ThemeColor.Accent1,
                TintAndShade = ToTintValue(fill.GradientDegree)
            };
            GradientStopCollection stops = fill.GradientStops as GradientStopCollection;

            // Variant 1: plain Accent1 at the start, tinted Accent1 at the end.
            if (fill.GradientVariant == 1)
            {
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = tintColor
                });
            }
            else if (fill.GradientVariant == 2)
            {
                // Variant 2 reverses variant 1, starting from the tint and ending on plain
                // Accent1.
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = tintColor
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });
            }
            else if (fill.GradientVariant == 3)
            {
                // Variant 3 puts the tint in the middle with plain Accent1 at both edges.
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0.5,
                    Color = tintColor
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });
            }
            else if (fill.GradientVariant == 4)
            {
                // Variant 4 inverts variant 3: the tint at both edges and plain Accent1 at 0.5.
                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0,
                    Color = tintColor
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 0.5,
                    Color = new SolidColorFormat(shape)
                    {
                        ColorType = SolidColorType.Theme,
                        ObjectThemeColor = ThemeColor.Accent1
                    }
                });

                stops.Stops.Add(new GradientStop2(shape)
                {
                    Position = 1,
                    Color = tintColor
                });
            }
        }

        /// <summary>
        /// Would append the stops of the fill's preset gradient. The preset gradient stop tables
        /// are not available, so this refuses instead of making stops up.
        /// </summary>
        private static void ApplyPresetStops(IShapeInfo shape, FillFormat fill)
        {
            throw new NotSupportedException("The preset gradient stop tables are not available: preset gradients cannot be applied.");
        }

        /// <summary>
        /// Tinted counterpart of ApplyGradientStops with the same dispatch on GradientStyle and
        /// GradientVariant, but each stop is Accent1 with or without the tint from GradientDegree.
        /// It also appends to the existing stop list, and a variant outside 1 to 4 adds nothing for
        /// the styles handled inline.
        /// </summary>
        private static void ApplyTintedStops(IShapeInfo shape, FillFormat fill)
        {
            if (fill.GradientStyle == GradientStyle.FromCenter)
            {
                AddCenterTintStops(shape, fill);
            }
            else if (fill.GradientStyle == GradientStyle.FromCorner)
            {
                // Like the untinted corner path, the tinted one uses two stops whatever the
                // GradientVariant.
                AddCornerTintStops(shape, fill);
            }
            else
            {
                // Derived once for the inline branch. Example: GradientDegree 0.9 gives (0.9 -
                // 0.5) * 2 = 0.8, and 0.5 gives a TintAndShade of 0.
                double tint = ToTintValue(fill.GradientDegree);
                GradientStopCollection stops = fill.GradientStops as GradientStopCollection;

                // Variant 1: plain Accent1 at 0 to tinted Accent1 at 1.
                if (fill.GradientVariant == 1)
                {
                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 0,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Accent1
                        },
                    });

                    stops.Stops.Add(new GradientStop2(shape)
                    {
                        Position = 1,
                        Color = new SolidColorFormat(shape)
                        {
                            ColorType = SolidColorType.Theme,
                            ObjectThemeColor = ThemeColor.Accent1,
                            TintAndShade = tint
                        }
                    });
                }
                else if (fill.GradientVariant == 2)
                {
                    // Variant 2 has exactly the same stops as variant 1 in this branch; for every
                    // style handled here the two differ only in the angle GetGradientAngle
                    // returns, which is 180 degrees apart.
                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 0,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1
                         },
                     });

                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 1,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1,
                             TintAndShade = tint
                         }
                     });
                }
                else if (fill.GradientVariant == 3)
                {
                    // Variant 3 puts the tint in the middle with plain Accent1 at both edges.
                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 0,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1
                         },
                     });

                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 0.5,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1,
                             TintAndShade = tint
                         }
                     });

                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 1,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1
                         }
                     });
                }
                else if (fill.GradientVariant == 4)
                {
                    // Variant 4 puts plain Accent1 at 0.5 and the tint at both edges; as in
                    // ApplyGradientStops, the middle stop is appended first.
                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 0.5,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1
                         },
                     });

                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 0,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1,
                             TintAndShade = tint
                         }
                     });

                    // Each edge stop gets its own SolidColorFormat carrying the same tint, whereas
                    // AddCenterTintStops assigns one tintColor to both edges.
                    stops.Stops.Add(new GradientStop2(shape)
                     {
                         Position = 1,
                         Color = new SolidColorFormat(shape)
                         {
                             ColorType = SolidColorType.Theme,
                             ObjectThemeColor = ThemeColor.Accent1,
                             TintAndShade = tint
                         }
                     });
                }
            }
        }

        /// <summary>
        /// Maps a gradient degree to a TintAndShade value by centering on 0.5 and doubling, so 0 to
        /// 1 becomes -1 to 1. Examples: 0 gives -1, 0.5 gives 0, 0.75 gives 0.5, 1 gives 1. The
        /// formula is linear, so an input outside 0 to 1 gives a result outside -1 to 1.
        /// </summary>
        private static double ToTintValue(double degree)
        {
            return (degree - 0.5) * 2;
        }

        /// <summary>
        /// Returns the gradient direction in degrees for a style and variant. For each of
        /// Horizontal, Vertical, DiagonalUp and DiagonalDown, variants 1 and 3 share one angle and
        /// variants 2 and 4 get that angle plus 180. FromCorner and FromCenter get one fixed angle.
        /// </summary>
        public static double GetGradientAngle(GradientStyle style, int variant)
        {
            // Stays 0 for any style without a case and for one of those four styles with a variant
            // outside 1 to 4.
            double angle = 0;

            switch (style)
            {
                // Horizontal splits its branches differently from the other styles but gives the
                // same pattern: 90 for variants 1 and 3, 270 for 2 and 4.
                case GradientStyle.Horizontal:
                    if (variant == 1)
                    {
                        angle = 90;
                    }
                    else if (variant == 2 || variant == 4)
                    {
                        angle = 270;
                    }
                    else if (variant == 3)
                    {
                        angle = 90;
                    }
                    break;

                // Vertical: 0 for variants 1 and 3, 180 for 2 and 4.
                case GradientStyle.Vertical:
                    if (variant == 1 || variant == 3)
                    {
                        angle = 0;
                    }
                    else if (variant == 2 || variant == 4)
                    {
                        angle = 180;
                    }
                    break;

                case GradientStyle.DiagonalUp:
                    if (variant == 1 || variant == 3)
                    {
                        angle = 45;
                    }
                    else if (variant == 2 || variant == 4)
                    {
                        angle = 225;
                    }
                    break;

                // Example: DiagonalDown with variant 4 gives 315, which is 135 plus 180.
                case GradientStyle.DiagonalDown:
                    if (variant == 1 || variant == 3)
                    {
                        angle = 135;
                    }
                    else if (variant == 2 || variant == 4)
                    {
                        angle = 315;
                    }
                    break;

                // Both styles use 135 for every variant, so for them the variant changes only the
                // stops, not the angle.
                case GradientStyle.FromCorner:
                case GradientStyle.FromCenter:
                    angle = 135;
                    break;
            }

            return angle;
        }

        /// <summary>
        /// Picks an ImageType from the text after the last dot in fileName. Comparisons are exact
        /// and ordinal, so 'logo.PNG' gives 'PNG', which matches no branch and returns the PNG
        /// default. 'photo.jpeg' gives JPEG while 'photo.jpg' gives JPG.
        /// </summary>
        public static ImageType GetImageType(string fileName)
        {
            // LastIndexOf returns -1 when there is no dot, so the +1 makes the start index 0 and
            // the whole name is taken as the extension. 'archive.tar.gz' yields 'gz', and a
            // trailing dot yields an empty string.
            string extension = fileName.Substring((fileName.LastIndexOf(".", System.StringComparison.Ordinal)) + 1);

            if (extension == "png")
            {
                return ImageType.PNG;
            }
            else if (extension == "jpg")
            {
                return ImageType.JPG;
            }
            else if (extension == "jpeg")
            {
                return ImageType.JPEG;
            }
            else if (extension == "ico")
            {
                return ImageType.ICO;
            }
            else if (extension == "svg")
            {
                return ImageType.SVG;
            }
            else if (extension == "svgz")
            {
                // SVGZ alone raises a FormatException instead of falling to the PNG default, so
                // callers must be ready to handle an exception for such names.
                throw new System.FormatException("The SVGZ type file is not supported.");
            }
            else
            {
                // Every other extension, including the empty one from a trailing dot and a whole
                // name without a dot, is treated as PNG.
                return ImageType.PNG;
            }
        }

        /// <summary>
        /// Translates a PresetCamera value to the CameraPreset member with the matching name, case
        /// by case. A value without a case keeps the initial legacyObliqueTopLeft.
        /// LegacyObliqueTopLeft maps to that same member, so the caller cannot tell the two apart
        /// from the result.
        /// </summary>
        public static CameraPreset ToCameraPreset(PresetCamera camera)
        {
            // Default for any PresetCamera value not listed below.
            CameraPreset preset = CameraPreset.legacyObliqueTopLeft;
            switch (camera)
            {
                case PresetCamera.LegacyObliqueTopLeft:
                    preset = CameraPreset.legacyObliqueTopLeft;
                    break;
                case PresetCamera.LegacyObliqueTop:
                    preset = CameraPreset.legacyObliqueTop;
                    break;
                case PresetCamera.LegacyObliqueTopRight:
                    preset = CameraPreset.legacyObliqueTopRight;
                    break;
                case PresetCamera.LegacyObliqueLeft:
                    preset = CameraPreset.legacyObliqueLeft;
                    break;
                case PresetCamera.LegacyObliqueFront:
                    preset = CameraPreset.legacyObliqueFront;
                    break;
                case PresetCamera.LegacyObliqueRight:
                    preset = CameraPreset.legacyObliqueRight;
                    break;
                case PresetCamera.LegacyObliqueBottomLeft:
                    preset = CameraPreset.legacyObliqueBottomLeft;
                    break;
                case PresetCamera.LegacyObliqueBottom:
                    preset = CameraPreset.legacyObliqueBottom;
                    break;
                case PresetCamera.LegacyObliqueBottomRight:
                    preset = CameraPreset.legacyObliqueBottomRight;
                    break;
                case PresetCamera.LegacyPerspectiveTopLeft:
                    preset = CameraPreset.legacyPerspectiveTopLeft;
                    break;
                case PresetCamera.LegacyPerspectiveTop:
                    preset = CameraPreset.legacyPerspectiveTop;
                    break;
                case PresetCamera.LegacyPerspectiveTopRight:
                    preset = CameraPreset.legacyPerspectiveTopRight;
                    break;
                case PresetCamera.LegacyPerspectiveLeft:
                    preset = CameraPreset.legacyPerspectiveLeft;
                    break;
                case PresetCamera.LegacyPerspectiveFront:
                    preset = CameraPreset.legacyPerspectiveFront;
                    break;
                case PresetCamera.LegacyPerspectiveRight:
                    preset = CameraPreset.legacyPerspectiveRight;
                    break;
                case PresetCamera.LegacyPerspectiveBottomLeft:
                    preset = CameraPreset.legacyPerspectiveBottomLeft;
                    break;
                case PresetCamera.LegacyPerspectiveBottom:
                    preset = CameraPreset.legacyPerspectiveBottom;
                    break;
                case PresetCamera.LegacyPerspectiveBottomRight:
                    preset = CameraPreset.legacyPerspectiveBottomRight;
                    break;
                case PresetCamera.OrthographicFront:
                    preset = CameraPreset.orthographicFront;
                    break;
                case PresetCamera.IsometricTopUp:
                    preset = CameraPreset.isometricTopUp;
                    break;
                case PresetCamera.IsometricTopDown:
                    preset = CameraPreset.isometricTopDown;
                    break;
                case PresetCamera.IsometricBottomUp:
                    preset = CameraPreset.isometricBottomUp;
                    break;
                case PresetCamera.IsometricBottomDown:
                    preset = CameraPreset.isometricBottomDown;
                    break;
                case PresetCamera.IsometricLeftUp:
                    preset = CameraPreset.isometricLeftUp;
                    break;
                case PresetCamera.IsometricLeftDown:
                    preset = CameraPreset.isometricLeftDown;
                    break;
                case PresetCamera.IsometricRightUp:
                    preset = CameraPreset.isometricRightUp;
                    break;
                case PresetCamera.IsometricRightDown:
                    preset = CameraPreset.isometricRightDown;
                    break;
                case PresetCamera.IsometricOffAxis1Left:
                    preset = CameraPreset.isometricOffAxis1Left;
                    break;
                case PresetCamera.IsometricOffAxis1Right:
                    preset = CameraPreset.isometricOffAxis1Right;
                    break;
                case PresetCamera.IsometricOffAxis1Top:
                    preset = CameraPreset.isometricOffAxis1Top;
                    break;
                case PresetCamera.IsometricOffAxis2Left:
                    preset = CameraPreset.isometricOffAxis2Left;
                    break;
                case PresetCamera.IsometricOffAxis2Right:
                    preset = CameraPreset.isometricOffAxis2Right;
                    break;
                case PresetCamera.IsometricOffAxis2Top:
                    preset = CameraPreset.isometricOffAxis2Top;
                    break;
                case PresetCamera.IsometricOffAxis3Left:
                    preset = CameraPreset.isometricOffAxis3Left;
                    break;
                case PresetCamera.IsometricOffAxis3Right:
                    preset = CameraPreset.isometricOffAxis3Right;
                    break;
                case PresetCamera.IsometricOffAxis3Bottom:
                    preset = CameraPreset.isometricOffAxis3Bottom;
                    break;
                case PresetCamera.IsometricOffAxis4Left:
                    preset = CameraPreset.isometricOffAxis4Left;
                    break;
                case PresetCamera.IsometricOffAxis4Right:
                    preset = CameraPreset.isometricOffAxis4Right;
                    break;
                case PresetCamera.IsometricOffAxis4Bottom:
                    preset = CameraPreset.isometricOffAxis4Bottom;
                    break;
                case PresetCamera.ObliqueTopLeft:
                    preset = CameraPreset.obliqueTopLeft;
                    break;
                // The one case whose names differ beyond the first letter's case: CameraObliqueTop
                // maps to obliqueTop.
                case PresetCamera.CameraObliqueTop:
                    preset = CameraPreset.obliqueTop;
                    break;
                case PresetCamera.ObliqueTopRight:
                    preset = CameraPreset.obliqueTopRight;
                    break;
                case PresetCamera.ObliqueLeft:
                    preset = CameraPreset.obliqueLeft;
                    break;
                case PresetCamera.ObliqueRight:
                    preset = CameraPreset.obliqueRight;
                    break;
                case PresetCamera.ObliqueBottomLeft:
                    preset = CameraPreset.obliqueBottomLeft;
                    break;
                case PresetCamera.ObliqueBottom:
                    preset = CameraPreset.obliqueBottom;
                    break;
                case PresetCamera.ObliqueBottomRight:
                    preset = CameraPreset.obliqueBottomRight;
                    break;
                case PresetCamera.PerspectiveFront:
                    preset = CameraPreset.perspectiveFront;
                    break;
                case PresetCamera.PerspectiveLeft:
                    preset = CameraPreset.perspectiveLeft;
                    break;
                case PresetCamera.PerspectiveRight:
                    preset = CameraPreset.perspectiveRight;
                    break;
                case PresetCamera.PerspectiveAbove:
                    preset = CameraPreset.perspectiveAbove;
                    break;
                case PresetCamera.PerspectiveBelow:
                    preset = CameraPreset.perspectiveBelow;
                    break;
                case PresetCamera.PerspectiveAboveLeftFacing:
                    preset = CameraPreset.perspectiveAboveLeftFacing;
                    break;
                case PresetCamera.PerspectiveAboveRightFacing:
                    preset = CameraPreset.perspectiveAboveRightFacing;
                    break;
                case PresetCamera.PerspectiveContrastingLeftFacing:
                    preset = CameraPreset.perspectiveContrastingLeftFacing;
                    break;
                case PresetCamera.PerspectiveContrastingRightFacing:
                    preset = CameraPreset.perspectiveContrastingRightFacing;
                    break;
                case PresetCamera.PerspectiveHeroicLeftFacing:
                    preset = CameraPreset.perspectiveHeroicLeftFacing;
                    break;
                case PresetCamera.PerspectiveHeroicRightFacing:
                    preset = CameraPreset.perspectiveHeroicRightFacing;
                    break;
                case PresetCamera.PerspectiveHeroicExtremeLeftFacing:
                    preset = CameraPreset.perspectiveHeroicExtremeLeftFacing;
                    break;
                case PresetCamera.PerspectiveHeroicExtremeRightFacing:
                    preset = CameraPreset.perspectiveHeroicExtremeRightFacing;
                    break;
                case PresetCamera.PerspectiveRelaxed:
                    preset = CameraPreset.perspectiveRelaxed;
                    break;
                case PresetCamera.PerspectiveRelaxedModerately:
                    preset = CameraPreset.perspectiveRelaxedModerately;
                    break;
            }
            return preset;
        }
    }
}
