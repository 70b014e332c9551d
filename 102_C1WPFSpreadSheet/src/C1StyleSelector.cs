using System.Windows.Controls;
using System.Windows;

namespace C1.WPF.SpreadSheet 
{
    ///<summary>
    /// Provides the ability to change the style per container of an item.
    /// <seealso cref="System.Windows.Controls:StyleSelector"/>
    ///</summary>
    public class C1StyleSelector : StyleSelector
    {        
        /// <summary>
        /// Storage for subclasses that pick a Style by key; this class never reads it itself.
        /// </summary>
        private ResourceDictionary _resources;
        
        ///<summary>
        /// Gets or sets the resource dictionary for collecting <see cref="System.Windows:Style"/> items.
        /// </summary>
        public virtual ResourceDictionary Resources { get { return _resources; } set { _resources = value; } }
    }
}
