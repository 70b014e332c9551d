/*
 * Gives a drawable chart item seven mouse events and a context menu, and tells the chart whether
 * the item needs mouse handling at all. The chart can ask through IMouseEnabled.NeedMouseHandling
 * and deliver input by calling the On* methods. Each On* method raises its event with this item as
 * the sender.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    [Serializable]
    public abstract class MouseEnabledItem : DrawCustomizableItem, IMouseEnabled, IMouseHandler
    {
        protected MouseEnabledItem()
            : base()
        {
        }

        protected MouseEnabledItem(Graphics.AntiAliasMode antiAliasMode)
            : base(antiAliasMode)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event GraphMouseEventHandler MouseMove;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event GraphMouseEventHandler MouseDown;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event GraphMouseEventHandler MouseEnter;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event GraphMouseEventHandler MouseHover;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event GraphMouseEventHandler MouseLeave;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event GraphMouseEventHandler MouseUp;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event GraphMouseEventHandler MouseWheel;

        /// <summary>
        /// Explicit interface member that forwards to the protected virtual method, so subclasses
        /// can change the answer.
        /// </summary>
        bool IMouseEnabled.NeedMouseHandling()
        {
            return NeedMouseHandling();
        }

        /// <summary>
        /// Not serialized, so the menu is null again after the item is deserialized.
        /// </summary>
        [NonSerialized]
        private object contextMenu;

        /// <summary>
        /// Returns true when a context menu is set or any of the seven mouse events has a
        /// subscriber. Otherwise it leaves the decision to HitTestHelper.ShouldHitTest. An override
        /// should keep these checks, or handlers might stop receiving input.
        /// </summary>
        protected virtual bool NeedMouseHandling()
        {
            if (contextMenu != null ||
                MouseMove != null ||
                MouseDown != null ||
                MouseEnter != null ||
                MouseHover != null ||
                MouseLeave != null ||
                MouseUp != null ||
                MouseWheel != null)
                return true;
            return HitTestHelper.ShouldHitTest(this);
        }

        [LocalizedDescription("Description_Item_ContextMenu")]
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ContextMenu
        {
            get { return contextMenu; }
            set { contextMenu = value; }
        }

        /// <summary>
        /// Does nothing when no handler is attached. Overrides should call base so MouseMove
        /// subscribers are still raised; the same applies to the On* methods below.
        /// </summary>
        public virtual void OnMouseMove(GraphMouseEventArgs e)
        {
            if (MouseMove != null)
                MouseMove(this, e);
        }

        public virtual void OnMouseDown(GraphMouseEventArgs e)
        {
            if (MouseDown != null)
                MouseDown(this, e);
        }

        public virtual void OnMouseEnter(GraphMouseEventArgs e)
        {
            if (MouseEnter != null)
                MouseEnter(this, e);
        }

        public virtual void OnMouseHover(GraphMouseEventArgs e)
        {
            if (MouseHover != null)
                MouseHover(this, e);
        }

        public virtual void OnMouseLeave(GraphMouseEventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }

        public virtual void OnMouseUp(GraphMouseEventArgs e)
        {
            if (MouseUp != null)
                MouseUp(this, e);
        }

        /// <summary>
        /// Passes the event args through unchanged, the same as the other On* methods.
        /// </summary>
        public virtual void OnMouseWheel(GraphMouseEventArgs e)
        {
            if (MouseWheel != null)
                MouseWheel(this, e);
        }
    }
}
