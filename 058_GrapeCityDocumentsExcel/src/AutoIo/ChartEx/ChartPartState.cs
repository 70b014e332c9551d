/*
 * Plain storage for the thirteen values that ChartPartFacade exposes. Each property reads and
 * writes its field directly, with no checks, defaults or links between fields. The facade creates
 * one instance on its first state write and routes every later state access to it, so all thirteen
 * facade properties share this one object.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class ChartPartState
    {
        IntegerValue source;
        string name;
        DataLabelSet labelSet;
        CategorySet categorySet;
        /// <summary>
        /// StartPosition and EndPosition share a type but have separate fields; nothing stops the
        /// same PositionSet from being assigned to both.
        /// </summary>
        PositionSet startPosition;
        PositionSet endPosition;
        /// <summary>
        /// TopTitle and BottomTitle likewise share a type but are stored apart, so each is set on
        /// its own.
        /// </summary>
        TitleSet topTitle;
        TitleSet bottomTitle;
        /// <summary>
        /// Holds its own TextItemList, separate from options below, and nothing keeps the two in
        /// sync.
        /// </summary>
        OptionsHolder2 optionsHolder;
        SeriesReference extent;
        /// <summary>
        /// A ShapeStyleSet stored under the name Position, unrelated to the two PositionSet fields
        /// above.
        /// </summary>
        ShapeStyleSet position;
        DocumentStyles format;
        TextItemList options;

        public IntegerValue Source
        {
            get { return source; }
            set { source = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public DataLabelSet LabelSet
        {
            get { return labelSet; }
            set { labelSet = value; }
        }

        public CategorySet CategorySet
        {
            get { return categorySet; }
            set { categorySet = value; }
        }

        public PositionSet StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }

        public PositionSet EndPosition
        {
            get { return endPosition; }
            set { endPosition = value; }
        }

        public TitleSet TopTitle
        {
            get { return topTitle; }
            set { topTitle = value; }
        }

        public TitleSet BottomTitle
        {
            get { return bottomTitle; }
            set { bottomTitle = value; }
        }

        public OptionsHolder2 OptionsHolder
        {
            get { return optionsHolder; }
            set { optionsHolder = value; }
        }

        public SeriesReference Extent
        {
            get { return extent; }
            set { extent = value; }
        }

        public ShapeStyleSet Position
        {
            get { return position; }
            set { position = value; }
        }

        public DocumentStyles Format
        {
            get { return format; }
            set { format = value; }
        }

        public TextItemList Options
        {
            get { return options; }
            set { options = value; }
        }
    }
}
