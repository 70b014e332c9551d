using System.Windows.Controls;
using System.Windows;

namespace C1.WPF.SpreadSheet 
{
    ///<summary>
    /// Provides the ability to override the item template for data-bound items.
    /// <seealso cref="System.Windows.Controls:DataTemplateSelector"/>
    ///</summary>
    public class C1DataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Only holds the dictionary; selection logic belongs to subclasses, which is why the
        /// property is virtual.
        /// </summary>
        private ResourceDictionary _resources;
        
        ///<summary>
        /// Gets or sets the resource dictionary for collecting <see cref="System.Windows:DataTemplate"/> items.
        /// </summary>
        public virtual ResourceDictionary Resources { get { return _resources; } set { _resources = value; } }
    }
}
