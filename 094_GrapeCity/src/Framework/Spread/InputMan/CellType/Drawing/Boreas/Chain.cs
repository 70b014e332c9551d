/*
 * Keeps ordered chains of measurers and painters in which only the first element is called. Each
 * element reaches the next one by asking the chain for the element after its own id. Elements are
 * sorted by ChainOrder, and a new element goes after any existing elements of equal order. Each
 * Add returns an id that Remove and the Previous lookups use. PainterChain also splits its
 * elements into one list per layer, tried from Cover down to Base. Both chains clone by copying
 * their nodes while sharing the measurers and painters.
 */
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    /// <summary>
    /// Represents a chain of <see cref="IMeasurer"/>s and manages everyone in it.
    /// </summary>
    internal sealed class MeasurerChain : IMeasurerChain, IMeasurer, ICloneable
    {
        #region Nested Class
        /// <summary>
        /// A singly linked node; Next leads toward elements of equal or larger order, which are the
        /// ones returned as "previous".
        /// </summary>
        private sealed class ChainNode
        {
            public int Id;
            public ChainOrder Order;
            public IMeasurer Measurer;
			
            public ChainNode Next;

            public ChainNode(
                int id,
                ChainOrder order,
                IMeasurer measurer)
            {
                Id = id;
                Order = order;
                Measurer = measurer;
            }
        }
        #endregion

        /// <summary>
        /// The last id handed out. Ids start at 1 and only grow, so an id is never reused after
        /// Remove, and the default of 0 matches no node.
        /// </summary>
        private int _idCount;
        private ChainNode _rootNode;
        private int _count;

        private int GetId()
        {
            return ++_idCount;
        }

        #region IMeasurerChain Members
        /// <summary>
        /// Only the head element is called, and it decides whether to pass the work on through
        /// PreviousMeasurer; an empty chain measures as Size.Empty.
        /// </summary>
        public System.Drawing.Size Measure(
            object context,
            object obj)
        {
            if (_rootNode != null)
            {
                return _rootNode.Measurer.Measure(context, obj);
            }
            return Size.Empty;
        }

        /// <summary>
        /// Gets a <see cref="IMeasurer"/> interface, that represents the default measurer of a specified element (the element that before this element)
        /// to measure.
        /// </summary>
        public IMeasurer PreviousMeasurer(
             int id)
        {
            // Returns the measurer of the node after the one with this id, or null when the id is
            // unknown or belongs to the last node.
            for (ChainNode node = _rootNode; node != null; node = node.Next)
            {
                if (node.Id == id)
                {
                    if (node.Next == null)
                    {
                        return null;
                    }
                    return node.Next.Measurer;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds an <see cref="IMeasurer"/> to the chain.
        /// </summary>
        public int Add(
            ChainOrder order,
            IMeasurer measurer)
        {
            // Example: adding orders B, A, B in turn, with A < B, gives the list A, first B,
            // second B, because the walk steps past every node whose order is less than or equal
            // to the new one.
            int id = GetId();

            ChainNode node = _rootNode;
            // A new head is needed when the list is empty or the current head has a larger order.
            if (node == null || node.Order > order)
            {
                _rootNode = new MeasurerChain.ChainNode(id, order, measurer);
                _rootNode.Next = node;
            }
            else
            {
                while (node.Next != null && node.Next.Order <= order)
                {
                    node = node.Next;
                }
                ChainNode newNode = new ChainNode(id, order, measurer);
                newNode.Next = node.Next;
                node.Next = newNode;
            }

            _count++;

            return id;
        }

        /// <summary>
        /// Removes an <see cref="IMeasurer"/> interface from the chain.
        /// </summary>
        public void Remove(
            int id)
        {
            // An unknown id leaves the chain and Count unchanged.
            ChainNode node = _rootNode;
            ChainNode prevNode = null;
            while (node != null)
            {
                if (node.Id == id)
                {
                    if (prevNode == null)
                    {
                        _rootNode = node.Next;
                    }
                    else
                    {
                        prevNode.Next = node.Next;
                    }

                    _count--;
                    return;
                }

                prevNode = node;
                node = node.Next;
            }
        }

        /// <summary>
        /// Gets how many elements in this chain.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies the counters and the root reference, and the loop then
            // replaces each shared node with a fresh copy one link at a time, so later changes to
            // either list do not affect the other. The IMeasurer objects are shared, and a
            // MeasurerSit among them still looks up its neighbours in the chain it was added to.
            MeasurerChain newChain = (MeasurerChain)MemberwiseClone();
            ChainNode sourceNode = newChain._rootNode;
            if (sourceNode != null)
            {
                newChain._rootNode = new ChainNode(sourceNode.Id, sourceNode.Order, sourceNode.Measurer);
                newChain._rootNode.Next = sourceNode.Next;
                sourceNode = newChain._rootNode;
                while (sourceNode.Next != null)
                {
                    ChainNode copyNode = new ChainNode(sourceNode.Next.Id, sourceNode.Next.Order, sourceNode.Next.Measurer);
                    copyNode.Next = sourceNode.Next.Next;
                    sourceNode.Next = copyNode;
                    sourceNode = copyNode;
                }
            }
            return newChain;
        }

        #endregion
    }

    /// <summary>
    /// Represents a chain of <see cref="IPainter"/>s and manages everyone in it.
    /// </summary>
    internal sealed class PainterChain : IPainterChain, IPainter, ICloneable
    {
        #region Nested Class

        private sealed class ChainNode
        {
            public int Id;
            public ChainOrder Order;
            public IPainter Painter;

            public ChainNode Next;

            public ChainNode(
                int id,
                ChainOrder order,
                IPainter painter)
            {
                Id = id;
                Order = order;
                Painter = painter;
            }
        }

        #endregion

        private int _idCount;
        private int _count;
        /// <summary>
        /// One list per layer. GetLayerIndex uses indices 0 to 5, and any value other than the five
        /// listed falls into index 5.
        /// </summary>
        private ChainNode[] _layers
			= new ChainNode[Enum.GetValues(typeof(DisplayLayer)).Length + 1];

        private int GetId()
        {
            return ++_idCount;
        }

        /// <summary>
        /// Index order sets priority: Draw and PreviousPainter scan from index 0 upward, so Cover
        /// comes first and Base last.
        /// </summary>
        private int GetLayerIndex(
            DisplayLayer layer)
        {
            switch (layer)
            {
                case DisplayLayer.Cover:
                    return 0;
                case DisplayLayer.Effect:
                    return 1;
                case DisplayLayer.Fore:
                    return 2;
                case DisplayLayer.Back:
                    return 3;
                case DisplayLayer.Base:
                    return 4;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// The low four bits of an id carry the layer index, so Remove and PreviousPainter go
        /// straight to the right list. Example: the third id, added on Fore, becomes (3 &lt;&lt; 4)
        /// | 2 = 50, and 50 &amp; 0xF gives back 2.
        /// </summary>
        private int SaveLayerIndex(
            int id,
            int index)
        {
            return (id << 4) | index;
        }

        private int RetrieveLayerIndex(
            int id)
        {
            return (id & 0xF);
        }

        #region IPainterChain Members
        /// <summary>
        /// Only the head of the first non-empty layer is called; every element below it is reached
        /// through PreviousPainter.
        /// </summary>
        public void Draw(
            object context,
            System.Drawing.Rectangle bounds, 
            object obj)
        {
            for (int i = 0; i < _layers.Length; i++)
            {
                if (_layers[i] != null)
                {
                    _layers[i].Painter.Draw(context, bounds, obj);
                    return;
                }
            }
        }

        public IPainter PreviousPainter(
            int id)
        {
            int layerIndex = RetrieveLayerIndex(id);
            for (ChainNode node = _layers[layerIndex]; node != null; node = node.Next)
            {
                if (node.Id == id)
                {
                    if (node.Next != null)
                    {
                        return node.Next.Painter;
                    }
                    // When the element is the last in its layer, the next element is the head of
                    // the next non-empty layer, so an Effect painter can fall through to the Fore,
                    // Back and Base layers.
                    while ((layerIndex += 1) < _layers.Length)
                    {
                        if (_layers[layerIndex] != null)
                        {
                            return _layers[layerIndex].Painter;
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        public int Add(
            DisplayLayer layer,
            ChainOrder order,
            IPainter painter)
        {
            int layerIndex = GetLayerIndex(layer);
            int id = SaveLayerIndex(GetId(), layerIndex);
            ChainNode node = _layers[layerIndex];
            if (node == null || node.Order > order)
            {
                _layers[layerIndex] = new ChainNode(id, order, painter);
                _layers[layerIndex].Next = node;
            }
            else
            {
                while (node.Next != null && node.Next.Order <= order)
                {
                    node = node.Next;
                }
                ChainNode newNode = new ChainNode(id, order, painter);
                newNode.Next = node.Next;
                node.Next = newNode;
            }

            _count++;

            return id;
        }
        
        public void Remove(
            int id)
        {
            int layerIndex = RetrieveLayerIndex(id);
            ChainNode node = _layers[layerIndex];
            ChainNode prevNode = null;
            while (node != null)
            {
                if (node.Id == id)
                {
                    if (prevNode == null)
                    {
                        _layers[layerIndex] = node.Next;
                    }
                    else
                    {
                        prevNode.Next = node.Next;
                    }

                    _count--;
                    return;
                }

                prevNode = node;
                node = node.Next;
            }
        }

        /// <summary>
        /// Gets how many elements in this chain.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            PainterChain newChain = (PainterChain)MemberwiseClone();
            // A fresh layer array is needed because MemberwiseClone would leave both chains
            // sharing one; each layer list is then copied node by node, as MeasurerChain.Clone
            // does.
            newChain._layers = new ChainNode[Enum.GetValues(typeof(DisplayLayer)).Length + 1];
            for (int i = 0; i < _layers.Length; i++)
            {
                ChainNode sourceNode = _layers[i];
                if (sourceNode != null)
                {
                    newChain._layers[i] = new ChainNode(sourceNode.Id, sourceNode.Order, sourceNode.Painter);
                    newChain._layers[i].Next = sourceNode.Next;
                    sourceNode = newChain._layers[i];
                    while (sourceNode.Next != null)
                    {
                        ChainNode copyNode = new ChainNode(sourceNode.Next.Id, sourceNode.Next.Order, sourceNode.Next.Painter);
                        copyNode.Next = sourceNode.Next.Next;
                        sourceNode.Next = copyNode;
                        sourceNode = copyNode;
                    }
                }
            }
            return newChain;
        }

        #endregion
    }
}
