/*
 * Keeps a report's layers, seeded with one layer named "default", and checks them together with
 * the layer names that body report items refer to. Validate collects each layer name in a
 * case-insensitive set, reporting repeats and adding each layer's own validation entries. It then
 * requires a "default" name in that set. Next it walks the body's items depth-first through nested
 * containers and flags any nonempty layer name that is not in the set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;


namespace GrapeCity.QuaveRen.PageReportModel
{
    public class LayerCollection : CollectionBase, IList<Layer>, IValidateable
    {
        /// <summary>
        /// Used only in Validate, to reach the report body whose items are checked against the
        /// layer names.
        /// </summary>
        private readonly Report _report;

        public LayerCollection(Report report)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }
            _report = report;
            // The constructor seeds this layer, so a new collection already holds one item. If it
            // is removed, Validate reports DefaultLayerRequired unless another layer is named
            // "default" in any casing.
            DefaultLayer = new Layer("default");
            Add(DefaultLayer);
        }

        public Layer DefaultLayer { get; private set; }

        public IEnumerator<Layer> GetEnumerator()
        {
            return InnerList.Cast<Layer>().GetEnumerator();
        }

        public void Add(Layer item)
        {
            List.Add(item);
        }

        public bool Contains(Layer item)
        {
            return List.Contains(item);
        }

        public void CopyTo(Layer[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// When the item is absent, the list is left unchanged and the result is false.
        /// </summary>
        public bool Remove(Layer item)
        {
            if (!List.Contains(item))
                return false;
            List.Remove(item);
            return true;
        }

        public bool IsReadOnly { get; private set; }

        public int IndexOf(Layer item)
        {
            return List.IndexOf(item);
        }

        public void Insert(int index, Layer item)
        {
            List.Insert(index, item);
        }

        public Layer this[int index]
        {
            get { return (Layer)List[index]; }
            set { List[index] = value; }
        }

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            var errors = new List<ValidationEntry>();
            // Names are compared ignoring case. With layers "Top" and "top", Add returns false for
            // the second, and one DuplicateLayerName error is recorded.
            var allKnownLayers = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var layer in this)
            {
                if (!allKnownLayers.Add(layer.Name))
                {
                    errors.Add(new ValidationEntry(Severity.Error, string.Format(Resources.DuplicateLayerName, layer.Name), this));
                }
                errors.AddRange(layer.Validate(context));
            }
            if (!allKnownLayers.Contains("default"))
            {
                errors.Add(new ValidationEntry(Severity.Error, Resources.DefaultLayerRequired, this));
            }
            // Without a body, no item references are checked.
            if (_report.Body != null)
                errors.AddRange(ValidateReportItemsReferences(allKnownLayers, _report.Body.ReportItems));
            return errors.ToArray();
        }

        private IEnumerable<ValidationEntry> ValidateReportItemsReferences(HashSet<string> layers, IEnumerable<ReportItem> reportItems)
        {
            // A null or empty LayerName never produces an error.
            return TraverseReportItems(reportItems.Cast<IReportComponent>()).Where(x => !string.IsNullOrEmpty(x.LayerName) && !layers.Contains(x.LayerName))
                .Select(x => new ValidationEntry(Severity.Error, string.Format(Resources.ReferencedLayerDoesNotExist, x.LayerName), x));
        }

        private IEnumerable<ReportItem> TraverseReportItems(IEnumerable<IReportComponent> components)
        {
            foreach (var component in components)
            {
                // A component that is both a ReportItem and a container is yielded first, and then
                // its descendants.
                if (component is ReportItem reportItem)
                    yield return reportItem;
                if (component is IReportComponentContainer reportComponentContainer)
                    foreach (var reportComponent in TraverseReportItems(reportComponentContainer.Components.Cast<IReportComponent>()))
                        yield return reportComponent;
            }
        }
    }
}
