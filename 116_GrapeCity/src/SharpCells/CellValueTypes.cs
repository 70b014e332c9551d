using System.ComponentModel;

namespace GrapeCity.SharpCells
{
    /// <summary>
    /// A flag of a range, which is true or false when all its cells agree and Undefined when they
    /// differ. Converted to bool, Undefined reads as false.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class BooleanWrapper
    {
        private readonly bool? value;

        private BooleanWrapper(bool? value)
        {
            this.value = value;
        }

        public static readonly BooleanWrapper True = new BooleanWrapper(true);
        public static readonly BooleanWrapper False = new BooleanWrapper(false);
        public static readonly BooleanWrapper Undefined = new BooleanWrapper(null);

        public bool IsUndefined
        {
            get { return value == null; }
        }

        public static implicit operator BooleanWrapper(bool value)
        {
            return value ? True : False;
        }

        public static implicit operator bool(BooleanWrapper wrapper)
        {
            return wrapper != null && wrapper.value == true;
        }

        public static bool operator ==(BooleanWrapper a, BooleanWrapper b)
        {
            if ((object)a == null || (object)b == null)
                return (object)a == (object)b;
            return a.value == b.value;
        }

        public static bool operator !=(BooleanWrapper a, BooleanWrapper b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            BooleanWrapper other = obj as BooleanWrapper;
            if (other == null && obj is bool)
                other = (bool)obj;
            return (object)other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value == null ? "Undefined" : value.Value.ToString();
        }
    }

    /// <summary>
    /// A number of a range, such as the text orientation, which is Undefined when its cells
    /// differ.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class IntegerWrapper
    {
        private readonly int? value;

        private IntegerWrapper(int? value)
        {
            this.value = value;
        }

        public static readonly IntegerWrapper Undefined = new IntegerWrapper(null);

        public bool IsUndefined
        {
            get { return value == null; }
        }

        public static implicit operator IntegerWrapper(int value)
        {
            return new IntegerWrapper(value);
        }

        public static implicit operator int(IntegerWrapper wrapper)
        {
            return wrapper == null || wrapper.value == null ? 0 : wrapper.value.Value;
        }

        public override bool Equals(object obj)
        {
            IntegerWrapper other = obj as IntegerWrapper;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value == null ? "Undefined" : value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Horizontal alignment of cell text; the values are those of the file format.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum HAlign
    {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        Justify = 5,
        CenterAcrossSelection = 6,
        Distributed = 7,
        Undefined = -4142
    }

    /// <summary>
    /// Line style of a cell border; the values are those of the file format.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum BorderLineStyle
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
        MediumDashed = 8,
        DashDot = 9,
        MediumDashDot = 10,
        DashDotDot = 11,
        MediumDashDotDot = 12,
        SlantedMediumDashDot = 13,
        /// <summary>The number of the line styles above.</summary>
        Count = 14,
        Undefined = -4142
    }

    /// <summary>
    /// Paper size of a printed sheet; the values are those of the file format.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum PaperSize
    {
        User = 0,
        Letter = 1,
        LetterSmall = 2,
        Tabloid = 3,
        Ledger = 4,
        Legal = 5,
        Statement = 6,
        Executive = 7,
        A3 = 8,
        A4 = 9,
        A4Small = 10,
        A5 = 11,
        B4 = 12,
        B5 = 13,
        Folio = 14,
        Quarto = 15,
        Paper10x14 = 16,
        Paper11x17 = 17,
        Note = 18,
        Envelope9 = 19,
        Envelope10 = 20,
        Envelope11 = 21,
        Envelope12 = 22,
        Envelope14 = 23,
        PaperCSheet = 24,
        PaperDSheet = 25,
        PaperESheet = 26,
        EnvelopeDL = 27,
        EnvelopeC5 = 28,
        EnvelopeC3 = 29,
        EnvelopeC4 = 30,
        EnvelopeC6 = 31,
        EnvelopeC65 = 32,
        EnvelopeB4 = 33,
        EnvelopeB5 = 34,
        EnvelopeB6 = 35,
        EnvelopeItaly = 36,
        EnvelopeMonarch = 37,
        EnvelopePersonal = 38,
        FanfoldUS = 39,
        FanfoldStdGerman = 40,
        FanfoldLegalGerman = 41,
        Undefined = -4142
    }
}
