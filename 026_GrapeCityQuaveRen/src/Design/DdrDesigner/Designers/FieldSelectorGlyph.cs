/*
 * Adorner glyph base for report items that draw a field-selector icon. The icon's rectangle is
 * derived from the glyph bounds and a lazily loaded bitmap. That same rectangle drives the hand
 * cursor here and the click test in FieldSelectorBehavior.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using Ddr = GrapeCity.QuaveRen.Design.Resources.Ddr;
    internal abstract class FieldSelectorGlyph : ControlBodyGlyph
    {
        private const int ImagePadding = 1;
        private Bitmap _fieldSelectorBitmap;

        protected FieldSelectorGlyph(BehaviorService behaviorService, ReportItemDesigner designer)
            : base(behaviorService, designer)
        {

        }

        public Rectangle FieldSelectorBounds
        {
            get
            {
                // The icon sits in the top-right corner, inset by ImagePadding. For bounds with
                // right edge 200 and a 16-pixel bitmap, the rectangle starts at x 183 and at
                // Bounds.Top plus 1. Without a designer, the rectangle is empty.
                return ComponentDesigner == null ? new Rectangle() : new Rectangle(Bounds.Right - (FieldSelectorBitmap.Width + ImagePadding), Bounds.Top + ImagePadding, FieldSelectorBitmap.Width, FieldSelectorBitmap.Height);
            }
        }

        protected Bitmap FieldSelectorBitmap
        {
            get
            {
                // Loaded and made transparent on first use, then reused by this glyph.
                return _fieldSelectorBitmap ??
                       (_fieldSelectorBitmap = Ddr.Resources.MakeTransparent(CommonResources.FieldSelector));
            }
        }

        public override Cursor GetHitTest(Point point)
        {
            var settings = ComponentDesigner as IFieldSelectorDesigner;
            // The hand cursor appears only while the icon is shown and the pointer is over it;
            // otherwise the base glyph decides.
            return settings != null && settings.ShowFieldSelector && FieldSelectorBounds.Contains(point)
                ? Cursors.Hand
                : base.GetHitTest(point);
        }
    }
}
