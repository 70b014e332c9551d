/*
 * Groups a change to a designer component so that it is recorded for undo, in one of two modes
 * chosen by the constructor. Given a property descriptor, it hands the work to a PropertyUpdate
 * from PropertyUpdateFactory, which reads the property's value up front. Without a descriptor, it
 * opens a transaction from CoreTransactionService and, for components that are not a Report,
 * raises a component-changing notification. Commit, Rollback and Suspend share the processed flag,
 * so only the first call has effect. Dispose commits, so a using block keeps the change unless
 * Rollback or Suspend ran first.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.Contracts;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate
{
    /// <summary>
    /// Group property updates in undo centric component change
    /// </summary>
    internal sealed class ComponentUpdate : IDisposable
    {
        private readonly IComponent component;
        private PropertyUpdate propertyUpdate;

        private bool isDisposed;

        private readonly System.ComponentModel.Design.DesignerTransaction transaction;
        private bool processed;

        public ComponentUpdate(IComponent component)
            : this(component, null)
        {
        }

        public ComponentUpdate(IComponent component, System.ComponentModel.PropertyDescriptor descriptor)
        {
            // A site is required because every service used here is fetched from component.Site.
            if(component == null || component.Site == null)
            {
                throw new System.ArgumentException("Invalid component", "component");
            }

            this.component = component;

            if(descriptor != null)
            {
                propertyUpdate = PropertyUpdateFactory.Create(component, descriptor);
            }
            else
            {
                CoreTransactionService transactionService = component.Site.GetService(typeof(CoreTransactionService)) as CoreTransactionService;
                // Without the service, neither a transaction nor a property update is set, so
                // Commit and Rollback only mark the update as processed.
                if(transactionService == null)
                {
                    transaction = null;
                    return;
                }
                this.transaction = transactionService.CreateTransaction(System.Guid.NewGuid().ToString(), component);

                if(this.transaction == null)
                {
                    return;
                }

                if (!(component is Report))
                {
                    CoreNotificationService componentChangeService = component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
                    if(componentChangeService != null)
                    {
                        // This wrapper is passed as the sender, with a null member, meaning the
                        // whole component is about to change.
                        componentChangeService.OnComponentChanging(this, new ComponentChangingEventArgs(this.component, null));
                    }
                }
            }
        }

        public void Commit()
        {
            if(processed)
            {
                return;
            }

            try
            {
                if(propertyUpdate != null)
                {
                    propertyUpdate.Commit();
                    propertyUpdate = null;
                }
                else if(transaction != null)
                {
                    this.transaction.Commit();
                }
            }
            finally
            {
                // Set in finally, so even a commit that throws counts as processed and a later
                // Rollback or Dispose does nothing.
                processed = true;
            }
        }

        public void Rollback()
        {
            if(processed)
            {
                return;
            }

            try
            {
                if(propertyUpdate != null)
                {
                    propertyUpdate.Rollback();
                    propertyUpdate = null;
                }
                else if(transaction != null)
                {
                    this.transaction.Cancel();
                }
            }
            finally
            {
                processed = true;
            }
        }

        /// <summary>
        /// In property mode this marks the update processed without committing or rolling back, so
        /// the current value stays and no undo unit is added; in transaction mode the transaction
        /// is cancelled.
        /// </summary>
        public void Suspend()
        {
            if(propertyUpdate != null)
            {
                this.processed = true;
                return;
            }

            Rollback();
        }

        public void Dispose()
        {
            if(isDisposed)
            {
                return;
            }

            // Disposing without an earlier Rollback or Suspend commits the pending change.
            Commit();

            isDisposed = true;
        }
    }
}
