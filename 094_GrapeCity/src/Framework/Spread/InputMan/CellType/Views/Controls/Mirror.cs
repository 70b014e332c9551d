/*
 * Shows another element inside a control. When Entity is set and its IChaos query yields an
 * IVisual, that visual supplies the preferred size and does the painting. Otherwise the base
 * Control behaviour applies.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using WinForms = System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class Mirror : Control
    {
        private IElement _entity;
        public IElement Entity
        {
            get { return _entity; }
            set
            {
                if (_entity != value)
                {
                    _entity = value;
                    // Repaints only when a different entity is assigned.
                    Refresh();
                }
            }
        }

        protected override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            if (_entity != null)
            {
                // The cast throws InvalidCastException if the entity does not implement IChaos.
                var visual = ((IChaos)_entity).Query<IVisual>();
                if (visual != null)
                {
                    return visual.Size;
                }
            }
            return base.GetPreferredSize(proposedSize);
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            if (_entity != null)
            {
                var visual = ((IChaos)_entity).Query<IVisual>();
                if (visual != null)
                {
                    visual.Paint(e.Context, e.ClipRectangle);
                    // Returning here skips base painting, so only the visual draws.
                    return;
                }
            }
            base.OnPaintControl(e);
        }
    }
}
