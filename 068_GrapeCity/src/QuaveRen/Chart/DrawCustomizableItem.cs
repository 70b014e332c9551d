/*
 * Base for chart items that build a render element on request and let callers run code just before
 * and after it renders. Draw calls the subclass's DrawCore, then attaches PreDraw and PostDraw
 * forwarding to the element's BeforeRender and AfterRender events. The item also holds an
 * anti-alias mode, which it can copy onto an element or compare with another item's mode.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    [Serializable]
    public abstract class DrawCustomizableItem : Item, ICustomDrawer
    {
        /// <summary>
        /// Subclasses build the element for the given index here; callers go through Draw so the
        /// custom-draw hooks get attached.
        /// </summary>
        internal abstract ElementBase DrawCore(int index);

        protected DrawCustomizableItem()
        {
        }
        protected DrawCustomizableItem(Graphics.AntiAliasMode antiAliasMode)
        {
            AntiAliasMode = antiAliasMode;
        }

        [LocalizedDescription("Description_Item_AntiAliasMode")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(AntiAliasMode), "Auto")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AntiAliasMode AntiAliasMode
        {
            get { return antiAliasMode; }
            set
            {
                // Setting the mode marks the item dirty through IGraphItem, even when the value is
                // unchanged.
                antiAliasMode = value;
                ((IGraphItem)this).IsDirty = true;
            }
        }

        /// <summary>
        /// Copies the item's mode onto an element that a subclass has built.
        /// </summary>
        internal void ApplyAntiAliasMode(RenderElement element)
        {
            element.AntiAlias = AntiAliasMode;
        }

        /// <summary>
        /// Compares only the anti-alias field, ignoring all other state.
        /// </summary>
        protected bool AASettingsEqual(DrawCustomizableItem itemToCompare)
        {
            return antiAliasMode == itemToCompare.antiAliasMode;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event CustomDrawEventHandler PreDraw;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event CustomDrawEventHandler PostDraw;

        /// <summary>
        /// The names the chart parts call <see cref="Draw(int)"/> by.
        /// </summary>
        internal ElementBase __nbc07fdc0d074166add6118ab(int index) => Draw(index);

        internal ElementBase GetRenderElement(int index) => Draw(index);

        /// <summary>
        /// Non-render elements are returned unhooked. Because HookCustomDrawing sets
        /// customDrawingSet, only the first RenderElement gets the handlers; later calls return
        /// their elements without attaching them again.
        /// </summary>
        internal virtual ElementBase Draw(int index)
        {
            ElementBase element = DrawCore(index);

            if (element is RenderElement renderElement && !customDrawingSet)
            {
                HookCustomDrawing(renderElement);
            }

            return element;
        }

        /// <summary>
        /// Can also be called directly on an element. Calling it sets the flag, so Draw hooks
        /// nothing more afterwards.
        /// </summary>
        internal void HookCustomDrawing(RenderElement element)
        {
            element.BeforeRender += new DataChangedHandler(PreDrawHandler);
            element.AfterRender += new DataChangedHandler(PostDrawHandler);
            this.customDrawingSet = true;
        }

        /// <summary>
        /// Becomes true after the first hook and is never cleared here.
        /// </summary>
        private bool customDrawingSet;
        private AntiAliasMode antiAliasMode;

        /// <summary>
        /// Ignores the renderer argument. It raises PreDraw with this item as sender and fresh
        /// empty event args.
        /// </summary>
        private void PreDrawHandler(object sender, ChartRendererBase e)
        {
            if (this.PreDraw != null)
            {
                PreDraw(this, new CustomDrawEventArgs());
            }
        }

        /// <summary>
        /// Works like PreDrawHandler, but raises PostDraw once the element's AfterRender fires.
        /// </summary>
        private void PostDrawHandler(object sender, ChartRendererBase e)
        {
            if (this.PostDraw != null)
            {
                PostDraw(this, new CustomDrawEventArgs());
            }
        }
    }
}
