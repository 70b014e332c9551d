/*
 * Adds a name and a Disposed notification to an item that already carries mouse events and custom
 * drawing. Dispose only raises the event. ToString falls back to the type name when no name is
 * set.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    [Serializable]
    public abstract class MouseEnabledComponent : MouseEnabledItem, INamedComponent, IDisposable
    {
        public MouseEnabledComponent()
            : base()
        {
        }

        private string name;

        [LocalizedDescription("Description_Item_Name")]
        [DefaultValue(null)]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler Disposed;

        public virtual void Dispose()
        {
            if (Disposed != null)
                Disposed(this, System.EventArgs.Empty);
        }

        public override string ToString()
        {
            // Both a null and an empty name fall back to the runtime type name.
            return name != null && name != string.Empty ? name : GetType().Name;
        }
    }
}
