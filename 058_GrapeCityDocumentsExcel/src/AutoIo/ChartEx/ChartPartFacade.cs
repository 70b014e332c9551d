/*
 * Presents one flat set of chart part properties over three lazily created backing objects.
 * Thirteen properties forward to a shared ChartPartState, Sizes forwards to a SizePair, and
 * Borders forwards to a BorderHolder. Each getter reads through the null-conditional operator, so
 * it returns null while its backing object does not exist and never creates one. Each setter first
 * creates the backing object if it is missing, then stores the value. Reading alone therefore
 * leaves the facade empty, and the first write to any of the thirteen state properties allocates
 * the state they all share.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class ChartPartFacade
    {
        /// <summary>
        /// Shared by the thirteen state-backed properties: setting Name after Source writes into
        /// the same instance instead of a new one.
        /// </summary>
        ChartPartState state;
        /// <summary>
        /// Only Sizes uses this field, and it is independent of state, so writing Sizes never
        /// creates a ChartPartState.
        /// </summary>
        SizePair sizePair;
        BorderHolder borderHolder;

        public IntegerValue Source
        {
            get { return state?.Source; }
            set
            {
                // The state is created even when the assigned value is null. Setting Source = null
                // on a fresh facade leaves state non-null with a null Source, so later getters
                // read through the object instead of short-circuiting.
                if (state == null) state = new ChartPartState();
                state.Source = value;
            }
        }

        public string Name
        {
            get { return state?.Name; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.Name = value;
            }
        }

        public DataLabelSet LabelSet
        {
            get { return state?.LabelSet; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.LabelSet = value;
            }
        }

        public CategorySet CategorySet
        {
            get { return state?.CategorySet; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.CategorySet = value;
            }
        }

        public PositionSet StartPosition
        {
            get { return state?.StartPosition; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.StartPosition = value;
            }
        }

        public PositionSet EndPosition
        {
            get { return state?.EndPosition; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.EndPosition = value;
            }
        }

        public TitleSet TopTitle
        {
            get { return state?.TopTitle; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.TopTitle = value;
            }
        }

        public TitleSet BottomTitle
        {
            get { return state?.BottomTitle; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.BottomTitle = value;
            }
        }

        public OptionsHolder2 OptionsHolder
        {
            get { return state?.OptionsHolder; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.OptionsHolder = value;
            }
        }

        public SeriesReference Extent
        {
            get { return state?.Extent; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.Extent = value;
            }
        }

        public ShapeStyleSet Position
        {
            get { return state?.Position; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.Position = value;
            }
        }

        public DocumentStyles Format
        {
            get { return state?.Format; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.Format = value;
            }
        }

        /// <summary>
        /// This is separate from OptionsHolder.Options because this list lives directly on the
        /// state, so assigning one does not change what the other returns.
        /// </summary>
        public TextItemList Options
        {
            get { return state?.Options; }
            set
            {
                if (state == null) state = new ChartPartState();
                state.Options = value;
            }
        }

        public SizeHolder Sizes
        {
            get { return sizePair?.Size; }
            set
            {
                if (sizePair == null) sizePair = new SizePair();
                sizePair.Size = value;
            }
        }

        public BorderSet Borders
        {
            // Reads null until Borders is first set, because borderHolder is created only by the
            // setter below.
            get { return borderHolder?.Borders; }
            set
            {
                if (borderHolder == null) borderHolder = new BorderHolder();
                borderHolder.Borders = value;
            }
        }
    }
}
