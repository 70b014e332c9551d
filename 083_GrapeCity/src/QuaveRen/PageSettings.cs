/*
 * Holds the page setup a report prints with: margins, gutter, paper kind and size in inches, paper
 * bin, orientation, duplex and collation. It raises Changed when a setter or the owned Margins
 * object alters a value. Reset loads the defaults from parsed resource strings, and both the
 * constructor and XMLRead call it first. XMLRead and XMLWrite map this state to attributes of a
 * PageSettings element, storing lengths as whole twips (1440 per inch) and skipping values that
 * equal fixed defaults. Standard paper dimensions come from a static table that is built once and
 * shared by all instances.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Page setup that will be used when printing a report.
	/// </summary>
	public class PageSettings : IDisposable
	{
		/// <summary>
		/// Defines printer collation enumeration.
		/// </summary>
		public enum PrinterCollate
		{
			/// <summary>
			/// Specifies that the printer settings should be used.
			/// </summary>
			Default,

			/// <summary>
			/// Specifies that the printer should collate.
			/// </summary>
			Collate,

			/// <summary>
			/// Specifies that the printer should NOT collate.
			/// </summary>
			DontCollate
		}

		#region Known Paper Sizes
		/// <summary>
		/// Pairs a PaperKind with its physical size. The size is in millimetres when IsMetric is
		/// true and in thousandths of an inch otherwise, which is how CalcKnownPaperSize converts
		/// it. The constructor always leaves Name null.
		/// </summary>
		private struct KnownPaperSize
		{
			public readonly PaperKind PaperKind;
			public readonly string Name;
			public readonly Size PaperSize;
			public readonly bool IsMetric;

			public KnownPaperSize(PaperKind paperKind, Size paperSize, bool metric)
			{
				PaperKind = paperKind;
				PaperSize = paperSize;
				IsMetric = metric;
				Name = null;
			}
		}

		/// <summary>
		/// Guards the one-time build of _knownPaperSizes, so concurrent first readers create the
		/// table only once.
		/// </summary>
		static readonly object _mutex = new object();
		/// <summary>
		/// Filled lazily by KnownPaperSizes and shared by every instance; it is null until first
		/// read.
		/// </summary>
		static IList<KnownPaperSize> _knownPaperSizes;
		/// <summary>
		/// US Letter in inches. Reset uses it as the starting size and GetPrinterSettings uses it
		/// as the fallback.
		/// </summary>
		const float PaperLetterWidthIn = 8.5f;
		const float PaperLetterHeightIn = 11.0f;

		/// <summary>
		/// Owned margins object. MarginsChanged is subscribed to its Changed event, so edits made
		/// directly on it still raise this class's Changed. Reset, the Margins setter and Dispose
		/// each unsubscribe before dropping it.
		/// </summary>
		GrapeCity.QuaveRen.Document.Section.Margins m_margins;
		float m_gutter;
		/// <summary>
		/// Only XMLWrite reads this; Reset sets it to 0.
		/// </summary>
		short m_gutterDirection;
		bool m_bMirrorMargins;
		PaperSourceKind m_paperSource;
		string m_paperSourceName;
		/// <summary>
		/// While true, XMLWrite omits paper size, width, height and name. The PaperKind setter and
		/// XMLRead clear it.
		/// </summary>
		bool m_bDefaultPaperSize = true;
		/// <summary>
		/// While true, XMLWrite omits the paper bin. XMLRead clears it when a PaperBin attribute is
		/// present.
		/// </summary>
		bool m_bDefaultPaperSource = true;
		PaperKind m_paperSize;
		string _paperName;
		/// <summary>
		/// Width and height are in inches. A value of -1 in either one makes the width and height
		/// getters fetch the default printer's size.
		/// </summary>
		float m_paperWidth;
		float m_paperHeight;
		PageOrientation m_orientation;
		Duplex m_duplex;
		PrinterCollate m_collate;

		public PageSettings()
		{
			// Reset supplies every default, so a new instance matches one that has just been
			// reset.
			Reset();
		}

		/// <summary>
		/// Restores all defaults without raising Changed. Gutter, mirror flag and margins are
		/// parsed from resource strings with the invariant culture, so a resource that does not
		/// parse makes both the constructor and XMLRead throw.
		/// </summary>
		internal void Reset()
		{
			m_gutterDirection = 0;
			m_gutter = float.Parse(
				Resources.PageSettings_DefaultGutter, CultureInfo.InvariantCulture);
			m_bMirrorMargins = Boolean.Parse(
				Resources.PageSettings_DefaultMirrorMargins);
			m_bDefaultPaperSize = true;
			m_bDefaultPaperSource = true;
			m_orientation = PageOrientation.Default;
			m_collate = PrinterCollate.Default;
			m_paperSource = PaperSourceKind.AutomaticFeed;
			m_paperSourceName = null;

			// Starts at Letter, 8.5 x 11 in, which matches the table entry 8500 x 11000 divided by
			// 1000.
			m_paperSize = PaperKind.Letter;
			_paperName = string.Empty;
			m_paperWidth = PaperLetterWidthIn;
			m_paperHeight = PaperLetterHeightIn;
			m_collate = PrinterCollate.Default;
			m_duplex = Duplex.Default;
			// The margins object is replaced, not edited. The old one is unsubscribed first so its
			// later changes no longer reach this instance.
			if (m_margins != null)
				m_margins.Changed -= new EventHandler(MarginsChanged);
			m_margins = new GrapeCity.QuaveRen.Document.Section.Margins(
											float.Parse(Resources.PageSettings_DefaultLeftMargin, CultureInfo.InvariantCulture),
												 float.Parse(Resources.PageSettings_DefaultTopMargin, CultureInfo.InvariantCulture),
												 float.Parse(Resources.PageSettings_DefaultRightMargin, CultureInfo.InvariantCulture),
												 float.Parse(Resources.PageSettings_DefaultBottomMargin, CultureInfo.InvariantCulture));
			// Subscribes the new object so that its own changes raise this instance's Changed.
			m_margins.Changed += new EventHandler(MarginsChanged);
		}

		#endregion

		/// <summary>
		/// Margins on the page being printed.
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GrapeCity.QuaveRen.Document.Section.Margins Margins
		{
			get
			{
				return m_margins;
			}
			// Rejects null and ignores the same instance. A different instance whose four values
			// all equal the current ones is not adopted: the old object stays and keeps its
			// subscription. Otherwise the subscription moves to the new object and Changed is
			// raised once.
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (Object.ReferenceEquals(m_margins, value))
					return;
				if (m_margins.Left != value.Left || m_margins.Top != value.Top || m_margins.Right != value.Right || m_margins.Bottom != value.Bottom)
				{
					m_margins.Changed -= new EventHandler(MarginsChanged);
					m_margins = value;
					m_margins.Changed += new EventHandler(MarginsChanged);
					RaiseChanged();
				}
			}
		}

		/// <summary>
		/// Relays edits made on the margins object itself, such as Margins.Left = 0.5f, as this
		/// instance's Changed.
		/// </summary>
		private void MarginsChanged(Object sender, EventArgs e)
		{
			RaiseChanged();
		}

		/// <summary>
		/// The size of the gutter margin (binding edge margin).
		/// </summary>
		[DefaultValue(0.0f)]
		[Description("Sets/returns gutter margin")]
		public float Gutter
		{
			get
			{
				return m_gutter;
			}
			// Negative values throw and zero is allowed. Setting the current value raises nothing.
			set
			{
				if (value < 0)
					throw new ArgumentException(Resources.PageSettingsException1);
				this.UpdateValue(ref m_gutter, value);
			}
		}

		/// <summary>
		/// Shared by most setters. It assigns the new value and raises Changed only when CompareTo
		/// reports a difference, so setting a property to its current value stays silent. Enums and
		/// bools qualify because they implement IComparable.
		/// </summary>
		private void UpdateValue<T>(ref T t, T newValue) where T : struct, IComparable
		{
			if (t.CompareTo(newValue) != 0)
			{
				t = newValue;
				RaiseChanged();
			}
		}

		/// <summary>
		/// Indicates whether the left and right margins alternate on even and odd pages.
		/// </summary>
		[DefaultValue(false)]
		public bool MirrorMargins
		{
			get
			{
				return m_bMirrorMargins;
			}
			set
			{
				this.UpdateValue(ref m_bMirrorMargins, value);
			}
		}

		/// <summary>
		/// Indicates whether paper bin to get paper from is specified.
		/// </summary>
		[DefaultValue(true)]
		public bool DefaultPaperSource
		{
			get
			{
				return m_bDefaultPaperSource;
			}
			set
			{
				this.UpdateValue(ref m_bDefaultPaperSource, value);
			}
		}

		/// <summary>
		/// The paper bin from which the printer gets paper. PaperBinNames
		/// </summary>
		[DefaultValue(PaperSourceKind.AutomaticFeed)]
		public PaperSourceKind PaperSource
		{
			get
			{
				return m_paperSource;
			}
			set
			{
				this.UpdateValue(ref m_paperSource, value);
			}
		}

		/// <summary>
		/// Name of custom paper source
		/// </summary>
		[DefaultValue(null)]
		public string PaperSourceName
		{
			get
			{
				return m_paperSourceName;
			}
			set
			{
				if (m_paperSourceName != value)
				{
					m_paperSourceName = value;
					RaiseChanged();
				}
			}

		}

		/// <summary>
		/// Indicates whether the paper size is a custom size.
		/// </summary>
		[DefaultValue(true)]
		public bool DefaultPaperSize
		{
			get
			{
				return m_bDefaultPaperSize;
			}
			set
			{
				this.UpdateValue(ref m_bDefaultPaperSize, value);
			}
		}

		/// <summary>
		/// Returns the list of known paper sizes.
		/// </summary>
		private static IList<KnownPaperSize> KnownPaperSizes
		{
			// Double-checked build. The unlocked null test skips the lock once the table exists,
			// and the second test inside the lock returns a list that another thread finished in
			// the meantime. The field is assigned only after every entry has been added.
			get
			{
				if (_knownPaperSizes == null)
				{
					lock (_mutex)
					{
						if (_knownPaperSizes != null)
							return _knownPaperSizes;

						List<KnownPaperSize> list = new List<KnownPaperSize>();
						// Metric entries are in millimetres, for example A4 at 210 x 297.
						list.Add(new KnownPaperSize(PaperKind.A2, new Size(420, 594), true));
						list.Add(new KnownPaperSize(PaperKind.A3, new Size(297, 420), true));
						list.Add(new KnownPaperSize(PaperKind.A3Extra, new Size(322, 445), true));
						list.Add(new KnownPaperSize(PaperKind.A3ExtraTransverse, new Size(322, 445), true));
						list.Add(new KnownPaperSize(PaperKind.A3Rotated, new Size(420, 297), true));
						list.Add(new KnownPaperSize(PaperKind.A3Transverse, new Size(297, 420), true));
						list.Add(new KnownPaperSize(PaperKind.A4, new Size(210, 297), true));
						list.Add(new KnownPaperSize(PaperKind.A4Extra, new Size(236, 322), true));
						list.Add(new KnownPaperSize(PaperKind.A4Plus, new Size(210, 330), true));
						list.Add(new KnownPaperSize(PaperKind.A4Rotated, new Size(297, 210), true));
						list.Add(new KnownPaperSize(PaperKind.A4Small, new Size(210, 297), true));
						list.Add(new KnownPaperSize(PaperKind.A4Transverse, new Size(210, 297), true));
						list.Add(new KnownPaperSize(PaperKind.A5, new Size(148, 210), true));
						list.Add(new KnownPaperSize(PaperKind.A5Extra, new Size(174, 235), true));
						list.Add(new KnownPaperSize(PaperKind.A5Rotated, new Size(210, 148), true));
						list.Add(new KnownPaperSize(PaperKind.A5Transverse, new Size(148, 210), true));
						list.Add(new KnownPaperSize(PaperKind.A6, new Size(105, 148), true));
						list.Add(new KnownPaperSize(PaperKind.A6Rotated, new Size(148, 105), true));
						list.Add(new KnownPaperSize(PaperKind.APlus, new Size(227, 356), true));
						list.Add(new KnownPaperSize(PaperKind.B4, new Size(250, 353), true));
						list.Add(new KnownPaperSize(PaperKind.B4Envelope, new Size(250, 353), true));
						list.Add(new KnownPaperSize(PaperKind.B4JisRotated, new Size(364, 257), true));
						list.Add(new KnownPaperSize(PaperKind.B5, new Size(176, 250), true));
						list.Add(new KnownPaperSize(PaperKind.B5Envelope, new Size(176, 250), true));
						list.Add(new KnownPaperSize(PaperKind.B5Extra, new Size(201, 276), true));
						list.Add(new KnownPaperSize(PaperKind.B5JisRotated, new Size(257, 182), true));
						list.Add(new KnownPaperSize(PaperKind.B5Transverse, new Size(182, 257), true));
						list.Add(new KnownPaperSize(PaperKind.B6Envelope, new Size(176, 125), true));
						list.Add(new KnownPaperSize(PaperKind.B6Jis, new Size(128, 182), true));
						list.Add(new KnownPaperSize(PaperKind.B6JisRotated, new Size(182, 128), true));
						list.Add(new KnownPaperSize(PaperKind.BPlus, new Size(305, 487), true));
						list.Add(new KnownPaperSize(PaperKind.C3Envelope, new Size(324, 458), true));
						list.Add(new KnownPaperSize(PaperKind.C4Envelope, new Size(229, 324), true));
						list.Add(new KnownPaperSize(PaperKind.C5Envelope, new Size(162, 229), true));
						list.Add(new KnownPaperSize(PaperKind.C65Envelope, new Size(114, 229), true));
						list.Add(new KnownPaperSize(PaperKind.C6Envelope, new Size(114, 162), true));
						// Non-metric entries are in thousandths of an inch, so CSheet at 17000 x
						// 22000 is 17 x 22 in.
						list.Add(new KnownPaperSize(PaperKind.CSheet, new Size(17000, 22000), false));
						list.Add(new KnownPaperSize(PaperKind.DLEnvelope, new Size(110, 220), true));
						list.Add(new KnownPaperSize(PaperKind.DSheet, new Size(22000, 34000), false));
						list.Add(new KnownPaperSize(PaperKind.ESheet, new Size(34000, 44000), false));
						list.Add(new KnownPaperSize(PaperKind.Executive, new Size(7250, 10500), false));
						list.Add(new KnownPaperSize(PaperKind.Folio, new Size(8500, 13000), false));
						list.Add(new KnownPaperSize(PaperKind.GermanLegalFanfold, new Size(8500, 13000), false));
						list.Add(new KnownPaperSize(PaperKind.GermanStandardFanfold, new Size(8500, 12000), false));
						list.Add(new KnownPaperSize(PaperKind.InviteEnvelope, new Size(220, 220), true));
						list.Add(new KnownPaperSize(PaperKind.IsoB4, new Size(250, 353), true));
						list.Add(new KnownPaperSize(PaperKind.ItalyEnvelope, new Size(110, 230), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseDoublePostcard, new Size(200, 148), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseDoublePostcardRotated, new Size(148, 200), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeChouNumber3, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeChouNumber3Rotated, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeChouNumber4, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeChouNumber4Rotated, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeKakuNumber2, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeKakuNumber2Rotated, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeKakuNumber3, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeKakuNumber3Rotated, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeYouNumber4, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapaneseEnvelopeYouNumber4Rotated, new Size(0, 0), true));
						list.Add(new KnownPaperSize(PaperKind.JapanesePostcard, new Size(100, 148), true));
						list.Add(new KnownPaperSize(PaperKind.JapanesePostcardRotated, new Size(148, 100), true));
						list.Add(new KnownPaperSize(PaperKind.Ledger, new Size(17000, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.Legal, new Size(8500, 14000), false));
						list.Add(new KnownPaperSize(PaperKind.LegalExtra, new Size(9275, 15000), false));
						list.Add(new KnownPaperSize(PaperKind.Letter, new Size(8500, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.LetterExtra, new Size(9275, 12000), false));
						list.Add(new KnownPaperSize(PaperKind.LetterExtraTransverse, new Size(9275, 12000), false));
						list.Add(new KnownPaperSize(PaperKind.LetterPlus, new Size(8500, 12690), false));
						list.Add(new KnownPaperSize(PaperKind.LetterRotated, new Size(11000, 8500), false));
						list.Add(new KnownPaperSize(PaperKind.LetterSmall, new Size(8500, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.LetterTransverse, new Size(8275, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.MonarchEnvelope, new Size(3875, 7500), false));
						list.Add(new KnownPaperSize(PaperKind.Note, new Size(8500, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.Number10Envelope, new Size(4125, 9500), false));
						list.Add(new KnownPaperSize(PaperKind.Number11Envelope, new Size(4500, 10375), false));
						list.Add(new KnownPaperSize(PaperKind.Number12Envelope, new Size(4750, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.Number14Envelope, new Size(5000, 11500), false));
						list.Add(new KnownPaperSize(PaperKind.Number9Envelope, new Size(3875, 8875), false));
						list.Add(new KnownPaperSize(PaperKind.PersonalEnvelope, new Size(3625, 6500), false));
						list.Add(new KnownPaperSize(PaperKind.Prc16K, new Size(146, 215), true));
						list.Add(new KnownPaperSize(PaperKind.Prc16KRotated, new Size(215, 146), true));
						list.Add(new KnownPaperSize(PaperKind.Prc32K, new Size(97, 151), true));
						list.Add(new KnownPaperSize(PaperKind.Prc32KBig, new Size(97, 151), true));
						list.Add(new KnownPaperSize(PaperKind.Prc32KBigRotated, new Size(151, 97), true));
						list.Add(new KnownPaperSize(PaperKind.Prc32KRotated, new Size(151, 97), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber1, new Size(102, 165), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber10, new Size(324, 458), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber10Rotated, new Size(458, 324), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber1Rotated, new Size(165, 102), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber2, new Size(102, 176), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber2Rotated, new Size(176, 102), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber3, new Size(125, 176), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber3Rotated, new Size(176, 125), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber4, new Size(110, 208), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber4Rotated, new Size(208, 110), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber5, new Size(110, 220), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber5Rotated, new Size(220, 110), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber6, new Size(120, 230), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber6Rotated, new Size(230, 120), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber7, new Size(160, 230), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber7Rotated, new Size(230, 160), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber8, new Size(120, 309), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber8Rotated, new Size(309, 120), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber9, new Size(229, 324), true));
						list.Add(new KnownPaperSize(PaperKind.PrcEnvelopeNumber9Rotated, new Size(324, 229), true));
						list.Add(new KnownPaperSize(PaperKind.Quarto, new Size(215, 275), true));
						list.Add(new KnownPaperSize(PaperKind.Standard10x11, new Size(10000, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.Standard10x14, new Size(10000, 14000), false));
						list.Add(new KnownPaperSize(PaperKind.Standard11x17, new Size(11000, 17000), false));
						list.Add(new KnownPaperSize(PaperKind.Standard12x11, new Size(12000, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.Standard15x11, new Size(15000, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.Standard9x11, new Size(9000, 11000), false));
						list.Add(new KnownPaperSize(PaperKind.Statement, new Size(5500, 8500), false));
						list.Add(new KnownPaperSize(PaperKind.Tabloid, new Size(11000, 17000), false));
						list.Add(new KnownPaperSize(PaperKind.TabloidExtra, new Size(11690, 18000), false));
						list.Add(new KnownPaperSize(PaperKind.USStandardFanfold, new Size(14875, 11000), false));

						_knownPaperSizes = list;
					}
				}
				return _knownPaperSizes;
			}
		}

		/// <summary>
		/// Converts the paper size into height/width
		/// </summary>
		/// <param name="paperKind"></param>
		/// <returns></returns>
		private static SizeF CalcKnownPaperSize(PaperKind paperKind)
		{
			// Linear search in which the first entry with the requested kind wins. Metric sizes
			// are divided by 25.4 mm per inch and the others by 1000. For example, A4 at 210 x 297
			// gives about 8.27 x 11.69 in, and Legal at 8500 x 14000 gives 8.5 x 14 in.
			foreach (KnownPaperSize r in KnownPaperSizes)
			{
				if (r.PaperKind == paperKind)
				{
					if (r.IsMetric)
						return new SizeF(r.PaperSize.Width / 25.4f, r.PaperSize.Height / 25.4f);
					else
						return new SizeF(r.PaperSize.Width / 1000.0f, r.PaperSize.Height / 1000.0f);
				}
			}
			// A kind that is not in the table, such as Custom, yields 0 x 0.
			return new SizeF(0, 0);
		}

		/// <summary>
		/// The type of the paper size.
		/// </summary> 
		[DefaultValue(PaperKind.Letter)]
		public PaperKind PaperKind
		{
			get
			{
				return m_paperSize;
			}
			// Throws for numbers outside the PaperKind enum. On a real change it raises Changed
			// once. The default-size flag is cleared even when the kind is unchanged, which raises
			// no event but makes XMLWrite emit the paper size from then on.
			set
			{
				if (!Enum.IsDefined(typeof(PaperKind), value))
					throw new InvalidEnumArgumentException("value", (int)value, typeof(PaperKind));
				if (m_paperSize != value)
				{
					m_paperSize = value;
					// Any kind other than Custom overwrites width and height with the table size,
					// or with 0 x 0 when the kind is not listed. Custom keeps the current
					// dimensions, leaving them for PaperWidth and PaperHeight to set.
					if (m_paperSize != PaperKind.Custom)
					{
						var v = CalcKnownPaperSize(m_paperSize);
						m_paperWidth = v.Width;
						m_paperHeight = v.Height;
					}
					RaiseChanged();
				}
				m_bDefaultPaperSize = false;
			}
		}

		/// <summary>
		/// Paper name [For Invialid Enum Values]
		/// </summary>
		[DefaultValue("")]
		public string PaperName
		{
			get
			{
				return _paperName;
			}
			// Strings are compared by value. Null and empty differ, so switching between them
			// raises Changed.
			set
			{
				if (_paperName != value)
				{
					_paperName = value;
					RaiseChanged();
				}
			}
		}

		/// <summary>
		/// Width of custom paper (in inches) in the x-direction.
		/// </summary>
		[DefaultValue(-1f)]
		public float PaperWidth
		{
			// If either stored dimension is the -1 sentinel, both are replaced with the default
			// printer's paper size before returning. So reading can change state, and it raises no
			// Changed.
			get
			{
				if (m_paperWidth == -1.0 || m_paperHeight == -1.0)
					GetPrinterSettings();
				return m_paperWidth;
			}
			// Negative values throw, so this setter never stores the -1 sentinel; 0 is accepted.
			// Setting the width leaves PaperKind unchanged.
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(Resources.PageSettingsException2);
				this.UpdateValue(ref m_paperWidth, value);
			}
		}

		/// <summary>
		/// Height of custom paper (in inches) in the y-direction.
		/// </summary>
		[DefaultValue(-1f)]
		public float PaperHeight
		{
			// Uses the same sentinel check as PaperWidth, so reading either dimension refreshes
			// both.
			get
			{
				if (m_paperWidth == -1.0 || m_paperHeight == -1.0)
					GetPrinterSettings();
				return m_paperHeight;
			}
			// Negative values throw and 0 is accepted; PaperKind is left unchanged.
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(Resources.PageSettingsException3);
				this.UpdateValue(ref m_paperHeight, value);
			}
		}

		/// <summary>
		/// Sets/returns the printing
		/// orientation.
		/// </summary>
		[DefaultValue(PageOrientation.Default)]
		public PageOrientation Orientation
		{
			get
			{
				return m_orientation;
			}
			// Undefined enum numbers throw before any comparison.
			set
			{
				if (!Enum.IsDefined(typeof(PageOrientation), value))
					throw new InvalidEnumArgumentException("value", (int)value, typeof(PageOrientation));
				this.UpdateValue(ref m_orientation, value);
			}
		}

		/// <summary>
		/// Sets/returns the printer's duplex (two-sided printing) setting.
		/// </summary>
		[DefaultValue(Duplex.Default)]
		public Duplex Duplex
		{
			get
			{
				return m_duplex;
			}
			// Undefined Duplex numbers throw; an equal value raises nothing.
			set
			{
				if (!Enum.IsDefined(typeof(Duplex), value))
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Duplex));
				this.UpdateValue(ref m_duplex, value);
			}
		}

		/// <summary>
		/// Sets/returns printer collation.
		/// </summary>
		[DefaultValue(PrinterCollate.Default)]
		public PrinterCollate Collate
		{
			get
			{
				return m_collate;
			}
			// Undefined PrinterCollate numbers throw; an equal value raises nothing.
			set
			{
				if (!Enum.IsDefined(typeof(PrinterCollate), value))
					throw new InvalidEnumArgumentException("value", (int)value, typeof(PrinterCollate));
				this.UpdateValue(ref m_collate, value);
			}
		}

		/// <summary>
		/// Called by every setter that changes a value and by MarginsChanged. It does nothing when
		/// no handler is attached.
		/// </summary>
		private void RaiseChanged()
		{
			if (Changed != null)
				Changed(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Indicates that PageSettings changed.
		/// </summary>
		public event System.EventHandler Changed;

		#region XML Seria[lization/Deserialization]

		/// <summary>
		/// Reset runs first, so an attribute missing from the node leaves the default rather than
		/// an earlier value. Fields other than the margins are assigned directly, which bypasses
		/// setter validation and raises no Changed. Undefined enum numbers for paper kind,
		/// orientation and bin are therefore stored as they are.
		/// </summary>
		internal void XMLRead(XmlNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			string str = null;
			// The variable i is reused for every attribute. Each assignment is guarded by its Read
			// call returning true, so a missing attribute never picks up an earlier value.
			int i = 0;

			Reset();
			// Lengths are in twips, 1440 per inch, so LeftMargin="1080" becomes 0.75 in.
			if (XmlNames.ReadInt32(node, "LeftMargin", ref i))
				m_margins.Left = i / 1440.0f;
			if (XmlNames.ReadInt32(node, "RightMargin", ref i))
				m_margins.Right = i / 1440.0f;
			if (XmlNames.ReadInt32(node, "TopMargin", ref i))
				m_margins.Top = i / 1440.0f;
			if (XmlNames.ReadInt32(node, "BottomMargin", ref i))
				m_margins.Bottom = i / 1440.0f;
			if (XmlNames.ReadInt32(node, "GutterMargin", ref i))
				m_gutter = i / 1440.0f;
			XmlNames.ReadBool(node, "MirrorMargins", ref m_bMirrorMargins);
			// Paper name, width and height are read only when a PaperSize attribute exists.
			// Without it, the kind stays Letter at 8.5 x 11 and the default flag stays true.
			if (XmlNames.ReadInt32(node, "PaperSize", ref i))
			{
				m_bDefaultPaperSize = false;
				m_paperSize = (PaperKind)i;
				if (XmlNames.ReadString(node, "PaperName", ref str))
					_paperName = str;
				if (XmlNames.ReadInt32(node, "PaperWidth", ref i))
					m_paperWidth = i / 1440.0f;
				if (XmlNames.ReadInt32(node, "PaperHeight", ref i))
					m_paperHeight = i / 1440.0f;
			}
			if (XmlNames.ReadInt32(node, "Orientation", ref i))
				m_orientation = (PageOrientation)i;
			// A PaperBin attribute marks the bin as chosen explicitly, and its number is cast to
			// PaperSourceKind without a range check.
			if (XmlNames.ReadInt32(node, "PaperBin", ref i))
			{
				m_bDefaultPaperSource = false;
				m_paperSource = (PaperSourceKind)i;
			}
			// The bin name is read whatever the bin kind is, though XMLWrite writes it only for a
			// Custom bin.
			XmlNames.ReadString(node, "PaperBinName", ref m_paperSourceName);
			if (XmlNames.ReadInt32(node, "PaperBin", ref i))
			{
				m_bDefaultPaperSource = false;
				m_paperSource = (PaperSourceKind)i;
			}
			// Maps 1 to Simplex, 2 to Horizontal and 3 to Vertical, mirroring XMLWrite. Any other
			// number leaves Duplex.Default from Reset.
			if (XmlNames.ReadInt32(node, "Duplex", ref i))
			{
				switch (i)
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
				}
			}
			// Maps 0 to DontCollate and 1 to Collate. Other numbers keep Default, which XMLWrite
			// never writes.
			if (XmlNames.ReadInt32(node, "Collate", ref i))
			{
				switch (i)
				{
					case 0:
						m_collate = PrinterCollate.DontCollate;
						break;
					case 1:
						m_collate = PrinterCollate.Collate;
						break;
				}
			}
		}

		/// <summary>
		/// Each call appends a new PageSettings element under the document element, which must
		/// already exist. Lengths are written as whole twips, rounded by adding 0.5 before the int
		/// cast truncates. For example, 0.1235 in is 177.84 twips, plus 0.5 gives 178.34, written
		/// as 178.
		/// </summary>
		internal void XMLWrite(XmlDocument layoutDoc)
		{
			if (layoutDoc == null)
				throw new ArgumentNullException("layoutDoc");
			XmlElement newChild = layoutDoc.CreateElement("PageSettings");
			layoutDoc.DocumentElement.AppendChild(newChild);
			int i;

			// A margin of exactly 1.0 in is omitted. XMLRead then keeps whatever Reset loaded from
			// resources for that side.
			if (m_margins.Left != 1.0)
			{
				i = (int)(m_margins.Left * 1440.0f + 0.5f);
				ARUtils.WriteI4Attr(newChild, "LeftMargin", i);
			}
			if (m_margins.Right != 1.0)
			{
				i = (int)(m_margins.Right * 1440.0f + 0.5f);
				ARUtils.WriteI4Attr(newChild, "RightMargin", i);
			}
			if (m_margins.Top != 1.0)
			{
				i = (int)(m_margins.Top * 1440.0f + 0.5f);
				ARUtils.WriteI4Attr(newChild, "TopMargin", i);
			}
			if (m_margins.Bottom != 1.0)
			{
				i = (int)(m_margins.Bottom * 1440.0f + 0.5f);
				ARUtils.WriteI4Attr(newChild, "BottomMargin", i);
			}
			// The gutter is written only when it is nonzero.
			if (m_gutter != 0.0)
			{
				i = (int)(m_gutter * 1440.0f + 0.5f);
				ARUtils.WriteI4Attr(newChild, "GutterMargin", i);
			}
			if (m_bMirrorMargins)
				ARUtils.WriteBoolAttr(newChild, "MirrorMargins", true);
			// Width, height and name go out only together with PaperSize, matching XMLRead, which
			// reads them only under PaperSize. The stored fields are used rather than the getters,
			// so writing never queries the printer.
			if (!m_bDefaultPaperSize)
			{
				ARUtils.WriteI4Attr(newChild, "PaperSize", (int)m_paperSize);
				i = (int)(m_paperWidth * 1440.0f + 0.5f);
				ARUtils.WriteI4Attr(newChild, "PaperWidth", i);
				i = (int)(m_paperHeight * 1440.0f + 0.5f);
				ARUtils.WriteI4Attr(newChild, "PaperHeight", i);
				ARUtils.WriteStringAttr(newChild, "PaperName", _paperName);
			}
			if (m_orientation != PageOrientation.Default)
				ARUtils.WriteI4Attr(newChild, "Orientation", (int)m_orientation);
			if (!m_bDefaultPaperSource)
			{
				ARUtils.WriteI4Attr(newChild, "PaperBin", (int)m_paperSource);
				// The bin name is written only for a Custom bin.
				if (m_paperSource == PaperSourceKind.Custom)
					ARUtils.WriteStringAttr(newChild, "PaperBinName", m_paperSourceName);
			}
			// Duplex.Default writes nothing; the other numbers match XMLRead.
			if (m_duplex != Duplex.Default)
			{
				switch (m_duplex)
				{
					case Duplex.Horizontal:
						ARUtils.WriteI4Attr(newChild, "Duplex", 2);
						break;
					case Duplex.Simplex:
						ARUtils.WriteI4Attr(newChild, "Duplex", 1);
						break;
					case Duplex.Vertical:
						ARUtils.WriteI4Attr(newChild, "Duplex", 3);
						break;
				}
			}
			// Collate writes 1 and DontCollate writes 0, the pairing XMLRead expects.
			if (m_collate != PrinterCollate.Default)
			{
				if (m_collate == PrinterCollate.Collate)
					ARUtils.WriteI4Attr(newChild, "Collate", 1);
				else
					if (m_collate == PrinterCollate.DontCollate)
						ARUtils.WriteI4Attr(newChild, "Collate", 0);
			}
			if (m_gutterDirection != 0)
				ARUtils.WriteI4Attr(newChild, "GutterDirection", 0);
		}

		#endregion
		/// <summary>
		/// Queries the system for page settings.
		/// </summary>
		private void GetPrinterSettings()
		{
			// Starts from Letter so both fields hold a usable size if the printer query is skipped
			// or fails.
			m_paperWidth = PaperLetterWidthIn;
			m_paperHeight = PaperLetterHeightIn;
			// The PrintDocument is disposed as soon as the size has been read.
			using (var pd = new PrintDocument())
			{
				try
				{
					// PaperSize reports hundredths of an inch, so 850 x 1100 becomes 8.5 x 11.
					// When the default printer's settings are invalid, Letter stays.
					if (pd.DefaultPageSettings.PrinterSettings.IsValid)
					{
						m_paperWidth = pd.DefaultPageSettings.PaperSize.Width / 100.0f;
						m_paperHeight = pd.DefaultPageSettings.PaperSize.Height / 100.0f;
					}
				}
				catch (Exception)
				{
					// Any exception from the query also falls back to Letter, so the getters never
					// throw because of the printer.
					m_paperWidth = PaperLetterWidthIn;
					m_paperHeight = PaperLetterHeightIn;
				}
			}
		}

		#region IDisposable
		private bool _disposed;

		/// <summary>
		/// Acts once and only when disposing is true. It unsubscribes from the margins object so
		/// that object stops calling back into this instance, then clears the field, after which
		/// Margins returns null. The false path does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && !_disposed)
			{
				if (m_margins != null)
				{
					m_margins.Changed -= new EventHandler(MarginsChanged);
					m_margins = null;
				}
				_disposed = true;
			}
		}

		/// <summary>
		/// Forwards to Dispose(true); later calls do nothing because _disposed is set.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
