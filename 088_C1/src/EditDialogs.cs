/*
 * Provides the controls of a tooltip editing dialog. There is a fixed-width text box for typing
 * HTML-like markup, a service site, a property grid with a reset menu, and a panel that hosts that
 * grid. The text box makes every edit through the native EM_REPLACESEL message, so each insertion
 * replaces the current selection. Its shortcuts and the Enter key choose tag, list or line-break
 * markup from what lies before the caret. The panel binds a TooltipBaseEditorForm by giving the
 * grid a DesignSite over the form's Context, and it forwards each grid value change to the form's
 * UpdateLabelStyle. BindEditor must run before ReloadSettings or any grid change, because both use
 * the stored form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Win;
using C1.Win.C1SuperTooltip.Design;

#region Link Target Editor

/// <summary>
/// Text box for editing markup. Shortcuts wrap the selection in tags or insert lists, and Enter
/// inserts markup chosen from the tag before the caret. Every edit goes through InsertText, so
/// nothing happens until the window handle exists.
/// </summary>
[ToolboxItem(false)]
internal class HtmlTextBox : TextBox
{
    /// <summary>
    /// Edit-control message that replaces the current selection with the string passed in lParam.
    /// </summary>
    const int EM_REPLACESEL = 0x00C2;

    /// <summary>
    /// A single static font is shared by all instances, so markup columns line up in a fixed-width
    /// face.
    /// </summary>
    static Font s_markupFont = new Font(FontFamily.GenericMonospace, 8.25f);

    public HtmlTextBox()
    {
        Font = s_markupFont;
        WrapText = false;
    }

    /// <summary>
    /// Exposes WordWrap under this name with a false default, which matches the constructor.
    /// </summary>
    [DefaultValue(false)]
    public bool WrapText
    {
        get { return base.WordWrap; }
        set { base.WordWrap = value; }
    }

    /// <summary>
    /// Wraps each plain-text run of the selection in the tag pair, leaves existing tags and control
    /// characters outside the new tags, and then selects the first run's text. With an empty
    /// selection it inserts an empty pair with the caret between them. For example, tag "b" at
    /// caret 10 gives "&lt;b&gt;&lt;/b&gt;" with the caret at 13. Nothing changes if the caret is
    /// inside a tag or the selection has no plain text.
    /// </summary>
    public void ApplyTag(string tag)
    {
        // startingPos counts the characters of the first wrapped run and becomes the new selection
        // length; caretPos becomes the position just after the first opening tag.
        int startingPos = 0;
        int caretPos = this.SelectionStart;
        string initialText = this.SelectedText;

        // Wrapping here would split an existing tag apart.
        if (InsideTag(caretPos, initialText))
        {
            return;
        }

        int initialTextLength = initialText.Length;
        // Set once a run has been wrapped. It stops caretPos and startingPos from tracking later
        // runs, and it decides whether anything is inserted at all.
        bool textAdded = false;
        if (initialTextLength == 0)
        {
            initialText = string.Format("<{0}></{0}>", tag);
            caretPos = caretPos + tag.Length + 2;
            textAdded = true;
        }
        else
        {
            // all text meet less and great symbols must be replaced.
            System.Text.StringBuilder text = new System.Text.StringBuilder(initialTextLength + 7);

            // A '>' before any '<' means the selection starts partway through a tag, so the loop
            // begins in tag mode and copies up to that '>' unchanged. With no '<' at all,
            // tagOpenedAt becomes the length, so any '>' counts as coming first.
            int tagOpenedAt = initialText.IndexOf('<');
            int tagClosedAt = initialText.IndexOf('>');
            if (tagOpenedAt < 0)
            {
                tagOpenedAt = initialTextLength;
            }

            // inTag indicates that all symbols are inside tag or text.
            // lastSymbolIsControl indicates that last not tag or text symbol is control character. 
            bool inTag = (tagClosedAt >= 0 && tagClosedAt < tagOpenedAt);
            bool lastSymbolIsControl = true;
            // Example with tag "b" and selection "ab\r\n" at caret 5: 'a' writes "<b>" and
            // caretPos becomes 8, the four characters raise startingPos to 4, and FinishTag steps
            // back over "\r\n". The result is "<b>ab</b>\r\n" with startingPos 2, so "ab" ends up
            // selected.
            for (int i = 0; i < initialTextLength; i++)
            {
                char symbol = initialText[i];
                if (inTag)
                {
                    text.Append(symbol);
                    if (symbol == '>')
                    {
                        lastSymbolIsControl = true;
                        inTag = false;
                    }
                }
                else if (symbol == '<')
                {
                    // A tag begins while a text run is still open, so the run is closed before the
                    // '<' is copied.
                    if (!lastSymbolIsControl)
                    {
                        FinishTag(text, tag, ref startingPos);
                        textAdded = true;
                    }
                    text.Append(symbol);
                    inTag = true;
                }
                else if (lastSymbolIsControl)
                {    // to avoid tag endless insertion.
                    // Control characters between runs are copied without opening a tag, so a lone
                    // line break never gets an empty pair.
                    if (Char.IsControl(symbol))
                    { // symbol is not text.
                        text.Append(symbol);
                    }
                    else
                    {
                        lastSymbolIsControl = false;
                        text.Append('<');
                        text.Append(tag);
                        text.Append('>');

                        if (!textAdded)
                        {
                            // text now ends with the first opening tag, so caretPos moves past
                            // everything written so far; caret 5 plus "<b>" gives 8.
                            caretPos += text.Length;
                        }

                        text.Append(symbol);
                        if (!textAdded)
                        {
                            startingPos++;
                        }
                    }
                }
                else
                {
                    // Inside a run every character is copied, control ones included; trailing
                    // control characters counted here are taken back out by FinishTag.
                    text.Append(symbol);
                    if (!textAdded)
                    {
                        startingPos++;
                    }
                }
            }

            // finishing tag if it is not finished yet.
            if (!inTag && !lastSymbolIsControl)
            {
                FinishTag(text, tag, ref startingPos);
                textAdded = true;
            }

            initialText = text.ToString();
        }

        // A selection made only of tags or line breaks wraps nothing and is left untouched.
        if (textAdded)
        {
            // InsertText replaces the selection, so the selection must still be the original one
            // at this point.
            InsertText(initialText);
            this.SelectionStart = caretPos;
            this.SelectionLength = startingPos;
        }
    }

    /// <summary>
    /// Inserts the closing tag before any trailing control characters, so line breaks after the run
    /// stay outside it, and lowers startPosition once per character stepped over. For example,
    /// "&lt;b&gt;x\r\n" gets "&lt;/b&gt;" at index 4, not at the end.
    /// </summary>
    static void FinishTag(System.Text.StringBuilder text, string tag, ref int startPosition)
    {
        int position = text.Length;

        while (position > 0 && Char.IsControl(text[position - 1]))
        {
            position--;
            --startPosition;
        }

        text.Insert(position, "</" + tag + ">");
    }

    /// <summary>
    /// Returns true only when the selection holds no '&lt;' or '&gt;' and the caret is inside a
    /// tag. It scans left from the caret: a '&lt;' met before any '&gt;' means inside, while a
    /// '&gt;' first or reaching the start means outside. Brackets in the selection give false, so
    /// ApplyTag handles them itself.
    /// </summary>
    bool InsideTag(int position, string selectedText)
    {
        // check selected text for tags.
        for (int i = 0; i < selectedText.Length; ++i)
        {
            char sym = selectedText[i];
            if (sym == '<' || sym == '>')
            {
                return false;
            }
        }

        string text = this.Text;
        for (int i = position - 1; i >= 0; --i)
        {
            char sym = text[i];
            if (sym == '>')
            {
                return false;
            }
            else if (sym == '<')
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when the selection cuts through a tag: a '&gt;' with no '&lt;' before it, a
    /// '&lt;' left unclosed, or a start inside a tag found by the same leftward scan as InsideTag.
    /// For example, selecting "b&gt;text" returns true at its '&gt;'.
    /// </summary>
    bool IntersectsTag(int position, string selectedText)
    {
        // check selected text for unbalanced tags.
        bool tagOpened = false;
        for (int i = 0; i < selectedText.Length; ++i)
        {
            char sym = selectedText[i];
            if (sym == '<')
            {
                tagOpened = true;
            }
            else if (sym == '>')
            {
                if (!tagOpened)
                {
                    return true;
                }
                tagOpened = false;
            }
        }

        if (tagOpened)
        {
            return true;
        }

        string text = this.Text;
        for (int i = position - 1; i >= 0; --i)
        {
            char sym = text[i];
            if (sym == '>')
            {
                return false;
            }
            else if (sym == '<')
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Makes the selection, or "item 1" when nothing is selected, the single item of an ordered or
    /// unordered list, then selects that item's text. Skipped when the selection cuts through a
    /// tag.
    /// </summary>
    public void InsertList(bool ordered)
    {
        int caret = this.SelectionStart;
        string initialText = this.SelectedText;

        if (IntersectsTag(caret, initialText))
        {
            return;
        }

        if (initialText.Length == 0)
        {
            initialText = String.Concat("item", " ", 1);
        }

        // finish list
        string list = ordered ? "ol" : "ul";
        string text = string.Format("<{0}>\r\n<li>{1}</li>\r\n</{0}>", list, initialText);

        // Before the item come "<ul>" (list.Length + 2 = 4 characters), "\r\n" (2) and "<li>" (4),
        // so the item text starts at caret + 10.
        InsertText(text);
        // before next block < li > it is necessary add 8 symbols.
        this.SelectionStart = caret + list.Length + 2 + 4 + 2;
        this.SelectionLength = initialText.Length;
    }

    public void InsertImage(string source)
    {
        if (IntersectsTag(this.SelectionStart, this.SelectedText))
        {
            return;
        }

        // To tag SRC attribute is inserted the source of image.
        string tag = String.Format("<img src='res://{0}'>", source);
        InsertText(tag);
    }

    /// <summary>
    /// Set by OnKeyDown when it handled the key, then read by OnKeyPress and OnKeyUp to mark the
    /// same keystroke handled; it is cleared at the start of every key-down.
    /// </summary>
    bool needSendKeyPressEvent = false;

    /// <summary>
    /// In multiline mode Enter counts as an input key, so it reaches OnKeyDown instead of being
    /// treated as a dialog key.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
        if (keyData == Keys.Enter && Multiline)
        {
            return true;
        }

        return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        needSendKeyPressEvent = false;


        if (!e.Handled && !this.IsDisposed)
        { // this block of code is to remove bell sound.
            // Modifiers must equal Control exactly, so combinations such as Ctrl+Shift fall
            // through untouched.
            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:	// All (Select All)
                        e.Handled = true;
                        this.SelectAll();
                        break;

                    case Keys.B:	// Bold
                        e.Handled = true;
                        this.ApplyTag("b");
                        break;

                    case Keys.I:	// Italic
                        e.Handled = true;
                        this.ApplyTag("i");
                        break;

                    case Keys.U:	// Underline
                        e.Handled = true;
                        this.ApplyTag("u");
                        break;

                    case Keys.P:	// Paragraph
                        e.Handled = true;
                        this.ApplyTag("p");
                        break;

                    case Keys.L:	// List
                        e.Handled = true;
                        this.InsertList(false);
                        break;

                    case Keys.N:	// Ordered List
                        e.Handled = true;
                        this.InsertList(true);
                        break;
                }
            }
            else if (e.KeyData == Keys.Enter && Multiline)
            {
                e.Handled = true;
                switch (GetLastTag())
                {
                    case BlockKind.None:
                        this.InsertText("<br>\r\n");
                        break;

                    // Inside an item, Enter closes it and opens the next one.
                    case BlockKind.ListItem:
                        this.InsertText("</li>\r\n<li>");
                        break;

                    case BlockKind.ListOpen:
                        this.InsertText("\r\n<li></li>");
                        // Moves back over "</li>" (5 characters), which leaves the caret between
                        // <li> and </li>.
                        this.SelectionStart -= 5;
                        break;

                    case BlockKind.Paragraph:
                        this.InsertText("\r\n");
                        break;
                }
            }

            if (e.Handled)
            { // disabled OnKeyPress because Handled will be true there.
                needSendKeyPressEvent = true;
            }
        }

        base.OnKeyDown(e);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        if (!e.Handled)
        {
            // Carries the key-down decision over to the character event, so a key handled as a
            // shortcut or as Enter is not also typed.
            e.Handled = needSendKeyPressEvent;
        }

        base.OnKeyPress(e);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        if (!e.Handled)
        {
            // Key-up is marked handled in the same way, for the same keystroke.
            e.Handled = needSendKeyPressEvent;
        }

        base.OnKeyUp(e);
    }

    /// <summary>
    /// Markup found to the left of the caret on the current line; it decides what Enter inserts.
    /// </summary>
    enum BlockKind
    {
        None,
        ListItem,      // "<li>"
        ListOpen,      // "<ul>", "<ol>" Or "</li>"
        Paragraph      // "</p>"
    }

    /// <summary>
    /// Scans left from the caret for the nearest known tag, comparing four or five characters at
    /// each index without regard to case. A line feed or any other '&lt;' stops the scan with None,
    /// so only the nearest tag on the current line counts. At the '&lt;' of "&lt;/li&gt;", the
    /// "&lt;/p&gt;" and "&lt;li&gt;" tests fail and the third test matches, which gives ListOpen.
    /// </summary>
    BlockKind GetLastTag()
    {
        string text = this.Text;
        System.Globalization.CultureInfo ci
            = System.Globalization.CultureInfo.CurrentCulture;
        for (int i = this.SelectionStart - 1; i >= 0; --i)
        {
            if (String.Compare(text, i, "</p>", 0, 4, true, ci) == 0)
            {
                return BlockKind.Paragraph;
            }
            else if (String.Compare(text, i, "<li>", 0, 4, true, ci) == 0)
            {
                return BlockKind.ListItem;
            }
            else if (String.Compare(text, i, "<ul>", 0, 4, true, ci) == 0
                || String.Compare(text, i, "<ol>", 0, 4, true, ci) == 0
                || String.Compare(text, i, "</li>", 0, 5, true, ci) == 0)
            {
                return BlockKind.ListOpen;
            }
            else if (text[i] == '\n' || text[i] == '<')
            {
                break;
            }
        }
        return BlockKind.None;
    }


    /// <summary>
    /// The -1 wParam is nonzero, which makes the replacement undoable. Before the handle exists the
    /// call is skipped and the text is dropped.
    /// </summary>
    private void InsertText(string text)
    {
        if (this.IsHandleCreated)
        {
            SendMessageW(this.Handle, EM_REPLACESEL, new IntPtr(-1), text);
        }
    }

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal static extern nint SendMessageW(nint hWnd, int msg, nint wParam, string lParam);
}

#endregion

#region Tooltip Site

/// <summary>
/// Minimal ISite that passes service requests to a parent provider and has no container or name.
/// </summary>
internal class DesignSite : ISite, IServiceProvider
{
    #region Fields
    IComponent _component;
    IServiceProvider _parent;
    bool _insideGetService;
    #endregion

    #region Constructor

    internal DesignSite(IServiceProvider serviceProvider, IComponent component)
    {
        _component = component;
        _parent = serviceProvider;
    }

    #endregion

    #region ISite implementation

    /// <summary>
    /// _insideGetService guards against re-entry: if the parent's lookup calls back into this site,
    /// the inner call returns null instead of recursing. A null parent also gives null.
    /// </summary>
    public object GetService(Type serviceType)
    {
        object result = null;
        if (!_insideGetService && _parent != null)
        {
            try
            {
                _insideGetService = true;
                result = _parent.GetService(serviceType);
            }
            finally
            {
                _insideGetService = false;
            }
        }
        return result;
    }
    #endregion

    #region ISite Members

    public System.ComponentModel.IComponent Component
    {
        get { return _component; }
    }

    /// <summary>
    /// No container, run mode rather than design mode, and a name setter that discards its value.
    /// </summary>
    public System.ComponentModel.IContainer Container
    {
        get { return null; }
    }

    public bool DesignMode
    {
        get { return false; }
    }

    public string Name
    {
        get { return null; }
        set {}
    }
    #endregion
}

#endregion

#region PropertyGrid

/// <summary>
/// Property grid with a context menu offering Reset for the selected property and a toggle for the
/// description pane.
/// </summary>
[ToolboxItem(false)]
[EditorBrowsable(EditorBrowsableState.Never)]
internal class ResettablePropertyGrid : PropertyGrid
{
    #region Fields

    ToolStripMenuItem _resetMenu;
    ToolStripMenuItem _descriptionMenu;
    #endregion

    #region Constructor
    /// <summary>
    /// The menu is built once and replaces any existing context menu; its items are kept in fields
    /// so they can be updated as the menu opens.
    /// </summary>
    public ResettablePropertyGrid()
    {
        this.ContextMenuStrip = CreateToolStrip();
    }
    #endregion

    #region Implementation
    private ContextMenuStrip CreateToolStrip()
    {
        ContextMenuStrip menu = new ContextMenuStrip();
        ToolStripSeparator separator = new ToolStripSeparator();

        _resetMenu = new ToolStripMenuItem();
        _descriptionMenu = new ToolStripMenuItem();

        menu.Items.AddRange(new ToolStripItem[] { _resetMenu, separator, _descriptionMenu });

        _resetMenu.Text = DesignStrings.PropertyGridResetMenu;
        _descriptionMenu.Text = DesignStrings.PropertyGridDescriptionMenu;

        menu.Opening += new System.ComponentModel.CancelEventHandler(Menu_Opening);
        _resetMenu.Click += new EventHandler(ResetMenu_Click);
        _descriptionMenu.Click += new EventHandler(DescriptionMenu_Click);

        return menu;
    }

    /// <summary>
    /// Enables Reset only when the selected item is a property whose descriptor says it can be
    /// reset, and checks the description item to match HelpVisible.
    /// </summary>
    private void InitializeContextMenu()
    {
        bool enabled = false;

        GridItem item = this.SelectedGridItem;
        // current grid item is property.
        if (item != null && item.GridItemType == GridItemType.Property)
        {
            // A top-level property is tested against the single selected object, or against the
            // whole selection array when several are selected. A nested property is tested against
            // its parent item's value.
            GridItem parent = item.Parent;
            PropertyDescriptor descr = item.PropertyDescriptor;

            // parent can be property (for example, ForeColor, Color.Red)
            // or category (scope also define as category for PropertyGrid)
            // but scope is not our case.
            if (parent.GridItemType == GridItemType.Category ||
                parent.GridItemType == GridItemType.Root)
            {
                object[] selection = this.SelectedObjects;
                if (selection.Length == 1)
                {
                    // can be that component is became invalid. other case
                    // PropertyGrid was not switched to next component.
                    enabled = descr.CanResetValue(selection[0]);
                }
                else
                {    // multiple selected objects
                    enabled = descr.CanResetValue(selection);
                }
            }
            else if (parent.GridItemType == GridItemType.Property)
            {
                enabled = descr.CanResetValue(parent.Value);
            }
        }

        _resetMenu.Enabled = enabled;
        _descriptionMenu.Checked = HelpVisible;
    }

    /// <summary>
    /// Reset state is recomputed on every opening, so it follows the current grid selection.
    /// </summary>
    private void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        InitializeContextMenu();
    }

    /// <summary>
    /// Resets the selected property on the same target that InitializeContextMenu tests. The reset
    /// is wrapped in OnComponentChanging and OnComponentChanged when the site offers a change
    /// service. The old value is read before ResetValue, so both the change notice and the raised
    /// event can report it. The grid refreshes even when no target was found.
    /// </summary>
    private void ResetMenu_Click(object sender, EventArgs e)
    {
        GridItem item = this.SelectedGridItem;
        if (item != null && item.GridItemType == GridItemType.Property)
        {
            GridItem parent = item.Parent;
            PropertyDescriptor descr = item.PropertyDescriptor;

            object component = null;
            if (parent.GridItemType == GridItemType.Category ||
                parent.GridItemType == GridItemType.Root)
            {
                object[] selection = this.SelectedObjects;
                if (selection.Length == 1)
                {
                    component = selection[0];
                }
                else
                {    // multiple selected objects
                    component = selection;
                }
            }
            else if (parent.GridItemType == GridItemType.Property)
            {
                component = parent.Value;
            }

            if (component != null)
            {
                // get the component changing and changed services, so that we can call
                // onchanging and onchanged even when we don't know who the component is
                System.ComponentModel.Design.IComponentChangeService changeService = null;
                // When the grid is hosted by TooltipPropertiesPanel, this is the DesignSite over
                // the form's Context.
                if (this.Site != null)
                {
                    changeService = (System.ComponentModel.Design.IComponentChangeService)this.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
                }

                // call onchanging and get the old value to work with windows forms designer and
                // other services which support undo
                if (changeService != null)
                {
                    changeService.OnComponentChanging(component, descr);
                }

                // Finally, set the value and fire off the onchanged event
                object oldValue = descr.GetValue(component);
                descr.ResetValue(component);
                if (changeService != null)
                {
                    changeService.OnComponentChanged(component, descr, oldValue, descr.GetValue(component));
                }

                // Raising the grid's own event lets listeners such as TooltipPropertiesPanel
                // handle a reset as they handle an edit.
                OnPropertyValueChanged(new PropertyValueChangedEventArgs(item, oldValue));
            }

            // the property value may have changed as a result of this reset,
            // so repaint the grid.
            this.Refresh();
        }
    }

    /// <summary>
    /// The check mark on this item is brought back in line with HelpVisible the next time the menu
    /// opens.
    /// </summary>
    private void DescriptionMenu_Click(object sender, EventArgs e)
    {
        HelpVisible = !HelpVisible;
    }
    #endregion
}

#endregion

#region TooltipPropertiesView

/// <summary>
/// User control filled by a ResettablePropertyGrid that edits the OwnerTip of a tooltip editor
/// form.
/// </summary>
[ToolboxItem(false)]
internal class TooltipPropertiesPanel : UserControl
{
    #region Fields

    TooltipBaseEditorForm _form;
    IContainer _components;

    internal ResettablePropertyGrid propertyGrid;

    #endregion

    #region ctor
    public TooltipPropertiesPanel()
    {
        InitializeComponent();
    }

    #endregion

    #region Operations
    /// <summary>
    /// Stores the form and calls its SaveTooltipSettings before the grid can change anything. The
    /// site is assigned before SelectedObject, so the grid already has it when it shows the tip's
    /// properties. Every call subscribes Grid_PropertyValueChanged again.
    /// </summary>
    internal void BindEditor(TooltipBaseEditorForm form)
    {
        _form = form;

        form.SaveTooltipSettings();

        propertyGrid.Site = new DesignSite(form.Context, propertyGrid);
        propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(Grid_PropertyValueChanged);

        propertyGrid.SelectedObject = form.OwnerTip;
    }

    /// <summary>
    /// Calls the form's LoadTooltipSettings; valid only after BindEditor has stored the form.
    /// </summary>
    internal void ReloadSettings()
    {
        _form.LoadTooltipSettings();
    }

    /// <summary>
    /// Runs for both edits and context-menu resets, so the form updates its label style after
    /// either one.
    /// </summary>
    void Grid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
        _form.UpdateLabelStyle();
    }

    #endregion

    #region Cleanup
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Designer code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.propertyGrid = new ResettablePropertyGrid();
        this.SuspendLayout();
        // 
        // grid
        // 
        this.propertyGrid.CommandsVisibleIfAvailable = false;
        this.propertyGrid.Dock = DockStyle.Fill;
        this.propertyGrid.Location = new System.Drawing.Point(0, 0);
        this.propertyGrid.Name = "grid";
        this.propertyGrid.Size = new System.Drawing.Size(325, 245);
        this.propertyGrid.TabIndex = 0;
        // 
        // TooltipProperties
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.Controls.Add(this.propertyGrid);
        this.Name = "TooltipProperties";
        this.ResumeLayout(false);
    }
    #endregion

}

#endregion
