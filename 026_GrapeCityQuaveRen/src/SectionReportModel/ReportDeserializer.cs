using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents a section report header.
	/// </summary>
	[DescriptionRes("Desc_ReportHeader")]
	public class ReportHeader : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ReportHeader"/> class.
		/// </summary>
		public ReportHeader()
			: base(SectionType.ReportHeader)
		{
			// Goes through the Height property, so any logic in the base setter runs for the
			// default value.
			Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
		}
		/// <summary>
		/// Gets or sets a value indicating if a page should be advanced before, after, or before and after the section is printed.
		/// </summary>
		/// <value>One of the <see cref="NewPage"/> constants from the <see cref="NewPage"/> enumeration. The default is <see cref="NewPage.None"/>.</value>
		[DescriptionRes("Desc_ReportHeader_NewPage")]
		[DefaultValue(NewPage.None)]
		[Category("Data")]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets the height of the section from the top of the section to the bottom of the section.
		/// </summary>
		/// <value>A float value that sets the height of the section, in twips. The default is 0.25 inches.</value>
		[DescriptionRes("Desc_Section_Height")]
		[Category("Layout")]
		[ResDefaultValue("DefaultReportHeaderFooterHeight", typeof(float))]
		public new float Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}
	}
	/// <summary>
	/// Represents a section report footer.
	/// </summary>
	[DescriptionRes("Desc_ReportFooter")]
	public class ReportFooter : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ReportFooter"/> class.
		/// </summary>
		public ReportFooter()
			: base(SectionType.ReportFooter)
		{
			Height = SectionCollection.DEFAULT_REPORTHF_HEIGHT;
		}
		/// <summary>
		/// Gets or sets a value indicating if a page should be advanced before, after, or before and after the section is printed.
		/// </summary>
		/// <value>One of the <see cref="NewPage"/> constants from the <see cref="NewPage"/> enumeration. 
		/// The default is <see cref="NewPage.None"/>.</value>
		[DefaultValue(NewPage.None)]
		[DescriptionRes("Desc_ReportFooter_NewPage")]
		[Category("Data")]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets whether the section is printed at the bottom of the page.
		/// </summary>
		/// <value><b>True</b> if <see cref="ReportFooter"/> is printed at the bottom of the page; 
		/// otherwise, <b>false</b>. The default is <b>false</b>.</value>
		[DefaultValue(false)]
		[DescriptionRes("Desc_ReportFooter_PrintAtBottom")]
		[Category("Behavior")]
		public bool PrintAtBottom
		{
			get { return m_bPrintAtBottom; }
			set { m_bPrintAtBottom = value; }
		}

		[DescriptionRes("Desc_ReportFooter_KeepTogether")]
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool KeepTogether
		{
			get { return m_bKeepTogether; }
			set { m_bKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets the height of the section from the top of the section to the bottom of the section.
		/// </summary>
		/// <value>A float value that sets the height of the section, in twips. The default is 0.25 inches.</value>
		[ResDefaultValue("DefaultReportHeaderFooterHeight",typeof(float))]
		[DescriptionRes("Desc_Section_Height")]
		[Category("Layout")]
		public new float Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}
	}

	/// <summary>
	/// Represents a section report group header.
	/// </summary>
	[DescriptionRes("Desc_GroupHeader")]
	public class GroupHeader : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupHeader"/> class.
		/// </summary>
		public GroupHeader()
			: base(SectionType.GroupHeader)
		{
			// The default height is written straight to the field here, bypassing the Height
			// setter that the report and page sections use in their constructors.
			this.m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
		}
		/// <summary>
		/// Gets or sets a value indicating if a page should be advanced before, after, or before and after the section is printed.
		/// </summary>
		/// <value>One of the <see cref="NewPage"/> constants from the <see cref="NewPage"/> enumeration. The default is <see cref="NewPage.None"/>.</value>
		[DescriptionRes("Desc_GroupHeader_NewPage")]
		[DefaultValue(NewPage.None)]
		[Category("Data")]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets whether the section and the next section, if any, must be printed on the same page.
		/// </summary>
		/// <value>One of the <see cref="GroupKeepTogether"/> constants from the <see cref="GroupKeepTogether"/> enumeration.</value>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_GroupKeepTogether")]
		[DefaultValue(typeof(GroupKeepTogether), "None")]
		public GroupKeepTogether GroupKeepTogether
		{
			get { return m_grpKeepTogether; }
			set { m_grpKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets whether the column group header must be printed in the current column when starting a new page.
		/// </summary>
		/// <value><c>True</c> if the column group header is printed in the current column;
		/// otherwise, <c>false</c>. The default is <c>false</c>.</value>
		[Category("Behavior")]
		[DefaultValue(false)]
		[DescriptionRes("Desc_GroupHeader_ColumnGroupKeepTogether")]
		public bool ColumnGroupKeepTogether
		{
			get { return m_columnGrpKeepTogether; }
			set { m_columnGrpKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets whether the report should advance to the next column before a section is printed.
		/// </summary>
		/// <value>One of the <see cref="NewColumn"/> constants from the 
		/// <see cref="NewColumn"/> enumeration. The default is <see cref="NewColumn.None"/>.</value>
		[DefaultValue(NewColumn.None)]
		[DescriptionRes("Desc_GroupHeader_NewColumn")]
		[Category("Data")]
		public NewColumn NewColumn
		{
			get { return m_newColumn; }
			set { m_newColumn = value; }
		}
		/// <summary>
		/// Gets or sets whether the <see cref="GroupHeader"/> is displayed on every page 
		/// or on every column when it is grouped.
		/// </summary>
		/// <value>One of the <see cref="RepeatStyle"/> constants from the <see cref="RepeatStyle"/> enumeration. 
		/// The default is <see cref="RepeatStyle.None"/></value>
		[DefaultValue(typeof(RepeatStyle), "None")]
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_RepeatStyle")]
		public RepeatStyle RepeatStyle
		{
			get { return m_repeatStyle; }
			set { m_repeatStyle = value; }
		}
		/// <summary>
		/// Gets a value indicating whether the section repeats when the group spans more than
		/// one page or more than one column.  (Read-only)
		/// </summary>
		/// <value><b>True</b> if the section repeats when the group spans more than one page or more than one column;
		/// otherwise, <b>false</b>. The default is <b>false</b>.</value>
		[Browsable(false)]
		public bool IsRepeating
		{
			// Read-only here; nothing in these types sets m_bIsRepeating.
			get { return m_bIsRepeating; }
		}

		/// <summary>
		/// Gets or sets the data field or expression on which to group records.
		/// </summary>
		/// <value>The data field or expression on which records are grouped if the report is a data-bound 
		/// report; otherwise, an empty string (""). The default is an empty string.</value>
		[DefaultValue(null)]
		[TypeConverterAttribute("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
		Category("Data"),
		DescriptionRes("Desc_GroupHeader_DataField")]
		public string DataField
		{
			// Stored as given; null and the empty string are both accepted with no validation.
			get { return m_dataField; }
			set { m_dataField = value; }
		}
		/// <summary>
		/// Gets or sets whether the next <see cref="GroupHeader"/> prints on the same page.
		/// </summary>
		/// <value><b>True</b> if the next group header prints on the same page;
		/// otherwise, <b>false</b>. The default is <b>false</b>.</value>
		[DefaultValue(false)]
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_UnderlayNext")]
		public bool UnderlayNext
		{
			get { return m_bUnderlayNext; }
			set { m_bUnderlayNext = value; }
		}
		/// <summary>
		/// Gets or sets whether the group header uses a column layout or a banner layout when
		/// the report is printed in a multicolumn format.
		/// </summary>
		/// <value><b>True</b> if the group header has a column layout;
		/// otherwise, <b>false</b> for a banner layout. The default is <b>true</b>.</value>
		[DefaultValue(true)]
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_ColumnLayout")]
		public bool ColumnLayout
		{
			get { return m_bColumnLayout; }
			set { m_bColumnLayout = value; }
		}
		/// <summary>
		/// Gets or sets whether the group header can break across pages.
		/// </summary>
		/// <value><b>True</b> if the section cannot break across pages;
		/// otherwise, <b>false</b>. The default is <b>false</b>.</value>
		[DefaultValue(false)]
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupHeader_KeepTogether")]
		public bool KeepTogether
		{
			get { return m_bKeepTogether; }
			set { m_bKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets the height of the section from the top of the section to the bottom of the section.
		/// </summary>
		/// <value>A float value that sets the height of the section, in twips. The default is 0.25 inches.</value>
		[DescriptionRes("Desc_Section_Height")]
		[Category("Layout")]
		[ResDefaultValue("DefaultGroupHeaderFooterHeight",typeof(float))]
		public new float Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}
	}

	/// <summary>
	/// Represents a section group footer that appears just below the detail section.
	/// </summary>
	public class GroupFooter : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupFooter"/> class.
		/// </summary>
		public GroupFooter()
			: base(SectionType.GroupFooter)
		{
		// Like GroupHeader, this assigns the field directly rather than going through the Height
		// property.
		m_height = SectionCollection.DEFAULT_GROUPHF_HEIGHT;
		}
		/// <summary>
		/// Gets or sets a value indicating if a page should be advanced before, after, or before and after the section is printed.
		/// </summary>
		/// <value>One of the <see cref="NewPage"/> constants from the <see cref="NewPage"/> enumeration. The default is <see cref="NewPage.None"/>.</value>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupFooter_NewPage")]
		[DefaultValue(NewPage.None)]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets whether the report should advance to the next column before the section is printed.
		/// </summary>
		/// <value>One of the <see cref="NewColumn"/> constants from the 
		/// <see cref="NewColumn"/> enumeration. The default is <see cref="NewColumn.None"/>.</value>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupFooter_NewColumn")]
		[DefaultValue(NewColumn.None)]
		public NewColumn NewColumn
		{
			get { return m_newColumn; }
			set { m_newColumn = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether <see cref="GroupFooter"/> is printed at the bottom of the page.
		/// </summary>
		/// <value><b>True</b> if the group footers are printed at the bottom of the page;
		/// otherwise, <b>false</b>. The default is <b>false</b>.</value>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupFooter_PrintAtBottom")]
		[DefaultValue(false)]
		public bool PrintAtBottom
		{
			get { return m_bPrintAtBottom; }
			set { m_bPrintAtBottom = value; }
		}
		/// <summary>
		/// Gets or sets whether the group footer uses a column layout or a banner layout when
		/// the report is printed in a multicolumn format.
		/// </summary>
		/// <value><b>True</b> if the group header has a column layout; otherwise, <b>false</b> for a banner layout. 
		/// The default is <b>true</b>.</value>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupFooter_ColumnLayout")]
		[DefaultValue(true)]
		public bool ColumnLayout
		{
			get { return m_bColumnLayout; }
			set { m_bColumnLayout = value; }
		}
		/// <summary>
		/// Gets or sets whether the group footer can break across pages.
		/// </summary>
		/// <value><b>True</b> if the section cannot break across pages; 
		/// otherwise, <b>false</b>. The default is <b>false</b>.</value>
		[Category("Behavior")]
		[DescriptionRes("Desc_GroupFooter_KeepTogether")]
		[DefaultValue(false)]
		public bool KeepTogether
		{
			get { return m_bKeepTogether; }
			set { m_bKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets the height of the section from the top of the section to the bottom of the section.
		/// </summary>
		/// <value>A float value that sets the height of the section, in twips. 
		/// The default is 0.25 inches.</value>
		[Category("Layout")]
		[DescriptionRes("Desc_Section_Height")]
		[ResDefaultValue("DefaultGroupHeaderFooterHeight", typeof(float))]
		public new float Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}
	}

	/// <summary>
	/// Represents a section report page header.
	/// </summary>
	[DescriptionRes("Desc_PageHeader")]
	public class PageHeader : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageHeader"/> class.
		/// </summary>
		public PageHeader()
			: base(SectionType.PageHeader)
		{
			Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
		}
		/// <summary>
		/// Gets or sets the height of the section from the top of the section to the bottom of the section.
		/// </summary>
		/// <value>A float value that sets the height of the section, in twips. The default is 0.25 inches.</value>
		[DescriptionRes("Desc_Section_Height")]
		[Category("Layout")]
		[ResDefaultValue("DefaultPageHeaderFooterHeight",typeof(float))]
		public new float Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}
	}
	/// <summary>
	/// Represents a section report page footer.
	/// </summary>
	[DescriptionRes("Desc_PageFooter")]
	public class PageFooter : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageFooter"/> class.
		/// </summary>
		public PageFooter()
			: base(SectionType.PageFooter)
		{
			Height = SectionCollection.DEFAULT_PAGEHF_HEIGHT;
		}
		/// <summary>
		/// Gets or sets the height of the section from the top of the section to the bottom of the section.
		/// </summary>
		/// <value>A float value that sets the height of the section, in twips. The default is 0.25 inches.</value>
		[ResDefaultValue("DefaultPageHeaderFooterHeight",typeof(float))]
		[DescriptionRes("Desc_Section_Height")]
		[Category("Layout")]
		public new float Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}
	}

	/// <summary>
	/// Represents a section report detail section.
	/// </summary>
	[DescriptionRes("Desc_Detail")]
	public class Detail : Section
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Detail"/> class.
		/// </summary>
		public Detail()
			: base(SectionType.Detail)
		{
		}
		/// <summary>
		/// Gets or sets whether the section can break across pages.
		/// </summary>
		/// <value><b>True</b> if the section cannot break across pages; otherwise, <b>false</b>.</value>
		[DefaultValue(false)]
		[Category("Behavior")]
		[DescriptionRes("Desc_Detail_KeepTogether")]
		public bool KeepTogether
		{
			get { return this.m_bKeepTogether; }
			set { this.m_bKeepTogether = value; }
		}
		/// <summary>
		/// Gets or sets whether the detail height must fill the rest of the page.
		/// </summary>
		/// <value><b>True</b> if repeat the detail section to fill the rest of the page; 
		/// otherwise, <b>false</b>. The default is <b>false</b>.</value>
		[Category("Behavior")]
		[DescriptionRes("Desc_Detail_RepeatToFill")]
		[DefaultValue(false)]
		public bool RepeatToFill
		{
			get { return _repeatToFill; }
			set { _repeatToFill = value; }
		}

		/// <summary>
		/// Gets or sets if a page is advanced before the section is printed
		/// </summary>
		/// <value>One of the <see cref="NewPage"/> constants from the 
		/// <see cref="NewPage"/> enumeration. The default is <see cref="NewPage.None"/>.</value>
		[Category("Data")]
		[DescriptionRes("Desc_Detail_NewPage")]
		[DefaultValue(NewPage.None)]
		public NewPage NewPage
		{
			get { return m_newPage; }
			set { m_newPage = value; }
		}
		/// <summary>
		/// Gets or sets if a the section is advanced to a next column
		/// </summary>
		/// <value>One of the <see cref="NewColumn"/> constants from the 
		/// <see cref="NewColumn"/> enumeration. The default is <see cref="NewColumn.None"/>.</value>
		[Category("Data")]
		[DescriptionRes("Desc_Detail_NewColumn")]
		[DefaultValue(NewColumn.None)]
		public NewColumn NewColumn
		{
			get { return m_newColumn; }
			set { m_newColumn = value; }
		}
		/// <summary>
		/// Gets or sets the number of columns into which section will be divided.
		/// </summary>
		/// <value>An integer that sets the number of columns into which the section will be divided.
		/// 1 indicates that there will be no columns. The default is 1.</value>
		[Category("Data")]
		[DescriptionRes("Desc_Detail_ColumnCount")]
		[DefaultValue(1)]
		public int ColumnCount
		{
			get { return this.m_columnCount; }
			set
			{
				// Values below 1 throw, so ColumnCount is always at least 1; 1 means a single
				// column.
				if (value < 1)
					throw new ArgumentOutOfRangeException(GrapeCity.QuaveRen.SectionReportModel.Resources.SectionException4);
				this.m_columnCount = value;
			}
		}
		/// <summary>
		/// Gets or sets the direction in which data is laid out through the multiple columns 
		/// of the detail section
		/// </summary>
		/// <value>One of the <see cref="ColumnDirection"/> constants from the <see cref="ColumnDirection"/> enumeration.
		/// The default is <see cref="ColumnDirection.DownAcross"/>.</value>
		[DefaultValue(ColumnDirection.DownAcross)]
		[Category("Behavior")]
		[DescriptionRes("Desc_Detail_ColumnDirection")]
		public ColumnDirection ColumnDirection
		{
			get { return m_colDirection; }
			set { m_colDirection = value; }
		}
		/// <summary>
		/// Gets or sets the space, in twips, between detail columns.
		/// </summary>
		/// <value>A float value that sets the space between detail columns, in twips.
		/// The default is 0 inch.</value>
		[DescriptionRes("Desc_Detail_ColumnSpacing")]
		[DefaultValue(0f)]
		[Category("Data")]
		public float ColumnSpacing
		{
			get { return this.m_columnSpacing; }
			set
			{
				// Negative spacing is clamped to 0 rather than rejected. Setting -0.5 stores 0, so
				// reads never return a negative value.
				if (value < 0f)
					this.m_columnSpacing = 0f;
				else
					this.m_columnSpacing = value;
			}
		}
	}

	/// <summary>
	/// The Style object defines the appearance of a section report.
	/// </summary>
	public class Style
	{
		private MivoVia.IStyleSheetRule m_rule;

		internal Style(MivoVia.IStyleSheetRule rule)
		{
			m_rule = rule;
		}

		/// <summary>
		/// Gets the parent of the Style object.
		/// </summary>
		/// <value>The style <see cref="Style"/> object assigned to this property.</value>
		public Style Parent
		{
			get
			{
				// Returns null for a root style; otherwise a fresh Style wraps the parent rule
				// each call, so Parent never returns the same instance twice.
				if (m_rule.ParentStyleSheetRule == null)
					return null;
				return new Style(m_rule.ParentStyleSheetRule);
			}
		}

		/// <summary>
		/// Gets the name of the Style object.
		/// </summary>
		/// <value>The style name assigned to this property.</value>
		public string Name { get { return m_rule.ClassName; } }

		/// <summary>
		/// Gets and sets the all the of the character-based and CSS-based settings (Alignment, BackColor, FontBold, etc.)
		/// for how to display underlying section reports.
		/// Then, you can use <see cref="SectionProperties.StyleName"/> to define the style instance.
		/// </summary>
		/// <value>A collection that contains all the character-based and CSS-based setting of the Style object.</value>
		public string Value
		{
			get { return m_rule.CSSText; }
			set { m_rule.CSSText = value; }
		}

		#region Fonts
		/// <summary>
		/// Gets or sets the name of the font.
		/// </summary>
		/// <value>The object assigned to this property. The default is null.</value>
		public object FontName
		{
			get
			{
				//return null if font is inherited
				if (((MivoVia.StyleSheetRule)m_rule).InheritsFontFamily)
					return null;
				return m_rule.FontFamily;
			}
			set
			{
				// A non-string value becomes null through the as cast, with no exception, unlike
				// FontSize which casts directly.
				m_rule.FontFamily = value as string;
			}
		}

		/// <summary>
		/// Gets or sets the font size.
		/// </summary>
		/// <value>The object assigned to this property. The default is null.</value>
		public object FontSize
		{
			get
			{
				//return null if font is inherited
				if (((MivoVia.StyleSheetRule)m_rule).InheritsFontSize)
					return null;
				return m_rule.FontSize;
			}
			set
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				// Null marks the size as inherited; any other value must be a boxed float, so a
				// boxed int or double throws InvalidCastException.
				if (value == null)
					rule.InheritsFontSize = true;
				else
					m_rule.FontSize = (float)value;
			}
		}


		/// <summary>
		/// Gets or sets whether the font can be emphasized by changing the stroke weight of the characters from light to regular to bold.
		/// </summary>
		/// <value>An object that is set to <b>true</b> if the font is bold; otherwise, <b>false</b>.
		/// The default is null.</value>
		public object FontBold
		{
			get
			{
				//return null if font is inherited
				if (((MivoVia.StyleSheetRule)m_rule).InheritsFontWeight)
					return null;
				// Any weight other than Bold, including Normal, reads back as false once the
				// weight is not inherited.
				if (m_rule.FontWeight == MivoVia.ddFontWeightTypes.Bold) return true; return false;
			}
			set
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				// Null restores inheritance; true and false map to Bold and Normal, so the
				// property round-trips through null, true and false.
				if (value == null)
					rule.FontWeight = MivoVia.ddFontWeightTypes.Inherit;
				else
					rule.FontWeight = ((bool)value) ? MivoVia.ddFontWeightTypes.Bold : MivoVia.ddFontWeightTypes.Normal;
			}
		}

		/// <summary>
		/// Gets or sets whether the characters are slanted.
		/// </summary>
		/// <value>An object that indicates whether the characters are slanted.
		/// <b>True</b> if characters are slanted; otherwise, <b>false</b>.
		/// The default is null.</value>
		public object FontItalic
		{
			get
			{
				//return null if font is inherited
				if (((MivoVia.StyleSheetRule)m_rule).InheritsFontStyle)
					return null;
				// Italic is tested as a flag, so a style that combines Italic with other flags
				// still reads as italic.
				if ((m_rule.FontStyle & MivoVia.ddFontStyleTypes.Italic) != 0)
					return true;
				return false;
			}
			set
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if (value == null)
					rule.FontStyle = MivoVia.ddFontStyleTypes.Inherit;
				else
					rule.FontStyle = ((bool)value) ? MivoVia.ddFontStyleTypes.Italic : MivoVia.ddFontStyleTypes.Normal;
			}
		}

		/// <summary>
		/// Gets or sets whether a line is displayed under text.
		/// </summary>
		/// <value>An object that indicates whether a line is displayed under text. The default is null.</value>
		public object FontUnderline
		{
			get
			{
				//return null if font is inherited
				if (((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration)
					return null;
				if ((m_rule.TextDecoration & MivoVia.ddTextDecorationTypes.Underline) != 0)
					return true;
				return false;
			}
			set
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if (value == null)
					rule.TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
				else
				{
					// Underline and strike-through share one TextDecoration value, so the current
					// line-through flag is carried over; setting underline never clears
					// strike-through.
					var decoration = m_rule.TextDecoration;
					var newDecoration = ((bool)value) ? MivoVia.ddTextDecorationTypes.Underline : MivoVia.ddTextDecorationTypes.None;
					if ((decoration & MivoVia.ddTextDecorationTypes.Linethrough) != 0)
						newDecoration |= MivoVia.ddTextDecorationTypes.Linethrough;
					rule.TextDecoration = newDecoration;
				}
			}
		}
		/// <summary>
		/// Gets or sets whether a line is displayed through text.
		/// </summary>
		/// <value>An object that indicates whether a line is displayed through text.
		/// <b>True</b> if a line is displayed through the font text; otherwise, <b> False</b>.
		/// The default is null.</value>
		public object FontStrikeThrough
		{
			get
			{
				//return null if font is inherited
				if (((MivoVia.StyleSheetRule)m_rule).InheritsTextDecoration)
					return null;
				if ((m_rule.TextDecoration & MivoVia.ddTextDecorationTypes.Linethrough) != 0)
					return true;
				return false;
			}
			set
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if (value == null)
					rule.TextDecoration = MivoVia.ddTextDecorationTypes.Inherit;
				else
				{
					// Mirror of FontUnderline: an existing underline flag is kept, so the two
					// properties can be set independently. Null on either setter resets both to
					// inherited.
					var decoration = m_rule.TextDecoration;
					var newDecoration = ((bool)value) ? MivoVia.ddTextDecorationTypes.Linethrough : MivoVia.ddTextDecorationTypes.None;
					if ((decoration & MivoVia.ddTextDecorationTypes.Underline) != 0)
						newDecoration |= MivoVia.ddTextDecorationTypes.Underline;
					rule.TextDecoration = newDecoration;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether a section of text breaks vertically into individual characters.
		/// </summary>
		/// <value>An object that is initialized to <b>true</b> if text breaks vertically;
		/// otherwise, <b>false</b>. The default is null.</value>
		public object FontVertical
		{
			get
			{
				//return null if font is inherited
				if (((MivoVia.StyleSheetRule)m_rule).InheritsFontVertical)
					return null;
				// Only the True value reads as vertical; False and other non-inherit values read
				// as false.
				if (m_rule.DdVerticalFont == MivoVia.ddVerticalFontStyles.True)
					return true;
				return false;
			}
			set
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				if (value == null)
					rule.DdVerticalFont = MivoVia.ddVerticalFontStyles.Inherit;
				else
					rule.DdVerticalFont = ((bool)value) ? MivoVia.ddVerticalFontStyles.True : MivoVia.ddVerticalFontStyles.False;
			}
		}
		#endregion
		#region Layout
		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		/// <value>The object assigned to this property. The default is null.</value>
		public object BackColor
		{
			get
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				//return null if color is inherited
				if (rule.InheritsBackColor)
					return null;
				return rule.BackColor;
			}
			set
			{
				// Null is stored as Color.Empty rather than marking the colour inherited, so
				// whether a null write later reads back as null depends on how the rule treats
				// Color.Empty.
				m_rule.BackColor = (value == null) ? Color.Empty : (Color)value;
			}
		}
		/// <summary>
		/// Gets or sets the foreground color.
		/// </summary>
		/// <value>The object assigned to this property. The default is null.</value>
		public object ForeColor
		{
			get
			{
				MivoVia.StyleSheetRule rule = (MivoVia.StyleSheetRule)m_rule;
				//return null if color is inherited
				if (rule.InheritsForeColor)
					return null;
				return rule.ForeColor;
			}
			set
			{
				// Same null handling as BackColor: null becomes Color.Empty.
				m_rule.ForeColor = (value == null) ? Color.Empty : (Color)value;
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates the horizonal position of a text within the text control.
		/// </summary>
		/// <value>An object that indicates the alignment of text within the text control.</value>
		public object Alignment
		{
			get
			{
				if (((MivoVia.StyleSheetRule)m_rule).InheritsTextAlign)
					return null;
				// Left and any text-align value other than Center, Right or Justify fall through
				// to Left.
				switch (((MivoVia.StyleSheetRule)m_rule).TextAlign)
				{
					case MivoVia.ddTextAlignTypes.Center:
						return Drawing.TextAlignment.Center;
					case MivoVia.ddTextAlignTypes.Right:
						return Drawing.TextAlignment.Right;
					case MivoVia.ddTextAlignTypes.Justify:
						return Drawing.TextAlignment.Justify;
				}
				return Drawing.TextAlignment.Left;
			}
			set
			{
				if (value == null)
				{
					m_rule.TextAlign = MivoVia.ddTextAlignTypes.Inherit;
					return;
				}
				// An enum value outside the four cases leaves TextAlign unchanged rather than
				// throwing.
				switch ((Drawing.TextAlignment)value)
				{
					case Drawing.TextAlignment.Left:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Left;
						break;
					case Drawing.TextAlignment.Center:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Center;
						break;
					case Drawing.TextAlignment.Right:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Right;
						break;
					case Drawing.TextAlignment.Justify:
						m_rule.TextAlign = MivoVia.ddTextAlignTypes.Justify;
						break;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates the vertical position of a text within the text control.
		/// </summary>
		/// <value>An object that indicates whether the vertical position of text within the text control.</value>
		public object VerticalAlignment
		{
			get
			{
				if (((MivoVia.StyleSheetRule)m_rule).InheritsVerticalAlign)
					return null;
				// Top and any unlisted value map to Top.
				switch (((MivoVia.StyleSheetRule)m_rule).VerticalAlign)
				{
					case MivoVia.ddVerticalAlignTypes.Middle:
						return Drawing.VerticalTextAlignment.Middle;
					case MivoVia.ddVerticalAlignTypes.Bottom:
						return Drawing.VerticalTextAlignment.Bottom;
				}
				return Drawing.VerticalTextAlignment.Top;
			}
			set
			{
				if (value == null)
				{
					m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Inherit;
					return;
				}
				// An unlisted enum value leaves VerticalAlign unchanged.
				switch ((Drawing.VerticalTextAlignment)value)
				{
					case Drawing.VerticalTextAlignment.Top:
						m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Top;
						break;
					case Drawing.VerticalTextAlignment.Middle:
						m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Middle;
						break;
					case Drawing.VerticalTextAlignment.Bottom:
						m_rule.VerticalAlign = MivoVia.ddVerticalAlignTypes.Bottom;
						break;
				}
			}
		}
		#endregion
		#region Miscellaneous
		/// <summary>
		/// Gets and sets the character set identifier of the text.
		/// </summary>
		/// <value>The character set of the text.</value>
		public object CharacterSet
		{
			get
			{
                // A missing or unparsable charset, or one outside 0..255, reads as 1, so the
                // getter never returns null, unlike the other properties.
                if (!Byte.TryParse(((MivoVia.StyleSheetRule)m_rule).DdCharset, out byte v))
                    v = 1;
				return v;
			}
			set
			{
				// Null is ignored and leaves the stored charset as it is. Otherwise the value must
				// be a boxed byte; a boxed int throws InvalidCastException before the cast to int.
				if (value != null)
				{
					int charset = (byte)value;
					m_rule.DdCharset = charset.ToString();
				}
			}
		}
		#endregion
	}
	/// <summary>
	/// Represents a collection of <see cref="Style"/> objects that are contained in the <see cref="SectionReport.StyleSheet"/> collection of a 
	/// <see cref="SectionReport"/> object.
	/// </summary>
	public sealed class StyleSheet : IList
	{
		readonly MivoVia.StyleSheet m_styles;

		internal StyleSheet(SectionReport report)
		{
			// The wrapper shares the report's stylesheet rather than copying it, so changes
			// through this collection are changes to the report's styles.
			m_styles = report._styleSheet;
		}

		internal MivoVia.StyleSheet Styles { get { return m_styles; } }
		#region IList Members
		/// <summary>
		/// Gets the Style at the specified index in the StyleSheet collection.
		/// </summary>
		/// <see cref="Style"/>
		/// <param name="index">The zero based-index of element to get.</param>
		/// <value>A style object located at the specified index.</value>
		public Style this[int index]
		{
			get
			{
				// Out-of-range indexes throw here; the explicit IList indexer below does no such
				// check and defers to the underlying list.
				if (index < 0 || index >= m_styles.Count)
					throw new ArgumentOutOfRangeException(Resources.StyleException1, Resources.StyleException2);
				// Each access wraps the rule in a new Style object, so two reads of the same index
				// give distinct instances that share one rule; reference equality between them
				// does not hold.
				return new Style(m_styles[index]);
			}
		}
		/// <summary>
		/// Gets the <see cref="Style"/> object in the StyleSheet collection using a key.
		/// </summary>
		/// <value>The name of the style object to retrieve. You use the Style(name) overload of the Add method to set the name.</value>
		/// <remarks>When you use a name, specify a name that is case sensitive, for instance "title", not "TITLE". 
		/// Similarly, when searching through a collection by name, QuaveRen assumes that your search string is in the same 
		/// case as the name you specified for the key.</remarks>
		public Style this[string name]
		{
			get
			{
				// Lookup is by class name as stored; an unknown name throws ArgumentException
				// rather than returning null.
				var rule = m_styles.GetRuleByClassName(name);
				if (rule == null)
					throw new ArgumentException(Resources.StyleException3, Resources.StyleException4);
				return new Style(rule);
			}
		}
		/// <summary>
		/// Gets the number of styles in the StyleSheet collection.
		/// </summary>
		/// <value>The number of styles in the collection.</value>
		public int Count { get { return m_styles.Count; } }
		/// <summary>
		/// Gets whether the StyleSheet collection is read-only.
		/// </summary>
		/// <value>Always <b>false</b>.</value>
		public bool IsReadOnly { get { return false; } }

		object IList.this[int index]
		{
			get { return m_styles[index]; }
			// A value that is not a StyleSheetRule is stored as null. Unlike the other mutators,
			// this setter does not raise Changed.
			set { m_styles[index] = value as MivoVia.StyleSheetRule; }
		}
		/// <summary>
		/// Remove a style at a specified index location from StyleSheet and initiate creating 
		/// <see cref="SectionReport.StyleSheet"/> collection in the <see cref="SectionReport"/>.
		/// </summary>
		/// <see cref="Remove(int)"/>
		/// <param name="index">The zero-based index of the Style to remove.</param>
		public void RemoveAt(int index)
		{
			// Only the mutating members raise Changed; Contains, IndexOf, CopyTo and reads never
			// do.
			m_styles.RemoveAt(index);
			OnChanged();
		}
		/// <summary>
		/// Inserts a style at a specified index location and initiate creating 
		/// <see cref="SectionReport.StyleSheet"/> collection in the <see cref="SectionReport"/>.
		/// </summary>
		/// <param name="index">The index at which to insert a new Style.</param>
		/// <param name="value">A new style to insert at the specified location in the StyleSheet collection.</param>
		public void Insert(int index, object value)
		{
			m_styles.Insert(index, value);
			OnChanged();
		}
		/// <summary>
		/// Removes the Style by name from StyleSheet and initiate creating 
		/// <see cref="SectionReport.StyleSheet"/> collection in the <see cref="SectionReport"/>.
		/// </summary>
		/// <param name="value">The Style you are deleting</param>
		void IList.Remove(object value)
		{
			m_styles.Remove(value);
			OnChanged();
		}
		/// <summary>
		/// Determines whether the StyleSheet collection contains a specified style.
		/// </summary>
		/// <param name="value">The style to locate in the list.</param>
		/// <returns><b>True</b> if the style is found in the list; otherwise, <b>false</b>.</returns>
		public bool Contains(object value)
		{
			return m_styles.Contains(value);
		}
		/// <summary>
		/// Removes all styles from the StyleSheet collection.
		/// </summary>
		public void Clear()
		{
			m_styles.Clear();
			OnChanged();
		}
		/// <summary>
		/// Searches for the specified style and initiate creating
		/// <see cref="SectionReport.StyleSheet"/> collection in the <see cref="SectionReport"/>.
		/// </summary>
		/// <param name="value">The style to locate in the StyleSheet collection. The value can 
		/// be null for reference types.</param>
		/// <returns>
		/// <para>The zero-based index of the first occurrence of value within the entire StyleSheet collection, if found;</para> 
		/// <para>otherwise, –1.</para>
		/// </returns>
		public int IndexOf(object value)
		{
			return m_styles.IndexOf(value);
		}
		/// <summary>
		/// Adds a style to the end of the StyleSheet collection and initiate creating 
		/// <see cref="SectionReport.StyleSheet"/> collection in the <see cref="SectionReport"/>.
		/// </summary>
		/// <param name="value">The style to be added to the end of the StyleSheet collection.</param>
		/// <returns>The StyleSheet index at which the value has been added.</returns>
		int IList.Add(object value)
		{
			// Changed is raised after the rule is appended, so handlers see the new contents. A
			// non-StyleSheetRule argument is passed on as null.
			int result = m_styles.Add(value as MivoVia.StyleSheetRule);
			OnChanged();
			return result;
		}
		/// <summary>
		/// Gets or sets whether the StyleSheet collection has a fixed size.
		/// </summary>
		/// <value><b>True</b> if the StyleSheet collection has a fixed size; otherwise, <b>false</b>.</value>
		public bool IsFixedSize { get { return false; } }
		/// <summary>
		/// Gets or sets whether access to the StyleSheet collection is synchronized (thread safe).
		/// </summary>
		/// <value><b>True</b> if access to the StyleSheet collection is synchronized (thread safe); otherwise, <b>false</b>.</value>
		public bool IsSynchronized { get { return false; } }
		/// <summary>
		/// Copies the entire StyleSheet collection to a compatible one-dimensional Array, starting at the specified index
		/// of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from StyleSheet.
		/// The Array must have a zero-based indexing.</param>
		/// <param name="index">The zero-based index in the StyleSheet at which copying begins.</param>
		public void CopyTo(Array array, int index)
		{
			m_styles.CopyTo(array, index);
		}
		/// <summary>
		/// Gets an object that can be used to synchronize access to the StyleSheet. This property is not 
		/// implemented in QuaveRen, so the actual value of the property is not applicable.
		/// </summary>
		/// <value>An object that can be used to synchronize access to the StyleSheet.</value>
		public object SyncRoot { get { return null; } }
		/// <summary>
		/// Returns the StyleSheet enumerator.
		/// </summary>
		/// <returns>The StyleSheet enumerator.</returns>
		public IEnumerator GetEnumerator()
		{
			return m_styles.GetEnumerator();
		}
		#endregion

		#region Event
		/// <summary>
		/// Occurs when the StyleSheet is changed.
		/// </summary>
		public event EventHandler Changed;
		#endregion
		#region Operators
		/// <summary>
		/// Removes the style at the specified index to StyleSheet collection.
		/// </summary>
		/// <param name="index">Index for Style.</param>
		public void Remove(int index)
		{
			if (index < 0 || index >= m_styles.Count)
				throw new ArgumentOutOfRangeException(Resources.StyleException1);
			// Removal goes by class name, not position, so if two rules share a class name, which
			// one RemoveRule drops depends on the underlying stylesheet, not on the index passed.
			m_styles.RemoveRule(m_styles[index].ClassName);
			OnChanged();
		}
		/// <summary>
		/// Removes the style with the specified name to StyleSheet collection.
		/// </summary>
		/// <param name="name">The name of the style.</param>
		public void Remove(string name)
		{
			// Checks existence first so an unknown name throws ArgumentException instead of
			// silently doing nothing.
			if (m_styles.GetRuleByClassName(name) == null)
				throw new ArgumentException(Resources.StyleException3, Resources.StyleException4);
			m_styles.RemoveRule(name);
			OnChanged();
		}

		/// <summary>
		/// Adds a style with a specific name to the StyleSheet collection.
		/// </summary> 
		/// <param name="name">The name of the style to be added to the StyleSheet collection.</param>
		public void Add(string name)
		{
			// A new style copies the CSS text of the first rule when one exists, otherwise it
			// starts empty. With three styles defined, Add("x") gives "x" the declarations of the
			// style at index 0. No duplicate-name check is made here, unlike Add(name,
			// nameOfParent).
			m_styles.Add(name, (m_styles.Count == 0) ? "" : m_styles[0].CSSText);
			OnChanged();
		}
		/// <summary>
		/// Adds a style with a specific name and the name of the parent style to the StyleSheet collection.
		/// </summary>
		/// <param name="name">The name of the style to be added to the StyleSheet collection.</param>
		/// <param name="nameOfParent">The name of the parent style.</param>
		public void Add(string name, string nameOfParent)
		{
			// The name must not exist yet and the parent must exist; either failure throws
			// ArgumentException before anything is added, so the collection stays unchanged.
			var rule = m_styles.GetRuleByClassName(name);
			if (rule != null)
				throw new ArgumentException(Resources.StyleException3, Resources.StyleException5);
			rule = m_styles.GetRuleByClassName(nameOfParent);
			if (rule == null)
				throw new ArgumentException(Resources.StyleException6, Resources.StyleException7);

			// The rule is appended first and then taken back by position as the last element, so
			// this relies on Add placing the new rule at index Count - 1.
			m_styles.Add(name, "");
			m_styles[m_styles.Count - 1].ParentStyleSheetRule = rule;
			OnChanged();
		}
		/// <summary>
		/// Adds a style to StyleSheet collection. Use Style(name) to add a new style to the Stylesheet.
		/// </summary>
		/// <param name="value">The style to add to the end of the style collection.</param>
		/// <returns>The StyleSheet index at which the value has been added.</returns>
		public int Add(MivoVia.StyleSheetRule value)
		{
			// As in IList.Add, Changed fires after the rule is added, so a handler sees the new
			// contents.
			int result = m_styles.Add(value);
			OnChanged();
			return result;
		}

		private void OnChanged()
		{
			// Checks for subscribers so that an unsubscribed event does not throw
			// NullReferenceException.
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
		#endregion
	}
}
