/*
 * Builds the designer's format-pattern menus and sample list, and inserts a chosen pattern into a
 * text editor. Initialize walks the top-level groups of a PatternDefinition and puts a separator
 * between them. InternalInitialize recurses into subgroups, alternating between nested submenus
 * and flat sections divided by separators. Each leaf item gets a PatternMenuActionHandler, whose
 * Click wraps the editor's selection or whole text in the item's keywords. A second Initialize
 * fills a list box with sample texts, GetStringFromResource looks up prefixed resource strings,
 * and the static constructor loads two embedded images.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Binds one pattern item to one editor so that a menu item's Click can apply it; a separate
    /// instance is made for each leaf menu item.
    /// </summary>
    internal class PatternMenuActionHandler
    {
        protected GrapeCity.Win.Spread.InputMan.CellType.GcTextBox Editor;
        protected PatternItem PatternItem;

        public PatternMenuActionHandler(GrapeCity.Win.Spread.InputMan.CellType.GcTextBox editor, PatternItem patternItem)
        {
            Editor = editor;
            this.PatternItem = patternItem;
        }

        public void Handle(object sender, EventArgs e)
        {
            Do();
        }

        /// <summary>
        /// Holder marks where the existing text goes inside Keywords, and the caret ends just after
        /// the last Holder occurrence. Example: Keywords "[*]", Holder "*", ReplaceAll true, text
        /// "ab": moveLeft = 3 - 1 - 1 = 1, the text becomes "[ab]" (length 4), and the caret lands
        /// at 3, between "b" and "]".
        /// </summary>
        protected virtual void Do()
        {
            if (Editor != null)
            {
                GrapeCity.Win.Spread.InputMan.CellType.GcTextBox editor = Editor as GrapeCity.Win.Spread.InputMan.CellType.GcTextBox;

                editor.Focus();

                // ReplaceAll substitutes the whole current text into every Holder occurrence
                // instead of only the selection.
                if (this.PatternItem.ReplaceAll)
                {
                    int moveLeft = 0;
                    // If Keywords holds no Holder, moveLeft stays 0 and the caret goes to the end
                    // of the text.
                    if (this.PatternItem.Keywords.LastIndexOf(this.PatternItem.Holder) != -1)
                    {
                        moveLeft = this.PatternItem.Keywords.Length - this.PatternItem.Keywords.LastIndexOf(this.PatternItem.Holder) - this.PatternItem.Holder.Length;
                    }

                    editor.Text = this.PatternItem.Keywords.Replace(this.PatternItem.Holder, editor.Text);
                    editor.SelectionStart = editor.Text.Length - moveLeft;
                    editor.SelectionLength = 0;

                    return;
                }

                int moveLeft_ = 0;
                if (this.PatternItem.Keywords.LastIndexOf(this.PatternItem.Holder) != -1)
                {
                    moveLeft_ = this.PatternItem.Keywords.Length - this.PatternItem.Keywords.LastIndexOf(this.PatternItem.Holder) - this.PatternItem.Holder.Length;
                }

                // Also counts the characters after the selection, because they remain unchanged at
                // the end. E.g. text "abcd" with "bc" selected (start 1, length 2) and Keywords
                // "(*)": moveLeft_ = 1 + 1 = 2, the text becomes "a(bc)d", and the caret is at 6 -
                // 2 = 4, just after "c".
                moveLeft_ += (editor.Text.Length - editor.SelectionStart - editor.SelectionLength);

                editor.SelectedText = this.PatternItem.Keywords.Replace(this.PatternItem.Holder, editor.SelectedText);
                editor.SelectionStart = editor.Text.Length - moveLeft_;
                editor.SelectionLength = 0;

                return;
            }

            // A null editor throws NotSupportedException instead of being ignored.
            throw new NotSupportedException();
        }
    }

    internal class FormatEditorHelper
    {
        public static readonly Image HelperImage;
        public static readonly Image FormatDropDownButtonImage;

        /// <summary>
        /// Initializes FormatEditor menu.
        /// </summary>
        /// <param name="contextMenuStrip">a drop-down menu</param>
        /// <param name="patternDefinition"></param>
        /// <param name="edit">a target edit control.</param>
        public static void Initialize(ContextMenuStrip contextMenuStrip, PatternDefinition patternDefinition, GrapeCity.Win.Spread.InputMan.CellType.GcTextBox edit)
        {
            // Records the indexes of top-level groups already emitted, so that a group spanning
            // many items is built only once, at its first item; items outside every top-level
            // group get no entry.
            List<int> groupHasBeenProcessed = new List<int>();

            for (int i = 0; i < patternDefinition.Items.Count; i++)
            {
                if (patternDefinition.Groups != null)
                {
                    for (int j = 0; j < patternDefinition.Groups.Count; j++)
                    {
                        // Accepts both orders of StartItemIndex and EndItemIndex, so a group given
                        // in reverse still matches.
                        if ((i >= patternDefinition.Groups[j].StartItemIndex && i <= patternDefinition.Groups[j].EndItemIndex) ||
                            ((i >= patternDefinition.Groups[j].EndItemIndex && i <= patternDefinition.Groups[j].StartItemIndex)))
                        {

                            if (!groupHasBeenProcessed.Contains(j))
                            {
                                groupHasBeenProcessed.Add(j);

                                // Separators go only between groups, never before the first entry.
                                if (contextMenuStrip.Items.Count > 0)
                                {
                                    contextMenuStrip.Items.Add(new ToolStripSeparator());
                                }

                                InternalInitialize(contextMenuStrip.Items, patternDefinition.Items, patternDefinition.Groups[j], edit, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When halfLayer is false, each subgroup becomes a submenu titled by its Description, and
        /// its contents are built with true. When true, subgroups are laid out inline, divided by
        /// separators, and built with false. Nesting therefore alternates between submenus and flat
        /// sections.
        /// </summary>
        private static void InternalInitialize(ToolStripItemCollection menuItems, List<PatternItem> patternItems, PatternItemGroup patternGroup, GrapeCity.Win.Spread.InputMan.CellType.GcTextBox edit, bool halfLayer)
        {
            List<int> groupHasBeenProcessed = new List<int>();

            // Normalizes the range to low..high, then clamps it to the valid item indexes.
            int startItemIndex = patternGroup.StartItemIndex < patternGroup.EndItemIndex ? patternGroup.StartItemIndex : patternGroup.EndItemIndex;
            int endItemIndex = patternGroup.StartItemIndex > patternGroup.EndItemIndex ? patternGroup.StartItemIndex : patternGroup.EndItemIndex;

            if (startItemIndex < 0)
            {
                startItemIndex = 0;
            }

            // The check uses >= Count, so End == Count is also clamped.
            if (endItemIndex >= patternItems.Count)
            {
                endItemIndex = patternItems.Count - 1;
            }

            for (int i = startItemIndex; i <= endItemIndex; i++)
            {
                // presenting marks an item covered by some subgroup; that subgroup's recursive
                // call adds it, so it is skipped here to avoid a duplicate entry.
                bool presenting = false;

                // SubGroups must be non-null; the FormatSetting parser assigns a list to every
                // group it reads.
                for (int j = 0; j < patternGroup.SubGroups.Count; j++)
                {
                    if ((i >= patternGroup.SubGroups[j].StartItemIndex && i <= patternGroup.SubGroups[j].EndItemIndex) ||
                        ((i >= patternGroup.SubGroups[j].EndItemIndex && i <= patternGroup.SubGroups[j].StartItemIndex)))
                    {
                        presenting = true;

                        if (!groupHasBeenProcessed.Contains(j))
                        {
                            groupHasBeenProcessed.Add(j);

                            if (halfLayer)
                            {
                                if (menuItems.Count > 0)
                                {
                                    menuItems.Add(new ToolStripSeparator());
                                }

                                InternalInitialize(menuItems, patternItems, patternGroup.SubGroups[j], edit, false);
                            }
                            else
                            {
                                ToolStripMenuItem subMenu = new ToolStripMenuItem();
                                subMenu.Text = patternGroup.SubGroups[j].Description;

                                menuItems.Add(subMenu);
                                InternalInitialize(subMenu.DropDownItems, patternItems, patternGroup.SubGroups[j], edit, true);
                            }
                        }
                    }
                }

                if (!presenting)
                {
                    ToolStripMenuItem menu = new ToolStripMenuItem();
                    menu.Text = patternItems[i].Description;
                    // Each item gets its own handler, which captures the editor and the item for
                    // its Click.
                    PatternMenuActionHandler action = new PatternMenuActionHandler(edit, patternItems[i]);
                    menu.Click += new EventHandler(action.Handle);
                    menuItems.Add(menu);
                }
            }
        }

        /// <summary>
        /// Initializes ListBox.
        /// </summary>
        /// <param name="list">a list box</param>
        /// <param name="formatSamples">a format samples</param>
        public static void Initialize(GrapeCity.Win.Spread.InputMan.CellType.GcListBox list, List<FormatSample> formatSamples)
        {
            if (formatSamples == null || list == null)
            {
                return;
            }

            // Each row has two sub-items: the sample's composed text from GetText and its
            // description.
            for (int i = 0; i < formatSamples.Count; i++)
            {
                list.Items.Add(new ListItem(
                    new SubItem(formatSamples[i].GetText()),
                    new SubItem(formatSamples[i].Description)));
            }
        }

        /// <summary>
        /// With no prefixes, the plain name is looked up. Otherwise each prefix + name is tried in
        /// order and the first non-null result wins; if every lookup yields null, null is returned.
        /// </summary>
        public static string GetStringFromResource(string name, params string[] perfixs)
        {
            if (perfixs == null || perfixs.Length == 0)
            {
                return SR.GetString(name);
            }

            string result = null;
            for (int idx = 0; idx < perfixs.Length; idx++)
            {
                result = SR.GetString(perfixs[idx] + name);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        #region static member ctor
        /// <summary>
        /// Each image is loaded once from an embedded resource; a missing resource leaves the field
        /// null, so callers must allow for null.
        /// </summary>
        static FormatEditorHelper()
        {
            System.IO.Stream st = typeof(FormatEditorHelper).Assembly.GetManifestResourceStream(
                "GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.Helper3.bmp");
            if (st != null)
            {
                // Pixels of exactly (255, 0, 255) are made transparent in the helper image.
                FormatEditorHelper.HelperImage = new Bitmap(st);
                ((Bitmap)FormatEditorHelper.HelperImage).MakeTransparent(Color.FromArgb(255, 0, 255));
                st.Close();
            }
            else
            {
                FormatEditorHelper.HelperImage = null;
            }

            st = typeof(FormatEditorHelper).Assembly.GetManifestResourceStream(
                "GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.FormatDropDownButton.ico");
            if (st != null)
            {
                // The icon stream is read as a Bitmap without a transparency step.
                FormatEditorHelper.FormatDropDownButtonImage = new Bitmap(st);
                st.Close();
            }
            else
            {
                FormatEditorHelper.FormatDropDownButtonImage = null;
            }
        }
        #endregion
    }
}
