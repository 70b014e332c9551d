/*
 * Wraps a PDF dictionary that controls how an image is scaled and placed inside an annotation,
 * covering when to scale, whether to keep proportions, the alignment point and whether to ignore
 * the border. The static getters take the raw dictionary, which may be null, and fall back to the
 * defaults below, so instance properties and other code share one reading rule. Each setter
 * compares with the current value, writes the dictionary key and raises PropertyChanged only when
 * something actually changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
    public class ImageScale : PdfDictWrapper, INotifyPropertyChanged
    {
        #region defaults

        private const ImageScaleMode Defaults_Mode = ImageScaleMode.Always;
        private const bool Defaults_Proportional = true;
        private const float Defaults_PositionX = 0.5f;
        private const float Defaults_PositionY = 0.5f;
        private const bool Defaults_IgnoreBorder = false;

        #endregion defaults

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised by the property setters after the dictionary has been updated, with the property
        /// name as the argument.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged

        internal ImageScale(IPdfDict d) : base(d)
        {
        }

        public ImageScale() : this(new PdfDict())
        {
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new ImageScale(null);

        #region static methods

        /// <summary>
        /// Reads the SW key through ModeMap; a null dictionary gives Always.
        /// </summary>
        internal static ImageScaleMode GetMode(IPdfDict d) => d == null
            ? Defaults_Mode
            : d.GetStruct(PdfName.Std.SW, ModeMap, Defaults_Mode);

        /// <summary>
        /// A missing S key reads as P, so proportional scaling is on unless S holds some other name
        /// such as A.
        /// </summary>
        internal static bool GetProportional(IPdfDict d) => d == null
            ? Defaults_Proportional
            : d.Get(PdfName.Std.S, PdfName.Std.P) == PdfName.Std.P;

        /// <summary>
        /// Accepts only an A array with exactly two numeric items, for example [0.25 1] gives
        /// (0.25, 1). A missing array, a three-item array or a non-number falls back to the centre
        /// (0.5, 0.5).
        /// </summary>
        internal static PointF GetPosition(IPdfDict d)
        {
            if (d != null &&
                d.TryGet<IPdfArray>(PdfName.Std.A, out var position) &&
                position.Count() == 2 &&
                position.TryGetFloat(0, out float x) &&
                position.TryGetFloat(1, out float y))
            {
                return new PointF(x, y);
            }

            return new PointF(Defaults_PositionX, Defaults_PositionY);
        }

        /// <summary>
        /// A null dictionary or a missing FB key reads as false.
        /// </summary>
        internal static bool GetIgnoreBorder(IPdfDict d) => d != null &&
            d.GetBool(PdfName.Std.FB, Defaults_IgnoreBorder);

        #endregion static methods

        public ImageScaleMode Mode
        {
            get => GetMode(m_PdfObject);
            set
            {
                if (Mode == value)
                    return;
                // Converts the enum to a PDF name through ModeMap, passing the default mode along
                // with the value.
                m_PdfObject.SetStructOrRemove(PdfName.Std.SW, value, ModeMap, Defaults_Mode);
                OnPropertyChanged(nameof(Mode));
            }
        }

        public bool Proportional
        {
            get => GetProportional(m_PdfObject);
            set
            {
                if (Proportional == value)
                    return;
                // Writes P for proportional and A otherwise, passing P as the default value.
                m_PdfObject.Set(
                    PdfName.Std.S,
                    value ? PdfName.Std.P : PdfName.Std.A,
                    PdfName.Std.P);
                OnPropertyChanged(nameof(Proportional));
            }
        }

        public PointF Position
        {
            get => GetPosition(m_PdfObject);
            set
            {
                if (Position == value)
                    return;
                // Always writes a fresh two-number array, even when the value equals the (0.5,
                // 0.5) default.
                m_PdfObject.Set(PdfName.Std.A,
                    new PdfArray(new PdfNumber(value.X), new PdfNumber(value.Y)));
                OnPropertyChanged(nameof(Position));
            }
        }

        public bool IgnoreBorder
        {
            get => GetIgnoreBorder(m_PdfObject);
            set
            {
                if (IgnoreBorder == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.FB, value, Defaults_IgnoreBorder);
                OnPropertyChanged(nameof(IgnoreBorder));
            }
        }

        /// <summary>
        /// Maps each ImageScaleMode to a single-letter PDF name; the getter and the Mode setter
        /// both go through this table.
        /// </summary>
        internal static readonly EnumNameMap<ImageScaleMode> ModeMap = new EnumNameMap<ImageScaleMode>(
            Defaults_Mode,
            new Tuple<ImageScaleMode, IPdfObject>[]
            {
                new Tuple<ImageScaleMode, IPdfObject>(ImageScaleMode.Always, PdfName.Std.A),
                new Tuple<ImageScaleMode, IPdfObject>(ImageScaleMode.Bigger, PdfName.Std.B),
                new Tuple<ImageScaleMode, IPdfObject>(ImageScaleMode.Smaller, PdfName.Std.S),
                new Tuple<ImageScaleMode, IPdfObject>(ImageScaleMode.Never, PdfName.Std.N),
            });

        /// <summary>
        /// Wraps a new empty dictionary, for callers that need an instance holding only default
        /// values.
        /// </summary>
        internal static readonly ImageScale Default = new ImageScale();

    }
}
