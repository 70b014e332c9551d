/*
 * Gives a drawable chart component a name and a Disposed notification, building on
 * DrawCustomizableItem's draw and custom-draw hooks. ToString shows the name, or the runtime type
 * name when no name is set.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    [Serializable]
    public abstract class DrawCustomizableComponent : DrawCustomizableItem, INamedComponent, IDisposable
    {
        string name;

        [LocalizedDescription("Description_Item_Name")]
        [DefaultValue(null)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler Disposed;

        /// <summary>
        /// Only raises Disposed and releases nothing itself; subclasses that override it should
        /// call this base to keep the event raised.
        /// </summary>
        public virtual void Dispose()
        {
            if (Disposed != null)
                Disposed(this, System.EventArgs.Empty);
        }

        public override string ToString()
        {
            // A null name falls back to the type name, but an empty string is returned as is.
            return name ?? GetType().Name;
        }
    }
}
