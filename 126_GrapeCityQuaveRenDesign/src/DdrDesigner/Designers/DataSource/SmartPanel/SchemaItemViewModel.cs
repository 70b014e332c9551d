/*
 * A tree node for a schema: each node holds a name, a path and a JsonSchemaItemType, and collects
 * children through AddChild, which callers read only through the read-only Children view.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    
    internal class SchemaItemViewModel
    {
        public IReadOnlyCollection<SchemaItemViewModel> Children
        {
            get 
            { 
                return _children; 
            }
        }
        private readonly List<SchemaItemViewModel> _children = new List<SchemaItemViewModel>();
        public string Name;
        public string Path;
        public JsonSchemaItemType Type;
        public SchemaItemViewModel(string name = null, string path = null)
        {
            Name = name;
            Path = path;
        }
        /// <summary>
        /// No check for null or duplicates, so the same item can be added more than once.
        /// </summary>
        public void AddChild(SchemaItemViewModel item)
        {
            _children.Add(item);
        }
    }
}
