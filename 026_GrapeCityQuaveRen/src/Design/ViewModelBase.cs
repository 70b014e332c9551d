using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Base class that raises PropertyChanged by property name. When no name is passed,
    /// CallerMemberName supplies the name of the calling property.
    /// </summary>
    internal class ViewModelBase : INotifyPropertyChanged
    {
        //http://stackoverflow.com/questions/2461268/why-isnt-there-a-propertychanged-auto-implementation
        // http://msdn.microsoft.com/en-us/library/system.runtime.compilerservices.callermembernameattribute.aspx
        // http://msdn.microsoft.com/en-us/library/vstudio/hh534540.aspx
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a NullReferenceException.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="changedProperty">A LINQ expression tree for the property that has a new value.</param>
        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> changedProperty)
        {
            // The body must be a direct member access such as () => Name. Any other body makes
            // this cast throw InvalidCastException. Only the member name is used; its declaring
            // type is ignored.
            string propertyName = ((MemberExpression)changedProperty.Body).Member.Name;

            this.OnPropertyChanged(propertyName);

        }
        #endregion
    }
}
