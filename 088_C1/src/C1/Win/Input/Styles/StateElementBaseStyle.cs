using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The base of the per-state styles (StateElementStyle, StateBarStyle, StateGlyphStyle, StateUnderlineStyle): a framework
    /// style, so ItemStyle&lt;T&gt; can create one for each state of an item.
    /// </summary>
    internal abstract class StateElementBaseStyle : BaseC1FrameworkStyle
    {
    }
}
