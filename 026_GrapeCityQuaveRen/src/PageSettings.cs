/*
 * Holds a report's page layout and printer options (margins, gutter, paper kind and size in
 * inches, paper source, orientation, duplex and collation) and raises Changed whenever a setter or
 * the attached Margins object reports a real change. Value-type setters go through UpdateValue, so
 * assigning an equal value raises nothing. Paper dimensions come from a lazily built static table
 * of known paper kinds when PaperKind is set, or from the default printer when a stored dimension
 * is -1. XMLRead first calls Reset and then overlays the attributes present on a node, turning
 * twips into inches. XMLWrite emits only values that differ from their defaults, turning inches
 * back into rounded twips. Dispose detaches the Margins handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using Margins = GrapeCity.QuaveRen.Document.Section.Margins;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides a simple object that is used to represent the page settings for a report.
    /// </summary>
    public class PageSettings : IDisposable
    {

        /// <summary>
        ///  Collate options for PageSettings.
        /// </summary>
        public enum PrinterCollate
        {
            /// <summary>
            /// Default collate setting. Printer setting will be used.
            /// </summary>
            Default,
            /// <summary>
            /// Do collate documents.
            /// </summary>
            Collate,
            /// <summary>
            /// Do not collate documents.
            /// </summary>
            DontCollate
        }

        /// <summary>
        /// Width of US Letter in inches. Reset uses it, and GetPrinterSettings falls back to it
        /// when no valid printer is available or querying the printer throws.
        /// </summary>
        private const float PaperLetterWidthIn = 8.5f;

        /// <summary>
        /// Height of US Letter in inches, paired with PaperLetterWidthIn.
        /// </summary>
        private const float PaperLetterHeightIn = 11f;

        /// <summary>
        /// Current margins object. This instance subscribes to its Changed event, so every
        /// replacement must first unsubscribe the old one, as Reset, the Margins setter and Dispose
        /// do.
        /// </summary>
        private Margins m_margins;

        /// <summary>
        /// Gutter margin in inches. XMLRead and XMLWrite convert it to and from twips at 1440 per
        /// inch.
        /// </summary>
        private float m_gutter;

        /// <summary>
        /// Reset sets this to 0, and XMLWrite emits a GutterDirection attribute only when it is
        /// nonzero.
        /// </summary>
        private short m_gutterDirection;

        private bool m_bMirrorMargins;

        /// <summary>
        /// Tray to print from. It is written to XML only when m_bDefaultPaperSource is false.
        /// </summary>
        private PaperSourceKind m_paperSource;

        /// <summary>
        /// Tray name. It is written to XML only when the default-source flag is off and
        /// m_paperSource is Custom.
        /// </summary>
        private string m_paperSourceName;

        /// <summary>
        /// Selected paper kind. When it is not Custom, the PaperKind setter derives m_paperWidth
        /// and m_paperHeight from the known-size table.
        /// </summary>
        private PaperKind m_paperSize;

        /// <summary>
        /// While true, XMLWrite omits PaperBin and PaperBinName. Reading a PaperBin attribute
        /// clears it.
        /// </summary>
        private bool m_bDefaultPaperSource = true;

        /// <summary>
        /// While true, XMLWrite omits the paper kind, width, height and name. Setting PaperKind or
        /// reading a PaperSize attribute clears it.
        /// </summary>
        private bool m_bDefaultPaperSize = true;

        private string _paperName;

        /// <summary>
        /// Paper width in inches. A value of -1 in either dimension makes the PaperWidth and
        /// PaperHeight getters query the default printer first.
        /// </summary>
        private float m_paperWidth;

        private float m_paperHeight;

        private PageOrientation m_orientation;

        private Duplex m_duplex;

        private PrinterCollate m_collate;

        /// <summary>
        /// Lock object for the one-time build of the shared known-size table.
        /// </summary>
        private static readonly object _mutex = new object();

        /// <summary>
        /// One row of the known-size table: a paper kind with its dimensions, whose unit depends on
        /// IsMetric.
        /// </summary>
        private struct KnownPaperSize
        {
            public readonly PaperKind PaperKind;
            public readonly string Name;
            /// <summary>
            /// Millimetres when IsMetric is true, otherwise thousandths of an inch.
            /// CalcKnownPaperSize divides by 25.4 or 1000 to match.
            /// </summary>
            public readonly Size PaperSize;
            public readonly bool IsMetric;

            public KnownPaperSize(PaperKind paperKind, Size paperSize, bool metric)
            {
                PaperKind = paperKind;
                PaperSize = paperSize;
                IsMetric = metric;
                // The constructor takes no name, so every table row has a null Name.
                Name = null;
            }
        }

        /// <summary>
        /// Built on first access through KnownPaperSizes and then shared by all instances.
        /// </summary>
        private static IList<KnownPaperSize> _knownPaperSizes;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.PageSettings"/> class.
        /// </summary>
        public PageSettings()
        {
            // Reset both sets the defaults and attaches the Margins handler, so a new instance
            // starts out subscribed to its own margins object.
            Reset();
        }

        /// <summary>
        /// Sets all property values to defaults.
        /// </summary>
        internal void Reset()
        {
            // Fields are assigned directly, so Reset raises no Changed event even when values
            // differ from before.
            m_gutterDirection = 0;
            // Defaults come from resource strings parsed with the invariant culture, so a decimal
            // point parses the same under any current culture. A malformed resource value throws
            // FormatException here.
            m_gutter = float.Parse(Resources.PageSettings_DefaultGutter, System.Globalization.CultureInfo.InvariantCulture);
            m_bMirrorMargins = bool.Parse(Resources.PageSettings_DefaultMirrorMargins);
            m_bDefaultPaperSize = true;
            m_bDefaultPaperSource = true;
            m_orientation = PageOrientation.Default;
            m_collate = PrinterCollate.Default;
            m_paperSource = PaperSourceKind.AutomaticFeed;
            m_paperSourceName = null;
            // Letter at 8.5 by 11 inches matches the table row Size(8500, 11000) divided by 1000.
            m_paperSize = PaperKind.Letter;
            _paperName = string.Empty;
            m_paperWidth = PageSettings.PaperLetterWidthIn;
            m_paperHeight = PageSettings.PaperLetterHeightIn;
            m_collate = PrinterCollate.Default;
            m_duplex = Duplex.Default;
            // The old margins object is unsubscribed before it is replaced, so later edits to it
            // no longer raise this instance's Changed. On first construction m_margins is still
            // null and this step is skipped.
            if (m_margins != null)
            {
                m_margins.Changed -= MarginsChanged;
            }
            // Arguments are in left, top, right, bottom order.
            m_margins = new Margins(
                        float.Parse(Resources.PageSettings_DefaultLeftMargin, System.Globalization.CultureInfo.InvariantCulture),
                        float.Parse(Resources.PageSettings_DefaultTopMargin, System.Globalization.CultureInfo.InvariantCulture),
                        float.Parse(Resources.PageSettings_DefaultRightMargin, System.Globalization.CultureInfo.InvariantCulture),
                        float.Parse(Resources.PageSettings_DefaultBottomMargin, System.Globalization.CultureInfo.InvariantCulture));
            m_margins.Changed += MarginsChanged;
        }

        /// <summary>
        /// Sets/returns report margins
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [System.ComponentModel.DefaultValue(null)]
        public Margins Margins
        {
            get
            {
                // Returns the live object. Edits made on it reach this instance's listeners
                // through MarginsChanged.
                return m_margins;
            }
            set
            {
                // Null is rejected because the getter's callers, XMLRead and XMLWrite all
                // dereference m_margins.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Reference equality: assigning the object already held does nothing.
                if (m_margins == value)
                {
                    return;
                }
                // A different object with the same four values is not adopted; the existing object
                // stays attached and no event fires. Only when some value differs does the handler
                // move to the new object, and Changed is raised once.
                if (m_margins.Left != value.Left || m_margins.Top != value.Top ||
                    m_margins.Right != value.Right || m_margins.Bottom != value.Bottom)
                {
                    m_margins.Changed -= MarginsChanged;
                    m_margins = value;
                    m_margins.Changed += MarginsChanged;
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Forwards the attached margins object's Changed as this instance's Changed, so listeners
        /// see margin edits made directly on the Margins object.
        /// </summary>
        private void MarginsChanged(object sender, EventArgs e)
        {
            RaiseChanged();
        }

        /// <summary>
        /// Sets/returns gutter margin
        /// </summary>
        [System.ComponentModel.Description("Sets/returns gutter margin"),
        System.ComponentModel.DefaultValue(0f)]
        public float Gutter
        {
            get
            {
                return m_gutter;
            }
            set
            {
                // Zero is allowed. Only a negative gutter throws, and it throws before any state
                // changes.
                if (value < 0)
                {
                    throw new ArgumentException(Resources.PageSettingsException1);
                }
                UpdateValue(ref m_gutter, value);
            }
        }

        /// <summary>
        /// Shared change detection for value-type properties. When CompareTo returns 0 the values
        /// are equal, so the field is left alone and no event fires. Otherwise the field is written
        /// through the ref and Changed is raised after the new value is in place. For example,
        /// setting MirrorMargins to false twice raises Changed at most once.
        /// </summary>
        private void UpdateValue<T>(ref T t, T newValue)
            where T : struct, System.IComparable
        {
            if (t.CompareTo(newValue) != 0)
            {
                t = newValue;
                RaiseChanged();
            }
        }

        /// <summary>
        /// Sets/returns whether left and right margins will be mirrored
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool MirrorMargins
        {
            get
            {
                return m_bMirrorMargins;
            }
            set
            {
                UpdateValue(ref m_bMirrorMargins, value);
            }
        }

        /// <summary>
        /// Gets/sets paper source
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool DefaultPaperSource
        {
            get
            {
                return m_bDefaultPaperSource;
            }
            set
            {
                // Only the flag changes; m_paperSource keeps its value either way, and XMLWrite
                // checks this flag to decide whether to emit it.
                UpdateValue(ref m_bDefaultPaperSource, value);
            }
        }

        /// <summary>
        /// Sets/returns source of paper for printer's paper tray
        /// </summary>
        [System.ComponentModel.DefaultValue(PaperSourceKind.AutomaticFeed)]
        public PaperSourceKind PaperSource
        {
            get
            {
                return m_paperSource;
            }
            set
            {
                UpdateValue(ref m_paperSource, value);
            }
        }

        /// <summary>
        /// Sets/returns name of source of paper if the <see cref="PaperSource">PaperSource</see> 
        /// property is set to Custom
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string PaperSourceName
        {
            get
            {
                return m_paperSourceName;
            }
            set
            {
                // Ordinal string comparison. Null and the empty string count as different, so
                // switching between them raises Changed.
                if (m_paperSourceName != value)
                {
                    m_paperSourceName = value;
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Gets/sets default paper size. If true, PaperKind, PaperName, PaperWidth and PaperHeight are ignored and 
        /// paper size will be set to default printer paper size.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool DefaultPaperSize
        {
            get
            {
                return m_bDefaultPaperSize;
            }
            set
            {
                // Setting true makes XMLWrite skip paper kind and size, but the stored kind,
                // width, height and name are kept.
                UpdateValue(ref m_bDefaultPaperSize, value);
            }
        }

        /// <summary>
        /// Double-checked lazy initialization. The outer null test skips the lock once the list is
        /// built. The inner test, made under the lock, stops a second thread from rebuilding the
        /// list after it has waited.
        /// </summary>
        private static IList<KnownPaperSize> KnownPaperSizes
        {
            get
            {
                if (_knownPaperSizes == null)
                {
                    lock (_mutex)
                    {
                        if (_knownPaperSizes != null)
                        {
                            // Might have been initialized concurrently.
                            return _knownPaperSizes;
                        }
                        // Each row's flag selects the unit. Rows marked true are millimetres (A4
                        // is 210 by 297), and rows marked false are thousandths of an inch (Letter
                        // is 8500 by 11000).
                        _knownPaperSizes = new List<KnownPaperSize>
                        {
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A2, new Size(420, 594), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A3, new Size(297, 420), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A3Extra, new Size(322, 445), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A3ExtraTransverse, new Size(322, 445), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A3Rotated, new Size(420, 297), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A3Transverse, new Size(297, 420), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A4, new Size(210, 297), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A4Extra, new Size(236, 322), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A4Plus, new Size(210, 330), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A4Rotated, new Size(297, 210), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A4Small, new Size(210, 297), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A4Transverse, new Size(210, 297), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A5, new Size(148, 210), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A5Extra, new Size(174, 235), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A5Rotated, new Size(210, 148), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A5Transverse, new Size(148, 210), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A6, new Size(105, 148), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.A6Rotated, new Size(148, 105), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.APlus, new Size(227, 356), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B4, new Size(250, 353), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B4Envelope, new Size(250, 353), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B4JisRotated, new Size(364, 257), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B5, new Size(176, 250), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B5Envelope, new Size(176, 250), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B5Extra, new Size(201, 276), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B5JisRotated, new Size(257, 182), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B5Transverse, new Size(182, 257), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B6Envelope, new Size(176, 125), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B6Jis, new Size(128, 182), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.B6JisRotated, new Size(182, 128), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.BPlus, new Size(305, 487), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.C3Envelope, new Size(324, 458), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.C4Envelope, new Size(229, 324), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.C5Envelope, new Size(162, 229), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.C65Envelope, new Size(114, 229), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.C6Envelope, new Size(114, 162), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.CSheet, new Size(17000, 22000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.DLEnvelope, new Size(110, 220), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.DSheet, new Size(22000, 34000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.ESheet, new Size(34000, 44000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Executive, new Size(7250, 10500), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Folio, new Size(8500, 13000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.GermanLegalFanfold, new Size(8500, 13000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.GermanStandardFanfold, new Size(8500, 12000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.InviteEnvelope, new Size(220, 220), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.IsoB4, new Size(250, 353), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.ItalyEnvelope, new Size(110, 230), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseDoublePostcard, new Size(200, 148), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseDoublePostcardRotated, new Size(148, 200), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeChouNumber3, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeChouNumber3Rotated, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeChouNumber4, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeChouNumber4Rotated, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeKakuNumber2, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeKakuNumber2Rotated, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeKakuNumber3, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeKakuNumber3Rotated, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeYouNumber4, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapaneseEnvelopeYouNumber4Rotated, new Size(0, 0), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapanesePostcard, new Size(100, 148), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.JapanesePostcardRotated, new Size(148, 100), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Ledger, new Size(17000, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Legal, new Size(8500, 14000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.LegalExtra, new Size(9275, 15000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Letter, new Size(8500, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.LetterExtra, new Size(9275, 12000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.LetterExtraTransverse, new Size(9275, 12000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.LetterPlus, new Size(8500, 12690), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.LetterRotated, new Size(11000, 8500), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.LetterSmall, new Size(8500, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.LetterTransverse, new Size(8275, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.MonarchEnvelope, new Size(3875, 7500), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Note, new Size(8500, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Number10Envelope, new Size(4125, 9500), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Number11Envelope, new Size(4500, 10375), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Number12Envelope, new Size(4750, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Number14Envelope, new Size(5000, 11500), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Number9Envelope, new Size(3875, 8875), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PersonalEnvelope, new Size(3625, 6500), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Prc16K, new Size(146, 215), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Prc16KRotated, new Size(215, 146), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Prc32K, new Size(97, 151), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Prc32KBig, new Size(97, 151), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Prc32KBigRotated, new Size(151, 97), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Prc32KRotated, new Size(151, 97), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber1, new Size(102, 165), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber10, new Size(324, 458), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber10Rotated, new Size(458, 324), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber1Rotated, new Size(165, 102), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber2, new Size(102, 176), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber2Rotated, new Size(176, 102), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber3, new Size(125, 176), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber3Rotated, new Size(176, 125), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber4, new Size(110, 208), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber4Rotated, new Size(208, 110), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber5, new Size(110, 220), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber5Rotated, new Size(220, 110), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber6, new Size(120, 230), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber6Rotated, new Size(230, 120), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber7, new Size(160, 230), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber7Rotated, new Size(230, 160), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber8, new Size(120, 309), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber8Rotated, new Size(309, 120), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber9, new Size(229, 324), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.PrcEnvelopeNumber9Rotated, new Size(324, 229), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Quarto, new Size(215, 275), true),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Standard10x11, new Size(10000, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Standard10x14, new Size(10000, 14000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Standard11x17, new Size(11000, 17000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Standard12x11, new Size(12000, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Standard15x11, new Size(15000, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Standard9x11, new Size(9000, 11000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Statement, new Size(5500, 8500), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.Tabloid, new Size(11000, 17000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.TabloidExtra, new Size(11690, 18000), false),
                           new KnownPaperSize(System.Drawing.Printing.PaperKind.USStandardFanfold, new Size(14875, 11000), false)
                        };
                    }
                }
                return _knownPaperSizes;
            }
        }

        /// <summary>
        /// Searches the table linearly for the first row with the given kind and converts it to
        /// inches. A4's 210 by 297 mm gives about 8.27 by 11.69, and Letter's 8500 by 11000 gives
        /// 8.5 by 11. A kind with no row, such as Custom, yields 0 by 0.
        /// </summary>
        private static System.Drawing.SizeF CalcKnownPaperSize(PaperKind paperKind)
        {
            foreach (var paperSize in KnownPaperSizes)
            {
                if (paperSize.PaperKind == paperKind)
                {
                    if (paperSize.IsMetric)
                    {
                        return new System.Drawing.SizeF(paperSize.PaperSize.Width / 25.4f, paperSize.PaperSize.Height / 25.4f);
                    }
                    return new System.Drawing.SizeF(paperSize.PaperSize.Width / 1000f, paperSize.PaperSize.Height / 1000f);
                }
            }
            return new System.Drawing.SizeF(0f, 0f);
        }

        /// <summary>
        /// Gets/Sets System.Drawing.Printing.PaperKind. Also sets PaperWidth and PaperHeight.
        /// </summary>
        [System.ComponentModel.DefaultValue(PaperKind.Letter)]
        public PaperKind PaperKind
        {
            get
            {
                return m_paperSize;
            }
            set
            {
                // Enum.IsDefined rejects any integer cast to PaperKind that names no member,
                // throwing before any field changes.
                if (!Enum.IsDefined(typeof(PaperKind), (int)value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(PaperKind));
                }
                if (m_paperSize != value)
                {
                    m_paperSize = value;

                    // Custom keeps the current width and height so they can be set separately
                    // through PaperWidth and PaperHeight. Any other kind overwrites both with the
                    // table values in inches.
                    if (m_paperSize != PaperKind.Custom)
                    {
                        var size = CalcKnownPaperSize(m_paperSize);
                        m_paperWidth = size.Width;
                        m_paperHeight = size.Height;
                    }
                    // Raised after both dimensions are updated, so handlers see a kind and size
                    // that agree.
                    RaiseChanged();
                }
                // Runs even when the kind is unchanged, so assigning the current kind still marks
                // the size as explicit for XMLWrite, without raising Changed.
                m_bDefaultPaperSize = false;
            }
        }

        /// <summary>
        /// Gets/Sets paper name (ex.: "Letter" or "A4").
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string PaperName
        {
            get
            {
                return _paperName;
            }
            set
            {
                // _paperName is not tied to PaperKind; changing one leaves the other as it is.
                if (_paperName != value)
                {
                    _paperName = value;
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Sets/returns paper width. If the <see cref="PaperKind">PaperKind</see> property is set 
        /// to Custom, then you can change this property in your code.
        /// </summary>
        [System.ComponentModel.DefaultValue(-1f)]
        public float PaperWidth
        {
            get
            {
                // A -1 in either dimension triggers GetPrinterSettings, which overwrites both with
                // the default printer's paper size, or with Letter. No event is raised for this
                // fill-in.
                if (m_paperWidth == -1 || m_paperHeight == -1)
                {
                    GetPrinterSettings();
                }

                return m_paperWidth;
            }
            set
            {
                // A negative width throws before anything is stored; 0 is accepted.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(Resources.PageSettingsException2);
                }
                UpdateValue(ref m_paperWidth, value);
            }
        }

        /// <summary>
        /// Sets/returns paper height. If the <see cref="PaperKind">PaperKind</see> property 
        /// is set to Custom, then you can change this property in your code.
        /// </summary>
        [System.ComponentModel.DefaultValue(-1f)]
        public float PaperHeight
        {
            get
            {
                // Same lazy fill as PaperWidth, so whichever getter runs first loads both
                // dimensions.
                if (m_paperWidth == -1 || m_paperHeight == -1)
                {
                    GetPrinterSettings();
                }

                return m_paperHeight;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(Resources.PageSettingsException3);
                }
                UpdateValue(ref m_paperHeight, value);
            }
        }

        /// <summary>
        /// Gets/sets report orientation.
        /// </summary>
        /// <remarks>Report may be in portrait or landscape orientation.
        /// This orientation value applies to all pages contained in the report.
        /// Portrait orientation means that the printing area is taller than it is wide, 
        /// while landscape orientation means that the printing area is wider than it is tall.
        /// </remarks>
        [System.ComponentModel.DefaultValue(PageOrientation.Default)]
        public PageOrientation Orientation
        {
            get
            {
                return m_orientation;
            }
            set
            {
                // A value cast to PageOrientation that names no member throws here, before
                // UpdateValue runs. Default is a valid member and leads XMLWrite to omit
                // Orientation.
                if (!Enum.IsDefined(typeof(PageOrientation), (int)value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(PageOrientation));
                }
                UpdateValue(ref m_orientation, value);
            }
        }

        /// <summary>
        /// Gets/sets printing on both sides of paper setting.
        /// </summary>
        [System.ComponentModel.DefaultValue(Duplex.Default)]
        public Duplex Duplex
        {
            get
            {
                return m_duplex;
            }
            set
            {
                // Same defined-member check as Orientation, applied to the Duplex enum.
                if (!Enum.IsDefined(typeof(Duplex), (int)value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(Duplex));
                }
                UpdateValue(ref m_duplex, value);
            }
        }

        /// <summary>
        /// Gets/Set a value indicating whether documents printed should be collate
        /// </summary>
        [System.ComponentModel.DefaultValue(PrinterCollate.Default)]
        public PrinterCollate Collate
        {
            get
            {
                return m_collate;
            }
            set
            {
                // Same check, applied to the nested PrinterCollate enum.
                if (!Enum.IsDefined(typeof(PrinterCollate), (int)value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(PrinterCollate));
                }
                UpdateValue(ref m_collate, value);
            }
        }

        /// <summary>
        /// Called by every setter that detects a change and by MarginsChanged. The sender is always
        /// this instance and the args are EventArgs.Empty.
        /// </summary>
        private void RaiseChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised after a property value actually changes, never on equal assignments. Reset and
        /// GetPrinterSettings write fields directly and do not raise it.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Loads settings from a node's attributes. Reset runs first, so any attribute the node
        /// lacks ends at its default rather than its previous value. Length attributes are integer
        /// twips divided by 1440 to give inches; for example, a LeftMargin of 1080 gives 0.75.
        /// </summary>
        internal void XMLRead(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            string value = null;
            // Val is reused for every read. Each ReadInt32 result is used only when the call
            // returns true.
            Int32 Val = 0;

            // Reset also replaces m_margins with a new object, so a Margins reference obtained
            // before XMLRead no longer reflects this instance.
            Reset();
            // Values are assigned on the Margins object itself, not through the Margins setter, so
            // no object swap happens here.
            if (XmlNames.ReadInt32(node, "LeftMargin", ref Val))
            {
                m_margins.Left = Val / 1440F;
            }

            if (XmlNames.ReadInt32(node, "RightMargin", ref Val))
            {
                m_margins.Right = Val / 1440F;
            }

            if (XmlNames.ReadInt32(node, "TopMargin", ref Val))
            {
                m_margins.Top = Val / 1440F;
            }

            if (XmlNames.ReadInt32(node, "BottomMargin", ref Val))
            {
                m_margins.Bottom = Val / 1440F;
            }

            if (XmlNames.ReadInt32(node, "GutterMargin", ref Val))
            {
                m_gutter = Val / 1440F;
            }

            XmlNames.ReadBool(node, "MirrorMargins", ref m_bMirrorMargins);

            // PaperName, PaperWidth and PaperHeight are read only inside this branch, so they are
            // ignored unless PaperSize is present. Width and height are not looked up in the
            // known-size table here; they stay at Letter size when their attributes are missing.
            if (XmlNames.ReadInt32(node, "PaperSize", ref Val))
            {
                m_bDefaultPaperSize = false;

                // The raw integer becomes the kind directly, with no table lookup.
                m_paperSize = (PaperKind)Val;
                if (XmlNames.ReadString(node, "PaperName", ref value))
                {
                    _paperName = value;
                }
                if (XmlNames.ReadInt32(node, "PaperWidth", ref Val))
                {
                    m_paperWidth = Val / 1440F;
                }
                if (XmlNames.ReadInt32(node, "PaperHeight", ref Val))
                {
                    m_paperHeight = Val / 1440F;
                }
            }
            // Orientation is cast directly from the stored integer.
            if (XmlNames.ReadInt32(node, "Orientation", ref Val))
            {
                m_orientation = (PageOrientation)Val;
            }
            // A PaperBin attribute turns off the default paper source, so XMLWrite will write it
            // back out.
            if (XmlNames.ReadInt32(node, "PaperBin", ref Val))
            {
                m_bDefaultPaperSource = false;
                m_paperSource = (PaperSourceKind)Val;
            }
            // The tray name is read whether or not PaperBin was present or set to Custom.
            XmlNames.ReadString(node, "PaperBinName", ref m_paperSourceName);

            if (XmlNames.ReadInt32(node, "PaperBin", ref Val))
            {
                m_bDefaultPaperSource = false;
                m_paperSource = (PaperSourceKind)Val;
            }
            // Integer codes mirror XMLWrite: 1 is Simplex, 2 is Horizontal and 3 is Vertical. Any
            // other code leaves the Default that Reset set.
            if (XmlNames.ReadInt32(node, "Duplex", ref Val))
            {
                switch (Val)
                {
                    case 1:
                        m_duplex = Duplex.Simplex;
                        break;
                    case 2:
                        m_duplex = Duplex.Horizontal;
                        break;
                    case 3:
                        m_duplex = Duplex.Vertical;
                        break;
                    default:
                        break;
                }
            }
            // Code 0 means DontCollate and 1 means Collate. Any other code keeps Default, which
            // XMLWrite expresses by writing no attribute at all.
            if (XmlNames.ReadInt32(node, "Collate", ref Val))
            {
                switch (Val)
                {
                    case 0:
                        m_collate = PrinterCollate.DontCollate;
                        break;
                    case 1:
                        m_collate = PrinterCollate.Collate;
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Appends one PageSettings element under the document's root, so layoutDoc needs a
        /// DocumentElement, and writes only values that differ from their defaults. Inches become
        /// twips with rounding: 0.75 times 1440 plus 0.5 is 1080.5, which truncates to 1080.
        /// </summary>
        internal void XMLWrite(XmlDocument layoutDoc)
        {
            if (layoutDoc == null)
            {
                throw new ArgumentNullException("layoutDoc");
            }

            XmlElement pageSettingsNode = layoutDoc.CreateElement("PageSettings");
            layoutDoc.DocumentElement.AppendChild(pageSettingsNode);

            int Val;
            // A margin equal to 1 inch is omitted. On read, an omitted margin takes the Reset
            // default instead.
            if (m_margins.Left != 1F)
            {
                // Adding 0.5 before the int cast truncates rounds non-negative values to the
                // nearest twip.
                Val = (int)((m_margins.Left * 1440) + 0.5F);
                ARUtils.WriteI4Attr(pageSettingsNode, "LeftMargin", Val);
            }
            if (m_margins.Right != 1F)
            {
                Val = (int)((m_margins.Right * 1440) + 0.5F);
                ARUtils.WriteI4Attr(pageSettingsNode, "RightMargin", Val);
            }
            if (m_margins.Top != 1F)
            {
                Val = (int)((m_margins.Top * 1440) + 0.5F);
                ARUtils.WriteI4Attr(pageSettingsNode, "TopMargin", Val);
            }
            if (m_margins.Bottom != 1F)
            {
                Val = (int)((m_margins.Bottom * 1440) + 0.5F);
                ARUtils.WriteI4Attr(pageSettingsNode, "BottomMargin", Val);
            }
            if (m_gutter != 0F)
            {
                Val = (int)((m_gutter * 1440) + 0.5F);
                ARUtils.WriteI4Attr(pageSettingsNode, "GutterMargin", Val);
            }
            if (m_bMirrorMargins)
            {
                ARUtils.WriteBoolAttr(pageSettingsNode, "MirrorMargins", true);
            }
            // Kind, width, height and name are written as a group, to match XMLRead, which reads
            // the last three only when PaperSize exists.
            if (!m_bDefaultPaperSize)
            {
                ARUtils.WriteI4Attr(pageSettingsNode, "PaperSize", (int)m_paperSize);

                // Letter's 8.5 inches becomes 12240 twips, and its 11 inches becomes 15840.
                Val = (int)((m_paperWidth * 1440) + 0.5F);
                ARUtils.WriteI4Attr(pageSettingsNode, "PaperWidth", Val);

                Val = (int)((m_paperHeight * 1440) + 0.5F);
                ARUtils.WriteI4Attr(pageSettingsNode, "PaperHeight", Val);

                ARUtils.WriteStringAttr(pageSettingsNode, "PaperName", _paperName);
            }
            if (m_orientation != PageOrientation.Default)
            {
                ARUtils.WriteI4Attr(pageSettingsNode, "Orientation", (int)m_orientation);
            }

            // PaperBinName is written only for Custom sources, although XMLRead accepts it for any
            // source.
            if (!m_bDefaultPaperSource)
            {
                ARUtils.WriteI4Attr(pageSettingsNode, "PaperBin", (int)m_paperSource);
                if (m_paperSource == PaperSourceKind.Custom)
                {
                    ARUtils.WriteStringAttr(pageSettingsNode, "PaperBinName", m_paperSourceName);
                }
            }
            // Codes match the switch in XMLRead. Default writes nothing, so it reads back as
            // Default.
            if (m_duplex != Duplex.Default)
            {
                switch (m_duplex)
                {
                    case Duplex.Horizontal:
                        ARUtils.WriteI4Attr(pageSettingsNode, "Duplex", 2);
                        break;
                    case Duplex.Simplex:
                        ARUtils.WriteI4Attr(pageSettingsNode, "Duplex", 1);
                        break;
                    case Duplex.Vertical:
                        ARUtils.WriteI4Attr(pageSettingsNode, "Duplex", 3);
                        break;
                    default:
                        break;
                }
            }
            // Collate is written as 1 and DontCollate as 0. Default writes no attribute.
            if (m_collate != PrinterCollate.Default)
            {
                if (m_collate == PrinterCollate.Collate)
                {
                    ARUtils.WriteI4Attr(pageSettingsNode, "Collate", 1);
                }
                else if (m_collate == PrinterCollate.DontCollate)
                {
                    ARUtils.WriteI4Attr(pageSettingsNode, "Collate", 0);
                }
            }
            if (m_gutterDirection != 0)
            {
                ARUtils.WriteI4Attr(pageSettingsNode, "GutterDirection", 0);
            }

        }

        /// <summary>
        /// Fills both dimensions from the default printer's page settings, whose PaperSize is in
        /// hundredths of an inch, so 850 by 1100 becomes 8.5 by 11. Letter is set first and set
        /// again in the catch, so an invalid printer or a thrown exception both leave Letter size.
        /// The using block disposes the PrintDocument.
        /// </summary>
        private void GetPrinterSettings()
        {
            m_paperWidth = PaperLetterWidthIn;
            m_paperHeight = PaperLetterHeightIn;

            using (PrintDocument pd = new PrintDocument())
            {
                try
                {
                    // When IsValid is false, the Letter values set above stay in place.
                    if (pd.DefaultPageSettings.PrinterSettings.IsValid)
                    {
                        m_paperWidth = pd.DefaultPageSettings.PaperSize.Width / 100f;
                        m_paperHeight = pd.DefaultPageSettings.PaperSize.Height / 100f;
                    }
                }
                catch (Exception)
                {
                    m_paperWidth = PaperLetterWidthIn;
                    m_paperHeight = PaperLetterHeightIn;
                }
            }
        }

        /// <summary>
        /// Guards Dispose so the handler is detached only once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Only the disposing path does any work, because the only thing to release is the event
        /// subscription on the managed Margins object. Afterwards m_margins is null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!_disposed)
                {
                    if(m_margins != null)
                    {
                        m_margins.Changed -= MarginsChanged;
                        m_margins = null;
                    }
                    _disposed = true;
                }
            }
        }

        /// <summary>
        /// Calls the virtual overload with true, so a subclass can extend the cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
