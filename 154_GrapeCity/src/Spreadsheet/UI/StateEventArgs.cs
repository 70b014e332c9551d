using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Provides data for the <see cref="UIManager.StateChanged"/> event: what part of the view state
    /// changed. Notices of one kind merge by OR-ing their flags (each kind's Merge); notices of two kinds,
    /// and any notice with a full update, become the full update of every state type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class StateEventArgs : EventArgs
    {
        private static readonly StateEventArgs s_fullUpdateAny = new FullUpdateStateEventArgs(StateType.Any);
        private readonly bool _fullUpdate;

        /// <param name="fullUpdate">Whether this notice stands for a change of everything.</param>
        protected StateEventArgs(bool fullUpdate)
        {
            _fullUpdate = fullUpdate;
        }

        /// <summary>
        /// Gets the kind of state this notice is about.
        /// </summary>
        public abstract StateType Type { get; }

        /// <summary>
        /// Gets whether this notice stands for a change of everything (a full update).
        /// </summary>
        public bool RefreshAll
        {
            get { return _fullUpdate; }
        }

        /// <summary>
        /// Gets or sets whether a receiver's BeforeRefreshState handler stops the refresh this notice asks for.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets whether the notice may be merged with later ones and applied once (a receiver may defer it).
        /// </summary>
        public virtual bool Combinable
        {
            get { return true; }
        }

        /// <summary>
        /// Merges <paramref name="other"/> into this notice and returns the notice that covers both.
        /// </summary>
        public StateEventArgs Combine(StateEventArgs other)
        {
            if (other == null || ReferenceEquals(other, this) || _fullUpdate)
                return this;
            if (other._fullUpdate)
                return other;
            return Merge(other);
        }

        private protected abstract StateEventArgs Merge(StateEventArgs other);

        /// <summary>
        /// Gets a notice that every state of the given kind changed (for <see cref="StateType.Any"/>, every
        /// state of every kind).
        /// </summary>
        public static StateEventArgs GetFullUpdateEventArgs(StateType type)
        {
            switch (type)
            {
                case StateType.Cell: return CellStateEventArgs.FullUpdateEventArgs;
                case StateType.Worksheet: return WorksheetStateEventArgs.FullUpdateEventArgs;
                case StateType.Workbook: return WorkbookStateEventArgs.FullUpdateEventArgs;
                case StateType.Table: return TableStateEventArgs.FullUpdateEventArgs;
                case StateType.PivotTable: return PivotTableStateEventArgs.FullUpdateEventArgs;
                case StateType.Chart: return ChartStateEventArgs.FullUpdateEventArgs;
                case StateType.System: return SystemStateEventArgs.FullUpdateEventArgs;
                case StateType.DrawingObject: return Drawing.DrawingObjectStateEventArgs.FullUpdateEventArgs;
                // A new instance each time: callers clear single flags of it (formatting keeps the layout).
                case StateType.Shape: return ShapeStateEventArgs.FullUpdateEventArgs;
                case StateType.Any: return s_fullUpdateAny;
                default: return new FullUpdateStateEventArgs(type);
            }
        }

        /// <summary>
        /// The full update of a kind that has no flags of its own.
        /// </summary>
        private sealed class FullUpdateStateEventArgs : StateEventArgs
        {
            private readonly StateType _type;

            public FullUpdateStateEventArgs(StateType type) : base(true)
            {
                _type = type;
            }

            public override StateType Type
            {
                get { return _type; }
            }

            private protected override StateEventArgs Merge(StateEventArgs other)
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Provides data for the <see cref="UIManager.StateChanged"/> event when shapes changed: their layout
    /// (position, size) or their editing state (text editing, picture cropping).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ShapeStateEventArgs : Drawing.DrawingObjectStateEventArgs
    {
        public ShapeStateEventArgs()
        {
        }

        public override StateType Type
        {
            get { return StateType.Shape; }
        }

        /// <summary>
        /// Gets or sets whether shapes moved or were resized.
        /// </summary>
        public bool Layout { get; set; }

        /// <summary>
        /// Gets or sets whether a shape started or stopped being edited.
        /// </summary>
        public bool EditingState { get; set; }

        /// <summary>Gets or sets whether shapes were added or removed (the Insert tab's data).</summary>
        public bool DataChanged { get; set; }

        /// <summary>Gets or sets whether the format of a picture changed.</summary>
        public bool PictureFormat { get; set; }

        /// <summary>Gets or sets whether a slicer changed.</summary>
        public bool Slicer { get; set; }

        /// <summary>Gets or sets whether the shapes' preset style changed.</summary>
        public bool ShapeStyle { get; set; }

        /// <summary>
        /// Gets a notice that every shape state changed: a new instance each time, as callers clear single
        /// flags of it (formatting keeps the layout).
        /// </summary>
        public new static ShapeStateEventArgs FullUpdateEventArgs => new ShapeStateEventArgs
        {
            Layout = true, EditingState = true, DataChanged = true, PictureFormat = true, Slicer = true,
            ShapeStyle = true, Selection = true, Font = FontAttributes.All, Alignment = AlignmentAttributes.All,
        };

        private protected override StateEventArgs Merge(StateEventArgs other)
        {
            if (other is ShapeStateEventArgs args)
            {
                Layout |= args.Layout;
                EditingState |= args.EditingState;
                DataChanged |= args.DataChanged;
                PictureFormat |= args.PictureFormat;
                Slicer |= args.Slicer;
                ShapeStyle |= args.ShapeStyle;
            }
            // The drawing object's flags (selection, font, alignment) merge as a drawing object's do.
            return base.Merge(other);
        }
    }
}
