/*
 * A ribbon split button whose drop-down is filled on first opening with an optional Automatic
 * button, a host holding a theme and standard color grid, and optional No Color and More Colors
 * buttons. Picking in the grid runs OnColorSelected and then ApplyColor, which stores the color as
 * the command parameter, recolors the icon's bar and raises the native click. The static handlers
 * locate the grid by walking from the clicked item or menu to its drop-down, and they act only by
 * calling SelectColor on that grid. On each later opening the grid is reattached to the workbook
 * if the theme object has changed.
 */
using System;
using System.Drawing;
using System.Text;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public sealed class RibbonColorPicker : RibbonSplitButton
    {
        /// <summary>
        /// Theme seen at the previous opening, compared by reference to decide whether the grid
        /// must be reattached.
        /// </summary>
        private GrapeCity.Core.Theme lastTheme;
        /// <summary>
        /// When true the click always carries the color; when false it carries the grid's selected
        /// index, if one is set.
        /// </summary>
        bool isSelectedColor;

        /// <summary>
        /// Packed ARGB value used to fill the Automatic or No Color row when that row matches the
        /// grid's current color.
        /// </summary>
        const int SelectedBackColor = -1315861;
        /// <summary>
        /// Packed ARGB value for the outline of the small swatch drawn in those rows.
        /// </summary>
        const int BorderColor = -1907481;

        /// <summary>
        /// Hooks the drop-down before any items exist, so the items are built lazily on the first
        /// opening.
        /// </summary>
        public RibbonColorPicker(string name, bool isSelectedColor = true) : base(name)
        {
            Core.DropDown += OnDropDown;
            AutomaticColor = Color.Auto;
            this.isSelectedColor = isSelectedColor;
        }

        /// <summary>
        /// Builds the items when the menu is empty or has no host named "tabColorControlHost";
        /// otherwise refreshes the grid only when the workbook's theme is a different object.
        /// </summary>
        void OnDropDown(object sender, EventArgs e)
        {
            var dropDown = Core;
            RibbonControlHost2 host;
            if (dropDown.Items.Count == 0 || !RibbonItemCollection.TryFindByName<RibbonControlHost2>(dropDown.Items, "tabColorControlHost", out host))
            {
                BuildItems(OwnerBar, Items, AutomaticColorText, NoColorText, MoreColorsText, OnColorSelected);
            }
            else if (!ReferenceEquals(lastTheme, OwnerBar.Workbook.Theme))
            {
                if (host.Control is ColorSetSelector selector)
                {
                    selector.Attach(OwnerBar.Workbook);
                }
            }
            // Recorded after either branch, so the next opening compares against the theme that
            // was current now.
            lastTheme = OwnerBar.Workbook.Theme;
        }

        public string NoColorText { get; set; }
        public string AutomaticColorText { get; set; }
        public string MoreColorsText { get; set; }

        /// <summary>
        /// The sender is the grid itself, so its selection is set before ApplyColor runs; in index
        /// mode the index is read first so ApplyColor can send it.
        /// </summary>
        void OnColorSelected(object sender, QueryValueEventArgs e)
        {
            var csl = (ColorSetSelector)sender;
            csl.SelectedColor = (Color)e.Result;
            if (!isSelectedColor)
            {
                SelectedIndex = csl.GetSelectedIndex();
            }
            ApplyColor((Color)e.Result);
        }

        /// <summary>
        /// In index mode with a valid index, CommandParameter briefly holds the index during the
        /// click and is then restored to the color. For example, with SelectedIndex 3 the click
        /// sees 3, and afterward Color returns the picked color again. An index of -1 falls back to
        /// sending the color.
        /// </summary>
        internal void ApplyColor(Color color)
        {
            SetCommandColor(color);
            if (isSelectedColor || SelectedIndex == -1)
            {
                OnNativeClick(this, null);
                return;
            }
            CommandParameter = SelectedIndex;
            OnNativeClick(this, null);
            CommandParameter = color;
        }

        /// <summary>
        /// Inserts from position 0, so the order is Automatic, separator, grid host, separator, No
        /// Color, separator, More Colors; any existing items are pushed after them. Each optional
        /// part is added only when its text is non-empty.
        /// </summary>
        internal static void BuildItems(RibbonBar ribbon, RibbonItemCollection items, string automaticColorText, string noColorText, string moreColorsText, QueryValueHandler colorSelected, string controlName = null)
        {
            var bs = new ColorSetSelector();
            bs.Attach(ribbon.Workbook);
            bs.Font = new System.Drawing.Font(ribbon.Font, System.Drawing.FontStyle.Bold);
            // Focus returns to the spreadsheet before the caller's handler runs.
            bs.ColorSelected += (sender, e) =>
            {
                ribbon.Spread.Focus();
                colorSelected(sender, e);
            };
            if (controlName != null)
            {
                bs.Name = controlName;
            }

            int idx = 0;
            if (!string.IsNullOrEmpty(automaticColorText))
            {
                RibbonButton ab = new RibbonButton("Automatic");
                ab.CommandName = null;
                ab.OwnerDraw = true;
                ab.NativeButton.DrawItem += DrawColorItem;
                ab.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.AutomaticColor, RibbonIconItem.SmallIconSize);
                ab.Text = automaticColorText;
                items.Insert(idx++, ab);

                items.InsertSeparator(idx++);

                ab.NativeButton.Click += OnAutomaticClick;
            }

            // Fills the grid with its theme and standard sections, using localized titles.
            var ri = RibbonBar.CreateRibbonResources();
            ColorPicker.CreateCellColorSetSelector(bs, ri.GetString("ColorPicker.ThemeColors"), ri.GetString("ColorPicker.StandardColors"));
            // The preferred size is in device pixels and is divided by the DPI scale factor; for
            // example, width 300 at factor 1.5 becomes 200.
            var rat = bs.GetPreferredSize(Size.Empty);
            var b1 = DPIUtils.ScaleFactor;
            var bso = new RibbonControlHost(bs)
            {
                Name = "tabColorControlHost",
                Width = (int)Math.Round(rat.Width / b1, MidpointRounding.AwayFromZero),
                Height = (int)Math.Round(rat.Height / b1, MidpointRounding.AwayFromZero),
            };
            items.Insert(idx++, bso);

            if (!string.IsNullOrEmpty(noColorText))
            {
                RibbonButton ab = new RibbonButton("NoColor");
                ab.OwnerDraw = true;
                ab.NativeButton.DrawItem += DrawColorItem;
                ab.CommandName = null;
                ab.CommandParameter = Color.Empty;
                ab.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.NoFillColor, RibbonIconItem.SmallIconSize);
                ab.Text = noColorText;
                items.InsertSeparator(idx++);
                items.Insert(idx++, ab);

                ab.NativeButton.Click += OnNoColorClick;
            }

            if (!string.IsNullOrEmpty(moreColorsText))
            {
                RibbonButton ab = new RibbonButton("MoreColors");
                ab.CommandName = null;
                ab.Text = moreColorsText;
                ab.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.MoreColors, RibbonIconItem.SmallIconSize);
                ab.NativeButton.Click += OnMoreColorsClick;
                items.InsertSeparator(idx++);
                items.Insert(idx++, ab);
            }
        }

        /// <summary>
        /// Shared by the Automatic and No Color buttons, which are told apart by the name
        /// "NoColor". The drop-down's Tag must be the owning RibbonColorPicker for the automatic
        /// color lookup.
        /// </summary>
        private static void DrawColorItem(object sender, C1.Win.Ribbon.DrawItemEventArgs args)
        {
            var csl = FindColorSetSelector(sender, out DropDownBase frm);
            
            var g = args.Graphics;
            var bounds = args.Bounds;
            ButtonControl button = (ButtonControl)sender;
            bool isNoColorButton = button.Name == "NoColor";

            // Highlighted only when the row is not hot and the grid's color matches the row: empty
            // for No Color, AutomaticColor for Automatic.
            bool needSpecialFill = (args.State != System.Windows.Forms.DrawItemState.HotLight) &&
            (isNoColorButton ? csl.SelectedColor.IsEmpty() : csl.SelectedColor.Equals(((RibbonColorPicker)frm.Tag).AutomaticColor));
            if (needSpecialFill)
            {
                var bk = new SolidBrush(System.Drawing.Color.FromArgb(SelectedBackColor));
                g.FillRectangle(bk, bounds);
                bk.Dispose();
            }
            else
            {
                args.DrawBackground();
            }

            // Sizes scale from 96 DPI. At 144 DPI, scale is 1.5, so the swatch is 24 units, placed
            // 6 in from the left and centered vertically. It is then re-centered on the rounded
            // size and shrunk by 1 on each side.
            float scale = g.DpiX / 96f;
            int kuan = (int)Math.Round(scale * 16f, MidpointRounding.AwayFromZero);
            float th = scale * 16f;
            var colorRect = new RectangleF(bounds.X + (4 * scale), bounds.Y + (bounds.Height - th) / 2, th, th);
            colorRect = new RectangleF(colorRect.X + ((colorRect.Width - kuan) / 2), colorRect.Y + ((colorRect.Height - kuan) / 2), kuan, kuan);
            colorRect.Inflate(-1, -1);
            var bko = new SolidBrush(System.Drawing.Color.FromArgb(BorderColor));
            var pen = new Pen(bko);
            g.DrawRectangle(pen, colorRect.X, colorRect.Y, colorRect.Width, colorRect.Height);
            bko.Dispose();
            pen.Dispose();

            // The No Color row keeps an empty swatch with only its border. The Automatic row
            // resolves its color through the workbook's color manager to a concrete ARGB value.
            Color proratio = isNoColorButton ? Color.Empty : ((RibbonColorPicker)frm.Tag).AutomaticColor;
            if (!proratio.IsEmpty())
            {
                var rb = (RibbonItem2)sender;
                var ribb = ((SpreadC1Ribbon)rb.Ribbon).RibbonBar;
                var spread = ribb.Spread;
                var worked = spread.AsWorkbook();
                var rop = worked.WorkbookSet.ColorManager.ToArgbColor(worked, proratio);
                var co = rop.ToArgb(); 
                bko = new SolidBrush(System.Drawing.Color.FromArgb(co));
                g.FillRectangle(bko, colorRect);
                bko.Dispose();
            }

            // Text starts 24 scaled units to the right of the swatch (36 at scale 1.5), and its
            // bounds grow vertically by 4 scaled units on each side.
            int ha = (int)Math.Round(scale * 24f, MidpointRounding.AwayFromZero);
            bounds.X += ha;
            bounds.Width -= ha;
            bounds.Inflate(0, (int)Math.Round(scale * 4, MidpointRounding.AwayFromZero));
            var ro = args.Font;
            System.Windows.Forms.TextRenderer.DrawText(g, button.Text, ro, bounds, args.ForeColor, System.Windows.Forms.TextFormatFlags.VerticalCenter);
        }

        public Color AutomaticColor { get; set; }

        /// <summary>
        /// Does nothing unless the drop-down's Tag is a RibbonColorPicker.
        /// </summary>
        private static void OnAutomaticClick(object sender, EventArgs e)
        {
            var csl = FindColorSetSelector(sender, out DropDownBase dropDown);
            RibbonColorPicker picker = dropDown.Tag as RibbonColorPicker;
            if (picker != null)
            {
                csl.SelectColor(picker.AutomaticColor);
            }
        }

        /// <summary>
        /// The dialog opens on the grid's current color converted to GDI form; only an OK result is
        /// copied back into the grid through its ARGB value.
        /// </summary>
        private static void OnMoreColorsClick(object sender, EventArgs e)
        {
            var rb = (RibbonItem2)sender;
            RibbonBar ribb1 = ((SpreadC1Ribbon)rb.Ribbon).RibbonBar;
            RalraNo spread = ribb1.Spread;

            var csel = FindColorSetSelector(sender, out _);
            MoreColors mcs = BuiltInDialogs.MoreColors(GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(csel.SelectedColor, spread.AsWorkbook()), spread.AsWorkbook());
            if (mcs.ShowDialog(spread.TopLevelControl) == System.Windows.Forms.DialogResult.OK)
            {
                csel.SelectColor(GrapeCity.Spreadsheet.Color.FromArgb(mcs.Color.ToArgb()));
            }
        }

        private static void OnNoColorClick(object sender, EventArgs e)
        {
            var csl = FindColorSetSelector(sender, out _);
            csl.SelectColor(Color.Empty);
        }

        /// <summary>
        /// Returns Color.Empty before the first opening, because no grid exists yet. Likewise, the
        /// setter has no effect until the items are built.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                var csl = FindColorSetSelector(Core, out _);
                return csl == null ? Color.Empty : csl.SelectedColor;
            }
            set
            {
                if (RibbonItemCollection.TryFindByName<RibbonControlHost2>(Core.Items, "tabColorControlHost", out RibbonControlHost2 rb))
                {
                    var csl = (ColorSetSelector)rb.Control;
                    csl.SelectedColor = value;
                }
            }
        }

        /// <summary>
        /// A RibbonMenu maps to its native menu; any other sender is cast to RibbonItem2, so other
        /// types throw. Returns the first host whose control is a ColorSetSelector. frm is null
        /// whenever the result is null, even if a drop-down was found.
        /// </summary>
        internal static ColorSetSelector FindColorSetSelector(object ro, out DropDownBase frm)
        {
            RibbonMenu menu = ro as RibbonMenu;
            DropDownBase dropDown;
            if (menu != null)
            {
                dropDown = menu.NativeMenu;
            }
            else
            {
                var ro1 = (RibbonItem2)ro;
                dropDown = ro1.Parent as DropDownBase;
            }

            if (dropDown != null)
            {
                frm = dropDown;
                foreach (RibbonItem2 item in dropDown.Items)
                {
                    if (item is RibbonControlHost2 host)
                    {
                        if (host.Control is ColorSetSelector selector)
                        {
                            return selector;
                        }
                    }
                }
            }

            frm = null;
            return null;
        }

        /// <summary>
        /// Reads CommandParameter, which holds an int only during the index-mode click in
        /// ApplyColor.
        /// </summary>
        public Color Color => (Color)CommandParameter;
        /// <summary>
        /// Written only in index mode by OnColorSelected; until then it keeps the default 0, not
        /// -1.
        /// </summary>
        public int SelectedIndex { get; private set; }

        internal void SetCommandColor(Color color, IWorkbook workbook = null)
        {
            CommandParameter = color;
            UpdateIconColor(this, color, workbook);
        }

        /// <summary>
        /// Without a workbook, uses the one from the ribbon that owns the icon. Theme-based or
        /// automatic colors are resolved to ARGB before painting.
        /// </summary>
        internal static void UpdateIconColor(RibbonIconItem item, Color color, IWorkbook workbook = null)
        {
            if (workbook == null)
            {
                var rib = (SpreadC1Ribbon)item.NativeIcon.Ribbon;
                workbook = rib.RibbonBar.Workbook;
            }
            color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, color);
            ApplyIconColor(item, System.Drawing.Color.FromArgb(color.ToArgb()));
        }

        /// <summary>
        /// The first icon is turned into a composite once and then reused. Only layer 1, the color
        /// bar, is recolored, and an empty color paints it white.
        /// </summary>
        private static void ApplyIconColor(RibbonIconItem item, System.Drawing.Color color)
        {
            var icon = item.NativeIcon;
            if (icon.IconSet.Count > 0)
            {
                C1.Framework.C1Icon first = icon.IconSet[0];
                C1.Framework.C1CompositeIcon composite = first as C1.Framework.C1CompositeIcon;
                if (composite == null)
                {
                    composite = CreateCompositeIcon(first);
                    icon.IconSet[0] = composite;
                }
                ((C1.Framework.C1PathIcon)composite.Icons[1]).Color = color.IsEmpty ? System.Drawing.Color.White : color;
            }
        }

        /// <summary>
        /// Builds a 16 by 16 composite. Layer 0 is the source icon, with a bitmap re-wrapped at
        /// that size. Layer 1 is a bar covering rows 12 to 16 across the full width, which
        /// ApplyIconColor recolors.
        /// </summary>
        private static C1.Framework.C1CompositeIcon CreateCompositeIcon(C1.Framework.C1Icon source)
        {
            System.Drawing.Size size = new System.Drawing.Size(16, 16);
            C1.Framework.C1PathIcon bar = new C1.Framework.C1PathIcon()
            {
                AllowSmoothing = false,
                Data = "M0,12 h16 v4 h-16 z",
                Size = size,
                ViewBox = new System.Drawing.Rectangle(0, 0, 16, 16)
            };
            C1.Framework.C1CompositeIcon composite = new C1.Framework.C1CompositeIcon()
            {
                Size = size
            };
            C1.Framework.C1BitmapIcon bitmap = source as C1.Framework.C1BitmapIcon;
            if (bitmap != null)
            {
                composite.Icons.Add(new C1.Framework.C1BitmapIcon(null, size, System.Drawing.Color.Empty, bitmap.Source));
            }
            else
            {
                composite.Icons.Add(source);
            }
            composite.Icons.Add(bar);
            return composite;
        }
    }
}
