/*
 * Holds either a component or a composite property and resolves the nearest IComponent, and its
 * site, only when asked.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Keeps an IComponent or ICompositeDesignProperty value so that ISite could be retrieved at the point of use.
    /// </summary>
    internal struct ObjectWithComponent
    {
        readonly object _object;

        public ObjectWithComponent(IComponent component)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }
            _object = component;
        }

        public ObjectWithComponent(ICompositeDesignProperty compositeProperty)
        {
            if (compositeProperty == null)
            {
                throw new ArgumentNullException(nameof(compositeProperty));
            }
            _object = compositeProperty;
        }

        public ISite Site
        {
            // A default-constructed value has no object, so both Component and Site are null.
            get { return Component == null ? null : Component.Site; }
        }

        public IComponent Component
        {
            get
            {
                if (_object is IComponent)
                {
                    return (IComponent)_object;
                }

                var compositeProperty = _object as ICompositeDesignProperty;
                // Follows Owner links until it reaches a composite that is itself an IComponent.
                // It returns null if the chain ends at a non-composite owner first.
                for (; compositeProperty != null && !(compositeProperty is IComponent);
                    compositeProperty = compositeProperty.Owner as ICompositeDesignProperty)
                {
                    //getting final IComponent level
                }

                return compositeProperty as IComponent;
            }
        }
    }
}
