/*
 * Defines the theme property node for expression editor description styles. It keeps every child
 * its base text-style node adds and then appends one ScrollBar node.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.Themes
{
    //===================================================================================================
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1ExpressionEditorDescriptionsStylesPropBag : C1ExpressionEditorBaseTextStylesPropBag
    {
        #region InitChildren
        protected override void InitChildren()
        {
            // Runs first so the inherited text-style children come before ScrollBar in the
            // Children order.
            base.InitChildren();
            Children.AddInt(new C1ExpressionEditorScrollBarStylesPropBag() { Name = "ScrollBar" });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
        #endregion
    }
}
