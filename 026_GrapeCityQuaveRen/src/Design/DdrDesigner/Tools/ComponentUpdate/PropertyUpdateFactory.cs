/*
 * Builds the PropertyUpdate that ComponentUpdate uses for one property, and picks the variant by
 * the property's type: PageHeaderFooter, any IList, or anything else. Each variant reads the
 * property's value at construction as the old value, so it must be created before the property is
 * changed. Commit reads the new value, raises changing and changed notifications through
 * IComponentChangeService, and adds an undo unit unless undo is replaying. Rollback writes the old
 * value back. A processed flag, set in finally, makes each instance act at most once, and a
 * missing change or undo service turns Commit into a no-op.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate
{
    internal static class PropertyUpdateFactory
    {
        public static PropertyUpdate Create(IComponent component, System.ComponentModel.PropertyDescriptor descriptor)
        {
            // A null result leaves ComponentUpdate with neither a property update nor a
            // transaction.
            if(component == null || descriptor == null)
            {
                return null;
            }

            // The type must be exactly PageHeaderFooter; a derived type falls through to the
            // checks below.
            if(descriptor.PropertyType == typeof(PageHeaderFooter))
            {
                return new PageHeaderFooterUpdate(component, descriptor);
            }

            // Any property type that implements IList, such as arrays or List<T>, gets the
            // collection variant.
            if(typeof(IList).IsAssignableFrom(descriptor.PropertyType))
            {
                return new CollectionUpdate(component, descriptor);
            }

            return new PropertyUpdateBase(component, descriptor);
        }

        private class PropertyUpdateBase : PropertyUpdate
        {
            protected readonly IComponentChangeService componentChangeService;
            protected readonly IComponent component;
            protected readonly System.ComponentModel.PropertyDescriptor descriptor;
            protected object oldValue;
            protected readonly UndoService undoService;
            protected bool processed;

            public PropertyUpdateBase(IComponent component, System.ComponentModel.PropertyDescriptor descriptor)
            {
                if(component == null || component.Site == null)
                {
                    throw new System.ArgumentException("Invalid component", "component");
                }

                if(descriptor == null)
                {
                    throw new System.ArgumentNullException("descriptor");
                }

                this.processed = false;

                this.component = component;
                this.descriptor = descriptor;
                // The snapshot is taken here, so the caller must change the property only after
                // this update is constructed.
                this.oldValue = this.descriptor.GetValue(component);

                this.componentChangeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                this.undoService = component.Site.GetService(typeof(UndoService)) as UndoService;
            }

            public override void Commit()
            {
                if(processed)
                {
                    return;
                }

                try
                {
                    if(componentChangeService == null || undoService == null)
                    {
                        return;
                    }

                    // For a ShadowProperty descriptor no notification or undo unit is produced,
                    // yet processed still becomes true.
                    if(descriptor  is ShadowProperty)
                    {
                        Trace.TraceInformation("PropertyUpdateBase.Commit: ignoring call for the ShadowProperty descriptor");
                        return;
                    }

                    // Changing is raised only now, after the caller has already set the value, so
                    // listeners see changing and changed as a pair at commit time.
                    componentChangeService.OnComponentChanging(component, descriptor);

                    object newValue = descriptor.GetValue(component);

                    // Both sides are object, so != compares references. Boxed values are distinct
                    // objects, so setting an int from 5 to 5 still adds an undo unit. Only the
                    // same reference is skipped.
                    if(!undoService.UndoInProgress && newValue != oldValue)
                    {
                        undoService.AddUndoUnit(new PropertyChangeUndoUnit(component, descriptor, oldValue, newValue));
                    }

                    componentChangeService.OnComponentChanged(component, descriptor, oldValue, newValue);
                }
                finally
                {
                    processed = true;
                }
            }

            public override void Rollback()
            {
                if(processed)
                {
                    return;
                }

                try
                {
                    // The old value is restored directly, without change notifications or an undo
                    // unit, and whether the services were found does not matter.
                    descriptor.SetValue(component, oldValue);
                }
                finally
                {
                    processed = true;
                }
            }
        }

        private sealed class PageHeaderFooterUpdate : PropertyUpdateBase
        {
            public PageHeaderFooterUpdate(IComponent component, System.ComponentModel.PropertyDescriptor descriptor)
                : base(component, descriptor)
            {
            }

            public override void Commit()
            {
                if(processed)
                {
                    return;
                }

                try
                {
                    if(componentChangeService == null || undoService == null)
                    {
                        return;
                    }

                    componentChangeService.OnComponentChanging(component, descriptor);

                    object newValue = descriptor.GetValue(component);
                    // An undo unit is added unless undo is replaying; unlike the base class there
                    // is no equality check.
                    if(!undoService.UndoInProgress)
                    {
                        // The component is passed as a Report, so a component that is not a Report
                        // gives null here.
                        undoService.AddUndoUnit(new ReportSectionUndoUnit(component as Report, descriptor, oldValue as PageHeaderFooter, newValue as PageHeaderFooter));
                    }

                    PageHeaderFooter oldSection = oldValue as PageHeaderFooter;
                    if(oldSection != null)
                    {
                        // The replaced section's contents are destroyed through the designer host
                        // after the undo unit is recorded, and only when the old value was a
                        // PageHeaderFooter.
                        Utils.DestroyRecursively(component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost, (IRdlContainer)oldSection, (FixedPageDesigner)null, true);
                    }

                    componentChangeService.OnComponentChanged(@component, descriptor, oldValue, newValue);
                }
                finally
                {
                    processed = true;
                }
            }
        }

        private sealed class CollectionUpdate : PropertyUpdateBase
        {
            /// <summary>
            /// This becomes false when cloning the old or new list fails. After that, Commit adds
            /// no undo unit and Rollback leaves the list untouched.
            /// </summary>
            private bool canUndo;

            public CollectionUpdate(IComponent component, System.ComponentModel.PropertyDescriptor descriptor)
                : base(component, descriptor)
            {
                canUndo = true;
                object value = descriptor.GetValue(component);
                // A null list leaves the base snapshot of null in place, and undo stays enabled.
                if(value != null)
                {
                    // The base snapshot is replaced by the clone, and a null result from
                    // Utils.Clone is treated as a failed clone.
                    oldValue = Utils.Clone(value);
                    if(oldValue == null)
                    {
                        Trace.TraceError("Failed to clone the collection: no undo action will be created for property update");
                        canUndo = false;
                    }
                }
            }

            public override void Commit()
            {
                if(processed)
                {
                    return;
                }

                try
                {
                    if(componentChangeService == null || undoService == null)
                    {
                        return;
                    }

                    componentChangeService.OnComponentChanging(component, descriptor);

                    object newValue = null;
                    object value = descriptor.GetValue(component);
                    if(value != null)
                    {
                        newValue = Utils.Clone(value);
                        if(newValue == null)
                        {
                            Trace.TraceError("Failed to clone the collection: no undo action will be created for property update");
                            canUndo = false;
                        }
                    }

                    // The notification receives the live list as the new value, while the undo
                    // unit below gets the clone. The unit is added after the notification, unlike
                    // in the base class.
                    componentChangeService.OnComponentChanged(component, descriptor, oldValue, value);

                    if(canUndo && !undoService.UndoInProgress)
                    {
                        undoService.AddUndoUnit(new PropertyChangeUndoUnit(component, descriptor, oldValue, newValue));
                    }
                }
                finally
                {
                    processed = true;
                }
            }

            public override void Rollback()
            {
                if(processed)
                {
                    return;
                }

                try
                {
                    if(canUndo)
                    {
                        IList targetList = descriptor.GetValue(component) as IList;
                        if(targetList != null)
                        {
                            // The contents are restored in place: the live list is cleared and
                            // refilled from the snapshot, so the list object stays the same. A
                            // null snapshot leaves the list empty.
                            targetList.Clear();
                            IList sourceList = oldValue as IList;
                            if(sourceList != null)
                            {
                                foreach(object item in sourceList)
                                {
                                    targetList.Add(item);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    processed = true;
                }
            }
        }
    }
}
