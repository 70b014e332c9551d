/*
 * Builds the picture-adjustment parts of the ribbon: color, artistic effect, transparency and
 * picture style galleries, plus the arrange and size groups. It also supplies the preview
 * callbacks that draw each owner-drawn gallery item. Each gallery item carries a tuple whose first
 * element is its position or setting. The draw handlers pass an Apply method to PaintGalleryShape;
 * that method takes the given picture or a blank placeholder, clones it onto the active sheet with
 * picture styles cleared, builds a PictureCommand from the item's value and executes it on the
 * clone. Color gallery positions map straight to commands (0–6 saturation, 7–13 tone, 14–34
 * recolor), so the order in which items are added must match CreateColorCommand. A chosen picture
 * style preset goes through the undo manager and is applied to the drawing objects being
 * processed.
 */
using C1.Win.Ribbon;
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;

using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions.Gdi;

using Brush = GrapeCity.Drawing.Brush;
using Color = GrapeCity.Spreadsheet.Color;
using DrawItemEventArgs = C1.Win.Ribbon.DrawItemEventArgs;
using Picture = GrapeCity.Spreadsheet.Drawing.Picture;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
using Size = System.Drawing.Size;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    // 150's global Command would hide the spreadsheet's command class.
    using Command = GrapeCity.Spreadsheet.Commands.Command;

    public partial class RibbonBar
    {
        #region 调整
        /// <summary>
        /// Preview callback for sharpen and brightness/contrast items. It gets the picture from
        /// dat, clones it onto the active sheet and runs the command built from the item's index on
        /// that clone, so the source picture is left untouched. The returned tuple pairs the clone
        /// with 0; when no picture is obtained, the item's own stored shape and value come back
        /// instead.
        /// </summary>
        [SuppressMessage("Style", "MA0048")]
        private Tuple<Shape, object> ApplySharpenOrBrightness(Tuple<int, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            var picture = GetOrCreatePicture(dat);
            if (picture != null)
            {
                var workbook = (GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook();
                var activeSheet = workbook.ActiveSheet;
                var layoutPicture = ClonePictureForSheet(picture, activeSheet, false);
                var command = CreateSharpenOrBrightnessCommand(layoutPicture, galleryItemIndex.Item1);
                // Unlike the color, artistic and transparency previews, this command is flagged as
                // not being a UI action before it runs.
                command.IsUIAction = false;
                command.Execute((GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook());
                return new Tuple<Shape, object>(layoutPicture, 0);
            }
            else
            {
                return new Tuple<Shape, object>(galleryItemIndex.Item2, galleryItemIndex.Item3);
            }
        }

        /// <summary>
        /// Maps a gallery position to a command. Positions 0 to 4 are sharpen steps, and (index -
        /// 2) * 0.25 gives -0.5, -0.25, 0, 0.25 and 0.5. Positions from 5 on form a five-by-five
        /// grid, so its 25 cells cover positions 5 to 29.
        /// </summary>
        private PictureCommand CreateSharpenOrBrightnessCommand(IShape picture, int index)
        {
            PictureCommand command;
            if (index < 5)
            {
                command = PictureCommand.Sharpen(picture, (index - 2) * 0.25);
            }
            else
            {
                // Rebases so the first grid cell is 0. For example, position 18 becomes 13, giving
                // row 2 and column 3, so brightness is (3 - 2) * 0.2 = 0.2 and contrast is (2 - 2)
                // * 0.2 = 0.
                index -= 5;
                // The quotient picks the contrast row and the remainder the brightness column. Each
                // axis runs -0.4 to 0.4 in steps of 0.2.
                var contrastRow = Math.DivRem(index, 5, out var brightnessColumn);
                command = PictureCommand.BrightnessContrast(picture, (brightnessColumn - 2) * 0.2, (contrastRow - 2) * 0.2);
            }
            return command;
        }

        /// <summary>
        /// Returns the picture to preview. With no dat, or no shape in it, it makes a placeholder
        /// picture anchored at the origin whose brush holds a blank IconSize by IconSize bitmap
        /// saved as PNG. Otherwise dat.Item1 is cast to Picture, which throws InvalidCastException
        /// if it holds another kind of shape.
        /// </summary>
        [SuppressMessage("Style", "MA0048")]
        private Picture GetOrCreatePicture(Tuple<Shape, double> dat)
        {
            Picture picture = null;
            if (dat == null || dat.Item1 == null)
            {
                picture = new Picture(AnchorPoint.Origin, AnchorPoint.Origin, null);
                var stream = new System.IO.MemoryStream();
                var previewPicture = new Bitmap(IconSize, IconSize);
                previewPicture.Save(stream, ImageFormat.Png);
                picture.PictureBrush = new ImageBrush(stream, null);
            }
            else
            {
                picture = (Picture)dat.Item1;
            }
            return picture;
        }

        /// <summary>
        /// Preview callback for the color gallery. It follows the same clone-then-execute flow as
        /// the sharpen preview, except that recolor items (index 14 and up) get a clone whose brush
        /// transparency is reset to 0, and the command keeps its default UI flag.
        /// </summary>
        [SuppressMessage("Style", "MA0048")]
        private Tuple<Shape, object> ApplyColorSaturationOrTone(Tuple<int, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            var picture = GetOrCreatePicture(dat);
            if (picture != null)
            {
                var workbook = (GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook();
                var activeSheet = workbook.ActiveSheet;
                var layoutPicture = ClonePictureForSheet(picture, activeSheet, galleryItemIndex.Item1 >= 14);
                var command = CreateColorCommand(galleryItemIndex.Item1, layoutPicture);
                command.Execute((GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook());
                return new Tuple<Shape, object>(layoutPicture, 0);
            }
            else
            {
                return new Tuple<Shape, object>(galleryItemIndex.Item2, galleryItemIndex.Item3);
            }
        }

        /// <summary>
        /// Dispatches on the color gallery position: 0 to 6 is saturation, 7 to 13 is color tone,
        /// and 14 onward is a recolor preset whose enum value is index - 14, so position 15 gives
        /// preset 1. Only recolor applies to every picture passed; the other two use just the first
        /// one.
        /// </summary>
        private PictureCommand CreateColorCommand(int index, params IShape[] pictures)
        {
            PictureCommand command;
            if (index < 7)
            {
                command = PictureCommand.ColorSaturation(pictures[0], GetSaturationValue(index));
            }
            else if (index < 14)
            {
                command = PictureCommand.ColorTone(pictures[0], GetToneTemperature(index - 7));
            }
            else
            {
                index -= 14;
                command = PictureCommand.Recolor((PictureCommand.RecolorPreset)index, pictures);
            }
            return command;
        }

        /// <summary>
        /// Below 3 the value is index * 0.33, giving 0, 0.33 and 0.66. From 3 on it is index - 2,
        /// giving 1, 2, 3 and 4 for positions 3 to 6. The same values build the tooltips, so 0.66
        /// shows as 66.
        /// </summary>
        private double GetSaturationValue(int index)
        {
            if (index < 3)
            {
                return (index) * 0.33;
            }
            else
            {
                return index - 2;
            }
        }

        /// <summary>
        /// Color temperatures for tone positions 0 to 6, used both for the commands and for the
        /// tooltip text. An index outside 0 to 6 throws IndexOutOfRangeException.
        /// </summary>
        private int GetToneTemperature(int index)
        {
            int[] tones = [4700, 5300, 5900, 6500, 7200, 8800, 11200];
            return tones[index];
        }

        private SchemeColor GetSchemeColor(int index, out bool bright)
        {
            SchemeColor[] colors = [
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default,
                SchemeColor.Default
                ];
            bright = false;
            return colors[index];
        }

        /// <summary>
        /// Builds the 35-item color gallery in a fixed order: seven saturation items, seven tone
        /// items and 21 recolor items. Each item's TagData tuple carries its own position, which
        /// CreateColorCommand decodes, so inserting or reordering items shifts every command after
        /// them. Items are owner-drawn through OnColorGalleryDrawItem.
        /// </summary>
        private RibbonGallery CreateColorGallery(global::RibbonResourceManager resources)
        {
            RibbonGallery colorGallery = new RibbonGallery("Color");
            colorGallery.LegacyName = true;
            colorGallery.GripHandleVisible = false;
            colorGallery.Expanded = false;
            colorGallery.VisibleItems = 7;
            colorGallery.NativeGallery.OwnerDraw = true;
            colorGallery.NativeGallery.DrawItem += OnColorGalleryDrawItem;
            colorGallery.NativeGallery.DropDown += OnGalleryDropDown;
            RibbonGalleryItemCollection siSaturation = colorGallery.Items;
            var groupName = resources.GetString("PictureFormat.Adjust.Color.Saturation");
            var tooltipString = resources.GetString("PictureFormat.Adjust.Color.SaturationToolTip");
            for (int i = 0; i < 7; i++)
            {
                var item = new RibbonGalleryItem();
                item.CommandName = "PictureSaturation";
                item.GroupName = groupName;
                // The tooltip shows saturation as a percentage rounded away from zero; for
                // example, 0.33 becomes 33 and position 4 becomes 200.
                item.ToolTip = string.Format(tooltipString, (int)Math.Round(GetSaturationValue(i) * 100, MidpointRounding.AwayFromZero));
                item.TagData = new Tuple<int, Shape, object>(i, null, 0);
                siSaturation.Add(item);
            }
            groupName = resources.GetString("PictureFormat.Adjust.Color.Tone");
            tooltipString = resources.GetString("PictureFormat.Adjust.Color.ToneToolTip");
            for (int i = 0; i < 7; i++)
            {
                var item = new RibbonGalleryItem();
                item.CommandName = "PictureColorTone";
                item.GroupName = groupName;
                item.ToolTip = string.Format(tooltipString, GetToneTemperature(i));
                // Offset by 7 so tone items follow the saturation items in the shared index space.
                item.TagData = new Tuple<int, Shape, object>(i + 7, null, 0);
                siSaturation.Add(item);
            }
            groupName = resources.GetString("PictureFormat.Adjust.Color.Recolor");
            for (int i = 0; i < 21; i++)
            {
                var item = new RibbonGalleryItem();
                item.CommandName = "PictureRecolor";
                item.GroupName = groupName;
                // Offset by 14 so that, for recolor items too, the stored index equals the item's
                // position in the collection.
                item.TagData = new Tuple<int, Shape, object>(i + 14, null, 0);
                siSaturation.Add(item);
            }
            // Positions 14 to 17 get names rather than formatted tooltips; the remaining recolor
            // items are labelled below by position.
            siSaturation[14].Name = "NoRecolor";
            siSaturation[15].Name = "Grayscale";
            siSaturation[16].Name = "Sepia";
            siSaturation[17].Name = "Washout";
            tooltipString = resources.GetString("PictureFormat.Adjust.Color.Recolor.B2WToolTip");
            // Positions 18 to 20 share one format, with 25, 50 and 75 as the argument.
            for (int i = 1; i <= 3; i++)
            {
                siSaturation[17 + i].ToolTip = string.Format(tooltipString, i * 25);
            }
            var workbook = Workbook;
            // Positions 21 and 28 get tooltips naming the workbook's current Text2 and Background2
            // colors, resolved to GDI colors with tint 0, so the text follows the workbook's
            // theme.
            siSaturation[21].ToolTip = string.Format(resources.GetString("PictureFormat.Adjust.Color.Recolor.Text2Tip"), ColorExtentions.GetColorDisplayName(Color.FromThemeColor(ThemeColors.Text2, 0).ToGdiColor(workbook)));
            siSaturation[28].ToolTip = string.Format(resources.GetString("PictureFormat.Adjust.Color.Recolor.Background2Tip"), ColorExtentions.GetColorDisplayName(Color.FromThemeColor(ThemeColors.Background2, 0).ToGdiColor(workbook)));
            var accentText = resources.GetString("PictureFormat.Adjust.Color.Recolor.AccentColorDark");
            var accentTextLight = resources.GetString("PictureFormat.Adjust.Color.Recolor.AccentColorLight");
            // Fills positions 22 to 27 with the dark text and 29 to 34 with the light text for the
            // same theme color. Enum values 4 to 9 are paired with accent numbers 1 to 6, which
            // are passed as the second format argument.
            for (int i = 1; i <= 6; i++)
            {
                var themeColor = (ThemeColors)(3 + i);
                var color = Color.FromThemeColor(themeColor, 0).ToGdiColor(workbook);
                var colorString = ColorExtentions.GetColorDisplayName(color);
                siSaturation[21 + i].ToolTip = string.Format(accentText, colorString, i);
                siSaturation[28 + i].ToolTip = string.Format(accentTextLight, colorString, i);
            }
            // Menu entries below the items: a themed color menu whose value comes from
            // OnRecolorQueryValue, and a SetTransparentColor button.
            var more = new ThemedColorMenu("MoreVariations", new QueryValueHandler(OnRecolorQueryValue), null, null, resources.GetString("ColorPicker.MoreColors"));
            more.LargeIcon = false;
            more.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.MoreColors, RibbonIconItem.SmallIconSize);
            colorGallery.MenuItems.Add(more);
            colorGallery.MenuItems.Add(new RibbonButton("SetTransparentColor"));
            return colorGallery;
        }

        /// <summary>
        /// Owner-draw handler: draws the item frame, then has PaintGalleryShape render the item
        /// through ApplyColorSaturationOrTone. The sender is the native gallery, whose Tag holds
        /// the owning RibbonGallery.
        /// </summary>
        private void OnColorGalleryDrawItem(object sender, DrawItemEventArgs e)
        {
            var ownerGallery = (RibbonGallery)((global::RibbonGallery2)sender).Tag;
            var galleryItemIndex = ownerGallery.TagData;
            DrawItemFrame(e, true);
            PaintGalleryShape<int>(e.Graphics, e.Bounds, e, ApplyColorSaturationOrTone);
        }

        /// <summary>
        /// Creates four items, one per effect type, each tagged with its PictureEffectType. The
        /// item name is the enum member's name, so renaming a member renames the item.
        /// </summary>
        private RibbonGallery CreateArtisticEffectsGallery(global::RibbonResourceManager resources)
        {
            var artisticEffectGallery = new RibbonGallery("ArtisticEffects");
            artisticEffectGallery.CommandName = "PictureArtisticEffects";
            artisticEffectGallery.GripHandleVisible = false;
            artisticEffectGallery.Expanded = false;
            artisticEffectGallery.VisibleItems = 4;
            artisticEffectGallery.NativeGallery.OwnerDraw = true;
            artisticEffectGallery.NativeGallery.DrawItem += OnArtisticEffectsDrawItem;
            artisticEffectGallery.NativeGallery.DropDown += OnGalleryDropDown;
            var items = artisticEffectGallery.Items;
            foreach (var effectType in new PictureEffectType[] { PictureEffectType.None, PictureEffectType.Blur, PictureEffectType.FilmGrain, PictureEffectType.GlowEdges })
            {
                var item = new RibbonGalleryItem(effectType.ToString());
                item.TagData = new Tuple<PictureEffectType, Shape, object>(effectType, null, 0);
                items.Add(item);
            }
            return artisticEffectGallery;
        }

        private void OnArtisticEffectsDrawItem(object sender, DrawItemEventArgs e)
        {
            DrawItemFrame(e, true);
            PaintGalleryShape<PictureEffectType>(e.Graphics, e.Bounds, e, ApplyArtisticEffect);
        }

        /// <summary>
        /// Effect preview using the same clone-then-execute flow. The strength handed to the
        /// command builder is dat.Item2, or 1 when dat is null, and the clone keeps its
        /// transparency through ClonePictureForSheet's default argument.
        /// </summary>
        [SuppressMessage("Style", "MA0048")]
        private Tuple<Shape, object> ApplyArtisticEffect(Tuple<PictureEffectType, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            var picture = GetOrCreatePicture(dat);
            var workbook = (GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook();
            var activeSheet = workbook.ActiveSheet;
            var layoutPicture = ClonePictureForSheet(picture, activeSheet);
            var command = CreateArtisticEffectCommand(layoutPicture, galleryItemIndex.Item1, dat == null ? 1 : dat.Item2);
            command.Execute((GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook());
            return new Tuple<Shape, object>(layoutPicture, 0);
        }

        /// <summary>
        /// Scales each effect's full setting by preview, rounds away from zero and clamps the
        /// result to at least 1. With preview 1, blur gets 10, film grain 40 and glow edges 3. With
        /// preview 0.25, blur gets round(2.5) = 3, film grain 10 and glow edges round(0.75) = 1.
        /// None, like any unlisted value, builds ArtisticEffectNone.
        /// </summary>
        [SuppressMessage("Style", "MA0049")]
        private PictureCommand CreateArtisticEffectCommand(IShape picture, PictureEffectType effect, double preview)
        {
            PictureCommand command;
            switch (effect)
            {
                case PictureEffectType.Blur:
                    var amount = Math.Max(1, (int)Math.Round(10d * preview, MidpointRounding.AwayFromZero));
                    command = PictureCommand.Blur(picture, amount);
                    break;
                case PictureEffectType.FilmGrain:
                    var intensity = Math.Max(1, (int)Math.Round(40d * preview, MidpointRounding.AwayFromZero));
                    command = PictureCommand.FilmGrain(picture, 0, intensity);
                    break;
                case PictureEffectType.GlowEdges:
                    var radius = Math.Max(1, (int)Math.Round(3d * preview, MidpointRounding.AwayFromZero));
                    command = PictureCommand.GlowEdges(picture, 0, radius);
                    break;
                default:
                    command = PictureCommand.ArtisticEffectNone(picture);
                    break;
            }
            return command;
        }

        /// <summary>
        /// Seven transparency levels from 0 to 0.95, each stored as the first element of its item's
        /// tuple and passed straight to PictureCommand.Transparency. The tooltip receives the level
        /// times 100, such as 65 for 0.65.
        /// </summary>
        private RibbonGallery CreateTransparencyGallery(global::RibbonResourceManager resources)
        {
            RibbonGallery transparencyGallery = new RibbonGallery("Transparency");
            transparencyGallery.CommandName = "PictureTransparency";
            transparencyGallery.GripHandleVisible = false;
            transparencyGallery.Expanded = false;
            transparencyGallery.VisibleItems = 7;
            transparencyGallery.NativeGallery.OwnerDraw = true;
            transparencyGallery.NativeGallery.DrawItem += OnTransparencyDrawItem;
            transparencyGallery.NativeGallery.DropDown += OnGalleryDropDown;
            var tooltipString = resources.GetString("PictureFormat.Adjust.Transparency");
            var items = transparencyGallery.Items;
            foreach (var party in new double[] { 0.0, 0.15, 0.3, 0.5, 0.65, 0.8, 0.95 })
            {
                var item = new RibbonGalleryItem();
                item.TagData = new Tuple<double, Shape, object>(party, null, 0);
                item.ToolTip = string.Format(tooltipString, party * 100);
                items.Add(item);
            }
            return transparencyGallery;
        }

        private void OnTransparencyDrawItem(object sender, DrawItemEventArgs e)
        {
            DrawItemFrame(e, true);
            PaintGalleryShape<double>(e.Graphics, e.Bounds, e, ApplyTransparency);
        }

        /// <summary>
        /// Transparency preview: the clone keeps its existing brush transparency, and the command
        /// then sets it to the item's level.
        /// </summary>
        [SuppressMessage("Style", "MA0048")]
        private Tuple<Shape, object> ApplyTransparency(Tuple<double, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            var picture = GetOrCreatePicture(dat);
            var workbook = (GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook();
            var activeSheet = workbook.ActiveSheet;
            var layoutPicture = ClonePictureForSheet(picture, activeSheet, false);
            var command = PictureCommand.Transparency(layoutPicture, galleryItemIndex.Item1);
            command.Execute((GrapeCity.Spreadsheet.Workbook)spreadControl.AsWorkbook());
            return new Tuple<Shape, object>(layoutPicture, 0);
        }

        /// <summary>
        /// Copies the picture onto worksheet and strips its picture styles, so each preview starts
        /// from the plain image. With removeTransparency set, a non-null brush has its transparency
        /// reset to 0; the cast requires that brush to be a GrapeCity.Drawing.Brush.
        /// </summary>
        private Picture ClonePictureForSheet(Picture second, Worksheet worksheet, bool removeTransparency = false)
        {
            var layoutPicture = (Picture)WorksheetDrawing.Clone(second, worksheet, true);
            layoutPicture.ClearPictureStyles();
            if (removeTransparency && layoutPicture.PictureBrush != null)
            {
                ((Brush)layoutPicture.PictureBrush).Transparency = 0;
            }
            return layoutPicture;
        }

        /// <summary>
        /// Adds the picture styles group only when the control has at least one sheet. The group
        /// holds the styles gallery, an outline picker bound to ShapeOutline and an effects menu.
        /// </summary>
        private void AddPictureStylesGroup(RibbonTab docTab, global::RibbonResourceManager resources)
        {
            if (spreadControl.Sheets.Count > 0)
            {
                var pictureStyleGroup = new RibbonGroup("PictureStyles");
                var pictureStyleGallery = CreatePictureStylesGallery(resources);
                pictureStyleGallery.LegacyName = true;
                pictureStyleGroup.Add(pictureStyleGallery);
                var borderButton = CreateOutlinePicker(resources, false);
                borderButton.CommandName = "ShapeOutline";
                pictureStyleGroup.Add(borderButton);
                var effectButton = CreateEffectsMenu(resources, false, true);
                pictureStyleGroup.Add(effectButton);
                docTab.Groups.Add(pictureStyleGroup);
            }
        }

        /// <summary>
        /// The four style draw handlers differ only in the shape builder they route to: reflection,
        /// glow, shadow and soft edge, each called with the same false and true flags.
        /// </summary>
        private void OnPictureStyleDrawItem1(object sender, DrawItemEventArgs e)
        {
            DrawItemFrame(e, true);
            PaintGalleryShape<int>(e.Graphics, e.Bounds, e, ApplyPictureStyleVariant1);
        }

        private Tuple<Shape, object> ApplyPictureStyleVariant1(Tuple<int, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            return CreateReflectionShape(galleryItemIndex, dat, false, true);
        }

        private void OnPictureStyleDrawItem2(object sender, DrawItemEventArgs e)
        {
            DrawItemFrame(e, true);
            PaintGalleryShape<int>(e.Graphics, e.Bounds, e, ApplyPictureStyleVariant2);
        }

        private Tuple<Shape, object> ApplyPictureStyleVariant2(Tuple<int, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            return CreateGlowShape(galleryItemIndex, dat, false, true);
        }

        private void OnPictureStyleDrawItem3(object sender, DrawItemEventArgs e)
        {
            DrawItemFrame(e, true);
            PaintGalleryShape<int>(e.Graphics, e.Bounds, e, ApplyPictureStyleVariant3);
        }

        private Tuple<Shape, object> ApplyPictureStyleVariant3(Tuple<int, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            return CreateShadowShape(galleryItemIndex, dat, false, true);
        }

        private void OnPictureStyleDrawItem4(object sender, DrawItemEventArgs e)
        {
            DrawItemFrame(e, true);
            PaintGalleryShape<int>(e.Graphics, e.Bounds, e, ApplyPictureStyleVariant4);
        }

        private Tuple<Shape, object> ApplyPictureStyleVariant4(Tuple<int, Shape, object> galleryItemIndex, Tuple<Shape, double> dat)
        {
            return CreateSoftEdgeShape(galleryItemIndex, dat, false, true);
        }
        /// <summary>
        /// Lists every PictureStylePreset except those with values 9, 17, 18 and 20 through 23.
        /// Each item is named after its preset, takes its tooltip from the
        /// PictureFormat.PictureStyles resource of that name, and carries the preset as both
        /// TagData and CommandParameter. Both item dimensions use AreaChartCode.
        /// </summary>
        private RibbonGallery CreatePictureStylesGallery(global::RibbonResourceManager resources)
        {
            RibbonGallery pictureStyle = new RibbonGallery("PictureStyles");
            pictureStyle.LegacyName = true;
            pictureStyle.CommandName = "PictureStyles";
            pictureStyle.LegacyName = true;
            pictureStyle.VisibleItems = 7;
            pictureStyle.NativeGallery.ItemSize = new Size(AreaChartCode, AreaChartCode);
            RibbonGalleryItemCollection items = pictureStyle.Items;
            var prefix = "PictureFormat.PictureStyles.";
            foreach (var value in (PictureCommand.PictureStylePreset[])Enum.GetValues(typeof(PictureCommand.PictureStylePreset)))
            {
                var styleIndex = (int)value;
                if (styleIndex != 9 &&
                    (styleIndex < 17 || styleIndex > 18) &&
                    (styleIndex < 20 || styleIndex > 23))
                {
                    var name = value.ToString();
                    var item = new RibbonGalleryItem(name);
                    item.TagData = value;
                    item.ToolTip = resources.GetString(prefix + name);
                    item.CommandParameter = value;
                    items.Add(item);
                }
            }
            return pictureStyle;
        }

        /// <summary>
        /// Collects the Picture objects among the drawing objects being processed on worksheet, or
        /// on the active worksheet when none is given. Other shapes are skipped, and the result may
        /// be an empty array.
        /// </summary>
        private Picture[] GetPictureShapes(Worksheet worksheet = null)
        {
            List<Picture> drawingObjects = [];
            Shape[] shapes = (worksheet ?? ActiveWorksheet).Drawing.GetProcessingDrawingObjects();
            foreach (Shape shape in shapes)
            {
                if (shape is Picture picture)
                {
                    drawingObjects.Add(picture);
                }
            }
            return drawingObjects.ToArray();
        }

        /// <summary>
        /// Applies a picture style preset to every drawing object being processed, through the undo
        /// manager so that it can be undone. Only a PictureStylePreset arg with a value of 0 to 27
        /// builds a command; any other arg returns false, as does an execution that reports no
        /// success.
        /// </summary>
        private bool ExecutePictureStyleCommand(BuiltInCommands commandId, object arg)
        {
            WorksheetDrawing drawing = ActiveWorksheet.Drawing;
            Command command = null;
            if (arg is PictureCommand.PictureStylePreset preset)
            {
                if ((int)preset >= 0 && (int)preset <= 27)
                {
                    IShape[] shapes = drawing.GetProcessingDrawingObjects();
                    command = PictureCommand.PictureStyle(preset, shapes);
                }
            }
            if (command != null)
            {
                return spreadControl.UndoManager.Execute(command).Success;
            }
            return false;
        }

        /// <summary>
        /// Draws only the item frame, with no preview image.
        /// </summary>
        private void OnPlaceholderDrawItem(object sender, DrawItemEventArgs e)
        {
            DrawItemFrame(e, true);
        }

        /// <summary>
        /// Builds the Arrange group with PageLayout as its resource key base, fills it through
        /// AddArrangeButtons and appends it to formattingTab.
        /// </summary>
        private void AddArrangeGroup2(RibbonTab formattingTab, global::RibbonResourceManager resources)
        {
            var group = new RibbonGroup("Arrange");
            group.ResourceKeyBase = "PageLayout";
            AddArrangeButtons(group, resources);
            formattingTab.Groups.Add(group);
        }

        /// <summary>
        /// Adds the Size group, with its crop and size items, to lastTab and returns that same
        /// group instance.
        /// </summary>
        private RibbonGroup AddSizeGroup(RibbonTab lastTab, global::RibbonResourceManager resources)
        {
            RibbonGroup group = new RibbonGroup("Size");
            group.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.PictureSize);
            AddCropAndSizeItems(group, resources, true);
            lastTab.Groups.Add(group);
            return group;
        }
        #endregion
    }
}
