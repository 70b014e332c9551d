using System.Windows;

namespace GrapeCity.QuaveRen.Framework.Behaviors
{
    /// <summary>
    /// Represents the Behavior
    /// </summary>
    public interface IBehavior
    {
        /// <summary>
        /// Gets or sets the object to which the current behavior is attached.
        /// </summary>
        DependencyObject HostObject
        {
            // Null means the behavior is not attached to any object.
            get;
            set;
        }
    }
}
