using System.Drawing.Design;
using System.Windows.Forms;
using C1.Framework;

/// <summary>
/// Simple implementation of RadioButton element.
/// </summary>
internal class TabButton : RadioButtonElement
{
    // private member
    private Element _content;

    // constructor
    public TabButton(string text)
        : this(null, text)
    {
    }

    public TabButton()
        : this(null, null)
    {
    }
    /// <summary>
    /// Initializes a new instance of the TabButton class with the specified style and content.
    /// </summary>
    /// <param name="style">Style of the element.</param>
    /// <param name="text">Text of the element.</param>
    public TabButton(Style style, string text)
        : base(style, text)
    {
    }
    /// <summary>
    /// Assigning content refreshes the parent panel when this tab is checked, so new content
    /// becomes visible immediately.
    /// </summary>
    public Element TabContent
    {
        get { return this._content; }
        set
        {
            this._content = value;
            this.SetContentVisability();
        }
    }
    private void SetContentVisability()
    {
        if (this.Checked)
        {

            // A tab that is not inside a TabPanel has no panel to refresh, so the change is
            // ignored.
            TabPanel tabAreaElement = this.GetParentOfType(typeof(TabPanel)) as TabPanel;
            if (tabAreaElement != null)
            {
                tabAreaElement.UpdateVisibility();
            }
        }
    }
    protected override void OnCheckedChanged()
    {
        base.OnCheckedChanged();
        this.SetContentVisability();
    }
    public override Element Clone()
    {
        TabButton cloned = (TabButton)base.Clone();

        // manually clone the content element
        cloned.TabContent = this.TabContent != null ? this.TabContent.Clone() : null;
        return cloned;
    }
}
