using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The latent style settings of one style name (w:lsdException), or the defaults for all
    /// names (w:latentStyles) when it is the root layer. A named layer starts with the root's
    /// values.
    /// </summary>
    internal class FormatLayer
    {
        /// <summary>
        /// Creates a root layer with the values Word writes by default.
        /// </summary>
        internal FormatLayer()
        {
            Priority = 99;
        }

        internal FormatLayer(string key, FormatLayer root)
        {
            Key = key;
            CopyValues(root);
        }

        /// <summary>
        /// The style name, null for the root layer.
        /// </summary>
        internal string Key { get; private set; }

        /// <summary>
        /// Locked state.
        /// </summary>
        internal bool FlagOne { get; set; }

        /// <summary>
        /// Primary (quick) style.
        /// </summary>
        internal bool FlagTwo { get; set; }

        /// <summary>
        /// Semi-hidden.
        /// </summary>
        internal bool FlagThree { get; set; }

        /// <summary>
        /// Unhidden when used.
        /// </summary>
        internal bool FlagFour { get; set; }

        /// <summary>
        /// UI priority.
        /// </summary>
        internal int Priority { get; set; }

        internal FormatLayer Clone()
        {
            var clone = new FormatLayer { Key = Key };
            clone.CopyValues(this);
            return clone;
        }

        private void CopyValues(FormatLayer source)
        {
            FlagOne = source.FlagOne;
            FlagTwo = source.FlagTwo;
            FlagThree = source.FlagThree;
            FlagFour = source.FlagFour;
            Priority = source.Priority;
        }
    }

    /// <summary>
    /// The latent styles of a document: the root defaults and a layer per style name, kept in the
    /// order they were added.
    /// </summary>
    internal class FormatLayerCollection
    {
        private readonly List<FormatLayer> _layers = new List<FormatLayer>();

        internal FormatLayerCollection()
        {
            Root = new FormatLayer();
        }

        internal FormatLayerCollection(FormatLayerCollection source)
        {
            Root = source.Root.Clone();
            _layers.AddRange(source._layers.Select(layer => layer.Clone()));
        }

        internal FormatLayer Root { get; private set; }

        internal FormatLayer[] OrderedLayers => _layers.ToArray();

        /// <summary>
        /// Adds the layer; a layer with the same style name is replaced in place.
        /// </summary>
        internal void Add(FormatLayer layer)
        {
            int index = _layers.FindIndex(x => x.Key == layer.Key);
            if (index >= 0)
                _layers[index] = layer;
            else
                _layers.Add(layer);
        }
    }
}
