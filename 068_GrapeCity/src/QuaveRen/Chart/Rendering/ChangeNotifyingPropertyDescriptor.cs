/*
 * Wraps another property descriptor so that a write through it is announced to the designer's
 * component change service, while reads, resets, serialization checks and type information go
 * straight to the wrapped descriptor. SetValue looks up IComponentChangeService on the site of the
 * context object, raises the changing notification before the write and the changed notification
 * after it, and gives up quietly when the checkout is canceled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class ChangeNotifyingPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor, which does every actual get, set and reset.
        /// </summary>
        PropertyDescriptor mNestedPropertyDescriptor;
        /// <summary>
        /// The component reported to the change service and whose site supplies it; it may differ
        /// from the obj passed to SetValue.
        /// </summary>
        object mContext;
        
        public ChangeNotifyingPropertyDescriptor(PropertyDescriptor descr, object context)
            : base(descr)
        {
            mNestedPropertyDescriptor = descr;
            mContext = context;
        }

        public override bool CanResetValue(object obj)
        {
            return mNestedPropertyDescriptor.CanResetValue(obj);
        }

        public override object GetValue(object obj)
        {
            return mNestedPropertyDescriptor.GetValue(obj);
        }

        public override void ResetValue(object obj)
        {
            mNestedPropertyDescriptor.ResetValue(obj);
        }

        public override void SetValue(object obj, object value)
        {
            // When the context has no site, changeService stays null and the value is written with
            // no notifications.
            ISite site = MemberDescriptor.GetSite(mContext);
            IComponentChangeService changeService = null;
            if (site != null)
                changeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));

            // Read before the write so OnComponentChanged can report both the old and the new
            // value.
            object oldValue = mNestedPropertyDescriptor.GetValue(obj);
            if (changeService != null)
            {
                try
                {
                    changeService.OnComponentChanging(mContext, this);
                }
                catch (CheckoutException ex)
                {
                    // A canceled checkout ends the set without writing or notifying; any other
                    // checkout failure is rethrown.
                    if (ex == CheckoutException.Canceled)
                        return;
                    throw ex;
                }
            }

            try
            {
                mNestedPropertyDescriptor.SetValue(obj, value);
                OnValueChanged(obj, EventArgs.Empty);
            }
            finally
            {
                // Placed in finally so a changing notification is matched by a changed one even
                // when the nested SetValue throws.
                if (changeService != null)
                    changeService.OnComponentChanged(mContext, this, oldValue, value);
            }
        }

        public override bool ShouldSerializeValue(object obj)
        {
            // Returns true whenever obj's runtime type is not exactly the wrapped descriptor's
            // component type, for example a subclass; otherwise the wrapped descriptor decides.
            return (mNestedPropertyDescriptor.ComponentType != obj.GetType()) 
                || mNestedPropertyDescriptor.ShouldSerializeValue(obj);
        }

        public override Type ComponentType
        {
            get 
            {
                return mNestedPropertyDescriptor.ComponentType;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return mNestedPropertyDescriptor.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return mNestedPropertyDescriptor.PropertyType;
            }
        }
    }
}
