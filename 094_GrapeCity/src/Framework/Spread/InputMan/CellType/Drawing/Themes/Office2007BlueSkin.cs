/*
 * Supplies the concrete values for a blue Office 2007 skin. InitializeSkin assigns fixed RGB
 * colors, six-stop color blends and embedded PNG images to the properties inherited from
 * Office2007Skin, one group per control part: edit area, drop-down button, spin button, push
 * button, check box, menu highlight, status bar and scroll bar. Each button blend is built by
 * handing CreateColorBlend a color array and a position array of equal length. Images are read
 * from embedded resources through GetResourceStream. Only when DpiHelper reports that scaling is
 * required is every one of them replaced by a scaled copy, so the scaling must stay after all the
 * loads. A single shared instance is exposed through Default and is created on first use.
 */
#region Using

using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Represents a blue Office 2007 themed skin.
    /// </summary>
    internal class Office2007BlueSkin : Office2007Skin
    {
        /// <summary>
        /// Backing store for Default. It stays null until the getter first runs, and from then on
        /// it holds the one instance that Default hands out. Only the getter below assigns it, and
        /// it never sets the field back to null.
        /// </summary>
        private static Office2007BlueSkin _default;

        /// <summary>
        /// Gets the default Office 2007 blue themed skin.
        /// </summary>
        /// <returns>The default Office 2007 blue themed skin.</returns>
        public static Office2007BlueSkin Default
        {
            // Lazy creation: the first read builds the skin, and every later read returns that
            // same object. Callers of Default therefore share one set of colors and bitmaps
            // instead of each building their own skin.
            get
            {
                // The null check is the only test made. Once an instance exists it is never
                // replaced, so every caller sees the object created by the first read.
                if (_default == null) _default = new Office2007BlueSkin();
                return _default;
            }
        }

        /// <summary>
        /// Initializes the skin.
        /// </summary>
        protected override void InitializeSkin()
        {
            // Arrow colors are given as a start and finish pair plus a separate disabled color.
            // FromArgb with three arguments yields fully opaque colors, so no value set in this
            // method is translucent. The disabled value has three equal channels, which makes it a
            // neutral gray.
            CommonArrowStart = Color.FromArgb(26, 82, 173);
            CommonArrowFinish = Color.FromArgb(15, 49, 104);
            CommonArrowDisabled = Color.FromArgb(141, 141, 141);           

            // Edit-area colors come as background and border pairs for four states: normal,
            // highlighted, disabled and pressed. The highlighted and pressed pairs are identical:
            // a white background, since every channel is 255, and the same border. The edit area
            // therefore looks the same in those two states.
            EditBackgroundNormal = Color.FromArgb(234, 242, 251);
            EditBorderNormal = Color.FromArgb(171, 193, 222);
            EditBackgroundHighlighted = Color.FromArgb(255, 255, 255);
            EditBorderHighlighted = Color.FromArgb(179, 199, 225);
            EditBackgroundDisabled = Color.FromArgb(239, 239, 239);
            EditBorderDisabled = Color.FromArgb(177, 187, 198);
            EditBackgroundPressed = Color.FromArgb(255, 255, 255);
            EditBorderPressed = Color.FromArgb(179, 199, 225);

            // Loaded before the DPI block at the end of this method, which swaps it for a scaled
            // copy when scaling is needed. The string is the full dotted resource name, namespace
            // path plus file name. Renaming or moving the PNG means updating this text to match.
            DropdownButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_DropdownButton.png"));

            // Every button blend below has six colors and six positions. The two arrays must stay
            // the same length, because entry i of one goes with entry i of the other. Background
            // blends use the stops 0, 0.075, 0.075, 0.475, 0.475, 1, and the repeated values put
            // two color changes at the same point. Across a 40-unit span those points fall at 3
            // and 19 units. Here all six colors are equal, so the normal background paints a
            // single flat color and the positions have no visible effect.
            DropdownButtonBackgroundNormal = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            // Foreground blends use a second position set. 0.027777778 is 1/36 and 0.4722222 is
            // 17/36, so across a 36-unit span the repeated stops sit at 1 and 17 units. As with
            // the normal background, all six colors match, giving a flat fill.
            DropdownButtonForegroundNormal = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            // This normal border value is reused unchanged as the disabled border further down.
            DropdownButtonBorderNormal = Color.FromArgb(179, 199, 225);

            // Highlighted is the first state whose six colors differ, so the stop positions start
            // to matter here. The colors at index 1 and 2 meet at 0.075, and those at index 3 and
            // 4 meet at 0.475.
            DropdownButtonBackgroundHighlighted = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(255, 255, 251),
                    Color.FromArgb(255, 255, 251),
                    Color.FromArgb(255, 255, 250),
                    Color.FromArgb(255, 252, 239),
                    Color.FromArgb(255, 249, 234),
                    Color.FromArgb(255, 252, 243)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            // Foreground counterpart of the highlighted background. It is paired with the 1/36 and
            // 17/36 position set rather than the 0.075 and 0.475 one, and that pairing should be
            // kept if the stops are edited.
            DropdownButtonForegroundHighlighted = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(255, 252, 226),
                    Color.FromArgb(255, 252, 226),
                    Color.FromArgb(255, 252, 221),
                    Color.FromArgb(255, 232, 150),
                    Color.FromArgb(255, 217, 117),
                    Color.FromArgb(255, 231, 165)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            DropdownButtonBorderHighlighted = Color.FromArgb(219, 206, 153);

            // The pressed background has different colors at index 0 and index 1. Its first band,
            // from 0 to 0.075, therefore runs between two distinct colors, whereas the highlighted
            // blend repeats its first color there.
            DropdownButtonBackgroundPressed = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(192, 185, 165),
                    Color.FromArgb(229, 220, 198),
                    Color.FromArgb(241, 235, 213),
                    Color.FromArgb(245, 212, 166),
                    Color.FromArgb(255, 198, 125),
                    Color.FromArgb(255, 230, 148)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            // Pressed foreground, again on the foreground position set. Its first two entries are
            // equal, unlike the pressed background above.
            DropdownButtonForegroundPressed = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(224, 212, 178),
                    Color.FromArgb(224, 212, 178),
                    Color.FromArgb(234, 224, 191),
                    Color.FromArgb(239, 189, 119),
                    Color.FromArgb(255, 168, 56),
                    Color.FromArgb(255, 212, 86)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            DropdownButtonBorderPressed = Color.FromArgb(154, 143, 99);

            // Disabled blends, background and foreground alike, repeat one color six times, so
            // like the normal state they paint flat. Every channel is 239, the same value as
            // EditBackgroundDisabled, so a disabled button fill matches a disabled edit area.
            DropdownButtonBackgroundDisabled = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            DropdownButtonForegroundDisabled = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            // This is the same value as DropdownButtonBorderNormal, so the border does not change
            // between normal and disabled. Only the fill and the arrow color do.
            DropdownButtonBorderDisabled = Color.FromArgb(179, 199, 225);

            // In the hovered state, the foreground blend below repeats these background colors at
            // index 1 through 4. It differs only at index 0 and index 5.
            DropdownButtonBackgroundHovered = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(228, 240, 254),
                    Color.FromArgb(227, 239, 254),
                    Color.FromArgb(226, 238, 253),
                    Color.FromArgb(213, 227, 246),
                    Color.FromArgb(207, 223, 243),
                    Color.FromArgb(232, 241, 253)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            DropdownButtonForegroundHovered = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(227, 239, 254),
                    Color.FromArgb(227, 239, 254),
                    Color.FromArgb(226, 238, 253),
                    Color.FromArgb(213, 227, 246),
                    Color.FromArgb(207, 223, 243),
                    Color.FromArgb(228, 239, 252)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            // Hovered border, set separately from the normal and disabled border value.
            DropdownButtonBorderHovered = Color.FromArgb(175, 196, 223);

            // Arrow glyph colors for the drop-down button. DropdownButtonArrow and
            // DropdownButtonArrowDisabled hold the same values as Symbol and SymbolDisabled, which
            // are set later. Changing one pair without the other makes the arrows and the symbols
            // differ.
            DropdownButtonArrow = Color.FromArgb(86, 125, 177);
            DropdownButtonArrowShadowLight = Color.FromArgb(234,242,249);
            DropdownButtonArrowShadowDark = Color.FromArgb(255, 248, 203);
            DropdownButtonArrowDisabled = Color.FromArgb(183, 183, 183);
            DropdownButtonArrowShadowDisabled = Color.FromArgb(237, 237, 237);
          
            // The spin button section repeats the drop-down button section value for value, state
            // by state, borders included. Both button kinds therefore render alike, and an edit to
            // one section needs the same edit in the other to keep them matched.
            SpinButtonBackgroundNormal = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            SpinButtonForegroundNormal = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251),
                    Color.FromArgb(234, 242, 251)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            // As with the drop-down button, this normal border value comes back as
            // SpinButtonBorderDisabled.
            SpinButtonBorderNormal = Color.FromArgb(179, 199, 225);

            // Same highlighted colors as the drop-down button, placed on the background position
            // set.
            SpinButtonBackgroundHighlighted = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(255, 255, 251),
                    Color.FromArgb(255, 255, 251),
                    Color.FromArgb(255, 255, 250),
                    Color.FromArgb(255, 252, 239),
                    Color.FromArgb(255, 249, 234),
                    Color.FromArgb(255, 252, 243)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            SpinButtonForegroundHighlighted = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(255, 252, 226),
                    Color.FromArgb(255, 252, 226),
                    Color.FromArgb(255, 252, 221),
                    Color.FromArgb(255, 232, 150),
                    Color.FromArgb(255, 217, 117),
                    Color.FromArgb(255, 231, 165)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            SpinButtonBorderHighlighted = Color.FromArgb(219, 206, 153);

            // Same pressed colors as the drop-down button. Here too, index 0 and index 1 differ.
            SpinButtonBackgroundPressed = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(192, 185, 165),
                    Color.FromArgb(229, 220, 198),
                    Color.FromArgb(241, 235, 213),
                    Color.FromArgb(245, 212, 166),
                    Color.FromArgb(255, 198, 125),
                    Color.FromArgb(255, 230, 148)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            SpinButtonForegroundPressed = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(224, 212, 178),
                    Color.FromArgb(224, 212, 178),
                    Color.FromArgb(234, 224, 191),
                    Color.FromArgb(239, 189, 119),
                    Color.FromArgb(255, 168, 56),
                    Color.FromArgb(255, 212, 86)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            SpinButtonBorderPressed = Color.FromArgb(154, 143, 99);

            // Flat disabled fill of 239 on every channel, matching the disabled edit background.
            SpinButtonBackgroundDisabled = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            SpinButtonForegroundDisabled = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239),
                    Color.FromArgb(239, 239, 239)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            SpinButtonBorderDisabled = Color.FromArgb(179, 199, 225);

            // Hovered blend, identical to the drop-down hovered background.
            SpinButtonBackgroundHovered = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(228, 240, 254),
                    Color.FromArgb(227, 239, 254),
                    Color.FromArgb(226, 238, 253),
                    Color.FromArgb(213, 227, 246),
                    Color.FromArgb(207, 223, 243),
                    Color.FromArgb(232, 241, 253)
                },
                new float[] 
                {
                    0.000f,
                    0.075f,
                    0.075f,
                    0.475f,
                    0.475f,
                    1.000f
                }
            );

            SpinButtonForegroundHovered = CreateColorBlend(
                new Color[] 
                {
                    Color.FromArgb(227, 239, 254),
                    Color.FromArgb(227, 239, 254),
                    Color.FromArgb(226, 238, 253),
                    Color.FromArgb(213, 227, 246),
                    Color.FromArgb(207, 223, 243),
                    Color.FromArgb(228, 239, 252)
                },
                new float[] 
                {
                    0.000f,
                    0.027777778f,
                    0.027777778f,
                    0.4722222f,
                    0.4722222f,
                    1.000f
                }
            );

            SpinButtonBorderHovered = Color.FromArgb(175, 196, 223);

            // The push button face comes from an image rather than from blends. It is loaded here
            // and scaled with the other images at the end of the method.
            PushButtonImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_PushButton.png"));

            // These two values mirror the drop-down arrow colors, so a push button symbol and a
            // drop-down arrow share one color in each state.
            Symbol = Color.FromArgb(86, 125, 177);
            SymbolDisabled = Color.FromArgb(183, 183, 183);

            // Check box glyph image, one of the eighteen bitmaps this method loads. Each one is a
            // new Bitmap built from the stream that GetResourceStream returns for its resource
            // name.
            CheckBoxImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_Check.png"));

            // Two menu highlight images, one for the highlighted state and one for disabled. No
            // normal-state menu image is set in this method.
            MenuHighlightHighlightedImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_MenuHighlightHighlighted.png"));
            MenuHighlightDisabledImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_MenuHighlightDisabled.png"));

            // Status bar gripper image, scaled later together with the others.
            StatusBarGripperImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_StatusBarGripper.png"));

            // Scroll bar images come in horizontal and vertical pairs (arrow buttons, tracks,
            // thumbs, grippers) plus four direction arrows. Each of them has a matching Scale call
            // in the DPI block below. Any image added to this list needs one too, or it stays
            // unscaled when IsScalingRequired is true.
            ScrollbarHorizontalArrowButton =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarHorizontalArrowButton.png"));
            ScrollbarVerticalArrowButton =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarVerticalArrowButton.png"));

            // One image for each of the four arrow directions, separate from the two arrow-button
            // backgrounds above.
            ScrollbarUpArrowImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarUpArrow.png"));
            ScrollbarDownArrowImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarDownArrow.png"));
            ScrollbarLeftArrowImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarLeftArrow.png"));
            ScrollbarRightArrowImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarRightArrow.png"));

            // Track images, one per orientation.
            ScrollbarHorizontalTrackImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarHorizontalTrack.png"));
            ScrollbarVerticalTrackImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarVerticalTrack.png"));

            // Thumb images, one per orientation.
            ScrollbarHorizontalThumbButtonImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarHorizontalThumb.png"));
            ScrollbarVerticalThumbButtonImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarVerticalThumb.png"));

            // Gripper images, one per orientation.
            ScrollbarHorizontalGripperImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarHorizontalGripper.png"));
            ScrollbarVerticalGripperImage =
                new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Blue_ScrollbarVerticalGripper.png"));

            // The only scroll bar value set as a color instead of an image, so the DPI block
            // leaves it unchanged.
            ScrollbarCornerBackground = Color.FromArgb(165, 195, 239);

            // This block runs after every image above has been assigned, because each Scale call
            // reads the property it then overwrites. Moving it earlier would scale whatever the
            // properties held before loading. When IsScalingRequired is false, the bitmaps stay as
            // loaded. Colors and blends are not changed here in either case.
            if (GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.IsScalingRequired)
            {
                // Each line replaces a property with the value DpiHelper.Scale returns for it. The
                // names on both sides must match, or one image would be overwritten with another
                // image's scaled copy.
                DropdownButtonImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(DropdownButtonImage);

                // Push button and check box images are scaled the same way as the drop-down image.
                PushButtonImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(PushButtonImage);

                CheckBoxImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(CheckBoxImage);

                // Both menu highlight states are scaled, so the highlighted and disabled images
                // keep the same size relative to each other.
                MenuHighlightHighlightedImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(MenuHighlightHighlightedImage);
                MenuHighlightDisabledImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(MenuHighlightDisabledImage);

                // The status bar gripper is scaled on its own, outside the scroll bar group.
                StatusBarGripperImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(StatusBarGripperImage);

                //---------------------- Scrollbar image set -----------------------//
                ScrollbarHorizontalArrowButton = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarHorizontalArrowButton);
                // The arrow buttons are scaled as a horizontal and vertical pair, in the same
                // order as they were loaded.
                ScrollbarVerticalArrowButton = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarVerticalArrowButton);

                // All four direction arrows are scaled, so none is left at its original size.
                ScrollbarUpArrowImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarUpArrowImage);
                ScrollbarDownArrowImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarDownArrowImage);
                ScrollbarLeftArrowImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarLeftArrowImage);
                ScrollbarRightArrowImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarRightArrowImage);

                // Tracks, thumbs and grippers below are scaled in the same
                // horizontal-then-vertical order as they were loaded.
                ScrollbarHorizontalTrackImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarHorizontalTrackImage);
                ScrollbarVerticalTrackImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarVerticalTrackImage);

                ScrollbarHorizontalThumbButtonImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarHorizontalThumbButtonImage);
                ScrollbarVerticalThumbButtonImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarVerticalThumbButtonImage);

                // Last two scaled images. With these, all eighteen bitmaps loaded by this method
                // have been replaced.
                ScrollbarHorizontalGripperImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarHorizontalGripperImage);
                ScrollbarVerticalGripperImage = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.Scale(ScrollbarVerticalGripperImage);
            }
        }
    }
}
