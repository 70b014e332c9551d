/*
 * Lays out and draws text on a GDI device context in stages. A parser enumerator splits a string
 * into word segments. TextReader walks those words and keeps the shared context in step by
 * applying styles, effects and inline glyphs from an attachment enumerator. TextCompositor
 * measures the words into a PageInfo tree of paragraphs, lines, words and split pieces, which
 * TextAlignmentor positions and SimpleTextRender or SimpleTextRotationRender paints. Measuring and
 * painting go through MeasurerChain and PainterChain: the head entry runs first and a sit can
 * forward to the next entry. Drawing rewinds the same reader with MoveTo, which needs a context
 * that can snapshot and restore its state.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using GrapeCity.Win.Common;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Drawing.Drawing2D;


namespace GrapeCity.Win.Drawing
{
    using p = GrapeCity.Win.Calendar.Private.NativeMethods.Kernel32; // (p and q moved inside: global classes p and q of 036 are visible here)
    using q = GrapeCity.Win.Calendar.Private.NativeMethods.GDI32;
    internal partial class TextRender
    {
        #region Basic
        public TextRender() { }

        /// <summary>
        /// Half-open span of positions from Start up to, but not including, Start + Length. It is a
        /// mutable struct, so a field that holds it, such as LineInfo.WordRange, can be edited in
        /// place, while a copy read through an ITextSegment.Range property is independent and edits
        /// to it are lost.
        /// </summary>
        internal struct TextRange
        {
            public int Start;
            public int Length;

            public TextRange(int a, int b)
            {
                this.Start = a;
                this.Length = b;
            }

            /// <summary>
            /// Tests membership by subtracting Start, so positions before Start give a negative
            /// difference and fail the first test. Example: Start 3, Length 4 accepts 3, 4, 5 and
            /// 6; 7 gives 7 - 3 = 4, which is not below 4.
            /// </summary>
            public bool Conatins(int a)
            {
                return a >= this.Start && (a - this.Start) < this.Length;
            }

            /// <summary>
            /// The default struct, Start 0 and Length 0; with Length 0 no position passes the
            /// containment test.
            /// </summary>
            public static readonly TextRange Empty = new TextRange();
        }

        /// <summary>
        /// Chains compare these values by ordinal when inserting, so High (0) sorts before Normal
        /// and Low. Only the first node of a chain is called directly, which makes High entries the
        /// first to see a measure or draw request.
        /// </summary>
        internal enum ChainOrder
        {
            High,
            Normal,
            Low,
        }

        /// <summary>
        /// PainterChain.GetLayerIndex maps these to slots 0 to 4 in declaration order.
        /// PainterChain.Draw starts at the lowest filled slot, and forwarding moves to later slots,
        /// so a Cover painter is reached before Effect, Fore, Back and Base painters.
        /// </summary>
        internal enum DisplayLayer
        {
            Cover,
            Effect,
            Fore,
            Back,
            Base,
        }
        #endregion

        #region Model
        #region Model-In
        #region Model-In-Text Parsing
        /// <summary>
        /// Parse(string) yields parsed items lazily; TextParserBase builds that enumerator on top
        /// of an offset-based Parse that reports how many characters each item used.
        /// </summary>
        internal interface ITextParser
        {
            System.Collections.IEnumerator Parse(string s);
            object Parse(string s, int offset);
        }

        /// <summary>
        /// A run of the source text. Attribute holds a WordAttribute value cast to int, which the
        /// measurers, painters and TextCompositor.Build switch on.
        /// </summary>
        internal interface ITextSegment
        {
            TextRange Range { get; }
            int Attribute { get; }
        }

        /// <summary>
        /// Exposes a native device context handle. The measurers, painters, styles and glyphs below
        /// check for this interface and do nothing, or return Size.Empty, when the context lacks
        /// it.
        /// </summary>
        internal interface IDeviceContext
        {
            IntPtr Handle { get; }
        }

        /// <summary>
        /// Undo handle returned by IEffect.Apply and ISnapedable.Snap. TextReader calls Restore
        /// when an effect's range ends and when it rewinds to the start.
        /// </summary>
        internal interface IRestorable
        {
            void Restore();
        }

        /// <summary>
        /// Applying an effect changes the shared context, for example by registering a painter in
        /// its chain, and returns the IRestorable that takes that change back.
        /// </summary>
        internal interface IEffect
        {
            IRestorable Apply(object context);
        }

        /// <summary>
        /// Unlike IEffect, a style returns no undo handle; its change to the context stays until a
        /// snapshot restore, such as the one TextReader.Reset performs, resets it.
        /// </summary>
        internal interface IStyle
        {
            void Apply(object context);
        }

        /// <summary>
        /// An inline object measured and drawn as one unit. TextReader emits an inserted glyph as a
        /// zero-length piece of a word, and measurers and painters hand it the context and its own
        /// bounds.
        /// </summary>
        internal interface IGlyph
        {
            Size Measure(object context);
            void Draw(object context, Rectangle bounds);
        }

        /// <summary>
        /// Decides where TextCompositor may split a word. The isFirst flag says whether the word
        /// would start an empty line; FindBreakablePosition returns a split point at or after
        /// begin, and BreakSegment measures the text up to each point it returns.
        /// </summary>
        internal interface ITextBreaker
        {
            bool CanBreak(ITextSegment textSegment, bool isFirst);
            int FindBreakablePosition(ITextSegment textSegment, int begin, bool countIn, bool isFirst);
        }

        /// <summary>
        /// An enumerator over words that can jump to an index and expand the current word into its
        /// pieces. TextReader is the word level and SubSegements the piece level.
        /// </summary>
        internal interface IExtendedTreeEnumerator : System.Collections.IEnumerator
        {
            int CurrentIndex { get; }
            bool MoveTo(int index);
            IExtendedTreeEnumerator Expand();
        }

        /// <summary>
        /// A simpler tree enumerator with Expand but no index access or MoveTo.
        /// </summary>
        internal interface ITreeEnumerator : System.Collections.IEnumerator
        {
            ITreeEnumerator Expand();
        }

        /// <summary>
        /// Subclasses supply Parse(s, offset, out usedLength), which returns one item found at
        /// offset plus the number of characters it consumed; the base turns that into an enumerator
        /// over the whole string.
        /// </summary>
        internal abstract class TextParserBase : ITextParser
        {
            /// <summary>
            /// Walks the text with repeated Parse calls. With caching on, every item is kept in
            /// order so Reset replays the cache and parsing resumes only where it stopped; with
            /// caching off, Reset reparses from position 0.
            /// </summary>
            private class ParsedResultEnumerator : System.Collections.IEnumerator, System.IDisposable
            {
                private TextParserBase _parser;
                private string _text;
                private object _current;
                private int _parsedPosition;
                private int _parsedIndex;

                /// <summary>
                /// Null when caching is off; MoveNext and Dispose both branch on this.
                /// </summary>
                private ArrayList _resultCache = null;
                /// <summary>
                /// Text position just past the last cached item. Reset moves _parsedPosition here
                /// so new parsing continues after the cache instead of producing items already
                /// cached; it stays 0 when caching is off.
                /// </summary>
                private int _parsedTextLength = 0;

                public ParsedResultEnumerator(TextParserBase parser, string text, bool cacheParsedResult)
                {
                    this._parser = parser;
                    // A null string is treated as empty, so the first MoveNext returns false.
                    this._text = text == null ? string.Empty : text;
                    if (cacheParsedResult)
                    {
                        _resultCache = new System.Collections.ArrayList();
                    }
                    this.Reset();
                }


                #region IEnumerator 成员

                /// <summary>
                /// Example with caching: after three items covering 12 characters were read, Reset
                /// sets the index to 0 and the position to 12. The next three MoveNext calls return
                /// cached items, and the fourth parses from position 12.
                /// </summary>
                public void Reset()
                {
                    this._current = null;
                    this._parsedIndex = 0;
                    this._parsedPosition = this._parsedTextLength;
                }

                public object Current
                {
                    get
                    {
                        return _current;
                    }
                }

                /// <summary>
                /// Null results from Parse are skipped while their used length is still consumed,
                /// so a parser must either return an item or report a used length for the loop to
                /// advance.
                /// </summary>
                public bool MoveNext()
                {
                    this._current = null;
                    if (_resultCache == null)
                    {
                        do
                        {
                            // Returning false at the end of text leaves Current null.
                            if (this._parsedPosition >= this._text.Length) return false;
                            int temp;
                            _current = _parser.Parse(this._text, this._parsedPosition, out temp);
                            _parsedPosition += temp;
                        } while (_current == null);

                        return true;
                    }
                    else
                    {
                        // Items already in the cache are replayed without calling the parser, so
                        // they are the same object instances on every pass.
                        if (this._parsedIndex < _resultCache.Count)
                        {
                            _current = _resultCache[_parsedIndex];
                            _parsedIndex++;
                            return true;
                        }
                        else
                        {
                            // Past the end of the cache, parsing resumes at _parsedPosition, and
                            // each new item is appended so a later Reset can replay it.
                            do
                            {
                                if (this._parsedPosition >= this._text.Length) return false;
                                int temp;
                                _current = _parser.Parse(this._text, this._parsedPosition, out temp);
                                _parsedPosition += temp;
                            } while (_current == null);
                            _parsedIndex++;
                            _resultCache.Add(_current);
                            // Records how far parsing has reached so Reset knows where new parsing
                            // must start.
                            _parsedTextLength = _parsedPosition;
                            return true;
                        }
                    }
                }

                #endregion

                #region IDisposable 成员

                /// <summary>
                /// Disposes only cached items that implement IDisposable; without a cache nothing
                /// is held, so nothing is disposed.
                /// </summary>
                public void Dispose()
                {
                    if (_resultCache == null) return;
                    for (int i = 0; i < _resultCache.Count; i++)
                    {
                        if (_resultCache[i] is IDisposable)
                            (_resultCache[i] as IDisposable).Dispose();
                    }
                }

                #endregion

            }

            public abstract object Parse(string s, int offset);

            public abstract object Parse(string s, int offset, out int usedLength);

            #region ITextParser 成员

            public System.Collections.IEnumerator Parse(string s)
            {
                // Each call builds a new enumerator with its own cache, so two enumerations of the
                // same string parse it twice and yield different item instances.
                return new ParsedResultEnumerator(this, s, this.CacheParsedResult());
            }

            /// <summary>
            /// Subclasses return false to have Reset reparse from the start instead of keeping
            /// every item in memory.
            /// </summary>
            protected virtual bool CacheParsedResult()
            {
                return true;
            }
            #endregion
        }
        /// <summary>
        /// Immutable pair of a range and an attribute; SubSegements, BreakSegment and
        /// DrawBreakedWord create these to describe parts of a larger segment.
        /// </summary>
        internal class PureTextSegment : ITextSegment
        {
            private TextRange _range;
            private int _attribute;
            public PureTextSegment(TextRange range, int attribute)
            {
                _range = range;
                _attribute = attribute;
            }
            #region ITextSegment 成员

            public TextRange Range
            {
                get { return _range; }
            }

            public int Attribute
            {
                get { return _attribute; }
            }

            #endregion
        }
        #endregion
        #region Model-IN-Measurer Chain

        /// <summary>
        /// The context is usually a device context or a SimpleContext acting as one; the target may
        /// be a string, an ITextSegment or an IGlyph, depending on the measurer.
        /// </summary>
        internal interface IMeasurer
        {
            Size Measure(Object context, Object measainringTarget);
        }

        /// <summary>
        /// Add returns an id that the caller later uses both to find the entry that follows it
        /// (PreviousMeasurer) and to remove it; an entry falls back to the one after it.
        /// </summary>
        internal interface IMeasurerChain
        {
            IMeasurer PreviousMeasurer(int id);

            int Add(ChainOrder order, IMeasurer measurerInChain);

            void Remove(int id);

            int Count { get; }

        }

        /// <summary>
        /// Singly linked list sorted by ChainOrder, High first. As an IMeasurer it calls only the
        /// head; later entries run only when an entry above forwards to them, as MeasurerSit does
        /// through DefaultMeasure.
        /// </summary>
        internal sealed class MeasurerChain : IMeasurerChain, IMeasurer, ICloneable
        {
            private sealed class ChainNode
            {
                public int Id;
                public ChainOrder Order;
                public IMeasurer Measurer;
                public ChainNode Next = null;

                public ChainNode(int id, ChainOrder order, IMeasurer measurer)
                {
                    this.Id = id;
                    this.Order = order;
                    this.Measurer = measurer;
                }
            }

            /// <summary>
            /// Counter for ids. Ids start at 1, so the 0 a MeasurerSit holds before it registers
            /// never matches a node.
            /// </summary>
            private int _idCount = 0;
            private int _count = 0;
            private ChainNode _rootNode = null;

            private int GetId()
            {
                return ++_idCount;
            }

            #region IMeasurerChain 成员

            /// <summary>
            /// Returns the measurer stored after the node with this id, or null when that node is
            /// last or the id is not in the chain.
            /// </summary>
            public IMeasurer PreviousMeasurer(int id)
            {
                ChainNode node = this._rootNode;
                while (node != null)
                {
                    if (node.Id == id)
                    {
                        return node.Next != null ? node.Next.Measurer : null;
                    }
                    node = node.Next;
                }
                return null;
            }

            /// <summary>
            /// Inserts before the first node whose Order is greater, so equal orders keep insertion
            /// order. Example: with [High#1, Low#2], Add(High) gives [High#1, High#3, Low#2], and a
            /// later Add(Normal) places id 4 between #3 and #2.
            /// </summary>
            public int Add(ChainOrder order, IMeasurer measurerInChain)
            {
                int id = this.GetId();

                ChainNode node = this._rootNode;

                // An empty chain, or a head with a later order, means the new node becomes the
                // head and the old head follows it.
                if (node == null || node.Order > order)
                {
                    _rootNode = new ChainNode(id, order, measurerInChain);
                    _rootNode.Next = node;
                }
                else
                {
                    // Stops at the last node whose Order is not greater than the new one, so the
                    // new node goes after every equal entry.
                    while (node.Next != null)
                    {
                        if (node.Next.Order > order) break;
                        node = node.Next;
                    }

                    ChainNode newNode = new ChainNode(id, order, measurerInChain);
                    newNode.Next = node.Next;
                    node.Next = newNode;
                }
                _count++;
                return id;
            }

            /// <summary>
            /// Unlinks the node with this id; an unknown id is ignored and Count is left unchanged.
            /// </summary>
            public void Remove(int id)
            {
                ChainNode node = this._rootNode;
                ChainNode previous = null;

                while (node != null)
                {
                    if (node.Id == id)
                    {
                        if (previous == null)
                        {
                            this._rootNode = node.Next;
                        }
                        else
                        {
                            previous.Next = node.Next;
                        }
                        _count--;
                        return;
                    }
                    previous = node;
                    node = node.Next;
                }
            }

            #endregion

            #region IMeasurer 成员

            /// <summary>
            /// Only the head measurer runs here; an empty chain gives Size.Empty.
            /// </summary>
            public Size Measure(object context, object measuringTarget)
            {
                if (this._rootNode != null)
                {
                    return this._rootNode.Measurer.Measure(context, measuringTarget);
                }
                else return Size.Empty;
            }

            #endregion


            public int Count
            {
                get
                {
                    return this._count;
                }
            }

            /// <summary>
            /// MemberwiseClone copies the id counter and count, and the code below replaces every
            /// node with a copy, so adding or removing in either chain leaves the other unchanged.
            /// The measurer objects themselves are shared between both chains.
            /// </summary>
            public object Clone()
            {
                MeasurerChain chain = (MeasurerChain)this.MemberwiseClone();

                ChainNode cNode = chain._rootNode;
                if (cNode != null)
                {
                    chain._rootNode = new ChainNode(cNode.Id, cNode.Order, cNode.Measurer);
                    chain._rootNode.Next = cNode.Next;
                    cNode = chain._rootNode;
                }
                else return chain;

                // Each step copies the next node and relinks the copy, so cNode always lies in the
                // new list while its Next still points at the old node that the next step copies.
                while (cNode.Next != null)
                {
                    ChainNode newNode = new ChainNode(cNode.Next.Id, cNode.Next.Order, cNode.Next.Measurer);
                    newNode.Next = cNode.Next.Next;
                    cNode.Next = newNode;
                    cNode = newNode;
                }
                return chain;
            }
        }


        #endregion
        #region Model-IN-Painter Chain

        /// <summary>
        /// Drawing starts at the top-left of bounds; the target may be a string, an ITextSegment or
        /// an IGlyph, depending on the painter.
        /// </summary>
        internal interface IPainter
        {
            void Draw(object context, Rectangle bounds, object paintingTarget);
        }

        /// <summary>
        /// Like IMeasurerChain, but Add also takes the DisplayLayer that decides which list the
        /// painter joins.
        /// </summary>
        internal interface IPainterChain
        {
            IPainter PreviousPainter(int id);

            int Add(DisplayLayer layer, ChainOrder order, IPainter painterInChain);

            void Remove(int id);

            int Count { get; }

        }

        /// <summary>
        /// Keeps one ordered list per DisplayLayer, and each id carries its layer in its low four
        /// bits, so lookups go straight to the right list. Draw calls only the head of the first
        /// non-empty layer; PreviousPainter continues into later layers, so forwarding runs Cover,
        /// Effect, Fore, Back, Base in that order.
        /// </summary>
        internal sealed class PainterChain : IPainterChain, IPainter, ICloneable
        {
            private sealed class ChainNode
            {
                public int Id;
                public ChainOrder Order;
                public IPainter Painter;
                public ChainNode Next = null;

                public ChainNode(int id, ChainOrder order, IPainter painter)
                {
                    this.Id = id;
                    this.Order = order;
                    this.Painter = painter;
                }
            }

            private int _idCount = 0;
            private int _count = 0;
            /// <summary>
            /// Five DisplayLayer values plus one more slot, so the default index 5 from
            /// GetLayerIndex still fits in the array.
            /// </summary>
            private ChainNode[] _layers =
                new ChainNode[Enum.GetValues(typeof(DisplayLayer)).Length + 1];

            private int GetId()
            {
                return ++_idCount;
            }

            /// <summary>
            /// Fixed slot per layer; the order here is the order in which Draw and PreviousPainter
            /// visit the layers.
            /// </summary>
            private int GetLayerIndex(DisplayLayer layer)
            {
                switch (layer)
                {
                    case DisplayLayer.Cover: return 0;
                    case DisplayLayer.Effect: return 1;
                    case DisplayLayer.Fore: return 2;
                    case DisplayLayer.Back: return 3;
                    case DisplayLayer.Base: return 4;
                    default: return 5;
                }
            }

            /// <summary>
            /// Packs the counter value above four bits that hold the slot. Example: counter 3 in
            /// layer Back (slot 3) gives (3 &lt;&lt; 4) | 3 = 51, and RetrieveLayerIndex(51)
            /// returns 51 &amp; 15 = 3. Because the counter starts at 1, every id is at least 16
            /// and never equals 0.
            /// </summary>
            private int SaveLayerIndex(int id, int LayerIndex)
            {
                return (id << 4) | LayerIndex;
            }

            private int RetrieveLayerIndex(int id)
            {
                return id & 15;
            }

            #region IPainterChain 成员

            /// <summary>
            /// Inside a layer the next node is returned. After the last node of a layer the search
            /// moves to the head of the next non-empty slot, so a Fore painter that forwards
            /// reaches a Back or Base painter next.
            /// </summary>
            public IPainter PreviousPainter(int id)
            {
                int index = RetrieveLayerIndex(id);
                ChainNode node = this._layers[index];
                while (node != null)
                {
                    if (node.Id == id)
                    {
                        if (node.Next != null)
                        {
                            return node.Next.Painter;
                        }
                        // Later layers are searched from their heads only, since a head is the
                        // first entry of its layer in order.
                        while ((index = index + 1) < _layers.Length)
                        {
                            if (_layers[index] != null) return _layers[index].Painter;
                        }
                        return null;
                    }
                    node = node.Next;
                }
                return null;
            }

            /// <summary>
            /// The layer slot is fixed into the id here; ordering inside the layer follows the same
            /// rule as MeasurerChain.Add, with equal orders kept in insertion order.
            /// </summary>
            public int Add(DisplayLayer layer, ChainOrder order, IPainter painterInChain)
            {
                int layerIndex = this.GetLayerIndex(layer);

                int id = this.SaveLayerIndex(this.GetId(), layerIndex);

                ChainNode node = this._layers[layerIndex];

                if (node == null || node.Order > order)
                {
                    _layers[layerIndex] = new ChainNode(id, order, painterInChain);
                    _layers[layerIndex].Next = node;
                }
                else
                {
                    while (node.Next != null)
                    {
                        if (node.Next.Order > order) break;
                        node = node.Next;
                    }

                    ChainNode newNode = new ChainNode(id, order, painterInChain);
                    newNode.Next = node.Next;
                    node.Next = newNode;
                }
                _count++;
                return id;
            }

            /// <summary>
            /// The slot comes from the id, so only that layer's list is searched; unknown ids are
            /// ignored.
            /// </summary>
            public void Remove(int id)
            {
                int layerIndex = RetrieveLayerIndex(id);

                ChainNode node = this._layers[layerIndex];
                ChainNode previous = null;

                while (node != null)
                {
                    if (node.Id == id)
                    {
                        if (previous == null)
                        {
                            this._layers[layerIndex] = node.Next;
                        }
                        else
                        {
                            previous.Next = node.Next;
                        }
                        _count--;
                        return;
                    }
                    previous = node;
                    node = node.Next;
                }
            }

            #endregion

            #region IPainter 成员

            /// <summary>
            /// Only one painter is called; the loop just finds the first non-empty slot, and break
            /// stops it so that painter alone decides whether later entries run.
            /// </summary>
            public void Draw(object context, Rectangle bounds, object paintingTarget)
            {
                for (int i = 0; i < this._layers.Length; i++)
                {
                    if (this._layers[i] != null)
                    {
                        this._layers[i].Painter.Draw(context, bounds, paintingTarget);
                        break;
                    }
                }
            }

            #endregion


            public int Count
            {
                get
                {
                    return this._count;
                }
            }

            /// <summary>
            /// Allocates a fresh slot array so the copy never shares list heads with the original,
            /// then copies each list node by node; painter objects stay shared.
            /// </summary>
            public object Clone()
            {
                PainterChain chain = (PainterChain)this.MemberwiseClone();
                chain._layers =
                    new ChainNode[Enum.GetValues(typeof(DisplayLayer)).Length + 1];
                for (int i = 0; i < this._layers.Length; i++)
                {
                    ChainNode node = this._layers[i];
                    if (node != null)
                    {
                        chain._layers[i] = new ChainNode(node.Id, node.Order, node.Painter);
                        chain._layers[i].Next = node.Next;
                        node = chain._layers[i];

                        while (node.Next != null)
                        {
                            ChainNode newNode = new ChainNode(node.Next.Id, node.Next.Order, node.Next.Painter);
                            newNode.Next = node.Next.Next;
                            node.Next = newNode;
                            node = newNode;
                        }
                    }
                }
                return chain;
            }
        }
        #endregion
        #endregion

        #region Model-Mid

        #region Model-Mid-SitOperator
        /// <summary>
        /// A slot that registers itself in a chain when the context is an IMeasurerChain. It
        /// measures with its assigned Measurer or, without one, with the entry after it in the
        /// chain; Dispose unregisters it.
        /// </summary>
        internal class MeasurerSit : IMeasurer, IDisposable
        {
            private object _attachedContext = null;
            /// <summary>
            /// Stays 0 when the context is not a chain; since chain ids start at 1, 0 matches no
            /// node.
            /// </summary>
            private int _attachedId = 0;
            private IMeasurer _measurer = null;
            private IMeasurer _defaultMeasurer = null;

            /// <summary>
            /// Add places the sit by order and returns the id that DefaultMeasure and Dispose need
            /// later.
            /// </summary>
            public MeasurerSit(object attachedContext, ChainOrder order)
            {
                if (attachedContext is IMeasurerChain)
                {
                    this._attachedId = (attachedContext as IMeasurerChain).Add(order, this);
                }

                this._attachedContext = attachedContext;

                // Wraps DefaultMeasure, so a replacement Measurer assigned to this sit can still
                // delegate to the rest of the chain through DefaultMeasurer.
                _defaultMeasurer = new InnerPreviousMeasurer(this);
            }

            /// <summary>
            /// Compares by reference, so only the exact object given to the constructor matches.
            /// </summary>
            public bool IsAttachedContext(Object context)
            {
                return this._attachedContext == context;
            }

            #region IDisposable 成员

            /// <summary>
            /// After Dispose the sit has no context, so DefaultMeasure returns Size.Empty and a
            /// second Dispose does nothing.
            /// </summary>
            public void Dispose()
            {
                if (this._attachedContext is IMeasurerChain)
                {
                    (this._attachedContext as IMeasurerChain).Remove(this._attachedId);
                }
                this._attachedContext = null;
            }
            #endregion

            /// <summary>
            /// The following entry is looked up on every call, so entries added to or removed from
            /// the chain after this sit registered are respected.
            /// </summary>
            protected Size DefaultMeasure(Object context, Object measuringTarget)
            {
                IMeasurer previousItem = null;

                if (this._attachedContext is IMeasurerChain)
                {
                    previousItem = (this._attachedContext as IMeasurerChain).PreviousMeasurer(this._attachedId);
                }

                if (previousItem != null)
                {
                    return previousItem.Measure(context, measuringTarget);
                }
                else
                    return Size.Empty;
            }

            #region IMeasurer 成员

            /// <summary>
            /// An assigned Measurer takes over entirely; it reaches the rest of the chain only if
            /// it calls DefaultMeasurer itself.
            /// </summary>
            public virtual Size Measure(Object context, Object measuringTarget)
            {
                if (this._measurer != null)
                {
                    return this._measurer.Measure(context, measuringTarget);
                }
                else
                    return this.DefaultMeasure(context, measuringTarget);
            }

            #endregion

            public IMeasurer Measurer
            {
                get { return _measurer; }
                set { _measurer = value; }
            }

            public IMeasurer DefaultMeasurer
            {
                get { return this._defaultMeasurer; }
            }
            /// <summary>
            /// Private nested class, so it can call the protected DefaultMeasure of the sit it
            /// wraps.
            /// </summary>
            private class InnerPreviousMeasurer : IMeasurer
            {
                private MeasurerSit _sit;

                public InnerPreviousMeasurer(MeasurerSit sit)
                {
                    _sit = sit;
                }

                #region IMeasurer 成员

                public Size Measure(object context, object measuringTarget)
                {
                    return _sit.DefaultMeasure(context, measuringTarget);
                }

                #endregion
            }

        }

        /// <summary>
        /// Painting counterpart of MeasurerSit: it registers in a layer and order of an
        /// IPainterChain context and paints with its Painter or forwards to the next entry. Dispose
        /// unregisters it.
        /// </summary>
        internal class PainterSit : IPainter, IDisposable
        {
            private object _attachedContext = null;
            private int _attachedId = 0;
            private IPainter _painter = null;
            private IPainter _defaultPainter = null;

            /// <summary>
            /// The layer and order decide where in PainterChain this sit lands and therefore which
            /// painters it can forward to.
            /// </summary>
            public PainterSit(object attachedContext, DisplayLayer layer, ChainOrder order)
            {
                if (attachedContext is IPainterChain)
                {
                    this._attachedId = (attachedContext as IPainterChain).Add(layer, order, this);
                }

                this._attachedContext = attachedContext;

                _defaultPainter = new InnerPreviousPainter(this);
            }


            public bool IsAttachedContext(Object context)
            {
                return this._attachedContext == context;
            }

            #region IDisposable 成员

            public void Dispose()
            {
                if (this._attachedContext is IPainterChain)
                {
                    (this._attachedContext as IPainterChain).Remove(this._attachedId);
                }
                this._attachedContext = null;
            }
            #endregion

            /// <summary>
            /// Draws nothing when no entry follows this sit in the chain.
            /// </summary>
            protected void DefaultDraw(object context, Rectangle bounds, object paintingTarget)
            {
                IPainter previousItem = null;

                if (this._attachedContext is IPainterChain)
                {
                    previousItem = (this._attachedContext as IPainterChain).PreviousPainter(this._attachedId);
                }

                if (previousItem != null)
                {
                    previousItem.Draw(context, bounds, paintingTarget);
                }
            }

            #region IPainter 成员

            /// <summary>
            /// An assigned Painter replaces the default forwarding; EmpaisticEffectPainter sets
            /// itself here and reaches the next entry through DefaultPainter.
            /// </summary>
            public virtual void Draw(object context, Rectangle bounds, object paintingTarget)
            {
                if (this._painter != null)
                {
                    _painter.Draw(context, bounds, paintingTarget);
                }
                else
                {
                    this.DefaultDraw(context, bounds, paintingTarget);
                }
            }

            #endregion

            public IPainter Painter
            {
                get
                {
                    return _painter;
                }
                set
                {
                    _painter = value;
                }
            }

            public IPainter DefaultPainter
            {
                get
                {
                    return this._defaultPainter;
                }
            }
            /// <summary>
            /// Gives outside code an IPainter that calls the sit's protected DefaultDraw.
            /// </summary>
            private class InnerPreviousPainter : IPainter
            {
                private PainterSit _sit;

                public InnerPreviousPainter(PainterSit sit)
                {
                    _sit = sit;
                }

                #region IPainter 成员

                public void Draw(object context, Rectangle bounds, object paintingTarget)
                {
                    _sit.DefaultDraw(context, bounds, paintingTarget);
                }

                #endregion
            }
        }
        #endregion
        #region Model-MID-Measurer-Painter

        /// <summary>
        /// Measures the target's ToString() with GDI's GetTextExtentPoint32 on the context's
        /// handle, so the result depends on the font currently selected into that device context. A
        /// null target or a context without IDeviceContext gives Size.Empty.
        /// </summary>
        internal class NormalTextMeasurer : IMeasurer
        {
            #region IMeasurer 成员

            public Size Measure(object context, object measuringTarget)
            {
                if (measuringTarget == null) return Size.Empty;

                string s = measuringTarget.ToString();

                if (context is IDeviceContext)
                {
                    p.SIZE size = new p.SIZE();
                    q.GetTextExtentPoint32((context as IDeviceContext).Handle, s, s.Length, ref size);
                    return new Size(size.cx, size.cy);
                }
                else return Size.Empty;
            }

            #endregion
        }

        /// <summary>
        /// Draws the string with GDI's TextOut at the top-left of bounds. Width and height of
        /// bounds are not used, and the device context's current font and text colour apply.
        /// </summary>
        internal class NormalTextPainter : IPainter
        {
            #region IPainter 成员

            public void Draw(object context, Rectangle bounds, object paintingTarget)
            {
                if (paintingTarget == null) return;

                string s = paintingTarget.ToString();

                if (context is IDeviceContext)
                {
                    q.TextOut((context as IDeviceContext).Handle, bounds.Left, bounds.Top, s, s.Length);
                }
            }

            #endregion
        }

        /// <summary>
        /// A painter whose Draw has no effect.
        /// </summary>
        internal class EmptyPainter : IPainter
        {
            #region IPainter 成员

            public void Draw(object context, Rectangle bounds, object paintingTarget)
            {
                //do nothing
            }

            #endregion
        }

        /// <summary>
        /// Measures a run of tab characters as the distance from CurrentWidth to the stop reached
        /// after the last tab. _tabSize lists the widths between successive stops and repeats as a
        /// cycle, so { 20 } means a stop every 20 units.
        /// </summary>
        internal class TabMeasurer : IMeasurer
        {
            private int _currentWidth;
            private int[] _tabSize;

            public TabMeasurer(int currentWidth, int[] tabSize)
            {
                _currentWidth = currentWidth;
                _tabSize = tabSize;
            }

            public int CurrentWidth
            {
                get { return _currentWidth; }
                set { _currentWidth = value; }
            }
            #region IMeasurer 成员

            /// <summary>
            /// Example with { 20 }, CurrentWidth 30 and two tabs: the start is 10 into its
            /// interval, the first tab reaches 40 and the second 60, so the width is 30.
            /// </summary>
            public Size Measure(object context, object measuringTarget)
            {
                if (measuringTarget == null) return Size.Empty;

                int length = measuringTarget.ToString().Length;

                // The string is used only for its length; an empty string has no tabs and no
                // width.
                if (length == 0) return Size.Empty;

                // Height comes from measuring one space; only Width is replaced below.
                Size result = new NormalTextMeasurer().Measure(context, " ");
                // Sum of one full set of stop intervals.
                int cycleWidth = 0;
                for (int i = 0; i < _tabSize.Length; i++)
                {
                    cycleWidth += _tabSize[i];
                }

                // First the start's offset inside the cycle, then reduced to its offset inside the
                // interval it falls in; start becomes that interval's index. Example with { 20, 30
                // } and CurrentWidth 25: 25 is not below 20, so 20 is subtracted, leaving 5 inside
                // interval 1.
                int background = this._currentWidth % cycleWidth;
                int start = 0;
                for (int i = 0; i < _tabSize.Length; i++)
                {
                    if (_tabSize[i] > background)
                    {
                        start = i;
                        break;
                    }
                    background -= _tabSize[i];
                }

                // Starts negative so the first interval counts only its remaining part. Example
                // above: -5 + 30 gives 25, taking the start from 25 to the stop at 50.
                int endOffset = -background;
                int endIndex = 0;
                // Each tab consumes one interval until the end of the cycle or the last tab.
                for (int i = start; i < _tabSize.Length; i++)
                {
                    if (endIndex >= length)
                        break;
                    endOffset += _tabSize[i];
                    endIndex++;
                }

                // Tabs left after reaching the end of the cycle are handled as whole cycles plus a
                // remainder.
                if (endIndex < length)
                {
                    // Adds one cycle width for every complete set of _tabSize.Length tabs left and
                    // keeps only the remainder for the final loop. Example with { 20, 30 }: 5 tabs
                    // left add 2 cycles of 50 and leave 1 tab.
                    endOffset += cycleWidth * ((length - endIndex) / _tabSize.Length);
                    length = endIndex + (length - endIndex) % _tabSize.Length;
                }

                // Remaining tabs take intervals from the start of a new cycle.
                for (int i = 0; i < _tabSize.Length; i++)
                {
                    if (endIndex >= length)
                        break;
                    endOffset += _tabSize[i];
                    endIndex++;
                }
                // Only the width is set; the height stays that of a space.
                result.Width = endOffset;

                return result;
            }

            #endregion
        }
        #endregion
        #region Model-Mid-Style

        /// <summary>
        /// Selects the font's handle into the device context. The font it replaces is not kept
        /// here, so undoing the change depends on a context snapshot such as SimpleContext.Snap.
        /// </summary>
        internal class FontStyle : IStyle
        {
            private Font32 _font;

            public FontStyle(Font32 font)
            {
                _font = font;
            }
            #region IStyle 成员

            public void Apply(object context)
            {
                if (context is IDeviceContext)
                {
                    q.SelectObject((context as IDeviceContext).Handle, _font.Handle);
                }
            }

            #endregion
        }
        /// <summary>
        /// Sets the device context's text colour; like FontStyle it keeps no undo information of
        /// its own.
        /// </summary>
        internal class ColorStyle : IStyle
        {
            Color _color;

            public ColorStyle(Color color)
            {
                _color = color;
            }

            #region IStyle 成员

            public void Apply(object context)
            {
                if (context is IDeviceContext)
                {
                    // ColorTranslator.ToWin32 converts the Color to the integer colour value that
                    // the GDI call expects.
                    q.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_color));
                }
            }
            #endregion

        }
        #endregion
        #region Model-Mid-Effect

        /// <summary>
        /// Draws text several times at small offsets in a light and a shadow colour, then once in
        /// the current colour on top. Apply registers a painter in the context's Effect layer,
        /// ahead of Fore painters; XOffset and YOffset set the displacement.
        /// </summary>
        internal class EmpaisticEffect : IEffect
        {
            /// <summary>
            /// Displacement in each direction for the extra copies; the defaults move them one
            /// unit.
            /// </summary>
            public int XOffset = 1;
            public int YOffset = 1;

            public Color LightColor = Color.White;
            public Color ShadowColor = Color.Gray;

            public TextEffect TextEffect = TextEffect.None;

            public EmpaisticEffect(TextEffect textEffect)
            {
                this.TextEffect = textEffect;
            }

            #region IEffect 成员

            public IRestorable Apply(object context)
            {
                // Each call registers a new painter in the context; the returned IRestorable
                // removes it, and TextReader calls that when the effect's range ends.
                return new EmpaisticEffectPainter(this, context);
            }

            /// <summary>
            /// Both the painter in the chain and the undo handle for one Apply call.
            /// </summary>
            private class EmpaisticEffectPainter : IPainter, IRestorable
            {
                PainterSit _sit;
                EmpaisticEffect _effect;


                public EmpaisticEffectPainter(EmpaisticEffect effect, object context)
                {
                    _effect = effect;
                    // Layer Effect precedes Fore, and High puts it first within Effect, so this
                    // painter runs before the text painter that SimpleContext registers in Fore
                    // and then forwards to it.
                    _sit = new PainterSit(context, DisplayLayer.Effect, ChainOrder.High);
                    // With Painter set to this object, the sit's Draw calls this class's Draw, and
                    // DefaultPainter below still reaches the next entry in the chain.
                    _sit.Painter = this;
                }

                #region IPainter 成员

                /// <summary>
                /// Without a target or a device context nothing is drawn and nothing is forwarded.
                /// </summary>
                public void Draw(object context, Rectangle bounds, object paintingTarget)
                {
                    if (paintingTarget == null || !(context is IDeviceContext)) return;

                    switch (_effect.TextEffect)
                    {
                        // Without an effect the text is forwarded once, unchanged.
                        case TextEffect.None:
                            {
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);
                                break;
                            }
                        // Trace with offsets 1 and 1: the shadow copy is drawn at (-1, -1), the
                        // next Offset moves +2, +2 to draw the light copy at (+1, +1), and the
                        // last Offset returns to (0, 0) for the copy in the original colour.
                        // bounds is a struct parameter, so these offsets never reach the caller.
                        case TextEffect.Raised:
                            {
                                // The current text colour is saved so the final copy, and the text
                                // drawn after it, use it again.
                                int color = q.GetTextColor((context as IDeviceContext).Handle);
                                q.SetTextColor((context as IDeviceContext).Handle,
                                    ColorTranslator.ToWin32(_effect.ShadowColor));
                                bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);

                                q.SetTextColor((context as IDeviceContext).Handle,
                                    ColorTranslator.ToWin32(_effect.LightColor));
                                bounds.Offset(_effect.XOffset + _effect.XOffset, _effect.YOffset + _effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);

                                q.SetTextColor((context as IDeviceContext).Handle, color);
                                bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);
                                break;
                            }
                        // Mirror of Raised: shadow copy at (+x, +y), light copy at (-x, -y), then
                        // the original colour at the starting position.
                        case TextEffect.Depressed:
                            {
                                int color = q.GetTextColor((context as IDeviceContext).Handle);
                                q.SetTextColor((context as IDeviceContext).Handle,
                                    ColorTranslator.ToWin32(_effect.ShadowColor));
                                bounds.Offset(_effect.XOffset, _effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);

                                q.SetTextColor((context as IDeviceContext).Handle,
                                    ColorTranslator.ToWin32(_effect.LightColor));
                                bounds.Offset(-_effect.XOffset - _effect.XOffset, -_effect.YOffset - _effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);

                                q.SetTextColor((context as IDeviceContext).Handle, color);
                                bounds.Offset(_effect.XOffset, _effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);
                                break;
                            }
                        // One light copy at (+x, +y) under the text in its original colour.
                        case TextEffect.Embossed:
                            {
                                int color = q.GetTextColor((context as IDeviceContext).Handle);
                                q.SetTextColor((context as IDeviceContext).Handle,
                                    ColorTranslator.ToWin32(_effect.LightColor));
                                bounds.Offset(_effect.XOffset, _effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);

                                q.SetTextColor((context as IDeviceContext).Handle, color);
                                bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);
                                break;
                            }
                        // One shadow copy at (+x, +y) under the text in its original colour.
                        case TextEffect.Engraved:
                            {
                                int color = q.GetTextColor((context as IDeviceContext).Handle);
                                q.SetTextColor((context as IDeviceContext).Handle,
                                    ColorTranslator.ToWin32(_effect.ShadowColor));
                                bounds.Offset(_effect.XOffset, _effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);

                                q.SetTextColor((context as IDeviceContext).Handle, color);
                                bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                                _sit.DefaultPainter.Draw(context, bounds, paintingTarget);
                                break;
                            }
                    }
                }

                #endregion

                #region IRestorable 成员

                /// <summary>
                /// Disposing the sit removes this painter from the context's chain.
                /// </summary>
                public void Restore()
                {
                    _sit.Dispose();
                }

                #endregion
            }

            #endregion

        }
        internal partial class HotkeyEffect : IEffect
        {
            /// <summary>
            /// Colour stored by the constructor for the painter created in Apply.
            /// </summary>
            public Color Color = Color.Empty;

            public HotkeyEffect(Color color)
            {
                this.Color = color;
            }

            #region IEffect 成员

            /// <summary>
            /// Each call registers a new painter in the context and returns it as the handle that
            /// removes it.
            /// </summary>
            public IRestorable Apply(object context)
            {
                return new HotkeyEffectPainter(this, context);
            }

            private partial class HotkeyEffectPainter : IPainter, IRestorable
            {
                PainterSit _sit;
                HotkeyEffect _effect;


                /// <summary>
                /// High order in Fore places this painter ahead of the NormalTextPainter that
                /// SimpleContext registers at Low in Fore, and behind any Effect-layer painters.
                /// </summary>
                public HotkeyEffectPainter(HotkeyEffect effect, object context)
                {
                    _effect = effect;
                    _sit = new PainterSit(context, DisplayLayer.Fore, ChainOrder.High);
                    _sit.Painter = this;
                }

                #region IRestorable 成员

                /// <summary>
                /// Removes this painter from the context's chain.
                /// </summary>
                public void Restore()
                {
                    _sit.Dispose();
                }

                #endregion
            }

            #endregion

        }

        #endregion
        #region Model-Mid-Glyph

        internal partial class ImageGlyph : IGlyph
        {
            /// <summary>
            /// Image and the size that Measure reports.
            /// </summary>
            private Image _image;
            private Size _size;

            /// <summary>
            /// Uses the image's own size; a null image fails here when its Size is read.
            /// </summary>
            public ImageGlyph(Image image)
                : this(image, image.Size)
            {
            }

            public ImageGlyph(Image image, Size size)
            {
                _image = image;
                _size = size;
            }

            #region IGlyph 成员

            /// <summary>
            /// Returns the stored size without consulting the context.
            /// </summary>
            public Size Measure(object context)
            {
                return _size;
            }

            #endregion
        }

        /// <summary>
        /// Inline glyph backed by an icon.
        /// </summary>
        internal class IconGlyph : IGlyph
        {
            private Icon _icon;

            public IconGlyph(Icon icon)
            {
                _icon = icon;
            }

            #region IGlyph 成员

            public Size Measure(object context)
            {
                return _icon.Size;
            }

            /// <summary>
            /// Draws the icon with GDI's DrawIcon at the top-left of bounds; the width and height
            /// of bounds are not used.
            /// </summary>
            public void Draw(object context, Rectangle bounds)
            {
                if (context is IDeviceContext)
                {
                    q.DrawIcon((context as IDeviceContext).Handle, bounds.Left, bounds.Top, _icon.Handle);
                }
            }

            #endregion
        }

        #endregion
        #region Model-Mid-TextBindingCollection

        /// <summary>
        /// An object bound to a range of text; TextReader applies an attached IEffect while its
        /// range covers the current position.
        /// </summary>
        internal interface ITextAttachment
        {
            TextRange Range { get; }
            object AttachedObject { get; }
        }

        /// <summary>
        /// An object placed at one position: an IGlyph appears inline there, and an IStyle is
        /// applied once the reader reaches it.
        /// </summary>
        internal interface ITextInsert
        {
            int Position { get; }
            object InsertedObject { get; }
        }

        /// <summary>
        /// Keeps attachments and inserts in one list ordered by start position.
        /// TextReader.UpdateContext depends on that order, because it stops at the first item that
        /// starts after the current position.
        /// </summary>
        internal sealed class TextBindingCollection : IEnumerable
        {
            private ArrayList _bindings = new ArrayList();

            #region IEnumerable 成员

            public System.Collections.IEnumerator GetEnumerator()
            {
                return this._bindings.GetEnumerator();
            }

            #endregion

            /// <summary>
            /// Items enter only through the two Add overloads, so each one is an ITextInsert or an
            /// ITextAttachment.
            /// </summary>
            private int PositionOf(object o)
            {
                if (o is ITextInsert)
                {
                    return (o as ITextInsert).Position;
                }
                else return (o as ITextAttachment).Range.Start;
            }

            /// <summary>
            /// Inserts before the first item with a larger position, so equal positions keep
            /// insertion order. Example: positions [2, 5, 9] and a new item at 5 gives [2, 5, 5
            /// (new), 9].
            /// </summary>
            private void InternalAdd(object o)
            {
                int position = this.PositionOf(o);

                for (int i = 0; i < _bindings.Count; i++)
                {
                    if (position < this.PositionOf(_bindings[i]))
                    {
                        _bindings.Insert(i, o);
                        return;
                    }
                }
                _bindings.Add(o);
            }

            public void Add(ITextAttachment attachment)
            {
                this.InternalAdd(attachment);
            }

            public void Add(ITextInsert insert)
            {
                this.InternalAdd(insert);
            }
        }

        /// <summary>
        /// Immutable position and inserted object.
        /// </summary>
        internal class TextInsert : ITextInsert
        {
            private int _position;
            private object _insertedObject;

            public TextInsert(int position, object insertedObject)
            {
                _position = position;
                _insertedObject = insertedObject;
            }

            #region ITextInsert 成员

            public int Position
            {
                get { return _position; }
            }

            public object InsertedObject
            {
                get { return _insertedObject; }
            }

            #endregion
        }

        /// <summary>
        /// Immutable range and attached object.
        /// </summary>
        internal class TextAttachment : ITextAttachment
        {

            private TextRange _range;
            private object _attachedObject;

            public TextAttachment(TextRange range, object attachedObject)
            {
                _range = range;
                _attachedObject = attachedObject;
            }

            #region ITextAttachment 成员

            public TextRange Range
            {
                get { return _range; }
            }

            public object AttachedObject
            {
                get { return _attachedObject; }
            }

            #endregion
        }
        #endregion
        #region Model-Mid-Tools

        /// <summary>
        /// A context that can capture its state and return an IRestorable that puts it back;
        /// TextReader takes such a snapshot when it is constructed.
        /// </summary>
        internal interface ISnapedable
        {
            IRestorable Snap();
        }

        internal partial class SimpleTools
        {
            public SimpleTools()
            { }

            /// <summary>
            /// The context object passed through measuring and painting. It owns a Graphics32,
            /// whose device context handle it exposes, plus private measurer and painter chains;
            /// sits and effects register into these chains through the explicit interface members,
            /// and measuring or painting the context runs the chain heads.
            /// </summary>
            internal class SimpleContext : IMeasurer, IPainter, IDeviceContext,
                IPainterChain, IMeasurerChain, ISnapedable, IGraphics32Context
            {
                private Graphics32 _graphics = null;
                private MeasurerChain _measurerChain = new MeasurerChain();
                private PainterChain _painterChain = new PainterChain();


                /// <summary>
                /// Registers plain GDI text measuring and drawing at Low, so entries added later
                /// with High or Normal order come before them.
                /// </summary>
                public SimpleContext(Graphics32 g)
                {
                    _graphics = g;
                    _measurerChain.Add(ChainOrder.Low, new NormalTextMeasurer());
                    _painterChain.Add(DisplayLayer.Fore, ChainOrder.Low, new NormalTextPainter());
                }

                /// <summary>
                /// Same as the other constructor but with caller-supplied defaults at the bottom of
                /// each chain.
                /// </summary>
                public SimpleContext(Graphics32 graphics, IMeasurer measurer, IPainter painter)
                {
                    this._graphics = graphics;
                    this._measurerChain.Add(ChainOrder.Low, measurer);
                    this._painterChain.Add(DisplayLayer.Fore, ChainOrder.Low, painter);
                }

                #region IPainter-Context 成员
                IPainter IPainterChain.PreviousPainter(int id)
                {
                    return _painterChain.PreviousPainter(id);
                }

                int IPainterChain.Add(DisplayLayer layer, ChainOrder order, IPainter painterInChain)
                {
                    return _painterChain.Add(layer, order, painterInChain);
                }

                void IPainterChain.Remove(int id)
                {
                    _painterChain.Remove(id);
                }

                int IPainterChain.Count
                {
                    get { return _painterChain.Count; }
                }
                #endregion

                #region IMeasurer-Context 成员

                IMeasurer IMeasurerChain.PreviousMeasurer(int id)
                {
                    return _measurerChain.PreviousMeasurer(id);
                }

                int IMeasurerChain.Add(ChainOrder order, IMeasurer measurerInChain)
                {
                    return _measurerChain.Add(order, measurerInChain);
                }

                void IMeasurerChain.Remove(int id)
                {
                    _measurerChain.Remove(id);
                }

                int IMeasurerChain.Count
                {
                    get { return _measurerChain.Count; }
                }
                #endregion

                #region IPainter 成员

                /// <summary>
                /// When the chain is empty, drawing falls back to a plain NormalTextPainter.
                /// </summary>
                void IPainter.Draw(object context, Rectangle bounds, object paintingTarget)
                {
                    if (_painterChain.Count != 0)
                    {
                        _painterChain.Draw(context, bounds, paintingTarget);
                    }
                    else
                    {
                        new NormalTextPainter().Draw(context, bounds, paintingTarget);
                    }
                }

                #endregion

                #region IMeasurer 成员

                /// <summary>
                /// When the chain is empty, measuring falls back to a plain NormalTextMeasurer.
                /// </summary>
                Size IMeasurer.Measure(object context, object measuringTarget)
                {
                    if (_measurerChain.Count != 0)
                    {
                        return _measurerChain.Measure(context, measuringTarget);
                    }
                    else
                    {
                        return new NormalTextMeasurer().Measure(context, measuringTarget);
                    }
                }

                #endregion

                #region IDeviceContext 成员

                /// <summary>
                /// The handle is read from the Graphics32 on every access; the code here does not
                /// cache it.
                /// </summary>
                IntPtr IDeviceContext.Handle
                {
                    get { return _graphics.Hdc; }
                }

                #endregion


                public Graphics32 Graphics
                {
                    get
                    {
                        return this._graphics;
                    }
                }

                #region ISnapedable 成员

                /// <summary>
                /// Captures both chains and the device context's selected font and text colour.
                /// </summary>
                public IRestorable Snap()
                {
                    return new SnapPackage(this);
                }

                /// <summary>
                /// Restore installs fresh clones, so one snapshot can be restored many times
                /// (TextReader.Reset does so on each rewind) without later changes leaking into it.
                /// Entries registered after the snapshot drop out of the chains on restore, and
                /// their later Remove calls find no id and do nothing.
                /// </summary>
                private class SnapPackage : IRestorable
                {
                    private SimpleContext _context;
                    private MeasurerChain _measurerChain;
                    private PainterChain _painterChain;
                    private DeviceContextSnapPackage _deviceSnap;


                    public SnapPackage(SimpleContext context)
                    {
                        _context = context;
                        _measurerChain = (MeasurerChain)context._measurerChain.Clone();
                        _painterChain = (PainterChain)context._painterChain.Clone();
                        _deviceSnap = new DeviceContextSnapPackage(context);
                    }

                    #region IRestorable 成员

                    /// <summary>
                    /// Chains are replaced before the font and colour are reselected; the two parts
                    /// do not depend on each other.
                    /// </summary>
                    public void Restore()
                    {
                        _context._measurerChain = (MeasurerChain)this._measurerChain.Clone();
                        _context._painterChain = (PainterChain)this._painterChain.Clone();
                        _deviceSnap.Restore();
                    }

                    #endregion

                }
                #endregion

                /// <summary>
                /// Saves and restores the device context's selected font and text colour.
                /// </summary>
                private class DeviceContextSnapPackage : IRestorable
                {
                    #region SaveStyles
                    public class SaveStyles
                    {
                        private IntPtr _font = IntPtr.Zero;
                        private int _textColor = 0;

                        #region Method

                        public void Save(IDeviceContext context)
                        {
                            // Records the font object currently selected into the device context,
                            // which Restore selects again.
                            _font = q.GetCurrentObject(context.Handle, q.OBJ_FONT);
                            _textColor = q.GetTextColor(context.Handle);
                        }

                        public void Restore(IDeviceContext context)
                        {
                            // Reselects the saved font and colour, undoing any FontStyle or
                            // ColorStyle applied since Save.
                            q.SelectObject(context.Handle, _font);
                            q.SetTextColor(context.Handle, _textColor);
                        }
                        #endregion

                    }
                    #endregion

                    private IDeviceContext _context = null;
                    private DeviceContextSnapPackage.SaveStyles _save = new DeviceContextSnapPackage.SaveStyles();

                    #region Ctor

                    /// <summary>
                    /// A null context is rejected before anything is saved, so Restore always has a
                    /// context to work on.
                    /// </summary>
                    public DeviceContextSnapPackage(IDeviceContext context)
                    {
                        if (context == null)
                        {
                            throw new System.ArgumentNullException();
                        }
                        this._context = context;
                        this._save.Save(context);
                    }
                    #endregion

                    #region IRestorable 成员

                    public void Restore()
                    {
                        if (this._context != null)
                        {
                            _save.Restore(_context);
                        }
                    }

                    #endregion
                }
            }

            internal partial class PureTextWordParser : TextParserBase
            {
                #region IMultilevelTextParser 成员

                /// <summary>
                /// Splits text into four kinds of word. A run of characters other than tab, CR, LF
                /// and space is Normal, a run of spaces is WhiteSpace, a run of tabs is Tab, and CR
                /// LF, a lone CR or a lone LF is one NewLine. Example for "ab  c" followed by CR
                /// LF: (0,2) Normal, (2,2) WhiteSpace, (4,1) Normal, (5,2) NewLine.
                /// </summary>
                public override object Parse(string s, int offset, out int usedLength)
                {
                    int i = s.IndexOfAny(new char[] { '\t', '\r', '\n', ' ' }, offset);
                    // IndexOfAny returns -1 when no separator follows, which is below any offset,
                    // so the rest of the text becomes one Normal word.
                    if (i < offset)
                    {
                        usedLength = s.Length - offset;
                        return new PureTextSegment(new TextRange(offset, usedLength), (int)WordAttribute.Normal);
                    }
                    else if (i > offset)
                    {
                        usedLength = i - offset;
                        return new PureTextSegment(new TextRange(offset, usedLength), (int)WordAttribute.Normal);
                    }
                    else
                    {
                        // The word starts with a separator; its kind decides how many characters
                        // the run covers.
                        switch (s[offset])
                        {
                            case '\t':
                                {
                                    i = offset + 1;
                                    for (; i < s.Length; i++)
                                    {
                                        if (s[i] != '\t') break;
                                    }
                                    usedLength = i - offset;
                                    return new PureTextSegment(new TextRange(offset, usedLength), (int)WordAttribute.Tab);
                                }
                            case '\r':
                                {
                                    // CR followed by LF is consumed as one NewLine of length 2, so
                                    // the LF does not start a second paragraph.
                                    if (offset + 1 < s.Length && s[offset + 1] == '\n')
                                    {
                                        usedLength = 2;
                                        return new PureTextSegment(new TextRange(offset, usedLength), (int)WordAttribute.NewLine);
                                    }
                                    else
                                    {
                                        usedLength = 1;
                                        return new PureTextSegment(new TextRange(offset, usedLength), (int)WordAttribute.NewLine);
                                    }
                                }
                            case '\n':
                                {
                                    usedLength = 1;
                                    return new PureTextSegment(new TextRange(offset, usedLength), (int)WordAttribute.NewLine);
                                }
                            case ' ':
                                {
                                    i = offset + 1;
                                    for (; i < s.Length; i++)
                                    {
                                        if (s[i] != ' ') break;
                                    }
                                    usedLength = i - offset;
                                    return new PureTextSegment(new TextRange(offset, usedLength), (int)WordAttribute.WhiteSpace);
                                }
                        }
                        usedLength = 0;
                        return null;
                    }
                }

                #endregion
            }

            /// <summary>
            /// Allows a split only when the word starts an empty line, and treats every position as
            /// a split point: FindBreakablePosition returns begin unchanged, so BreakSegment grows
            /// its candidate one character at a time.
            /// </summary>
            internal class DefaultBreaker : ITextBreaker
            {
                #region ITextBreaker 成员

                /// <summary>
                /// Returns isFirst unchanged, so TextCompositor only gets permission to split a
                /// word that begins a line.
                /// </summary>
                public virtual bool CanBreak(ITextSegment textSegment, bool isFirst)
                {
                    if (isFirst)
                        return true;
                    else
                        return false;
                }

                /// <summary>
                /// Returns begin itself; BreakSegment passes begin as one character past the text
                /// measured so far.
                /// </summary>
                public virtual int FindBreakablePosition(ITextSegment textSegment, int begin, bool countIn, bool isFirst)
                {
                    return begin;
                }

                #endregion
            }

            /// <summary>
            /// Enumerates words from a segment enumerator and keeps the context in step with them:
            /// as it moves, it applies styles and effects from the attachment enumerator and undoes
            /// effects whose ranges end. Expand gives a SubSegements enumerator that splits the
            /// current word at attachment and effect boundaries and yields inline glyphs. Rewinding
            /// restores the snapshot taken at construction and replays from the start.
            /// </summary>
            internal class TextReader : IExtendedTreeEnumerator
            {
                #region Struct-RepealingAction
                /// <summary>
                /// An undo handle and the text position at which Repeal calls it.
                /// </summary>
                private class RepealingAction
                {
                    public int Position;
                    public IRestorable Doing;

                    public RepealingAction(int position, IRestorable doing)
                    {
                        Position = position;
                        Doing = doing;
                    }
                }
                #endregion
                #region Struct-SubSegements

                /// <summary>
                /// Splits the owner's current text word into pieces that each share one context
                /// state. A piece ends where an effect must be undone or where the next attachment
                /// or insert begins, and an inline glyph is yielded as its own zero-length piece.
                /// </summary>
                private class SubSegements : IExtendedTreeEnumerator
                {
                    private TextReader _owner;
                    /// <summary>
                    /// Copied from the owner at creation. Any MoveNext or Reset on the owner
                    /// changes the owner's version, after which every member here throws, because
                    /// the pieces depend on the owner's current word and context.
                    /// </summary>
                    private int _version;

                    private int _offset = 0;
                    /// <summary>
                    /// -1 before the first piece and after the last; otherwise the length of the
                    /// current piece.
                    /// </summary>
                    private int _length = -1;
                    private object _insertedObject = null;

                    private int _currentIndex = -1;

                    public SubSegements(TextReader owner)
                    {
                        _owner = owner;
                        _version = _owner._version;
                    }

                    private void CheckVersion()
                    {
                        if (_version != _owner._version)
                        {
                            throw new InvalidOperationException("This enumeratior is invalid.");
                        }
                    }
                    #region IExtendedTreeEnumerator 成员

                    /// <summary>
                    /// Pieces have no further level, so this returns null.
                    /// </summary>
                    public IExtendedTreeEnumerator Expand()
                    {
                        this.CheckVersion();
                        return null;
                    }

                    #endregion

                    #region IEnumerator 成员

                    /// <summary>
                    /// Cannot rewind because the owner's context has already moved; getting a fresh
                    /// enumerator means moving the owner and calling Expand again.
                    /// </summary>
                    public void Reset()
                    {
                        this.CheckVersion();
                        throw new NotSupportedException();
                    }

                    /// <summary>
                    /// Returns the glyph for a glyph piece, null before the first piece or after
                    /// the last, and otherwise a new segment whose range is in source-text
                    /// positions.
                    /// </summary>
                    public object Current
                    {
                        get
                        {
                            this.CheckVersion();
                            if (_insertedObject != null)
                            {
                                return _insertedObject;
                            }
                            else if (_length == -1)
                            {
                                return null;
                            }
                            else
                            {
                                ITextSegment segment = (this._owner._segment as ITextSegment);
                                return new PureTextSegment(
                                    new TextRange(segment.Range.Start + _offset, _length), segment.Attribute);
                            }
                        }
                    }

                    /// <summary>
                    /// Example: word (10,8) with an effect attached to (13,2). The first call gives
                    /// (10,3) because the attachment starts at 13; the second applies the effect
                    /// and gives (13,2) because its undo is due at 15; the third undoes it and
                    /// gives (15,3); the fourth reaches offset 8 and returns false.
                    /// </summary>
                    public bool MoveNext()
                    {
                        this.CheckVersion();
                        ITextSegment segment = (this._owner._segment as ITextSegment);

                        // Once the offset has passed the word, later calls keep returning false.
                        if (_offset >= segment.Range.Length) return false;
                        if (_insertedObject != null)
                        {
                            _insertedObject = null;
                        }
                        // Moves past the previous piece; a glyph piece has length 0, so the next
                        // piece starts at the same text position.
                        if (_length != -1)
                        {
                            _offset = _offset + _length;
                            if (_offset >= segment.Range.Length)
                            {
                                _length = -1;
                                return false;
                            }
                        }
                        // UpdateContext applies what is due at this position and returns true only
                        // when an IGlyph is inserted exactly here.
                        if (_owner.UpdateContext(segment.Range.Start + _offset))
                        {
                            // The insert is consumed by advancing the owner's attachment
                            // enumerator, so the next call finds the text that follows it.
                            _insertedObject = (_owner._attachments.Current as ITextInsert).InsertedObject;
                            _owner._hasAttachments = _owner._attachments.MoveNext();
                            _length = 0;
                            _currentIndex++;
                            return true;
                        }

                        // The piece runs to the word's end unless an effect must be undone earlier
                        // or the next attachment or insert starts earlier; the earliest of these
                        // wins.
                        int end = segment.Range.Start + segment.Range.Length;
                        if (_owner.FirstRepealingPosition != -1 && end > _owner.FirstRepealingPosition)
                        {
                            end = _owner.FirstRepealingPosition;
                        }
                        if (_owner._hasAttachments)
                        {
                            if (_owner._attachments.Current is ITextAttachment)
                            {
                                TextRange range = ((ITextAttachment)_owner._attachments.Current).Range;
                                if (end > range.Start) end = range.Start;
                            }
                            else if (_owner._attachments.Current is ITextInsert)
                            {
                                int position = ((ITextInsert)_owner._attachments.Current).Position;
                                if (end > position) end = position;
                            }
                        }
                        // Converts the chosen end into a length measured from the piece's start.
                        _length = end - segment.Range.Start - _offset;

                        _currentIndex++;
                        return true;
                    }

                    #endregion

                    #region IExtendedTreeEnumerator 成员

                    public int CurrentIndex
                    {
                        get { return _currentIndex; }
                    }

                    /// <summary>
                    /// Only moves forward; a target below the current index returns false without
                    /// moving.
                    /// </summary>
                    public bool MoveTo(int index)
                    {
                        this.CheckVersion();

                        while (_currentIndex < index)
                        {
                            if (this.MoveNext() == false) break;
                        }
                        return _currentIndex == index;
                    }

                    #endregion
                }

                #endregion

                /// <summary>
                /// Context that styles and effects are applied to and that Reset restores.
                /// </summary>
                private object _context;
                /// <summary>
                /// Parsed words; styles met among them are applied as the reader passes them.
                /// </summary>
                protected System.Collections.IEnumerator _segments;
                /// <summary>
                /// Attachments and inserts, expected in position order such as
                /// TextBindingCollection keeps.
                /// </summary>
                protected System.Collections.IEnumerator _attachments;
                /// <summary>
                /// True while _attachments.Current holds an item not yet handled; UpdateContext
                /// leaves it true at the first item that starts beyond the current position.
                /// </summary>
                private bool _hasAttachments;
                /// <summary>
                /// Snapshot taken at construction; null when the context is not ISnapedable.
                /// </summary>
                private IRestorable _restorable = null;
                /// <summary>
                /// Changed by MoveNext and Reset so SubSegements enumerators from an earlier word
                /// throw instead of reading a moved context.
                /// </summary>
                protected int _version = 0;

                #region Ctor

                /// <summary>
                /// The snapshot is taken before any style or effect is applied, so Reset brings the
                /// context back to its starting state. The attachment enumerator is primed so its
                /// Current is valid for UpdateContext.
                /// </summary>
                public TextReader(object context, System.Collections.IEnumerator segments, System.Collections.IEnumerator attachments)
                {
                    _context = context;
                    _segments = segments;
                    _attachments = attachments;
                    if (context is ISnapedable)
                    {
                        _restorable = (context as ISnapedable).Snap();
                    }
                    _hasAttachments = _attachments != null && _attachments.MoveNext();
                }
                #endregion

                protected object Context
                {
                    get { return _context; }
                }

                private object _segment = null;
                private IExtendedTreeEnumerator _subSegments = null;
                /// <summary>
                /// Pending undo actions, kept ordered by position so Repeal can stop at the first
                /// one still in the future.
                /// </summary>
                private System.Collections.ArrayList _repealingActions = new System.Collections.ArrayList();
                /// <summary>
                /// Running total of the text lengths of the words visited; Reset sets it back to 0.
                /// </summary>
                private int _processedSegmentLength = 0;
                /// <summary>
                /// -1 before the first word and int.MaxValue after the end; otherwise the index of
                /// the current word, counting text segments and glyphs alike.
                /// </summary>
                private int _currentIndex = -1;

                #region IEnumerator 成员

                public virtual object Current
                {
                    get
                    {
                        return _segment;
                    }
                }

                /// <summary>
                /// Needs an ISnapedable context and throws NotSupportedException otherwise, before
                /// any state changes. Restoring the snapshot removes styles and effect painters
                /// applied so far, so the replay that follows applies them again in order.
                /// </summary>
                public virtual void Reset()
                {
                    if (_context is ISnapedable)
                    {
                        _restorable.Restore();
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                    _segments.Reset();
                    if (_attachments != null)
                    {
                        _attachments.Reset();
                        _hasAttachments = _attachments.MoveNext();
                    }
                    _segment = null;
                    _subSegments = null;
                    _repealingActions.Clear();
                    _processedSegmentLength = 0;
                    // Invalidates any SubSegements handed out before the reset.
                    _version++;

                    _currentIndex = -1;
                }

                #endregion

                #region IExtendedTreeEnumerator 成员
                /// <summary>
                /// Null until MoveNext lands on a text segment and for glyph items, so callers
                /// measure or draw the item whole in that case.
                /// </summary>
                public IExtendedTreeEnumerator Expand()
                {
                    return _subSegments;
                }

                #endregion

                /// <summary>
                /// Keeps the list ordered by position; an action with the same position as existing
                /// ones goes after them.
                /// </summary>
                protected void AddRepealingAction(int position, IRestorable doing)
                {
                    for (int i = 0; i < _repealingActions.Count; i++)
                    {
                        RepealingAction ra = _repealingActions[i] as RepealingAction;
                        if (ra.Position > position)
                        {
                            _repealingActions.Insert(i, new RepealingAction(position, doing));
                            return;
                        }
                    }
                    _repealingActions.Add(new RepealingAction(position, doing));
                }

                /// <summary>
                /// Position of the earliest pending undo, or -1 when none is pending; SubSegements
                /// ends a piece there.
                /// </summary>
                protected int FirstRepealingPosition
                {
                    get
                    {
                        return _repealingActions.Count == 0 ? -1 :
                            (_repealingActions[0] as RepealingAction).Position;
                    }
                }

                /// <summary>
                /// Restores every action whose position is at or before the given one, in position
                /// order, then drops them. Example: actions at [5, 8, 12] and Repeal(8) restores 5
                /// and 8 and keeps 12.
                /// </summary>
                protected void Repeal(int position)
                {
                    int i = 0;
                    for (; i < _repealingActions.Count; i++)
                    {
                        RepealingAction ra = _repealingActions[i] as RepealingAction;
                        if (ra.Position > position) break;
                        ra.Doing.Restore();
                    }
                    _repealingActions.RemoveRange(0, i);
                }

                /// <summary>
                /// Brings the context up to the given text position and returns true only when an
                /// IGlyph insert sits exactly there, leaving that insert as the attachment
                /// enumerator's Current for the caller to consume.
                /// </summary>
                protected bool UpdateContext(int position)
                {
                    // Effects ending at or before this position are undone first, so they never
                    // apply to text that starts here.
                    Repeal(position);
                    if (_hasAttachments == false) return false;
                    // Cleared while scanning and set back to true only when the scan stops at an
                    // item not yet handled; running off the end of the enumerator leaves it false.
                    _hasAttachments = false;
                    do
                    {
                        if (_attachments.Current is ITextAttachment)
                        {
                            ITextAttachment attachment = _attachments.Current as ITextAttachment;
                            // An attachment starting later stops the scan without being consumed,
                            // so a later call handles it.
                            if (attachment.Range.Start > position)
                            {
                                _hasAttachments = true;
                                return false;
                            }
                            if (attachment.AttachedObject is IEffect)
                            {
                                IEffect effect = attachment.AttachedObject as IEffect;
                                // Only effects whose range still covers the position are applied,
                                // with their undo scheduled at the range's end; effects whose
                                // range has already passed are skipped.
                                if (attachment.Range.Start + attachment.Range.Length > position)
                                {
                                    AddRepealingAction(attachment.Range.Start + attachment.Range.Length, effect.Apply(_context));

                                }
                            }
                        }
                        else if (_attachments.Current is ITextInsert)
                        {
                            ITextInsert insert = _attachments.Current as ITextInsert;
                            if (insert.Position > position)
                            {
                                _hasAttachments = true;
                                return false;
                            }
                            // The glyph is not consumed here; returning true lets SubSegements
                            // emit it and advance past it.
                            if (insert.Position == position && insert.InsertedObject is IGlyph)
                            {
                                _hasAttachments = true;
                                return true;
                            }
                            // Styles are applied once the reader reaches or passes their position
                            // and stay in effect until the snapshot is restored.
                            if (insert.InsertedObject is IStyle)
                            {
                                IStyle style = insert.InsertedObject as IStyle;
                                style.Apply(_context);
                            }
                        }
                    } while (_attachments.MoveNext());
                    return false;
                }

                /// <summary>
                /// Advances to the next text segment or glyph, applying any IStyle items met on the
                /// way. Changing _version invalidates the previous word's SubSegements.
                /// </summary>
                public virtual bool MoveNext()
                {
                    object preSegment = _segment;
                    _version++;
                    _segment = null;
                    _subSegments = null;
                    while (_segments.MoveNext())
                    {
                        if (_segments.Current is IEffect)
                        {
                            if (this.Current is ITextSegment)
                            {
                                ITextSegment textSegment = this.Current as ITextSegment;
                                IEffect effect = _segments.Current as IEffect;
                                this.AddRepealingAction(
                                    textSegment.Range.Start + textSegment.Range.Length, effect.Apply(_context));
                            }
                        }

                        if (_segments.Current is IStyle)
                        {
                            (_segments.Current as IStyle).Apply(_context);
                        }

                        // UpdateContext at the segment's start applies what is due there, so
                        // measuring the word whole or its first piece sees the right context.
                        if (_segments.Current is ITextSegment)
                        {
                            _currentIndex++;

                            _segment = _segments.Current;
                            _subSegments = new SubSegements(this);
                            _processedSegmentLength += (_segment as ITextSegment).Range.Length;
                            this.UpdateContext((_segment as ITextSegment).Range.Start);
                            return true;
                        }
                        // For a glyph, the context is first brought up to the end of the text word
                        // before it.
                        if (_segments.Current is IGlyph)
                        {
                            _currentIndex++;
                            _segment = _segments.Current;
                            if (preSegment is ITextSegment)
                            {
                                this.UpdateContext((preSegment as ITextSegment).Range.Start +
                                    (preSegment as ITextSegment).Range.Length);
                            }

                            return true;
                        }
                    }
                    // int.MaxValue makes every later MoveTo see an index above its target and
                    // rewind through Reset.
                    _currentIndex = int.MaxValue;
                    return false;
                }

                #region IExtendedTreeEnumerator 成员

                public int CurrentIndex
                {
                    get { return _currentIndex; }
                }

                /// <summary>
                /// Moves backward by Reset and replay. It also resets when asked for the current
                /// index after that word's SubSegements has been read, since that enumerator cannot
                /// rewind and the context has moved past the word's start. Example: at index 5 with
                /// unread pieces, MoveTo(5) returns true at once; after its pieces were read it
                /// replays from index 0 to 5.
                /// </summary>
                public virtual bool MoveTo(int index)
                {
                    if (_currentIndex > index || (_currentIndex == index &&
                        _subSegments != null && (_subSegments as SubSegements).CurrentIndex != -1))
                    {
                        Reset();
                    }

                    if (_currentIndex < index)
                    {
                        while (this.MoveNext() && _currentIndex < index) ;
                    }

                    return _currentIndex == index;
                }
                #endregion
            }

            /// <summary>
            /// Measures words by cutting their text out of _text, so segment ranges must index into
            /// that same string.
            /// </summary>
            internal class DefaultTextSegmentMeasurer : IMeasurer
            {
                protected string _text;

                public DefaultTextSegmentMeasurer(string text)
                {
                    this._text = text;
                }

                #region IMeasurer 成员

                public virtual Size Measure(object context, object measuringTarget)
                {
                    if (measuringTarget is IGlyph)
                    {
                        return (measuringTarget as IGlyph).Measure(context);
                    }
                    else
                        if (measuringTarget is ITextSegment)
                        {
                            ITextSegment segment = (measuringTarget as ITextSegment);
                            switch ((WordAttribute)(segment.Attribute))
                            {
                                // A Suspensive segment cannot be measured and throws.
                                case WordAttribute.Suspensive:
                                    throw new NotSupportedException("Can not measure a suspensive segment.");
                                case WordAttribute.Normal:
                                case WordAttribute.WhiteSpace:
                                    // When the context is itself a measurer, the text goes through
                                    // its chain, so effect and style measurers registered there
                                    // apply.
                                    if (context is IMeasurer)
                                    {
                                        return (context as IMeasurer).Measure(context, _text.Substring(segment.Range.Start, segment.Range.Length));
                                    }
                                    return new NormalTextMeasurer().Measure(context, _text.Substring(segment.Range.Start, segment.Range.Length));
                                // Tabs throw here because their width depends on the line
                                // position; TextCompositor measures tab text with TabMeasurer in
                                // ParseTabWord instead.
                                case WordAttribute.Tab:
                                    throw new NotSupportedException("Not have enough information");
                            }

                            // Other attributes, such as NewLine, measure as Size.Empty.
                            return Size.Empty;
                        }
                        else
                        {
                            // Any other target, such as a plain string, is measured by the
                            // context's chain or as its ToString() text.
                            if (context is IMeasurer)
                            {
                                return (context as IMeasurer).Measure(context, measuringTarget);
                            }
                            else if (measuringTarget != null)
                            {
                                return new NormalTextMeasurer().Measure(context, measuringTarget.ToString());
                            }
                            else
                                return Size.Empty;
                        }
                }

                #endregion
            }

            /// <summary>
            /// Drawing counterpart of DefaultTextSegmentMeasurer; segment ranges must index into
            /// _text.
            /// </summary>
            internal class DefaultTextSegementPainter : IPainter
            {
                private string _text;

                #region Ctor

                public DefaultTextSegementPainter(string text)
                {
                    this._text = text;
                }
                #endregion

                #region IPainter 成员

                public void Draw(object context, Rectangle bounds, object paintingTarget)
                {
                    if (paintingTarget is IGlyph)
                    {
                        (paintingTarget as IGlyph).Draw(context, bounds);
                    }
                    else
                        if (paintingTarget is ITextSegment)
                        {
                            ITextSegment segment = (paintingTarget as ITextSegment);

                            switch ((WordAttribute)(segment.Attribute))
                            {
                                // Suspensive text is drawn like Normal text, unlike the measurer,
                                // which throws for it.
                                case WordAttribute.Suspensive:
                                case WordAttribute.Normal:
                                    if (context is IPainter)
                                    {
                                        (context as IPainter).Draw(context, bounds, _text.Substring(segment.Range.Start, segment.Range.Length));
                                    }
                                    else
                                        new NormalTextPainter().Draw(context, bounds, _text.Substring(segment.Range.Start, segment.Range.Length));
                                    break;
                                // Tab segments draw nothing here; WhiteSpace and NewLine match no
                                // case and draw nothing either.
                                case WordAttribute.Tab:
                                    break;
                            }
                        }
                        else
                        {
                            if (context is IPainter)
                            {
                                (context as IPainter).Draw(context, bounds, paintingTarget);
                            }
                            else if (paintingTarget != null)
                            {
                                new NormalTextPainter().Draw(context, bounds, paintingTarget.ToString());
                            }
                        }
                }

                #endregion
            }

            /// <summary>
            /// Measures text laid out one character per step: width adds each character's extent
            /// height and height takes the largest extent width. Example: 3 characters each 8 wide
            /// and 16 high give width 48 * 0.88 = 42.24, truncated to 42, and height 8.
            /// </summary>
            internal class VerticalTextMeasurer : IMeasurer
            {
                #region IMeasurer 成员

                public Size Measure(object context, object measuringTarget)
                {
                    if (measuringTarget == null) return Size.Empty;

                    string s = measuringTarget.ToString();

                    if (context is IDeviceContext)
                    {
                        Size result = Size.Empty;
                        for (int i = 0; i < s.Length; i++)
                        {
                            p.SIZE size = new p.SIZE();
                            q.GetTextExtentPoint32((context as IDeviceContext).Handle, s.Substring(i, 1), 1, ref size);
                            result.Width += size.cy;
                            if (result.Height < size.cx)
                            {
                                result.Height = size.cx;
                            }
                        }
                        // The summed width is scaled to 88 percent and truncated to int.
                        result.Width = (int)(result.Width * 0.88);
                        return result;
                    }
                    else return Size.Empty;
                }

                #endregion
            }

            /// <summary>
            /// Draws with TextOut at X = Left - Width / length and Y = Top + Height / 2. Example:
            /// bounds (100, 50, 40, 20) and a 4-character string start at (90, 60).
            /// </summary>
            internal class VerticalTextPainter : IPainter
            {
                #region IPainter 成员

                public void Draw(object context, Rectangle bounds, object paintingTarget)
                {
                    if (paintingTarget == null) return;

                    string s = paintingTarget.ToString();

                    // Returns before the division below, so an empty string never divides
                    // bounds.Width by 0.
                    if (s == null || s == string.Empty) return;

                    if (context is IDeviceContext)
                    {
                        q.TextOut((context as IDeviceContext).Handle, bounds.Left - bounds.Width / s.Length,
                            bounds.Top + bounds.Height / 2, s, s.Length);
                    }
                }

                #endregion
            }

        /// <summary>
        /// Justify stretches every line except a paragraph's last; Distribute stretches every line
        /// and centers a line that has no white space. As a LineAdjustment either value spreads
        /// lines over the page height.
        /// </summary>
        internal enum TextAdjustmentMode
        {
            None,
            Justify,
            Distribute,
        }

        /// <summary>
        /// Stored as int in ITextSegment.Attribute. PureTextWordParser produces Normal, WhiteSpace,
        /// Tab and NewLine; Suspensive is the default for a new WordInfo and is refused by
        /// DefaultTextSegmentMeasurer.
        /// </summary>
        internal enum WordAttribute
        {
            Suspensive,

            Normal,
            WhiteSpace,
            Tab,
            SoftNewLine,
            NewLine,
            ReferencedObject,
            Invalid,
        }
        #endregion
        #region Model-Mid-Ruler-Template
        /// <summary>
        /// Root of the layout result. Size.Width comes from the ruler and Size.Height is filled in
        /// by PageInfoBuilder.End; WordInfos is a flat list that lines and paragraphs refer to by
        /// index.
        /// </summary>
        internal class PageInfo
        {
            public Size Size = Size.Empty;
            public Margins Margins = Margins.Empty;

            /// <summary>
            /// The rectangle is in the object's own coordinates. Example: size 200 x 50 with
            /// margins left 10, right 10, top 5 and bottom 5 gives (10, 5, 180, 40).
            /// </summary>
            public Rectangle ClientBounds
            {
                get
                {
                    return new Rectangle(Margins.Left, Margins.Top,
                        Size.Width - Margins.Left - Margins.Right, Size.Height - Margins.Top - Margins.Bottom);
                }
            }

            /// <summary>
            /// Indexes here line up with the word indexes of the TextReader used to build the page,
            /// which lets SimpleTextRender.Draw call MoveTo with them.
            /// </summary>
            public WordInfo[] WordInfos = new WordInfo[0];
            public ParagraphInfo[] ParagraphInfos = new ParagraphInfo[0];

        }

        /// <summary>
        /// Location is relative to the page's client area; line locations inside it are relative to
        /// this paragraph's client area.
        /// </summary>
        internal class ParagraphInfo
        {
            public Point Location = Point.Empty;
            public Size Size = Size.Empty;
            public Margins Margins = Margins.Empty;

            public Rectangle ClientBounds
            {
                get
                {
                    return new Rectangle(Margins.Left, Margins.Top,
                        Size.Width - Margins.Left - Margins.Right, Size.Height - Margins.Top - Margins.Bottom);
                }
            }
            /// <summary>
            /// Span of WordInfos from the paragraph's first line through its trailing NewLine flag
            /// word; stays empty for a paragraph without lines.
            /// </summary>
            public TextRange WordRange = TextRange.Empty;
            public LineInfo[] LineInfos = new LineInfo[0];
        }

        /// <summary>
        /// Location is relative to the paragraph's client area. WordRange lists only whole words; a
        /// word split at either end of the line is described by BeforeWrap or AfterWrap instead.
        /// </summary>
        internal class LineInfo
        {
            public Point Location = Point.Empty;
            public Size Size = Size.Empty;
            public Margins Margins = Margins.Empty;

            public Rectangle ClientBounds
            {
                get
                {
                    return new Rectangle(Margins.Left, Margins.Top,
                        Size.Width - Margins.Left - Margins.Right, Size.Height - Margins.Top - Margins.Bottom);
                }
            }
            public TextRange WordRange;
            /// <summary>
            /// BeforeWrap is the piece that continues a word split at the end of the previous line;
            /// AfterWrap is the piece of a word that continues on the next line. Both null means
            /// the line holds whole words only.
            /// </summary>
            public WrapInfo BeforeWrap = null;
            public WrapInfo AfterWrap = null;
        }

        /// <summary>
        /// BreakedOffset is -1 when the split falls between segments; otherwise it indexes a
        /// character inside segment BreakedSegmentIndex. BreakedWordIndex indexes
        /// PageInfo.WordInfos.
        /// </summary>
        internal class WrapInfo
        {
            public int BreakedOffset = -1;
            public int BreakedSegmentIndex = -1;
            public Point Location = Point.Empty;
            public Size Size = Size.Empty;

            public int BreakedWordIndex = -1;
        }

        /// <summary>
        /// Location is relative to the line's client area; SegmentInfos are positioned relative to
        /// the word.
        /// </summary>
        internal class WordInfo
        {
            public Point Location = Point.Empty;
            public Size Size = Size.Empty;
            public WordAttribute Attribute = WordAttribute.Suspensive;

            public SegmentInfo[] SegmentInfos = new SegmentInfo[0];
        }

        /// <summary>
        /// One piece of a word as produced by SubSegements, positioned relative to its word.
        /// </summary>
        internal class SegmentInfo
        {
            public Point Location = Point.Empty;
            public Size Size = Size.Empty;
        }

        /// <summary>
        /// Page-wide settings read by SimplePageTemplate and TextCompositor.
        /// </summary>
        internal class SimplePageRuler
        {
            public int Width;

            /// <summary>
            /// Widths between successive tab stops, repeated as a cycle by TabMeasurer.
            /// </summary>
            public int[] TabSize = new int[] { 20 };

            public int[] LevelIndents = new int[] { 50, 100, 150 };
            /// <summary>
            /// Formats for numbered paragraphs per level; BeforeDrawParagraph passes paragraphIndex
            /// + 1 as the argument, so level 0 for paragraph index 1 gives "2. ".
            /// </summary>
            public string[] NumberingLevels = new string[]
            {
                "{0}. ", 
                "[{0}]. "
                    ,"({0}). "
            };
            public string[] BulletsLevels = new string[]
            {
                "*  ",
                "+  ",
                "-  ",
            };
            /// <summary>
            /// Null entries give a null marker, and BeforeDrawParagraph then draws nothing.
            /// </summary>
            public IGlyph[] CustomsLevels = new IGlyph[3];

            public SimplePageRuler(int width)
            {
                this.Width = width;
            }
        }

        /// <summary>
        /// Provides the Info objects TextCompositor fills, with widths taken from the ruler and
        /// margins from per-paragraph templates, and draws list markers before each paragraph.
        /// </summary>
        internal class SimplePageTemplate : ITextInfoProvider, ITextDecorationRender
        {
            /// <summary>
            /// Level indexes the ruler's LevelIndents and marker arrays, so it has to be a valid
            /// index whenever LevelStyle is not None.
            /// </summary>
            public class ParagraphTemplate
            {
                public LevelStyle LevelStyle = LevelStyle.None;
                public int Level = -1;
                public int LineLeftIndent = 0;
                public int LineRightIndent = 0;
                public Margins Margins = Margins.Empty;
            }

            private SimplePageRuler _pageRuler;
            private Hashtable _paragraphTemplates = new Hashtable();
            private ParagraphTemplate _defaultParagraphTemplate = new ParagraphTemplate();

            #region Get
            public SimplePageRuler Ruler
            {
                get { return _pageRuler; }
            }

            public ParagraphTemplate DefaultParagraphTemplate
            {
                get { return this._defaultParagraphTemplate; }
            }
            #endregion

            public Margins Margins = Margins.Empty;

            public SimplePageTemplate(SimplePageRuler pageRuler)
            {
                this._pageRuler = pageRuler;
            }

            /// <summary>
            /// Passing null removes the special template, so the paragraph falls back to the
            /// default.
            /// </summary>
            public void SetSpecialParagraphTemplate(int index, ParagraphTemplate paragraphTemplate)
            {
                if (paragraphTemplate == null)
                    _paragraphTemplates.Remove(index);
                else
                    _paragraphTemplates[index] = paragraphTemplate;
            }

            /// <summary>
            /// The default template is one shared object, so changing it affects every paragraph
            /// without a special template.
            /// </summary>
            public ParagraphTemplate QueryParagraphTemplate(int index)
            {
                if (_paragraphTemplates.Contains(index))
                {
                    return (ParagraphTemplate)_paragraphTemplates[index];
                }
                else
                    return this.DefaultParagraphTemplate;

            }

            /// <summary>
            /// Height stays 0 here; PageInfoBuilder.End sets it after all paragraphs are known.
            /// </summary>
            public PageInfo CreatePageInfo()
            {
                PageInfo pageInfo = new PageInfo();
                pageInfo.Size.Width = Ruler.Width;
                pageInfo.Margins = this.Margins;
                return pageInfo;
            }

            /// <summary>
            /// Width is the page's client width. Example: ruler width 300 with page margins 10 and
            /// 10 gives 280; a level-1 list style then adds LevelIndents[1] = 100 to the left
            /// margin, leaving a 180-wide client area when the template's own margins are 0.
            /// </summary>
            public ParagraphInfo CreateParagraphInfo(int index)
            {
                ParagraphTemplate pIndo = this.QueryParagraphTemplate(index);
                ParagraphInfo paragraphInfo = new ParagraphInfo();
                paragraphInfo.Size.Width = this.CreatePageInfo().ClientBounds.Width;
                paragraphInfo.Margins = pIndo.Margins;
                if (pIndo.LevelStyle != LevelStyle.None)
                {
                    paragraphInfo.Margins.Left += _pageRuler.LevelIndents[pIndo.Level];
                }
                return paragraphInfo;
            }

            /// <summary>
            /// Width is the paragraph's client width, and the template's line indents become left
            /// and right margins, so the line's ClientBounds shrinks by both.
            /// </summary>
            public LineInfo CreateLineInfo(int paragraphIndex, int lineIndex)
            {
                ParagraphTemplate pIndo = this.QueryParagraphTemplate(paragraphIndex);
                LineInfo lineInfo = new LineInfo();
                lineInfo.Size.Width = this.CreateParagraphInfo(paragraphIndex).ClientBounds.Width;
                lineInfo.Margins.Left = pIndo.LineLeftIndent;
                lineInfo.Margins.Right = pIndo.LineRightIndent;
                return lineInfo;
            }

            public WordInfo CreateWordInfo()
            {
                return new WordInfo();
            }

            #region ITextDecorationRender 成员

            public void BeforeDrawPage(object context, Rectangle bounds, PageInfo pageInfo)
            {
                //do nothing
            }

            public void AfterDrawPage(object context, Rectangle bounds, PageInfo pageInfo)
            {
                //do nothing
            }

            /// <summary>
            /// Draws the list marker for a paragraph: a formatted number, a bullet string or a
            /// custom glyph chosen by the template's LevelStyle and Level. With no marker it
            /// returns without drawing.
            /// </summary>
            public void BeforeDrawParagraph(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex)
            {
                ParagraphTemplate pTemplate = this.QueryParagraphTemplate(paragraphIndex);

                object marker = null;

                switch (pTemplate.LevelStyle)
                {
                    case LevelStyle.Numbering:
                        // Numbering uses the paragraph's position in the page, so paragraph index
                        // 0 gets 1.
                        marker = string.Format(_pageRuler.NumberingLevels[pTemplate.Level], paragraphIndex + 1);
                        break;
                    case LevelStyle.Bullets:
                        marker = _pageRuler.BulletsLevels[pTemplate.Level];
                        break;
                    case LevelStyle.Customs:
                        marker = _pageRuler.CustomsLevels[pTemplate.Level];
                        break;
                    case LevelStyle.None:
                        break;
                }

                if (marker == null)
                {
                    return;
                }

                Graphics32 graphic = null;
                Font32 font = null;
                Rectangle r = Rectangle.Empty;
                if (marker is IGlyph)
                {
                    r.Size = (marker as IGlyph).Measure(context);
                }
                else
                {
                    if (!(context is IDeviceContext))
                    {
                        //Returns if context can not draw the marker
                        return;
                    }

                    // Text markers are sized from the first line's height, or from the paragraph's
                    // client height when it has no lines.
                    int height = pageInfo.ParagraphInfos[paragraphIndex].LineInfos.Length == 0 ?
                        pageInfo.ParagraphInfos[paragraphIndex].ClientBounds.Height : pageInfo.ParagraphInfos[paragraphIndex].LineInfos[0].Size.Height;

                    graphic = Graphics32.FromHdc((context as IDeviceContext).Handle);
                    // Font size is half that height, using integer division.
                    font = new Font32("Arial", height / 2);
                    r.Size = graphic.MeasureStringSingleLine(marker.ToString(), font);

                }
                // Places the marker so its right edge sits at bounds.X plus the level's indent.
                // Example: bounds.X 10, indent 50 and marker width 20 give X 40.
                r.X = bounds.X - r.Width + Ruler.LevelIndents[pTemplate.Level];
                r.Y = bounds.Y;
                // With lines present, the marker's bottom is aligned with the first line's bottom;
                // otherwise it stays at the paragraph's top.
                if (pageInfo.ParagraphInfos[paragraphIndex].LineInfos.Length != 0)
                {
                    LineInfo lInfo = pageInfo.ParagraphInfos[paragraphIndex].LineInfos[0];
                    r.Y += lInfo.Location.Y;
                    r.Y += (lInfo.Size.Height - r.Size.Height);
                }

                if (marker is IGlyph)
                {
                    (marker as IGlyph).Draw(context, r);
                }
                else
                {
                    // The font and graphics created for a text marker are disposed right after
                    // drawing.
                    graphic.DrawStringSingleLineAtPoint(marker.ToString(), font, r.Location, 0, Color.Black);
                    font.Dispose();
                    graphic.Dispose();
                }
            }

            public void AfterDrawParagraph(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex)
            {
                //do nothing
            }

            public void BeforeDrawLine(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int currentLineIndex)
            {
                //do nothing
            }

            public void AfterDrawLine(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int currentLineIndex)
            {
                //do nothing
            }

            public void BeforeDrawWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int wordIndex)
            {
                //do nothing
            }

            public void AfterDrawWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int wordIndex)
            {
                //do nothing
            }

            public void BeforeDrawWrapedWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, bool isBefore)
            {
                //do nothing
            }

            public void AfterDrawWrapedWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, bool isBefore)
            {
                //do nothing
            }
            #endregion
        }

        /// <summary>
        /// Kind of paragraph marker; each non-None value selects one of the ruler's per-level
        /// arrays.
        /// </summary>
        internal enum LevelStyle
        {
            None,
            Numbering,
            Bullets,
            Customs,
        }

        #region Interface-ITextInfoProvider
        /// <summary>
        /// Supplies the blank Info objects that PageInfoBuilder fills; the indexes let an
        /// implementation vary widths and margins per paragraph and line.
        /// </summary>
        internal interface ITextInfoProvider
        {
            PageInfo CreatePageInfo();

            ParagraphInfo CreateParagraphInfo(int paragraphIndex);

            LineInfo CreateLineInfo(int paragraphIndex, int lineIndex);

            WordInfo CreateWordInfo();
        }
        #endregion
        #region Interface-ITextDecorationRender

        /// <summary>
        /// Hooks SimpleTextRender.Draw calls around each page, paragraph, line, whole word and
        /// split piece; isBefore is true for the BeforeWrap piece at a line's start and false for
        /// the AfterWrap piece at its end.
        /// </summary>
        internal interface ITextDecorationRender
        {
            void BeforeDrawPage(object context, Rectangle bounds, PageInfo pageInfo);

            void AfterDrawPage(object context, Rectangle bounds, PageInfo pageInfo);

            void BeforeDrawParagraph(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex);

            void AfterDrawParagraph(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex);

            void BeforeDrawLine(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int currentLineIndex);

            void AfterDrawLine(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int currentLineIndex);

            void BeforeDrawWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int wordIndex);

            void AfterDrawWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int wordIndex);

            void BeforeDrawWrapedWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, bool isBefore);

            void AfterDrawWrapedWord(object context, Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, bool isBefore);
        }
        #endregion

        #region Model-Mid-Assemble

        /// <summary>
        /// Turns a TextReader's words into a PageInfo. Each word is measured, placed at a running X
        /// offset and moved to a new line when it does not fit, and newline words start a new
        /// paragraph; _breaker lets normal words be split across lines.
        /// </summary>
        internal class TextCompositor
        {
            private IMeasurer _measurer;
            private ITextInfoProvider _provider;
            private ITextBreaker _breaker;

            /// <summary>
            /// When false, newline words become white space on the same line instead of starting
            /// paragraphs.
            /// </summary>
            public bool MultiLine = true;
            /// <summary>
            /// When false, NeedWrap always returns false and no word is split, so each paragraph
            /// stays on one line.
            /// </summary>
            public bool DoWrap = true;
            /// <summary>
            /// When true, a word is placed even if it overflows, and the line breaks before the
            /// next word; when false, the line breaks before a word that would overflow.
            /// </summary>
            public bool WrapGreedily = false;

            public TextCompositor(ITextInfoProvider provider, IMeasurer measurer, ITextBreaker breaker)
            {
                _provider = provider;
                _measurer = measurer;
                _breaker = breaker;
            }

            #region Class-PageInfoBuilder

            /// <summary>
            /// Collects words, lines and paragraphs in order. LineInfo and ParagraphInfo are the
            /// ones being filled; NewLine, BreakLine and NewParagraph close them, compute heights
            /// and Y positions, and open fresh ones from the provider. Word indexes everywhere
            /// refer to _wordInfos, which becomes PageInfo.WordInfos.
            /// </summary>
            protected class PageInfoBuilder
            {
                private ITextInfoProvider _provider;
                private IMeasurer _measurer;
                private Object _context;

                public PageInfoBuilder(ITextInfoProvider provider, Object context, IMeasurer measurer)
                {
                    this._provider = provider;
                    this._context = context;
                    this._measurer = measurer;
                }

                public PageInfo PageInfo = null;
                public ParagraphInfo ParagraphInfo = null;
                public LineInfo LineInfo = null;
                private ArrayList _paragraphInfos = new ArrayList();
                private ArrayList _lineInfos = new ArrayList();
                private ArrayList _wordInfos = new ArrayList();

                /// <summary>
                /// True until a word lands on the current line; NeedWrap never wraps before the
                /// first word of a line, and AddWhiteSpace drops white space at the start of a
                /// continuation line.
                /// </summary>
                public bool IsEmptyLine = true;

                /// <summary>
                /// Closes the current line: its word span ends at the current word count, and its
                /// height is the tallest word plus its margins. Example: words 16 and 20 high with
                /// margins 2 and 2 give a height of 24.
                /// </summary>
                public void NewLine()
                {
                    this.LineInfo.WordRange.Length = _wordInfos.Count - this.LineInfo.WordRange.Start;
                    if (this.LineInfo.WordRange.Length < 0)
                    {
                        this.LineInfo.WordRange.Length = 0;
                    }

                    // A line that begins with a continuing piece of a split word starts from that
                    // piece's height.
                    int height = this.LineInfo.BeforeWrap == null ? 0 :
                        this.LineInfo.BeforeWrap.Size.Height;

                    for (int i = this.LineInfo.WordRange.Start;
                         i < this.LineInfo.WordRange.Start + this.LineInfo.WordRange.Length; i++)
                    {
                        if ((_wordInfos[i] as WordInfo).Size.Height > height)
                        {
                            height = (_wordInfos[i] as WordInfo).Size.Height;
                        }
                    }

                    this.LineInfo.Size.Height = height + this.LineInfo.Margins.Top + this.LineInfo.Margins.Bottom;

                    _lineInfos.Add(this.LineInfo);

                    // The new line is asked for with the index of the paragraph being built and
                    // its own index within that paragraph.
                    this.LineInfo = _provider.CreateLineInfo(_paragraphInfos.Count, _lineInfos.Count);
                    // Lines stack downward inside the paragraph. Example: line heights 18 and 22
                    // put the second line at Y 18 and the third at 40.
                    LineInfo.Location.Y = _lineInfos.Count == 0 ? 0 :
                        (_lineInfos[_lineInfos.Count - 1] as LineInfo).Location.Y + (_lineInfos[_lineInfos.Count - 1] as LineInfo).Size.Height;
                    LineInfo.Size.Width = this.ParagraphInfo.ClientBounds.Width;
                    LineInfo.WordRange.Start = _wordInfos.Count;
                    this.IsEmptyLine = true;
                }

                /// <summary>
                /// wrapInfos holds pairs: the first of each pair ends the current line as its
                /// AfterWrap, the second starts the next line as its BeforeWrap. Both point at the
                /// word added last, the one being split.
                /// </summary>
                public void BreakLine(WrapInfo[] wrapInfos)
                {
                    for (int i = 0; i < wrapInfos.Length; i += 2)
                    {
                        // The split word is the last one added, so it is left out of the line's
                        // whole-word span.
                        this.LineInfo.WordRange.Length = _wordInfos.Count - this.LineInfo.WordRange.Start - 1;
                        if (this.LineInfo.WordRange.Length < 0)
                        {
                            this.LineInfo.WordRange.Length = 0;
                        }

                        this.LineInfo.AfterWrap = wrapInfos[i];
                        this.LineInfo.AfterWrap.BreakedWordIndex = _wordInfos.Count - 1;

                        int height = this.LineInfo.BeforeWrap == null ? 0 :
                            this.LineInfo.BeforeWrap.Size.Height;

                        for (int j = this.LineInfo.WordRange.Start;
                             j < this.LineInfo.WordRange.Start + this.LineInfo.WordRange.Length; j++)
                        {
                            if ((_wordInfos[j] as WordInfo).Size.Height > height)
                            {
                                height = (_wordInfos[j] as WordInfo).Size.Height;
                            }
                        }

                        // A line's height also covers the piece of the split word at its end.
                        if (height < this.LineInfo.AfterWrap.Size.Height)
                        {
                            height = this.LineInfo.AfterWrap.Size.Height;
                        }
                        this.LineInfo.Size.Height = height + this.LineInfo.Margins.Top + this.LineInfo.Margins.Bottom;

                        _lineInfos.Add(this.LineInfo);

                        this.LineInfo = _provider.CreateLineInfo(_paragraphInfos.Count, _lineInfos.Count);
                        LineInfo.Location.Y = _lineInfos.Count == 0 ? 0 :
                            (_lineInfos[_lineInfos.Count - 1] as LineInfo).Location.Y +
                            (_lineInfos[_lineInfos.Count - 1] as LineInfo).Size.Height;
                        LineInfo.Size.Width = this.ParagraphInfo.ClientBounds.Width;
                        LineInfo.WordRange.Start = _wordInfos.Count;
                        // The next line begins with the rest of the split word, so its whole words
                        // start after it.
                        LineInfo.BeforeWrap = wrapInfos[i + 1];
                        LineInfo.BeforeWrap.BreakedWordIndex = _wordInfos.Count - 1;
                    }

                    // A line that begins with a continuing piece already has content.
                    this.IsEmptyLine = this.LineInfo.BeforeWrap == null;
                }

                /// <summary>
                /// Closes the current paragraph: flushes a non-empty line, sums line heights,
                /// appends a NewLine flag word and opens the next paragraph below it.
                /// </summary>
                public void NewParagraph()
                {
                    if (this.IsEmptyLine == false)
                    {
                        this.NewLine();
                    }

                    this.ParagraphInfo.LineInfos =
                        (LineInfo[])_lineInfos.ToArray(typeof(LineInfo));
                    _lineInfos.Clear();

                    int height = 0;
                    for (int i = 0; i < this.ParagraphInfo.LineInfos.Length; i++)
                    {
                        height += this.ParagraphInfo.LineInfos[i].Size.Height;
                    }

                    // A paragraph without lines still takes the height of one measured space.
                    if (this.ParagraphInfo.LineInfos.Length == 0)
                    {
                        height = _measurer.Measure(_context, " ").Height;
                    }

                    this.ParagraphInfo.Size.Height = height + this.ParagraphInfo.Margins.Top + this.ParagraphInfo.Margins.Bottom;

                    // The flag word stands for the newline item the reader yielded, keeping
                    // WordInfos indexes aligned with reader indexes. When End closes a last
                    // paragraph that has no newline, this adds a flag word with no reader item
                    // behind it.
                    WordInfo flagInfo = _provider.CreateWordInfo();
                    flagInfo.Attribute = WordAttribute.NewLine;
                    _wordInfos.Add(flagInfo);

                    // The paragraph's span runs from its first line's first word through the flag
                    // word.
                    if (this.ParagraphInfo.LineInfos.Length != 0)
                    {
                        this.ParagraphInfo.WordRange = new TextRange(this.ParagraphInfo.LineInfos[0].WordRange.Start,
                            _wordInfos.Count - this.ParagraphInfo.LineInfos[0].WordRange.Start);
                    }

                    _paragraphInfos.Add(this.ParagraphInfo);

                    this.ParagraphInfo = _provider.CreateParagraphInfo(_paragraphInfos.Count);
                    ParagraphInfo.Size.Width = this.PageInfo.ClientBounds.Width;
                    // Paragraphs stack downward: the next starts where the previous one's height
                    // ends.
                    ParagraphInfo.Location.Y = (_paragraphInfos[_paragraphInfos.Count - 1] as ParagraphInfo).Location.Y +
                        (_paragraphInfos[_paragraphInfos.Count - 1] as ParagraphInfo).Size.Height;

                    // The pending LineInfo is reused for the new paragraph, and its Y restarts at
                    // 0 because line positions are relative to their paragraph.
                    LineInfo.Location.Y = 0;
                    LineInfo.Size.Width = this.ParagraphInfo.ClientBounds.Width;
                    LineInfo.WordRange.Start = _wordInfos.Count;
                }

                public void AddWord(WordInfo word)
                {
                    this.IsEmptyLine = false;
                    _wordInfos.Add(word);
                }

                /// <summary>
                /// White space at the start of a continuation line is stored, keeping indexes
                /// aligned, but the line's span is moved past it so it takes no room; on a
                /// paragraph's first line it is kept as a normal word.
                /// </summary>
                public void AddWhiteSpace(WordInfo word)
                {
                    if (this.IsEmptyLine && _lineInfos.Count != 0)
                    {
                        _wordInfos.Add(word);
                        LineInfo.WordRange.Start = _wordInfos.Count;
                    }
                    else
                    {
                        this.AddWord(word);
                    }
                }

                /// <summary>
                /// Must run before any word is added; Build calls it first.
                /// </summary>
                public void Begin()
                {
                    this.PageInfo = _provider.CreatePageInfo();
                    this.ParagraphInfo = _provider.CreateParagraphInfo(0);
                    ParagraphInfo.Size.Width = this.PageInfo.ClientBounds.Width;
                    this.LineInfo = _provider.CreateLineInfo(0, 0);
                    LineInfo.Size.Width = this.ParagraphInfo.ClientBounds.Width;
                }

                /// <summary>
                /// Closes a pending paragraph, copies the lists into PageInfo, sums paragraph
                /// heights plus page margins, and clears the builder's state.
                /// </summary>
                public void End()
                {
                    if (_lineInfos.Count != 0 || this.IsEmptyLine == false)
                    {
                        this.NewParagraph();
                    }

                    PageInfo.WordInfos = (WordInfo[])_wordInfos.ToArray(typeof(WordInfo));

                    PageInfo.ParagraphInfos = (ParagraphInfo[])_paragraphInfos.ToArray(typeof(ParagraphInfo));

                    int height = 0;
                    for (int i = 0; i < this.PageInfo.ParagraphInfos.Length; i++)
                    {
                        height += this.PageInfo.ParagraphInfos[i].Size.Height;
                    }

                    this.PageInfo.Size.Height = height + this.PageInfo.Margins.Top + this.PageInfo.Margins.Bottom;

                    this.ParagraphInfo = null;
                    this.LineInfo = null;
                    _paragraphInfos.Clear();
                    _lineInfos.Clear();
                    _wordInfos.Clear();

                    this.IsEmptyLine = true;
                }
            }
            #endregion

            /// <summary>
            /// Walks the reader to its end, leaving CurrentIndex at int.MaxValue;
            /// SimpleTextRender.Draw's MoveTo calls then rewind it through Reset, which needs an
            /// ISnapedable context. width is the client width of the line being filled and
            /// currentOffset the X where the next word goes; both restart whenever a line or
            /// paragraph starts.
            /// </summary>
            public PageInfo Build(Object context, TextReader reader)
            {
                PageInfoBuilder builder = new PageInfoBuilder(_provider, context, _measurer);

                builder.Begin();
                int width = builder.LineInfo.ClientBounds.Width;

                int currentOffset = 0;
                while (reader.MoveNext())
                {
                    bool handled = false;
                    if (reader.Current is ITextSegment)
                    {
                        ITextSegment textSegment = reader.Current as ITextSegment;
                        switch ((WordAttribute)textSegment.Attribute)
                        {
                            case WordAttribute.NewLine:
                                // In single-line mode a newline becomes a white-space word of
                                // attribute NewLine placed at the current offset; its pieces are
                                // measured, but its Size is left empty, so it does not move
                                // currentOffset.
                                if (!this.MultiLine)
                                {
                                    WordInfo whiteSpace = _provider.CreateWordInfo();

                                    whiteSpace.Attribute = WordAttribute.NewLine;
                                    whiteSpace.Location.X = currentOffset;
                                    Size size;
                                    bool unitSegment;
                                    whiteSpace.SegmentInfos = ParseWord(context, reader.Expand(), out size, out unitSegment);
                                    builder.AddWhiteSpace(whiteSpace);
                                }
                                else
                                {
                                    builder.NewParagraph();
                                    width = builder.LineInfo.ClientBounds.Width;
                                    currentOffset = 0;
                                }
                                break;
                            // Tabs are measured at currentOffset, so their width reaches the next
                            // stop counted from the line's start.
                            case WordAttribute.Tab:
                                WordInfo tab = _provider.CreateWordInfo();
                                tab.Attribute = WordAttribute.Tab;
                                Size tabSize;
                                bool tabUnit;
                                tab.SegmentInfos = ParseTabWord(context, reader.Expand(), out tabSize, out tabUnit, currentOffset);

                                tab.Size = tabSize;
                                if (this.NeedWrap(builder.IsEmptyLine, width, currentOffset, tab.Size.Width))
                                {
                                    builder.NewLine();
                                    width = builder.LineInfo.ClientBounds.Width;
                                    currentOffset = 0;
                                }

                                tab.Location.X = currentOffset;
                                currentOffset += tab.Size.Width;

                                builder.AddWord(tab);
                                break;
                            case WordAttribute.Normal:
                            case WordAttribute.WhiteSpace:
                                WordInfo word = _provider.CreateWordInfo();

                                if (reader.Current is ITextSegment)
                                {
                                    word.Attribute = (WordAttribute)(reader.Current as ITextSegment).Attribute;
                                }

                                IExtendedTreeEnumerator subReader = reader.Expand();

                                if (subReader == null)
                                {
                                    Size size = this._measurer.Measure(context, reader.Current);
                                    if (this.NeedWrap(builder.IsEmptyLine, width, currentOffset, size.Width))
                                    {
                                        builder.NewLine();
                                        width = builder.LineInfo.ClientBounds.Width;
                                        currentOffset = 0;
                                    }

                                    word.Size = size;

                                    word.Location.X = currentOffset;
                                    currentOffset += word.Size.Width;

                                    builder.AddWord(word);
                                }
                                else
                                {
                                    // With DefaultBreaker, CanBreak(segment, false) is false and
                                    // CanBreak(segment, true) is true, so this branch runs for
                                    // every Normal word when DoWrap is on and WrapGreedily is off.
                                    if (word.Attribute == WordAttribute.Normal && DoWrap && _breaker != null &&
                                        (_breaker.CanBreak(reader.Current as ITextSegment, false) ||
                                        (_breaker.CanBreak(reader.Current as ITextSegment, true) && WrapGreedily == false)))
                                    {
                                        int availableWidth = width - currentOffset;
                                        // The last argument is !CanBreak(segment, IsEmptyLine);
                                        // with DefaultBreaker it is true when the current line
                                        // already holds words.
                                        BreakWord(context, subReader, ref word, ref availableWidth, builder,
                                            !_breaker.CanBreak(reader.Current as ITextSegment, builder.IsEmptyLine));
                                        // BreakWord may have opened new lines, so the width and
                                        // the offset are read back from the builder and the
                                        // remaining width.
                                        width = builder.LineInfo.ClientBounds.Width;
                                        currentOffset = width - availableWidth;
                                    }
                                    else
                                    {
                                        Size size;
                                        bool oneSegment;
                                        word.SegmentInfos = ParseWord(context, subReader, out size, out oneSegment);

                                        // A white-space word that overflows does not start a new
                                        // line unless its last piece is a glyph; it stays at the
                                        // end of the line instead.
                                        if (this.NeedWrap(builder.IsEmptyLine, width, currentOffset, size.Width) &&
                                            ((word.Attribute == WordAttribute.WhiteSpace) == false | oneSegment))
                                        {
                                            builder.NewLine();
                                            width = builder.LineInfo.ClientBounds.Width;
                                            currentOffset = 0;
                                        }

                                        word.Size = size;

                                        word.Location.X = currentOffset;
                                        currentOffset += word.Size.Width;
                                        if (word.Attribute == WordAttribute.WhiteSpace)
                                        {
                                            builder.AddWhiteSpace(word);
                                            // White space dropped at the start of a continuation
                                            // line leaves the line empty, so the next word starts
                                            // at 0.
                                            if (builder.IsEmptyLine)
                                            {
                                                currentOffset = 0;
                                            }
                                        }
                                        else
                                        {
                                            builder.AddWord(word);
                                        }
                                    }
                                }
                                break;
                            // Referenced objects and glyphs are measured whole and placed like a
                            // single word.
                            case WordAttribute.ReferencedObject:
                                handled = true;
                                break;
                        }
                    }
                    else if (reader.Current is IGlyph)
                    {
                        handled = true;
                    }

                    // The whole item is measured with the compositor's measurer and wrapped by the
                    // same rule as other words.
                    if (handled)
                    {
                        WordInfo referencedObject = _provider.CreateWordInfo();
                        if (reader.Current is ITextSegment)
                        {
                            referencedObject.Attribute = (WordAttribute)(reader.Current as ITextSegment).Attribute;
                        }
                        referencedObject.Size = _measurer.Measure(context, reader.Current);

                        if (this.NeedWrap(builder.IsEmptyLine, width, currentOffset, referencedObject.Size.Width))
                        {
                            builder.NewLine();
                            width = builder.LineInfo.ClientBounds.Width;
                            currentOffset = 0;
                        }
                        referencedObject.Location.X = currentOffset;
                        currentOffset += referencedObject.Size.Width;
                        builder.AddWord(referencedObject);
                    }

                }
                builder.End();
                return builder.PageInfo;
            }

            /// <summary>
            /// Example with WrapGreedily off: line width 100, offset 80 and a 30-wide word give 110
            /// &gt; 100 on a non-empty line, so a new line starts; on an empty line the word stays
            /// even when it is wider than the line.
            /// </summary>
            private bool NeedWrap(bool isEmptyLine, int lineWidth, int currentOffset, int widthIncrement)
            {
                bool needWrap = this.DoWrap;
                if (needWrap)
                {
                    if (this.WrapGreedily)
                    {
                        needWrap = lineWidth < currentOffset;
                    }
                    else
                    {
                        needWrap = lineWidth < currentOffset + widthIncrement & !isEmptyLine;
                    }
                }
                return needWrap;
            }

            /// <summary>
            /// Lays the pieces left to right: width is their sum and height the tallest piece.
            /// oneSegment ends up true only when the last piece is a glyph.
            /// </summary>
            protected SegmentInfo[] ParseWord(object context, IExtendedTreeEnumerator subReader,
                out Size size, out bool oneSegment)
            {
                oneSegment = false;
                size = Size.Empty;

                ArrayList segmentInfos = new ArrayList();
                while ((subReader.MoveNext()))
                {
                    oneSegment = subReader.Current is IGlyph;

                    SegmentInfo segmentInfo = new SegmentInfo();
                    segmentInfo.Size = _measurer.Measure(context, subReader.Current);
                    segmentInfo.Location.X = size.Width;
                    size.Width += segmentInfo.Size.Width;
                    if (size.Height < segmentInfo.Size.Height)
                    {
                        size.Height = segmentInfo.Size.Height;
                    }
                    segmentInfos.Add(segmentInfo);
                }
                return (SegmentInfo[])segmentInfos.ToArray(typeof(SegmentInfo));
            }

            /// <summary>
            /// Like ParseWord, but text pieces are measured as tab runs with TabMeasurer, using the
            /// template's ruler stops when the provider is a SimplePageTemplate and the default {
            /// 20 } otherwise.
            /// </summary>
            protected SegmentInfo[] ParseTabWord(object context, IExtendedTreeEnumerator subReader,
                out Size size, out bool oneSegment, int currentWidth)
            {
                oneSegment = false;
                size = Size.Empty;

                ArrayList segmentInfos = new ArrayList();
                while ((subReader.MoveNext()))
                {
                    oneSegment = subReader.Current is IGlyph;

                    SegmentInfo segmentInfo = new SegmentInfo();
                    // Each text piece is measured from the same currentWidth; glyph pieces go
                    // through the ordinary measurer.
                    segmentInfo.Size = (subReader.Current is ITextSegment) ? new TabMeasurer(currentWidth, (this._provider is SimplePageTemplate)
                        ? (this._provider as SimplePageTemplate).Ruler.TabSize : new SimplePageRuler(0).TabSize).
                            Measure(context, new string('\t', (subReader.Current as ITextSegment).Range.Length)) : _measurer.Measure(context, subReader.Current);
                    segmentInfo.Location.X = size.Width;
                    size.Width += segmentInfo.Size.Width;
                    if (size.Height < segmentInfo.Size.Height)
                    {
                        size.Height = segmentInfo.Size.Height;
                    }
                    segmentInfos.Add(segmentInfo);
                }
                return (SegmentInfo[])segmentInfos.ToArray(typeof(SegmentInfo));
            }

            /// <summary>
            /// Places a Normal word piece by piece, splitting it across lines where it does not
            /// fit. When the last flag is false the word is added at once; when true, it is added
            /// once a piece first overflows, after a new line has been opened, or at the end. Each
            /// split hands BreakLine a WrapInfo pair, and availableWidth returns what is left on
            /// the final line.
            /// </summary>
            protected void BreakWord(object context, IExtendedTreeEnumerator subReader,
                ref WordInfo wordInfo, ref int availableWidth, PageInfoBuilder builder, bool currentLineIsEmpty)
            {
                Size size = Size.Empty;
                int segmentIndex = -1;
                ArrayList segmentInfos = new ArrayList();
                bool isNewLine = true;
                int wrapCount = 0;

                // With the flag false the word is added before any split, so the line it starts on
                // holds it as the split word.
                if (currentLineIsEmpty == false)
                {
                    builder.AddWord(wordInfo);
                }

                while (subReader.MoveNext())
                {
                    segmentIndex++;
                    SegmentInfo segmentInfo = new SegmentInfo();
                    segmentInfos.Add(segmentInfo);
                    segmentInfo.Size = _measurer.Measure(context, subReader.Current);
                    wordInfo.Size.Width += segmentInfo.Size.Width;
                    if (wordInfo.Size.Height < segmentInfo.Size.Height)
                    {
                        wordInfo.Size.Height = segmentInfo.Size.Height;
                    }

                    segmentInfo.Location.X = size.Width;
                    // While the flag is still true, the first overflow moves the whole word to a
                    // fresh line instead of splitting it on the current one; the flag is then
                    // cleared so this happens at most once.
                    if (size.Width + segmentInfo.Size.Width > availableWidth & currentLineIsEmpty)
                    {
                        builder.NewLine();
                        availableWidth = builder.LineInfo.ClientBounds.Width;

                        currentLineIsEmpty = false;
                        builder.AddWord(wordInfo);
                        wrapCount++;
                    }

                    if (size.Width + segmentInfo.Size.Width > availableWidth)
                    {
                        // A glyph cannot be split, so the line breaks before it, unless it already
                        // starts a line, and it is placed whole.
                        if ((subReader.Current is ITextSegment) == false)
                        {
                            if (isNewLine == false)
                            {
                                WrapInfo before = new WrapInfo();
                                before.BreakedSegmentIndex = segmentIndex - 1;
                                before.Size = size;
                                if (builder.LineInfo.BeforeWrap != null)
                                {
                                    builder.LineInfo.BeforeWrap.Size = size;
                                }

                                WrapInfo after = new WrapInfo();
                                after.BreakedSegmentIndex = segmentIndex;
                                builder.BreakLine(new WrapInfo[] { before, after });
                                wrapCount++;

                                size = Size.Empty;
                                availableWidth = builder.LineInfo.ClientBounds.Width;
                                segmentInfo.Location.X = 0;
                            }
                            size.Width += segmentInfo.Size.Width;
                            if (size.Height < segmentInfo.Size.Height)
                            {
                                size.Height = segmentInfo.Size.Height;
                            }
                            isNewLine = false;
                        }
                        else
                        {
                            // A text piece is split with BreakSegment, repeatedly, until its
                            // remainder fits on the current line.
                            ITextSegment segment = subReader.Current as ITextSegment;
                            int offset = 0;
                            int length;
                            Size breakSize;
                            while (this.BreakSegment(context, segment, availableWidth, isNewLine, offset,
                                out length, out breakSize))
                            {
                                // Nothing fits at this point, so the line breaks before the piece
                                // and the whole piece is retried on the new line.
                                if (length == 0)
                                {
                                    WrapInfo before = new WrapInfo();
                                    before.BreakedSegmentIndex = segmentIndex - 1;
                                    before.Size = size;
                                    if (builder.LineInfo.BeforeWrap != null)
                                    {
                                        builder.LineInfo.BeforeWrap.Size = size;
                                    }

                                    WrapInfo after = new WrapInfo();
                                    after.BreakedSegmentIndex = segmentIndex;
                                    builder.BreakLine(new WrapInfo[] { before, after });
                                    wrapCount++;

                                    size = Size.Empty;
                                    availableWidth = builder.LineInfo.ClientBounds.Width;
                                    segmentInfo.Location.X = 0;
                                    isNewLine = true;
                                }
                                else
                                {
                                    // The split falls inside the piece: the fitting part ends the
                                    // line at character offset - 1, and the next line resumes at
                                    // offset, or at the next piece when the piece is used up.
                                    offset += length;
                                    size.Width += breakSize.Width;
                                    if (size.Height < breakSize.Height)
                                    {
                                        size.Height = breakSize.Height;
                                    }

                                    WrapInfo before = new WrapInfo();
                                    before.BreakedSegmentIndex = segmentIndex;
                                    before.BreakedOffset = offset - 1;
                                    before.Size = size;
                                    if (builder.LineInfo.BeforeWrap != null)
                                    {
                                        builder.LineInfo.BeforeWrap.Size = size;
                                    }

                                    WrapInfo after = new WrapInfo();
                                    if (offset < segment.Range.Length)
                                    {
                                        after.BreakedSegmentIndex = segmentIndex;
                                        after.BreakedOffset = offset;
                                    }
                                    else
                                    {
                                        after.BreakedSegmentIndex = segmentIndex + 1;
                                    }

                                    builder.BreakLine(new WrapInfo[] { before, after });
                                    wrapCount++;

                                    size = Size.Empty;
                                    availableWidth = builder.LineInfo.ClientBounds.Width;
                                    isNewLine = true;
                                }
                            }
                            // The part of the piece that fits on the last line counts toward that
                            // line's width.
                            if (length != 0)
                            {
                                size.Width += breakSize.Width;
                                if (size.Height < breakSize.Height)
                                {
                                    size.Height = breakSize.Height;
                                }

                                isNewLine = false;
                            }
                        }
                    }
                    else
                    {
                        // A piece that fits is simply added to the current line's part of the
                        // word.
                        size.Width += segmentInfo.Size.Width;
                        if (size.Height < segmentInfo.Size.Height)
                        {
                            size.Height = segmentInfo.Size.Height;
                        }
                        builder.IsEmptyLine = false;
                    }
                }

                // If the word ended exactly at a split, the last line's empty continuation is
                // dropped and the line counts as empty again; otherwise the continuation's width
                // is recorded and taken from the space left.
                if (builder.LineInfo.BeforeWrap != null && wrapCount != 0)
                {
                    if (isNewLine)
                    {
                        builder.LineInfo.BeforeWrap = null;
                        builder.IsEmptyLine = true;
                    }
                    else
                    {
                        builder.LineInfo.BeforeWrap.Size = size;
                        availableWidth = availableWidth - size.Width;
                    }
                }
                else
                {
                    availableWidth = availableWidth - size.Width;
                }

                // Piece positions recorded here are what DrawWord and DrawBreakedWord use to place
                // each piece.
                wordInfo.SegmentInfos = (SegmentInfo[])segmentInfos.ToArray(typeof(SegmentInfo));

                // The flag is still true only if nothing overflowed, so the word is added to the
                // current line unsplit.
                if (currentLineIsEmpty == true)
                {
                    builder.AddWord(wordInfo);
                }
            }

            /// <summary>
            /// Finds how much of a segment, starting at offset, fits in width. It returns true when
            /// a split is needed, with length and size of the part that fits, and false when the
            /// whole remainder fits, with its length and size. Example with DefaultBreaker, 10-wide
            /// characters, width 25 and five characters: prefixes of 10 and 20 fit, 30 does not, so
            /// it returns true with length 2.
            /// </summary>
            protected bool BreakSegment(object context, ITextSegment segment, int width, bool allowOneChar, int offset,
                out int length, out Size size)
            {
                size = Size.Empty;
                length = 0;

                while (offset + length < segment.Range.Length)
                {
                    // Each candidate end comes from the breaker, and the text is measured from
                    // offset to that end, not by adding up increments.
                    int position = _breaker.FindBreakablePosition(segment, offset + length + 1, true, allowOneChar);
                    if (position < 0 && position > segment.Range.Length)
                    {
                        position = segment.Range.Length;
                    }

                    int increment = position - offset;
                    Size s = _measurer.Measure(context,
                            new PureTextSegment(new TextRange(segment.Range.Start + offset, increment),
                            segment.Attribute));

                    // Without greedy wrapping, the first candidate that does not fit ends the
                    // search and the previous candidate is the result.
                    if (this.WrapGreedily == false)
                    {
                        if (s.Width > width)
                        {
                            // When nothing fits and allowOneChar is set, the first candidate is
                            // taken anyway, so an empty line still makes progress.
                            if (length == 0 & allowOneChar)
                            {
                                length = increment;
                                size = s;
                            }
                            return true;
                        }
                    }
                    length = increment;
                    size = s;

                    // With greedy wrapping the overflowing candidate is kept as the result, so the
                    // line takes one step more than fits.
                    if (this.WrapGreedily)
                    {
                        if (size.Width > width)
                        {
                            return true;
                        }
                    }


                }
                return false;
            }


        }

        /// <summary>
        /// Positions words inside their lines after TextCompositor has measured them.
        /// LayoutHorizontal sets X positions from alignment or stretching and each word's Y inside
        /// its line; LayoutVertical optionally spreads lines over the page height and aligns pieces
        /// inside words.
        /// </summary>
        internal class TextAlignmentor
        {
            public TextAlignmentor(AlignVertical wordAlignment, TextAdjustmentMode wordAdjustment, AlignHorizontal lineAlignment, TextAdjustmentMode lineAdjustment)
            {
                LineAlginment = lineAlignment;
                WordAlginment = wordAlignment;
                WordAdjustment = wordAdjustment;
                LineAdjustment = lineAdjustment;
            }

            public TextAdjustmentMode WordAdjustment;
            public TextAdjustmentMode LineAdjustment;

            /// <summary>
            /// Defaults that the constructor always overwrites.
            /// </summary>
            public AlignHorizontal LineAlginment = AlignHorizontal.Right;
            public AlignVertical WordAlginment = AlignVertical.Bottom;
            /// <summary>
            /// NotSet means pieces inside words use WordAlginment.
            /// </summary>
            protected AlignVertical SegmentAlginment = AlignVertical.NotSet;

            #region Method
            /// <summary>
            /// Horizontal layout runs first; vertical layout may move paragraphs and lines but
            /// leaves word X positions alone.
            /// </summary>
            public virtual void Layout(PageInfo pageInfo)
            {
                if (pageInfo == null) return;

                this.LayoutHorizontal(pageInfo);
                this.LayoutVertical(pageInfo);
            }

            /// <summary>
            /// For each line, computes the free width and either hands it out to white-space words
            /// (stretching) or shifts the whole line (alignment), then places the BeforeWrap piece,
            /// the whole words and the AfterWrap piece from left to right.
            /// </summary>
            protected virtual void LayoutHorizontal(PageInfo pageInfo)
            {
                for (int i = 0; i < pageInfo.ParagraphInfos.Length; i++)
                {
                    for (int j = 0; j < pageInfo.ParagraphInfos[i].LineInfos.Length; j++)
                    {
                        LineInfo lineInfo = pageInfo.ParagraphInfos[i].LineInfos[j];
                        int contentWidth = 0;
                        int whiteSpaceCount = 0;
                        int startIndex = lineInfo.WordRange.Start;
                        int endIndex = startIndex + lineInfo.WordRange.Length;
                        double increment = 0;
                        double offset = 0;
                        int repeatWidth = 0;

                        // Width of the line's content without trailing white space, used to find
                        // the free width.
                        contentWidth = CalculateLineContentWidth(pageInfo, i, j);

                        // A line is stretched when Distribute is set, or Justify is set and the
                        // line is not its paragraph's last.
                        bool distributed = this.WordAdjustment == TextAdjustmentMode.Distribute ||
                                (this.WordAdjustment == TextAdjustmentMode.Justify && j != pageInfo.ParagraphInfos[i].LineInfos.Length - 1);

                        if (distributed)
                        {
                            if (lineInfo.BeforeWrap == null)
                            {
                                while (startIndex <= endIndex && (!(pageInfo.WordInfos[startIndex].Attribute != WordAttribute.Normal &&
                                    pageInfo.WordInfos[startIndex].Attribute != WordAttribute.NewLine) || pageInfo.WordInfos[startIndex].Attribute == WordAttribute.Tab))
                                {
                                    startIndex++;
                                }
                            }

                            if (lineInfo.AfterWrap == null)
                            {
                                while (startIndex <= endIndex && (!(pageInfo.WordInfos[startIndex].Attribute != WordAttribute.Normal &&
                                    pageInfo.WordInfos[startIndex].Attribute != WordAttribute.NewLine) || pageInfo.WordInfos[startIndex].Attribute == WordAttribute.Tab))
                                {
                                    endIndex--;
                                }
                            }

                            for (int k = startIndex; k <= endIndex; k++)
                            {
                                if (pageInfo.WordInfos[k].Attribute == WordAttribute.WhiteSpace)
                                {
                                    whiteSpaceCount++;
                                }
                            }


                            if (whiteSpaceCount != 0)
                            {
                                // Free width per counted white-space word. Example: 10 units free
                                // and 3 white-space words give 3.33 each; overflow gives a
                                // negative value, which is clamped to 0.
                                increment = (double)(lineInfo.ClientBounds.Width - contentWidth) / whiteSpaceCount;
                                if (increment < 0) increment = 0;
                            }
                            else
                            {
                                // With no white space to stretch, Distribute centers the line
                                // instead.
                                if (this.WordAdjustment == TextAdjustmentMode.Distribute)
                                    repeatWidth += (lineInfo.ClientBounds.Width - contentWidth) / 2;
                            }
                        }
                        else
                        {
                            // Center starts the line at half the free width and Right at all of
                            // it. Example: client width 200 and content 150 start at 25 or 50.
                            switch (this.LineAlginment)
                            {
                                case AlignHorizontal.Center:
                                    repeatWidth += (lineInfo.ClientBounds.Width - contentWidth) / 2;
                                    break;
                                case AlignHorizontal.Right:
                                    repeatWidth += (lineInfo.ClientBounds.Width - contentWidth);
                                    break;
                            }
                        }

                        // The line's client size; words are aligned vertically within its height,
                        // which is that of the tallest word.
                        Size size = lineInfo.ClientBounds.Size;
                        // The continuing piece of a split word comes first on the line.
                        if (lineInfo.BeforeWrap != null)
                        {
                            lineInfo.BeforeWrap.Location.X = repeatWidth;
                            repeatWidth += lineInfo.BeforeWrap.Size.Width;
                            switch (this.WordAlginment)
                            {
                                case AlignVertical.Middle:
                                    lineInfo.BeforeWrap.Location.Y += (size.Height - lineInfo.BeforeWrap.Size.Height) / 2;
                                    break;
                                case AlignVertical.Bottom:
                                    lineInfo.BeforeWrap.Location.Y += size.Height - lineInfo.BeforeWrap.Size.Height;
                                    break;
                                default:
                                    lineInfo.BeforeWrap.Location.Y = 0;
                                    break;

                            }
                        }
                        for (int k = 0; k < lineInfo.WordRange.Length; k++)
                        {
                            WordInfo word = pageInfo.WordInfos[lineInfo.WordRange.Start + k];
                            // The fraction carried in offset hands out the rounding remainder.
                            // Example: 3.33 per space gives 3, then 3, then 4, adding up to 10.
                            if (word.Attribute == WordAttribute.WhiteSpace && increment != 0 &&
                                lineInfo.WordRange.Start + k >= startIndex && lineInfo.WordRange.Start + k <= endIndex)
                            {
                                offset += increment;
                                int width = (int)offset;
                                offset -= width;

                                word.Location.X = repeatWidth;
                                repeatWidth += word.Size.Width + width;
                            }
                            else
                            {
                                word.Location.X = repeatWidth;
                                repeatWidth += word.Size.Width;
                            }

                            // The alignment offset is added to the word's existing Y rather than
                            // assigned, so running Layout again on the same PageInfo moves the
                            // words again.
                            switch (this.WordAlginment)
                            {
                                case AlignVertical.Middle:
                                    word.Location.Y += (size.Height - word.Size.Height) / 2;
                                    break;
                                case AlignVertical.Bottom:
                                    word.Location.Y += size.Height - word.Size.Height;
                                    break;
                                default:
                                    word.Location.Y = 0;
                                    break;

                            }
                        }
                        // The leading piece of a split word ends the line, unless BeforeWrap
                        // already refers to that same word, in which case the line is a single
                        // piece that is already placed.
                        if (lineInfo.AfterWrap != null)
                        {
                            if (!(lineInfo.BeforeWrap != null && lineInfo.BeforeWrap.BreakedWordIndex == lineInfo.AfterWrap.BreakedWordIndex))
                            {
                                lineInfo.AfterWrap.Location.X = repeatWidth;
                                repeatWidth += lineInfo.AfterWrap.Size.Width;
                                switch (this.WordAlginment)
                                {
                                    case AlignVertical.Middle:
                                        lineInfo.AfterWrap.Location.Y += (size.Height - lineInfo.AfterWrap.Size.Height) / 2;
                                        break;
                                    case AlignVertical.Bottom:
                                        lineInfo.AfterWrap.Location.Y += size.Height - lineInfo.AfterWrap.Size.Height;
                                        break;
                                    default:
                                        lineInfo.AfterWrap.Location.Y = 0;
                                        break;

                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// When LineAdjustment is not None, recomputes paragraph and line Y positions so that
            /// the leftover page height is shared between lines. Afterwards it sets each piece's Y
            /// inside its word or inside its split piece.
            /// </summary>
            protected virtual void LayoutVertical(PageInfo pageInfo)
            {
                if (LineAdjustment != TextAdjustmentMode.None)
                {
                    int lines = 0;
                    int beginHeight = 0;
                    for (int i = 0; i < pageInfo.ParagraphInfos.Length; i++)
                    {
                        // A paragraph without lines counts as one line of its client height.
                        if (pageInfo.ParagraphInfos[i].LineInfos.Length == 0)
                        {
                            beginHeight += pageInfo.ParagraphInfos[i].ClientBounds.Height;
                            lines++;
                        }
                        else
                        {
                            for (int j = 0; j < pageInfo.ParagraphInfos[i].LineInfos.Length; j++)
                            {
                                beginHeight += pageInfo.ParagraphInfos[i].LineInfos[j].Size.Height;
                            }
                            lines += pageInfo.ParagraphInfos[i].LineInfos.Length;
                        }

                        beginHeight += pageInfo.ParagraphInfos[i].Margins.Top + pageInfo.ParagraphInfos[i].Margins.Bottom;
                    }

                    double increment = 0;
                    int offset = 0;
                    if (lines == 0)
                    {
                    }
                    else if (lines == 1)
                    {
                        if (this.LineAdjustment == TextAdjustmentMode.Distribute)
                        {
                            offset = (pageInfo.ClientBounds.Height - beginHeight) / 2;
                        }
                    }
                    else
                    {
                        // The leftover height goes into the gaps between lines. Example: client
                        // height 300, content 240 and 4 lines give a gap of 20; one line with
                        // Distribute is centered instead.
                        increment = (double)(pageInfo.ClientBounds.Height - beginHeight) / (lines - 1);
                    }

                    if (increment < 0)
                    {
                        increment = 0;
                    }

                    double offset2 = 0;

                    int offsetInt = 0;
                    // Paragraph Y starts at the centering offset, or 0, and each line is stacked
                    // below the previous one plus its share of the gap.
                    for (int i = 0; i < pageInfo.ParagraphInfos.Length; i++)
                    {
                        pageInfo.ParagraphInfos[i].Location.Y = offset;
                        offset = 0;
                        for (int j = 0; j < pageInfo.ParagraphInfos[i].LineInfos.Length; j++)
                        {
                            pageInfo.ParagraphInfos[i].LineInfos[j].Location.Y = offset;
                            offset += pageInfo.ParagraphInfos[i].LineInfos[j].Size.Height;

                            // The fractional part is carried, so rounding never loses height
                            // across the page.
                            offset2 += increment;
                            offsetInt = (int)offset2;
                            offset2 -= offsetInt;
                            offset += offsetInt;
                        }
                        // For a paragraph with lines, the gap after its last line is left out of
                        // its height but added to the next paragraph's Y. Example: two 20-high
                        // lines with gap 10 give height 50 plus margins, and the next paragraph
                        // starts 10 lower.
                        pageInfo.ParagraphInfos[i].Size.Height = offset - offsetInt + pageInfo.ParagraphInfos[i].Margins.Top + pageInfo.ParagraphInfos[i].Margins.Bottom;

                        offset = pageInfo.ParagraphInfos[i].Location.Y + pageInfo.ParagraphInfos[i].Size.Height + offsetInt;
                    }
                }

                // Pieces use SegmentAlginment when set, else the word alignment.
                AlignVertical alignment = this.SegmentAlginment == AlignVertical.NotSet ?
                    this.WordAlginment : this.SegmentAlginment;

                // Every piece is first aligned against its whole word's height.
                for (int i = 0; i < pageInfo.WordInfos.Length; i++)
                {
                    WordInfo wi = pageInfo.WordInfos[i];
                    if (wi.SegmentInfos != null)
                    {
                        for (int j = 0; j < wi.SegmentInfos.Length; j++)
                        {
                            switch (alignment)
                            {
                                case AlignVertical.Middle:
                                    wi.SegmentInfos[j].Location.Y = (wi.Size.Height - wi.SegmentInfos[j].Size.Height) / 2;
                                    break;
                                case AlignVertical.Bottom:
                                    wi.SegmentInfos[j].Location.Y = wi.Size.Height - wi.SegmentInfos[j].Size.Height;
                                    break;
                                default:
                                    wi.SegmentInfos[j].Location.Y = 0;
                                    break;

                            }
                        }
                    }
                }

                for (int i = 0; i < pageInfo.ParagraphInfos.Length; i++)
                {
                    for (int j = 0; j < pageInfo.ParagraphInfos[i].LineInfos.Length; j++)
                    {
                        LineInfo li = pageInfo.ParagraphInfos[i].LineInfos[j];

                        // A line that lies inside one word re-aligns the pieces between the two
                        // split points against that split piece's height.
                        if (li.BeforeWrap != null && li.AfterWrap != null)
                        {
                            if (li.BeforeWrap.BreakedWordIndex == li.AfterWrap.BreakedWordIndex)
                            {
                                if (li.BeforeWrap.BreakedSegmentIndex != li.AfterWrap.BreakedSegmentIndex)
                                {
                                    WordInfo wi = pageInfo.WordInfos[li.BeforeWrap.BreakedWordIndex];
                                    for (int k = li.BeforeWrap.BreakedSegmentIndex; k <= li.AfterWrap.BreakedSegmentIndex; k++)
                                    {
                                        switch (alignment)
                                        {
                                            case AlignVertical.Middle:
                                                wi.SegmentInfos[k].Location.Y = (li.BeforeWrap.Size.Height - wi.SegmentInfos[k].Size.Height) / 2;
                                                break;
                                            case AlignVertical.Bottom:
                                                wi.SegmentInfos[k].Location.Y = li.BeforeWrap.Size.Height - wi.SegmentInfos[k].Size.Height;
                                                break;
                                            default:
                                                wi.SegmentInfos[k].Location.Y = 0;
                                                break;

                                        }

                                    }

                                    if (li.AfterWrap.BreakedOffset != -1)
                                    {
                                        wi.SegmentInfos[li.AfterWrap.BreakedSegmentIndex].Location.X =
                                            wi.SegmentInfos[li.AfterWrap.BreakedSegmentIndex].Location.Y;
                                    }
                                }
                            }
                        }

                        // Pieces from the continuation point to the word's end are aligned against
                        // the continuing piece's height.
                        if (li.BeforeWrap != null)
                        {
                            WordInfo wi = pageInfo.WordInfos[li.BeforeWrap.BreakedWordIndex];


                            for (int k = li.BeforeWrap.BreakedSegmentIndex; k < wi.SegmentInfos.Length; k++)
                            {
                                switch (alignment)
                                {
                                    case AlignVertical.Middle:
                                        wi.SegmentInfos[k].Location.Y = (li.BeforeWrap.Size.Height - wi.SegmentInfos[k].Size.Height) / 2;
                                        break;
                                    case AlignVertical.Bottom:
                                        wi.SegmentInfos[k].Location.Y = li.BeforeWrap.Size.Height - wi.SegmentInfos[k].Size.Height;
                                        break;
                                    default:
                                        wi.SegmentInfos[k].Location.Y = 0;
                                        break;

                                }

                            }
                        }
                        // Pieces from the word's start up to the split point are aligned against
                        // the leading piece's height.
                        if (li.AfterWrap != null)
                        {
                            WordInfo wi = pageInfo.WordInfos[li.AfterWrap.BreakedWordIndex];

                            for (int k = 0; k <= li.AfterWrap.BreakedSegmentIndex; k++)
                            {
                                switch (alignment)
                                {
                                    case AlignVertical.Middle:
                                        wi.SegmentInfos[k].Location.Y = (li.AfterWrap.Size.Height - wi.SegmentInfos[k].Size.Height) / 2;
                                        break;
                                    case AlignVertical.Bottom:
                                        wi.SegmentInfos[k].Location.Y = li.AfterWrap.Size.Height - wi.SegmentInfos[k].Size.Height;
                                        break;
                                    default:
                                        wi.SegmentInfos[k].Location.Y = 0;
                                        break;

                                }

                            }

                            if (li.AfterWrap.BreakedOffset != -1)
                            {
                                wi.SegmentInfos[li.AfterWrap.BreakedSegmentIndex].Location.X =
                                    wi.SegmentInfos[li.AfterWrap.BreakedSegmentIndex].Location.Y;
                            }
                        }
                    }
                }
            }
            #endregion

            #region Helper

            /// <summary>
            /// Sums the widths that take room on a line: the BeforeWrap piece, the whole words
            /// without trailing white space, and the AfterWrap piece. Example: words 40, 5 (space),
            /// 30, 5 (space) and no wraps give 75.
            /// </summary>
            public static int CalculateLineContentWidth(PageInfo pageInfo, int paragraphIndex, int lineIndex)
            {
                LineInfo lineInfo = pageInfo.ParagraphInfos[paragraphIndex].LineInfos[lineIndex];
                int contentWidth = 0;
                int validLength = 0;


                // A line ending in a split word keeps all its whole words, since the split piece
                // follows them.
                if (lineInfo.AfterWrap != null)
                {
                    validLength = lineInfo.WordRange.Length;
                }
                else
                {
                    for (int k = lineInfo.WordRange.Length - 1; k >= 0; k--)
                    {
                        if (pageInfo.WordInfos[lineInfo.WordRange.Start + k].Attribute != WordAttribute.WhiteSpace)
                        {
                            validLength = k + 1;
                            break;
                        }
                    }

                    // A line of white space only keeps its full width.
                    if (validLength == 0)
                    {
                        validLength = lineInfo.WordRange.Length;
                    }

                }


                if (lineInfo.BeforeWrap != null)
                {
                    contentWidth += lineInfo.BeforeWrap.Size.Width;
                }

                for (int k = 0; k < validLength; k++)
                {
                    contentWidth += pageInfo.WordInfos[lineInfo.WordRange.Start + k].Size.Width;
                }

                // When both wraps refer to the same word, the line holds one piece only, and
                // BeforeWrap's width already counts it.
                if (lineInfo.AfterWrap != null)
                {
                    if (!(lineInfo.BeforeWrap != null && lineInfo.BeforeWrap.BreakedWordIndex == lineInfo.AfterWrap.BreakedWordIndex))
                    {
                        contentWidth += lineInfo.AfterWrap.Size.Width;
                    }
                }

                return contentWidth;
            }

            #endregion
        }

        #region Class-SimpleTextRender

        /// <summary>
        /// Paints a laid-out PageInfo word by word, moving the TextReader to each word index so the
        /// context matches that word, and calls the decoration hooks around page, paragraph, line
        /// and word.
        /// </summary>
        internal class SimpleTextRender
        {
            private IPainter _painter;

            public SimpleTextRender(IPainter painter)
            {
                _painter = painter;
            }

            #region Class-SimpleTextRenderFilter
            /// <summary>
            /// Lets a caller adjust paragraph and line rectangles before they are drawn;
            /// SimpleTextRotationRender uses it to shear lines.
            /// </summary>
            public interface ISimpleTextRenderFilter
            {
                bool FilterParagraph(ref Rectangle bounds, PageInfo pageInfo, int paragraphIndex);

                bool FilterLine(ref Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int currentLineIndex);
            }


            #region Struct-ShearFilter
            /// <summary>
            /// Shifts each line sideways in proportion to how far down the page it sits, turning
            /// rectangular layout into a slanted one for rotated drawing.
            /// </summary>
            public class ShearFilter : ISimpleTextRenderFilter
            {

                double _sinA = 0;
                double _cosA = 0;


                /// <summary>
                /// Only sine and cosine of the angle are kept; a sine of 0 turns FilterLine into a
                /// no-op.
                /// </summary>
                public ShearFilter(double radian)
                {
                    this._sinA = Math.Sin(radian);
                    this._cosA = Math.Cos(radian);
                }

                #region ISimpleTextRenderFilter 成员

                public bool FilterParagraph(ref Rectangle bounds, PageInfo pageInfo, int paragraphIndex)
                {
                    return true;
                }

                /// <summary>
                /// Moves the line right by its distance from the page top times |cos| / sin.
                /// Example: sin 0.5, cos 0.866, paragraph at Y 0 with top margin 0 and a line
                /// bottom at 20 give 20 * 1.732, truncated to 34.
                /// </summary>
                public bool FilterLine(ref Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int currentLineIndex)
                {
                    if (this._sinA != 0)
                    {
                        if (this._cosA > 0)
                        {
                            bounds.X += (int)(
                                (pageInfo.ParagraphInfos[paragraphIndex].Location.Y +
                                 pageInfo.ParagraphInfos[paragraphIndex].Margins.Top +
                                 bounds.Bottom)
                                 * _cosA / _sinA);
                        }
                        else if (this._cosA < 0)
                        {
                            bounds.X += (int)(
                                (pageInfo.ParagraphInfos[paragraphIndex].Location.Y +
                                 pageInfo.ParagraphInfos[paragraphIndex].Margins.Top +
                                 bounds.Bottom)
                                 * -_cosA / _sinA);
                        }

                    }
                    return true;
                }

                #endregion
            }
            #endregion

            #endregion

            /// <summary>
            /// Walks paragraphs and lines, converting each relative rectangle into page
            /// coordinates: paragraphs add the location and page margins, lines add the paragraph's
            /// position and margins, and words add the line's position and margins.
            /// </summary>
            public void Draw(object context, Point location, PageInfo pageInfo, TextReader segmentReader, ITextDecorationRender decoration)
            {
                Rectangle r = new Rectangle(location, pageInfo.Size);
                if (decoration != null) decoration.BeforeDrawPage(context, r, pageInfo);


                int pageLineIndex = 0;
                for (int i = 0; i < pageInfo.ParagraphInfos.Length; i++)
                {
                    ParagraphInfo paragraphInfo = pageInfo.ParagraphInfos[i];
                    // Paragraph rectangle before offsetting; filters see it in page-client
                    // coordinates.
                    Rectangle paraA = new Rectangle(paragraphInfo.Location, paragraphInfo.Size);
                    if (FilterParagraph(ref paraA, pageInfo, i) == false)
                    {
                        pageLineIndex += paragraphInfo.LineInfos.Length;
                        continue;
                    }
                    // Offset applied after filtering, so a filter works in layout coordinates.
                    paraA.Offset(location.X + pageInfo.Margins.Left, location.Y + pageInfo.Margins.Top);

                    if (decoration != null) decoration.BeforeDrawParagraph(context, paraA, pageInfo, i);
                    for (int j = 0; j < paragraphInfo.LineInfos.Length; j++)
                    {
                        LineInfo lineInfo = paragraphInfo.LineInfos[j];
                        Rectangle lineA = new Rectangle(lineInfo.Location, lineInfo.Size);
                        if (FilterLine(ref lineA, pageInfo, i, j, pageLineIndex) == false)
                        {
                            pageLineIndex++;
                            continue;
                        }
                        // Line rectangles are offset by the paragraph's outer position plus the
                        // paragraph's margins.
                        lineA.Offset(paraA.X + paragraphInfo.Margins.Left, paraA.Y + paragraphInfo.Margins.Top);

                        if (decoration != null) decoration.BeforeDrawLine(context, lineA, pageInfo, i, j, pageLineIndex);

                        // A line that lies entirely inside one split word is drawn as one piece
                        // between its two split points.
                        if (lineInfo.BeforeWrap != null && lineInfo.AfterWrap != null &&
                            lineInfo.BeforeWrap.BreakedWordIndex == lineInfo.AfterWrap.BreakedWordIndex)
                        {
                            WrapInfo wrap = lineInfo.BeforeWrap;

                            Rectangle wordA = new Rectangle(wrap.Location, wrap.Size);
                            wordA.Offset(lineA.X + lineInfo.Margins.Left, lineA.Y + lineInfo.Margins.Top);

                            // The reader is moved only when needed, because MoveTo to an index
                            // whose pieces were already read replays from the start.
                            if (segmentReader.CurrentIndex != wrap.BreakedWordIndex)
                            {
                                bool successful = segmentReader.MoveTo(wrap.BreakedWordIndex);
                            }

                            if (decoration != null)
                            {
                                decoration.BeforeDrawWrapedWord(context, wordA, pageInfo, i, j, true);
                                decoration.BeforeDrawWrapedWord(context, wordA, pageInfo, i, j, false);
                                this.DrawBreakedWord(context, wordA, segmentReader,
                                    pageInfo.WordInfos[wrap.BreakedWordIndex], lineInfo.BeforeWrap, lineInfo.AfterWrap);
                                decoration.AfterDrawWrapedWord(context, wordA, pageInfo, i, j, true);
                                decoration.AfterDrawWrapedWord(context, wordA, pageInfo, i, j, false);
                            }
                            else
                            {
                                this.DrawBreakedWord(context, wordA, segmentReader,
                                    pageInfo.WordInfos[wrap.BreakedWordIndex], lineInfo.BeforeWrap, lineInfo.AfterWrap);
                            }
                        }
                        else
                        {
                            // Otherwise the line is drawn as an optional leading piece, its whole
                            // words, and an optional trailing piece, in that order.
                            if (lineInfo.BeforeWrap != null)
                            {
                                WrapInfo wrap = lineInfo.BeforeWrap;

                                Rectangle wordA = new Rectangle(wrap.Location, wrap.Size);
                                wordA.Offset(lineA.X + lineInfo.Margins.Left, lineA.Y + lineInfo.Margins.Top);

                                if (segmentReader.CurrentIndex != wrap.BreakedWordIndex)
                                {
                                    bool successful = segmentReader.MoveTo(wrap.BreakedWordIndex);
                                }

                                if (decoration != null) decoration.BeforeDrawWrapedWord(context, wordA, pageInfo, i, j, true);

                                this.DrawBreakedWord(context, wordA, segmentReader,
                                    pageInfo.WordInfos[wrap.BreakedWordIndex], lineInfo.BeforeWrap, null);

                                if (decoration != null) decoration.AfterDrawWrapedWord(context, wordA, pageInfo, i, j, true);
                            }

                            // Each word index is moved to before drawing, so styles and effects
                            // applied by the reader are active for that word.
                            if (lineInfo.WordRange.Length != 0)
                            {
                                bool noProblem = segmentReader.MoveTo(lineInfo.WordRange.Start);
                                for (int k = 0; k < lineInfo.WordRange.Length; k++)
                                {
                                    WordInfo wordInfo = pageInfo.WordInfos[lineInfo.WordRange.Start + k];
                                    Rectangle wordA = new Rectangle(wordInfo.Location, wordInfo.Size);
                                    wordA.Offset(lineA.X + lineInfo.Margins.Left, lineA.Y + lineInfo.Margins.Top);
                                    bool canMove = segmentReader.MoveTo(lineInfo.WordRange.Start + k);
                                    if (decoration != null) decoration.BeforeDrawWord(context, wordA, pageInfo, i, j, lineInfo.WordRange.Start + k);
                                    this.DrawWord(context, wordA, segmentReader, wordInfo);
                                    if (decoration != null) decoration.AfterDrawWord(context, wordA, pageInfo, i, j, lineInfo.WordRange.Start + k);
                                }
                            }

                            // The word split at the end of this line is the one the reader moves
                            // to for the first piece; drawing the next line returns to it.
                            if (lineInfo.AfterWrap != null)
                            {
                                WrapInfo wrap = lineInfo.AfterWrap;

                                Rectangle wordA = new Rectangle(wrap.Location, wrap.Size);
                                wordA.Offset(lineA.X + lineInfo.Margins.Left, lineA.Y + lineInfo.Margins.Top);
                                bool successful = segmentReader.MoveTo(wrap.BreakedWordIndex);

                                if (decoration != null) decoration.BeforeDrawWrapedWord(context, wordA, pageInfo, i, j, false);

                                this.DrawBreakedWord(context, wordA, segmentReader,
                                    pageInfo.WordInfos[wrap.BreakedWordIndex], null, lineInfo.AfterWrap);

                                if (decoration != null) decoration.AfterDrawWrapedWord(context, wordA, pageInfo, i, j, false);
                            }
                        }
                        if (decoration != null) decoration.AfterDrawLine(context, lineA, pageInfo, i, j, pageLineIndex);
                        pageLineIndex++;
                    }
                    if (decoration != null) decoration.AfterDrawParagraph(context, paraA, pageInfo, i);
                }
                if (decoration != null) decoration.AfterDrawPage(context, r, pageInfo);
            }
            #region Draw

            /// <summary>
            /// Draws a word whole when the reader has no pieces for it, otherwise each piece in its
            /// recorded SegmentInfo rectangle. The pieces come from the same splitting as during
            /// layout, so piece i matches SegmentInfos[i].
            /// </summary>
            private void DrawWord(object context, Rectangle bounds, TextReader segmentReader, WordInfo wordInfo)
            {
                // Expand gives a fresh piece enumerator for the current word; reading it moves the
                // context through the word's attachments.
                IExtendedTreeEnumerator sub = segmentReader.Expand();
                if (sub == null)
                {
                    _painter.Draw(context, bounds, segmentReader.Current);
                }
                else
                {
                    int segmentIndex = 0;
                    while (sub.MoveNext())
                    {
                        Rectangle subA = new Rectangle(
                            wordInfo.SegmentInfos[segmentIndex].Location, wordInfo.SegmentInfos[segmentIndex].Size);
                        subA.Offset(bounds.X, bounds.Y);

                        _painter.Draw(context, subA, sub.Current);
                        segmentIndex++;
                    }
                }
            }

            /// <summary>
            /// Draws the part of a split word between before (where this line's piece starts) and
            /// after (where it ends); a null before means the word's start and a null after its
            /// end.
            /// </summary>
            private void DrawBreakedWord(object context, Rectangle bounds, TextReader segmentReader, WordInfo wordInfo, WrapInfo before, WrapInfo after)
            {
                IExtendedTreeEnumerator sub = segmentReader.Expand();
                if (before == null)
                {
                    sub.MoveNext();
                }
                // Defaults cover the whole word: first piece, no start offset, last piece, no end
                // offset.
                int beforeSegmentIndex = before == null ? 0 : before.BreakedSegmentIndex;
                int beforeBreakedOffset = before == null ? -1 : before.BreakedOffset;
                int afterSegmentIndex = after == null ? wordInfo.SegmentInfos.Length - 1 : after.BreakedSegmentIndex;
                int afterBreakedOffset = after == null ? -1 : after.BreakedOffset;

                // Both split points inside the same piece means one partial piece is drawn.
                if (beforeSegmentIndex == afterSegmentIndex && (beforeBreakedOffset != -1 || afterBreakedOffset != -1))
                {
                    ITextSegment segment = sub.Current as ITextSegment;
                    // Example: a piece at 100 of length 10 with start offset 3 and end offset 6
                    // draws characters 103 to 106, a length of 4; with no start offset it draws
                    // from 100 through 106.
                    if (beforeBreakedOffset == -1)
                    {
                        _painter.Draw(context, bounds,
                            new PureTextSegment(new TextRange(segment.Range.Start, afterBreakedOffset + 1), segment.Attribute));
                    }
                    else if (afterBreakedOffset == -1)
                    {
                        if (segment.Range.Length - beforeBreakedOffset > 0)
                        {
                            _painter.Draw(context, bounds,
                                new PureTextSegment(
                                    new TextRange(segment.Range.Start + beforeBreakedOffset, segment.Range.Length - beforeBreakedOffset), segment.Attribute));
                        }
                        sub.MoveNext();
                    }
                    else
                    {
                        if (afterBreakedOffset - beforeBreakedOffset + 1 > 0)
                        {
                            _painter.Draw(context, bounds,
                                new PureTextSegment(new TextRange(segment.Range.Start + beforeBreakedOffset,
                                                                  afterBreakedOffset - beforeBreakedOffset + 1), segment.Attribute));
                        }
                    }
                }
                else
                {
                    // Pieces cut at either end are drawn separately, so the loop below covers only
                    // the whole pieces between them.
                    if (beforeBreakedOffset != -1) beforeSegmentIndex++;
                    if (afterBreakedOffset != -1) afterSegmentIndex--;


                    if (beforeBreakedOffset != -1)
                    {
                        ITextSegment segment = sub.Current as ITextSegment;
                        if (segment.Range.Length - beforeBreakedOffset != 0)
                        {
                            Rectangle subA = bounds;
                            subA.Size = wordInfo.SegmentInfos[beforeSegmentIndex - 1].Size;
                            if (beforeSegmentIndex < wordInfo.SegmentInfos.Length)
                            {
                                subA.Width = wordInfo.SegmentInfos[beforeSegmentIndex].Location.X;
                            }

                            subA.Y += wordInfo.SegmentInfos[beforeSegmentIndex - 1].Location.Y;

                            _painter.Draw(context, subA,
                                new PureTextSegment(new TextRange(segment.Range.Start + beforeBreakedOffset, segment.Range.Length - beforeBreakedOffset), segment.Attribute));
                        }
                        sub.MoveNext();
                    }

                    // Whole pieces between the split points are drawn in their recorded
                    // rectangles.
                    for (int i = beforeSegmentIndex; i <= afterSegmentIndex; i++)
                    {
                        Rectangle sub2 = bounds;
                        sub2.Size = wordInfo.SegmentInfos[i].Size;
                        sub2.X += wordInfo.SegmentInfos[i].Location.X;
                        sub2.Y += wordInfo.SegmentInfos[i].Location.Y;
                        _painter.Draw(context, sub2, sub.Current);
                        sub.MoveNext();
                    }

                    if (afterBreakedOffset != -1)
                    {
                        ITextSegment segment = sub.Current as ITextSegment;
                        Rectangle subA = bounds;
                        subA.Size = wordInfo.SegmentInfos[afterSegmentIndex + 1].Size;
                        if (afterSegmentIndex > 0)
                        {
                            subA.X += wordInfo.SegmentInfos[afterSegmentIndex].Location.X + wordInfo.SegmentInfos[afterSegmentIndex].Size.Width;

                            subA.Width -= wordInfo.SegmentInfos[afterSegmentIndex].Location.X + wordInfo.SegmentInfos[afterSegmentIndex].Size.Width;
                        }
                        subA.Y += wordInfo.SegmentInfos[afterSegmentIndex + 1].Location.X;
                        _painter.Draw(context, subA, new PureTextSegment(new TextRange(segment.Range.Start, afterBreakedOffset + 1), segment.Attribute));
                    }

                }
            }

            #endregion


            #region Filter
            /// <summary>
            /// The filter may change bounds through ref; this method returns true regardless of the
            /// filter's answer, so Draw skips no paragraph here.
            /// </summary>
            protected virtual bool FilterParagraph(ref Rectangle bounds, PageInfo pageInfo, int paragraphIndex)
            {
                if (Filter != null) Filter.FilterParagraph(ref bounds, pageInfo, paragraphIndex);
                return true;
            }

            protected virtual bool FilterLine(ref Rectangle bounds, PageInfo pageInfo, int paragraphIndex, int lineIndex, int currentLineIndex)
            {
                if (Filter != null) Filter.FilterLine(ref bounds, pageInfo, paragraphIndex, lineIndex, currentLineIndex);
                return true;
            }

            /// <summary>
            /// Optional filter; SimpleTextRotationRender swaps in a ShearFilter while drawing and
            /// puts the old one back.
            /// </summary>
            public ISimpleTextRenderFilter Filter = null;
            #endregion

        }

        #endregion

        #region Class-SimpleTextRotationRender

        /// <summary>
        /// Draws a laid-out page rotated by an angle, using the Graphics32 world transform together
        /// with a ShearFilter, and measures the rotated block.
        /// </summary>
        internal class SimpleTextRotationRender
        {
            private SimpleTextRender _render;

            public SimpleTextRotationRender(SimpleTextRender render)
            {
                this._render = render;
            }

            /// <summary>
            /// Handles three ranges of angle: sine below 0 with cosine at or above 0, exactly 0,
            /// and sine above 0 with cosine at or above 0. For any other angle nothing is drawn,
            /// and the graphics state is still put back.
            /// </summary>
            public void Draw(object context, Rectangle bounds,
                PageInfo pageInfo, TextReader segmentReader, ITextDecorationRender decoration,
                AlignHorizontal horizontalAlginment, AlignVertical verticalAlignment,
                AlignHorizontal lineAlignment, TextAdjustmentMode textAdjustment, double radian)
            {
                // The context must implement IGraphics32Context; SimpleContext does.
                Graphics32 g = (context as IGraphics32Context).Graphics;

                // Graphics mode, world transform and the render's filter are saved here and
                // restored at the end, so one call leaves them as it found them.
                GraphicsMode m = g.GraphicsMode;
                TransformMatrix mgb = g.WorldTransform;
                SimpleTextRender.ISimpleTextRenderFilter mgr = _render.Filter;

                // Advanced graphics mode is switched on before any transform is built from the
                // current one.
                g.GraphicsMode = GraphicsMode.Advance;
                TransformMatrix m2 = g.WorldTransform;

                double sinA = Math.Sin(radian);
                double cosA = Math.Cos(radian);

                // Without adjustment a NotSet line alignment means Left; with adjustment it is
                // cleared to NotSet, because stretched lines fill their width.
                if (textAdjustment == TextAdjustmentMode.None)
                {
                    if (lineAlignment == AlignHorizontal.NotSet)
                    {
                        lineAlignment = AlignHorizontal.Left;
                    }
                }
                else
                {
                    lineAlignment = AlignHorizontal.NotSet;
                }

                // Negative angle case: the block is anchored at the bottom-left corner of bounds.
                if (sinA < 0 && cosA >= 0)
                {
                    m2.Translate(bounds.Left, bounds.Bottom);

                    int dy;
                    int dx;
                    // Computed with -radian; CalculateShearedTextSize uses the absolute sine, so
                    // the result is the same for either sign.
                    Size size = this.CalculateShearedTextSize(pageInfo, -radian, out dy, out dx);

                    // Top moves up by the spare height, Middle and NotSet by half of it, and
                    // Bottom not at all; line alignment then shifts by dx, half of it, or nothing.
                    // Example: bounds height 200 and block height 117 move Top up 83 and Middle up
                    // 41.
                    switch (verticalAlignment)
                    {
                        case AlignVertical.Top:
                            m2.Translate(0, -(bounds.Height - size.Height));
                            switch (lineAlignment)
                            {
                                case AlignHorizontal.Left:
                                    m2.Translate(0, -dx);
                                    break;
                                case AlignHorizontal.Center:
                                    m2.Translate(0, -dx / 2);
                                    break;
                                case AlignHorizontal.Right:
                                    break;
                            }
                            break;
                        case AlignVertical.NotSet:
                        case AlignVertical.Middle:
                            m2.Translate(0, -(bounds.Height - size.Height) / 2);
                            switch (lineAlignment)
                            {
                                case AlignHorizontal.Left:
                                    m2.Translate(0, -dx / 2);
                                    break;
                                case AlignHorizontal.Center:
                                    break;
                                case AlignHorizontal.Right:
                                    m2.Translate(0, dx / 2);
                                    break;
                            }
                            break;
                        case AlignVertical.Bottom:
                            switch (lineAlignment)
                            {
                                case AlignHorizontal.Left:
                                    break;
                                case AlignHorizontal.Center:
                                    m2.Translate(0, dx / 2);
                                    break;
                                case AlignHorizontal.Right:
                                    m2.Translate(0, dx);
                                    break;
                            }
                            break;
                    }
                    // Horizontal alignment shifts by the spare width or half of it; Left and
                    // NotSet stay at the corner.
                    switch (horizontalAlginment)
                    {
                        case AlignHorizontal.NotSet:
                        case AlignHorizontal.Left:
                            break;
                        case AlignHorizontal.Center:
                            m2.Translate((bounds.Width - size.Width) / 2, 0);
                            break;
                        case AlignHorizontal.Right:
                            m2.Translate(bounds.Width - size.Width, 0);
                            break;
                    }

                    // The -dy shift and the rotation are added with MatrixOrder.Prepend, unlike
                    // the corner and alignment translations above.
                    m2.Translate(0, -dy, MatrixOrder.Prepend);
                    m2.Rotate(radian, MatrixOrder.Prepend);

                    // Lines are sheared by the same angle the page is rotated by.
                    _render.Filter = new SimpleTextRender.ShearFilter(-radian);
                    g.WorldTransform = m2;
                    // Height of the first line, or of the first paragraph when it has no lines; 0
                    // for an empty page.
                    int dd = pageInfo.ParagraphInfos.Length == 0 ? 0 :
                        pageInfo.ParagraphInfos[0].LineInfos.Length == 0 ?
                        pageInfo.ParagraphInfos[0].Size.Height : pageInfo.ParagraphInfos[0].LineInfos[0].Size.Height;
                    // Starts the page at X = dd * cos / sin. Example: sin -0.5, cos 0.866 and dd
                    // 20 give -34.
                    _render.Draw(context, new Point((int)(dd * cosA / sinA), 0), pageInfo, segmentReader, decoration);

                }
                else if (sinA == 0 && cosA == 1)
                {
                    // Zero angle: a plain translation to the top-left of bounds, with no shear and
                    // no alignment shifts.
                    m2.Translate(bounds.Left, bounds.Top);
                    g.WorldTransform = m2;
                    _render.Draw(context, new Point(0, 0), pageInfo, segmentReader, decoration);
                }
                else if (sinA > 0 && cosA >= 0)
                {
                    // Positive angle case: the block is anchored at the bottom-right corner of
                    // bounds, and the alignment shifts mirror the negative case.
                    m2.Translate(bounds.Right, bounds.Bottom);

                    int dy;
                    int dx;
                    Size size = this.CalculateShearedTextSize(pageInfo, -radian, out dy, out dx);

                    switch (verticalAlignment)
                    {
                        case AlignVertical.Top:
                            m2.Translate(0, -(bounds.Height - size.Height));
                            switch (lineAlignment)
                            {
                                case AlignHorizontal.Left:
                                    break;
                                case AlignHorizontal.Center:
                                    m2.Translate(0, -dx / 2);
                                    break;
                                case AlignHorizontal.Right:
                                    m2.Translate(0, -dx);
                                    break;
                            }
                            break;
                        case AlignVertical.NotSet:
                        case AlignVertical.Middle:
                            m2.Translate(0, -(bounds.Height - size.Height) / 2);
                            switch (lineAlignment)
                            {
                                case AlignHorizontal.Left:
                                    m2.Translate(0, dx / 2);
                                    break;
                                case AlignHorizontal.Center:
                                    break;
                                case AlignHorizontal.Right:
                                    m2.Translate(0, -dx / 2);
                                    break;
                            }
                            break;
                        case AlignVertical.Bottom:
                            switch (lineAlignment)
                            {
                                case AlignHorizontal.Left:
                                    m2.Translate(0, dx);
                                    break;
                                case AlignHorizontal.Center:
                                    m2.Translate(0, dx / 2);
                                    break;
                                case AlignHorizontal.Right:
                                    break;
                            }
                            break;
                    }
                    // Measured from the right corner, so Left moves left by the whole spare width
                    // and Right stays put.
                    switch (horizontalAlginment)
                    {
                        case AlignHorizontal.NotSet:
                        case AlignHorizontal.Left:
                            m2.Translate(-(bounds.Width - size.Width), 0);
                            break;
                        case AlignHorizontal.Center:
                            m2.Translate(-(bounds.Width - size.Width) / 2, 0);
                            break;
                        case AlignHorizontal.Right:
                            break;
                    }

                    m2.Translate(0, -dy, MatrixOrder.Prepend);
                    m2.Rotate(radian, MatrixOrder.Prepend);
                    _render.Filter = new SimpleTextRender.ShearFilter(-radian);
                    g.WorldTransform = m2;
                    int dd = pageInfo.ParagraphInfos.Length == 0 ? 0 :
                        pageInfo.ParagraphInfos[0].LineInfos.Length == 0 ?
                        pageInfo.ParagraphInfos[0].Size.Height : pageInfo.ParagraphInfos[0].LineInfos[0].Size.Height;
                    // Starts one page width to the left plus the first-line shift. Example: width
                    // 200, dd 20, sin 0.5 and cos 0.866 give -200 + 34 = -166.
                    _render.Draw(context, new Point(-pageInfo.Size.Width + (int)(dd * cosA / sinA), 0), pageInfo, segmentReader, decoration);
                }

                // Restores the transform, graphics mode and filter saved at the start, in the
                // opposite order of setting them.
                g.WorldTransform = mgb;
                g.GraphicsMode = m;
                _render.Filter = mgr;
            }

            /// <summary>
            /// Returns the size the rotated block needs, using the widest line instead of the full
            /// page width. Angles outside the three drawn ranges give Size.Empty.
            /// </summary>
            public Size Measure(object context, Rectangle bounds,
                PageInfo pageInfo, TextReader segmentReader, ITextDecorationRender decoration,
                AlignHorizontal horizontalAlginment, AlignVertical verticalAlignment,
                AlignHorizontal lineAlignment, TextAdjustmentMode textAdjustment, double radian)
            {
                double sinA = Math.Sin(radian);
                double cosA = Math.Cos(radian);

                if (textAdjustment == TextAdjustmentMode.None)
                {
                    if (lineAlignment == AlignHorizontal.NotSet)
                    {
                        lineAlignment = AlignHorizontal.Left;
                    }
                }
                else
                {
                    lineAlignment = AlignHorizontal.NotSet;
                }

                // Widest line including line and paragraph margins; stretched lines count as their
                // paragraph's full width.
                int funcClientWidth = 0;
                for (int i = 0; i < pageInfo.ParagraphInfos.Length; i++)
                {
                    for (int j = 0; j < pageInfo.ParagraphInfos[i].LineInfos.Length; j++)
                    {
                        int wCurrent = TextAlignmentor.CalculateLineContentWidth(pageInfo, i, j) +
                                pageInfo.ParagraphInfos[i].LineInfos[j].Margins.Left +
                                pageInfo.ParagraphInfos[i].LineInfos[j].Margins.Right +
                                pageInfo.ParagraphInfos[i].Margins.Left +
                                pageInfo.ParagraphInfos[i].Margins.Right;
                        if (textAdjustment == TextAdjustmentMode.Distribute ||
                            (textAdjustment == TextAdjustmentMode.Justify && j != pageInfo.ParagraphInfos[i].LineInfos.Length - 1))
                        {
                            if (wCurrent < pageInfo.ParagraphInfos[i].Size.Width) wCurrent = pageInfo.ParagraphInfos[i].Size.Width;
                        }
                        if (funcClientWidth < wCurrent)
                        {
                            funcClientWidth = wCurrent;
                        }
                    }
                }

                // Page margins are added once to the widest line.
                funcClientWidth += pageInfo.Margins.Left + pageInfo.Margins.Right;

                if (sinA < 0 && cosA >= 0)
                {
                    // CalculateShearedTextSize reads pageInfo.Size, so the width is replaced only
                    // for the call and then put back.
                    int oldWidth = pageInfo.Size.Width;
                    pageInfo.Size.Width = funcClientWidth;
                    int dy;
                    int dx;
                    Size size = this.CalculateShearedTextSize(pageInfo, -radian, out dy, out dx);
                    pageInfo.Size.Width = oldWidth;
                    return size;
                }
                else if (sinA == 0 && cosA == 1)
                {
                    // Zero angle: the widest line and the page height, unsheared.
                    return new Size(funcClientWidth, pageInfo.Size.Height);
                }
                else if (sinA > 0 && cosA >= 0)
                {
                    // Positive angle case, measured the same way as the negative one.
                    int oldWidth = pageInfo.Size.Width;
                    pageInfo.Size.Width = funcClientWidth;
                    int dy;
                    int dx;
                    Size size = this.CalculateShearedTextSize(pageInfo, -radian, out dy, out dx);
                    pageInfo.Size.Width = oldWidth;
                    return size;
                }
                return Size.Empty;
            }

            /// <summary>
            /// Width of a box that projects to s at the angle. Example: s = (100, 20) at sin 0.5
            /// gives |20 / 0.5| = 40; a sine of 0 keeps 100.
            /// </summary>
            public static int CalculateWidth(Size s, double radian)
            {
                double sinA = Math.Sin(radian);
                if (sinA == 0)
                {
                    return s.Width;
                }
                else
                    return (int)Math.Abs(s.Height / sinA);
            }

            /// <summary>
            /// Height at the angle: |width * sin|. Example: s = (100, 20) at sin 0.5 gives 50; a
            /// sine of 0 keeps 20.
            /// </summary>
            public static int CalculateHeight(Size s, double radian)
            {
                double sinA = Math.Sin(radian);
                if (sinA == 0)
                {
                    return s.Height;
                }
                else
                    return (int)Math.Abs(s.Width * sinA);
            }

            protected Size CalculateShearedTextSize(PageInfo pageInfo, double radian, out int dy, out int dx)
            {
                double sinA = Math.Abs(Math.Sin(radian));
                double cosA = Math.Cos(radian);

                // A sine of 0 is refused; the zero-angle case is handled by the callers without
                // this method.
                if (sinA == 0)
                {
                    throw new NotSupportedException();
                }

                Size size = Size.Empty;
                dy = 0;
                dx = 0;
                if (cosA >= 0)
                {
                    if (sinA < 0) sinA = -sinA;

                    // Raw size before corrections: height / sin + width * cos by width * sin.
                    // Example above: 80 + 173 = 253 by 100.
                    size = new Size(
                        (int)(pageInfo.Size.Height / sinA + pageInfo.Size.Width * cosA),
                        (int)(pageInfo.Size.Width * sinA));

                    int firstLineHeight = pageInfo.ParagraphInfos.Length == 0 ? 0 :
                        pageInfo.ParagraphInfos[0].LineInfos.Length != 0 ?
                        pageInfo.ParagraphInfos[0].LineInfos[0].Size.Height : pageInfo.ParagraphInfos[0].Size.Height;
                    // The first line's height times cos is added to the height. Example: 20 *
                    // 0.866 gives 17, making 117.
                    int dx1 = (int)(firstLineHeight * cosA);
                    int lastLineHeight = pageInfo.ParagraphInfos.Length == 0 ? 0 :
                        pageInfo.ParagraphInfos[pageInfo.ParagraphInfos.Length - 1].LineInfos.Length == 0 ?
                        pageInfo.ParagraphInfos[pageInfo.ParagraphInfos.Length - 1].Size.Height :
                        pageInfo.ParagraphInfos[pageInfo.ParagraphInfos.Length - 1].LineInfos[
                        pageInfo.ParagraphInfos[pageInfo.ParagraphInfos.Length - 1].LineInfos.Length - 1].Size.Height;
                    // The last line's height times cos squared over sin is taken from the width.
                    // Example: 20 * 0.75 / 0.5 = 30, making 223.
                    int dx2 = (int)(lastLineHeight * cosA * cosA / sinA);

                    size.Width -= dx2;
                    size.Height += dx1;

                    // Same value as dx1; callers shift by it, or by half of it, for line
                    // alignment.
                    dx = (int)(firstLineHeight * cosA);

                    int width = 0;
                    for (int i = 0; i < pageInfo.ParagraphInfos.Length; i++)
                    {
                        for (int j = 0; j < pageInfo.ParagraphInfos[i].LineInfos.Length; j++)
                        {
                            int wCurrent = TextAlignmentor.CalculateLineContentWidth(pageInfo, i, j) +
                                pageInfo.ParagraphInfos[i].LineInfos[j].Margins.Left +
                                pageInfo.ParagraphInfos[i].LineInfos[j].Margins.Right;
                            if (width < wCurrent)
                            {
                                width = wCurrent;
                            }
                        }
                    }
                    // Spare height above the widest line's projected width. Example: 117 - (75 +
                    // 17) = 25.
                    dy = size.Height - ((int)(width * sinA) + dx1);
                }

                return size;
            }
        }

        #endregion

        /// <summary>
        /// Lets drawing code reach the Graphics32 behind a context; SimpleTextRotationRender casts
        /// the context to this.
        /// </summary>
        internal interface IGraphics32Context
        {
            Graphics32 Graphics { get; }
        }
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
