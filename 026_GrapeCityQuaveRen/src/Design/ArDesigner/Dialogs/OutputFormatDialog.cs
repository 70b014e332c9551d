/*
 * Lets the user build a .NET-style format string from a category (General, Number, Currency,
 * Percentage, Date, Time or Custom) and shows a live sample of it. User edits raise event handlers
 * that call FormatChangedFromUI, which reads the controls, builds a working string in curFormat,
 * sets isDirty and redraws the sample through UpdateSample. The reverse path starts at the
 * FormatString setter: UpdateUIForFormatString takes the string apart, trying Currency, Date,
 * Time, Percentage and Number in that order before it falls back to Custom. The isUpdatingUI flag
 * stops control changes made by code from regenerating the string. OK and Apply copy the working
 * string into FormatString through OnApply and then close the dialog.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
    using System.Windows.Forms;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using GrapeCity.QuaveRen.JpCalendar;
	using System.Xml;
	
	/// <summary>
	/// A dialog to support setting the value of the Format
	/// property of a TextBox.
	/// </summary>
	internal class OutputFormatDialog : System.Windows.Forms.Form
	{
		#region Private Members

		/// <summary>
		/// Set by every regeneration in FormatChangedFromUI and cleared by the FormatString setter;
		/// OnApply commits curFormat only while it is true.
		/// </summary>
		private bool isDirty = false;
		/// <summary>
		/// While true, FormatChangedFromUI returns at once, so controls that code sets do not
		/// overwrite curFormat.
		/// </summary>
		private bool isUpdatingUI = false;

		private System.Windows.Forms.Label lblCategory;
		/// <summary>
		/// The committed value returned by FormatString; curFormat holds the working value until
		/// OnApply copies it here.
		/// </summary>
		private string formatString;

		/// <summary>
		/// Records the list position of a recognised date format so it can be reselected in
		/// lstSpecial.
		/// </summary>
		private int dateIndex = 0;
		private int timeIndex = 0;

		/// <summary>
		/// Holds every specific culture in the same order as the items in cboSymbol, so a combo
		/// index is also an index into this array.
		/// </summary>
		private System.Globalization.CultureInfo[] cultures;
		/// <summary>
		/// Runs parallel to cultures and holds each culture's currency symbol.
		/// </summary>
		private string[] currencySymbols;

		private System.Windows.Forms.GroupBox grpSample;
		private System.Windows.Forms.Label lblSample;

		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Label lblDecimalPlaces;

		private System.Windows.Forms.CheckBox chkUseThousandsSep;
		private System.Windows.Forms.Label lblNegativeNumbers;
		private System.Windows.Forms.Label lblSymbol;

		private System.Windows.Forms.Panel pnlNegativeNumbers;
		private System.Windows.Forms.Panel pnlSymbol;
		private System.Windows.Forms.Panel pnlDecimalPlaces;

		private System.Windows.Forms.ListBox lstFormatsNegative;

		/// <summary>Supported format types</summary>
		internal enum FormatCategory
		{
			/// <summary>
			/// Members are cast to and from lstCategory.SelectedIndex, so their order must match
			/// the order of the list's items.
			/// </summary>
			General, Number, Currency, Percentage, Date, Time, Custom
		}

		/// <summary>
		/// Specifiers that only appear in 'Compability' mode
		/// </summary>
		private readonly char[] compabilityFormatSpecifiers = new Char[]{'h', 'm', 'y','M', 's', 'd'};
		
		/// <summary>"Complete" date format specifiers</summary>
		private readonly char[] dateFormatSpecifiers = new char[]{
            'd', 'D', 'f', 'F', 'g', 'G', 'm', 'M', 'o', 'O', 'r', 'R', 's', 't', 'T', 'u', 'U', 'y', 'Y',
            'h', 'H', 'K', 'z'
        };

		/// <summary>numeric format specifiers</summary>
		private readonly char[] numericFormatSpecifiers = new Char[]{
            'c', 'C', 'd', 'D', 'e', 'E', 'f', 'F', 'g', 'G', 'n', 'N', 'p', 'P', 'r', 'R', 'x',
            'X'
        };

		#endregion 

		/// <summary>
		/// Constructor method.
		/// </summary>
		public OutputFormatDialog()
		{
			Init();
		}

		private void Init()
		{
			// SetupInternationalCultures clears this flag when it finishes, so the flag only
			// covers the steps before that call ends.
			isUpdatingUI = true;
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Replaces the designer's resource texts with localized strings, so it must run after
			// InitializeComponent has created the controls.
			LocalizeComponent();
			
			// Must run before SetCategory, because it loads formatsDate, formatsTime and
			// formatsCustom, which SetCategory reads.
			SetupInternationalCultures();

			this.lblDebugSample.Visible = false;
			this.lblDebugFormat.Visible = false;

			// If this changes lstCategory's index, its SelectedIndexChanged handler runs
			// SetCategory again and then FormatChangedFromUI.
			this.SetCategory(FormatCategory.General);

			isUpdatingUI = false;
		}

		/// <summary>
		/// Localize dialog components
		/// </summary>
		private void LocalizeComponent()
		{
			lblCategory.Text = Resources.OutputFormatDialog_lblCategoryText;
			grpSample.Text = Resources.OutputFormatDialog_grpSampleText;
			chkUseThousandsSep.Text = Resources.OutputFormatDialog_chkUseThousandsSepText;
			lblDecimalPlaces.Text  = Resources.OutputFormatDialog_lblDecimalPlacesText;
			lblSymbol .Text = Resources.OutputFormatDialog_lblSymbolText;
			lblNegativeNumbers .Text= Resources.OutputFormatDialog_lblNegativeNumbersText;
			this.btnOk.Text = Resources.OutputFormatDialog_btnOkText;
			this.btnCancel.Text  = Resources.OutputFormatDialog_btnCancelText;
			this.btnApply.Text = Resources.OutputFormatDialog_btnApplyText;
			lblGeneral.Text = Resources.OutputFormatDialog_lblGeneralText;
			this.Text = Resources.OutputFormatDialog_Text;
		}

		//FormatChanged - To be called when the selected format has changed
		private void FormatChangedFromUI()
		{
			//if we're updating the UI, don't update the format.
			if (isUpdatingUI)
			{
				// Without this guard, controls set in code would feed half-updated values back
				// into curFormat.
				return;
			}

			string desiredFormatStr;

			//Grab properties of the UI
			bool accountingNeg = AccountingNegative;
			int numDecPlaces = DecimalPlaces;
			bool bComma = UseThousandsSeperator;

			desiredFormatStr = string.Empty;

			FormatCategory category = Category;
			switch (category)
			{
				case FormatCategory.Currency:
					// The combo index selects the culture in cultures. The thousands checkbox is
					// ignored here because currency formats always group digits.
					desiredFormatStr= GenCurrencyFormat(numDecPlaces,  cboSymbol.SelectedIndex, accountingNeg);
					break;
				case FormatCategory.Number:
					desiredFormatStr= GenNumberFormat(numDecPlaces, bComma, accountingNeg);
					break;
				case FormatCategory.Percentage:
					// The decimal places setting gives, for example, "0.00%" for 2 places and "0%"
					// for 0. The negative style and separator are ignored.
					System.Text.StringBuilder pct = new System.Text.StringBuilder(15);
					pct.Append('0');
					if (numDecPlaces > 0)
					{
						pct.Append('.');
						pct.Append('0', numDecPlaces);
					}
					pct.Append('%');
					desiredFormatStr= pct.ToString();
					break;
				case FormatCategory.Date:
				case FormatCategory.Time:
				case FormatCategory.Custom:
					// Typed or listed text is used as is, but the literal "General" is turned into
					// an empty string, the same result as the General category.
					desiredFormatStr= txtCustomFormat.Text;
					if(this.formatGeneral == desiredFormatStr)
					{
						desiredFormatStr = string.Empty;
					}
					break;
				case FormatCategory.General:
					desiredFormatStr = string.Empty;
					break;
                default:
                    desiredFormatStr = string.Empty;
                    break;
			}

			// Only curFormat changes here; FormatString stays at the committed value until
			// OnApply.
			curFormat = desiredFormatStr;
			this.lblDebugFormat.Text = curFormat;
			this.isDirty = true;

			UpdateSample();
		}

		/// <summary>
		/// Sets the value of the label next to the textbox. It is kept in sync
		/// with the UI.
		/// </summary>
		private void UpdateSample()
		{
			FormatCategory category = Category;
			// The sample value depends on the category, so a format is previewed against a value
			// of the kind it targets.
			object sample = 123.456;

			switch (category)
			{
				case FormatCategory.General:
				case FormatCategory.Percentage:
					sample = 100;
					break;
				case FormatCategory.Number:
				case FormatCategory.Currency:
					sample = 12345;
					break;
				case FormatCategory.Date:
				case FormatCategory.Time:
					// Date and Time formats are previewed against 5 April 1998, 14:30:00.
					sample= new System.DateTime( 1998, 4, 5, 14, 30, 0);
					break;
				case FormatCategory.Custom:
					string s = this.curFormat;
					// Custom formats are sampled as dates or as 123.456 by checking which
					// characters they contain. For example, "0.00" matches no set and is sampled
					// as a number.
					if( this.ContainsAny(s, this.compabilityFormatSpecifiers) ||
						  (this.ContainsAny(s, this.dateFormatSpecifiers) &&
						  !this.ContainsAny(s, this.numericFormatSpecifiers))
						)
						sample = new System.DateTime(1998, 4, 5, 14, 30, 0);
					else
						sample = 123.456;
					break;
			}

			try
			{
				// A boxed DateTime reports TypeCode.DateTime, while the int and double samples
				// take the else branch.
				if(System.Convert.GetTypeCode(sample) == TypeCode.DateTime)
				{
					if(sample is IConvertible)
					{
                        // Dates are formatted with the chosen culture and Calendar; other values
                        // go through DDFormat, as the text box formats its value.
                        var currentCulture = Culture.SetCalendar(this.Calendar);
                        lblSample.Text = CultureInfoExtension.FormatJpDate(currentCulture, ((IConvertible)sample).ToDateTime(currentCulture), this.curFormat);
                    }
				}
				else
				{
					lblSample.Text = DataDynamics.JaldaFen.DDFormat.Format(sample, this.curFormat);
				}
			}
			catch (System.Exception)
			{
				// Any formatting failure shows the raw format string, so an invalid format never
				// stops the dialog.
				lblSample.Text = this.curFormat;
			}
		}

		/// <summary>
		/// Returns whether or not one of the format specifiers in the specifiers array
		/// appears in the format string.
		/// </summary>
		/// <param name="format">The format string.</param>
		/// <param name="specifiers">Specifier array.</param>
		private bool ContainsAny(string format, char[] specifiers)
		{
			// IndexOfAny returns -1 when no character matches. Because this is an instance call,
			// the format must not be null.
			return(-1 != format.IndexOfAny(specifiers));
		}

		/// <summary>
		/// Fills the currency symbol box with the specific cultures, selects
		/// the matching one and loads the default settings of the dialog.
		/// </summary>
		private void SetupInternationalCultures()
		{
			this.cboSymbol.Items.Clear();
			int selectIndex = -1;
			int nonDefaultLCID = -1;

			// Specific cultures are used because each one carries concrete NumberFormat currency
			// data.
			cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures);
			currencySymbols = new string[cultures.Length];

			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

			// The loop walks backwards. A current-culture match therefore keeps the highest
			// matching index, while a name match is overwritten each time and ends on the lowest
			// matching index.
			for (int i = cultures.Length - 1; i >= 0; --i)
			{
				this.currencySymbols[i] = cultures[i].NumberFormat.CurrencySymbol;

				// The culture whose LCID is 1033 is remembered as the fallback selection if
				// nothing else matches.
				if (cultures[i].LCID == 1033)
				{
					nonDefaultLCID = i;
				}

				// When no culture name is stored, the current culture's LCID decides the
				// selection.
				if (string.IsNullOrEmpty(currencySymCultureString) && selectIndex < 0 &&
							cultures[i].LCID == culture.LCID)
				{
					selectIndex = i;
				}
				else if(currencySymCultureString == cultures[i].Name)
				{
					selectIndex = i;
				}
			}

			// Blocks FormatChangedFromUI while the combo is refilled and its selection set.
			this.isUpdatingUI = true;

			// The items are the CultureInfo objects themselves, which keeps combo indexes aligned
			// with cultures and lets DrawItem cast them back.
			this.cboSymbol.Items.AddRange(cultures);

			if (selectIndex == -1)
			{
				selectIndex = nonDefaultLCID;
			}
			// This raises cboSymbol_SelectedIndexChanged, which stores the chosen culture's name
			// in currencySymCultureString. After this line that field names the selected culture
			// even if it was empty before.
			this.cboSymbol.SelectedIndex = selectIndex;

			XmlDocument doc = new XmlDocument();
			// Default settings come from an XML resource. Each value falls back to the current
			// culture when its node is missing or cannot be parsed.
			doc.LoadXml(Design.Resources.CommonResources.OutputFormatDialogSettings);

			XmlNode node = doc.DocumentElement.SelectSingleNode("NumberFormat/NumberDecimalDigits");
			int decDigits;
			if (node == null || !int.TryParse(node.InnerText, out decDigits))
			{
				decDigits = culture.NumberFormat.NumberDecimalDigits;
			}
			// For example, 2 decimal digits selects index 28 in udDecimalPlaces.
			this.DecimalPlaces = decDigits;
			
			node = doc.DocumentElement.SelectSingleNode("NumberFormat/NumberGroupSeparator");
			bool groupSeparator;
			if (node == null || !bool.TryParse(node.InnerText, out groupSeparator))
			{
				// The fallback is true whenever the culture defines a non-null group separator.
				groupSeparator = (culture.NumberFormat.NumberGroupSeparator != null);
			}
			this.UseThousandsSeperator = groupSeparator;

			XmlNodeList nodes = doc.DocumentElement.SelectNodes("DateFormats/item");
			// An empty node list leaves formatsDate as it was; it is null before the first load.
			if (nodes.Count > 0)
			{
				formatsDate = new string[nodes.Count];
				for (int i = 0; i < nodes.Count; i++)
				{
					formatsDate[i] = nodes[i].InnerText;
				}
			}

			nodes = doc.DocumentElement.SelectNodes("TimeFormats/item");
			if (nodes.Count > 0)
			{
				formatsTime = new string[nodes.Count];
				for (int i = 0; i < nodes.Count; i++)
				{
					formatsTime[i] = nodes[i].InnerText;
				}
			}

			// Custom entries may start with '!'; SetCategory strips that mark and records where
			// the first marked entry sits.
			nodes = doc.DocumentElement.SelectNodes("CustomFormats/item");
			if (nodes.Count > 0)
			{
				formatsCustom = new string[nodes.Count];
				for (int i = 0; i < nodes.Count; i++)
				{
					formatsCustom[i] = nodes[i].InnerText;
				}
			}

			this.isUpdatingUI = false;
		}

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing )
		{
			// Only managed components are released when disposing is true; the base class always
			// runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Designer-generated code: layout and texts come from the form's resources.
		/// udDecimalPlaces gets 31 items, and the DecimalPlaces setter selects index 30 - n, which
		/// relies on those items running from 30 down to 0. btnApply's Click is wired to
		/// btnOk_Click.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OutputFormatDialog));
			this.lblCategory = new System.Windows.Forms.Label();
			this.lstCategory = new System.Windows.Forms.ListBox();
			this.grpSample = new System.Windows.Forms.GroupBox();
			this.lblDebugSample = new System.Windows.Forms.Label();
			this.lblSample = new System.Windows.Forms.Label();
			this.pnlFormatNumber = new System.Windows.Forms.Panel();
			this.chkUseThousandsSep = new System.Windows.Forms.CheckBox();
			this.pnlDecimalPlaces = new System.Windows.Forms.Panel();
			this.udDecimalPlaces = new System.Windows.Forms.DomainUpDown();
			this.lblDecimalPlaces = new System.Windows.Forms.Label();
			this.pnlSymbol = new System.Windows.Forms.Panel();
			this.cboSymbol = new System.Windows.Forms.ComboBox();
			this.lblSymbol = new System.Windows.Forms.Label();
			this.pnlNegativeNumbers = new System.Windows.Forms.Panel();
			this.lstFormatsNegative = new System.Windows.Forms.ListBox();
			this.lblNegativeNumbers = new System.Windows.Forms.Label();
			this.pnlFormatSpecial = new System.Windows.Forms.Panel();
			this.lstSpecial = new System.Windows.Forms.ListBox();
			this.txtCustomFormat = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.lblGeneral = new System.Windows.Forms.Label();
			this.lblDebugFormat = new System.Windows.Forms.Label();
			this.grpSample.SuspendLayout();
			this.pnlFormatNumber.SuspendLayout();
			this.pnlDecimalPlaces.SuspendLayout();
			this.pnlSymbol.SuspendLayout();
			this.pnlNegativeNumbers.SuspendLayout();
			this.pnlFormatSpecial.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblCategory
			// 
			this.lblCategory.AccessibleDescription = resources.GetString("lblCategory.AccessibleDescription");
			this.lblCategory.AccessibleName = resources.GetString("lblCategory.AccessibleName");
			this.lblCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCategory.Anchor")));
			this.lblCategory.AutoSize = ((bool)(resources.GetObject("lblCategory.AutoSize")));
			this.lblCategory.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCategory.Dock")));
			this.lblCategory.Enabled = ((bool)(resources.GetObject("lblCategory.Enabled")));
			this.lblCategory.Font = ((System.Drawing.Font)(resources.GetObject("lblCategory.Font")));
			this.lblCategory.Image = ((System.Drawing.Image)(resources.GetObject("lblCategory.Image")));
			this.lblCategory.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCategory.ImageAlign")));
			this.lblCategory.ImageIndex = ((int)(resources.GetObject("lblCategory.ImageIndex")));
			this.lblCategory.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCategory.ImeMode")));
			this.lblCategory.Location = ((System.Drawing.Point)(resources.GetObject("lblCategory.Location")));
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCategory.RightToLeft")));
			this.lblCategory.Size = ((System.Drawing.Size)(resources.GetObject("lblCategory.Size")));
			this.lblCategory.TabIndex = ((int)(resources.GetObject("lblCategory.TabIndex")));
			this.lblCategory.Text = resources.GetString("lblCategory.Text");
			this.lblCategory.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCategory.TextAlign")));
			this.lblCategory.Visible = ((bool)(resources.GetObject("lblCategory.Visible")));
			// 
			// lstCategory
			// 
			this.lstCategory.AccessibleDescription = resources.GetString("lstCategory.AccessibleDescription");
			this.lstCategory.AccessibleName = resources.GetString("lstCategory.AccessibleName");
			this.lstCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstCategory.Anchor")));
			this.lstCategory.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstCategory.BackgroundImage")));
			this.lstCategory.ColumnWidth = ((int)(resources.GetObject("lstCategory.ColumnWidth")));
			this.lstCategory.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstCategory.Dock")));
			this.lstCategory.Enabled = ((bool)(resources.GetObject("lstCategory.Enabled")));
			this.lstCategory.Font = ((System.Drawing.Font)(resources.GetObject("lstCategory.Font")));
			this.lstCategory.HorizontalExtent = ((int)(resources.GetObject("lstCategory.HorizontalExtent")));
			this.lstCategory.HorizontalScrollbar = ((bool)(resources.GetObject("lstCategory.HorizontalScrollbar")));
			this.lstCategory.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstCategory.ImeMode")));
			this.lstCategory.IntegralHeight = ((bool)(resources.GetObject("lstCategory.IntegralHeight")));
			this.lstCategory.ItemHeight = ((int)(resources.GetObject("lstCategory.ItemHeight")));
			this.lstCategory.Items.AddRange(new object[] {
				resources.GetString("lstCategory.Items"),
				resources.GetString("lstCategory.Items1"),
				resources.GetString("lstCategory.Items2"),
				resources.GetString("lstCategory.Items3"),
				resources.GetString("lstCategory.Items4"),
				resources.GetString("lstCategory.Items5"),
				resources.GetString("lstCategory.Items6")});
			this.lstCategory.Location = ((System.Drawing.Point)(resources.GetObject("lstCategory.Location")));
			this.lstCategory.Name = "lstCategory";
			this.lstCategory.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstCategory.RightToLeft")));
			this.lstCategory.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstCategory.ScrollAlwaysVisible")));
			this.lstCategory.Size = ((System.Drawing.Size)(resources.GetObject("lstCategory.Size")));
			this.lstCategory.TabIndex = ((int)(resources.GetObject("lstCategory.TabIndex")));
			this.lstCategory.Visible = ((bool)(resources.GetObject("lstCategory.Visible")));
			this.lstCategory.SelectedIndexChanged += new System.EventHandler(this.lstCategory_SelectedIndexChanged);
			// 
			// grpSample
			// 
			this.grpSample.AccessibleDescription = resources.GetString("grpSample.AccessibleDescription");
			this.grpSample.AccessibleName = resources.GetString("grpSample.AccessibleName");
			this.grpSample.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpSample.Anchor")));
			this.grpSample.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpSample.BackgroundImage")));
			this.grpSample.Controls.Add(this.lblDebugSample);
			this.grpSample.Controls.Add(this.lblSample);
			this.grpSample.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpSample.Dock")));
			this.grpSample.Enabled = ((bool)(resources.GetObject("grpSample.Enabled")));
			this.grpSample.Font = ((System.Drawing.Font)(resources.GetObject("grpSample.Font")));
			this.grpSample.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpSample.ImeMode")));
			this.grpSample.Location = ((System.Drawing.Point)(resources.GetObject("grpSample.Location")));
			this.grpSample.Name = "grpSample";
			this.grpSample.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpSample.RightToLeft")));
			this.grpSample.Size = ((System.Drawing.Size)(resources.GetObject("grpSample.Size")));
			this.grpSample.TabIndex = ((int)(resources.GetObject("grpSample.TabIndex")));
			this.grpSample.TabStop = false;
			this.grpSample.Text = resources.GetString("grpSample.Text");
			this.grpSample.Visible = ((bool)(resources.GetObject("grpSample.Visible")));
			// 
			// lblDebugSample
			// 
			this.lblDebugSample.AccessibleDescription = resources.GetString("lblDebugSample.AccessibleDescription");
			this.lblDebugSample.AccessibleName = resources.GetString("lblDebugSample.AccessibleName");
			this.lblDebugSample.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDebugSample.Anchor")));
			this.lblDebugSample.AutoSize = ((bool)(resources.GetObject("lblDebugSample.AutoSize")));
			this.lblDebugSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblDebugSample.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDebugSample.Dock")));
			this.lblDebugSample.Enabled = ((bool)(resources.GetObject("lblDebugSample.Enabled")));
			this.lblDebugSample.Font = ((System.Drawing.Font)(resources.GetObject("lblDebugSample.Font")));
			this.lblDebugSample.ForeColor = System.Drawing.Color.Red;
			this.lblDebugSample.Image = ((System.Drawing.Image)(resources.GetObject("lblDebugSample.Image")));
			this.lblDebugSample.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDebugSample.ImageAlign")));
			this.lblDebugSample.ImageIndex = ((int)(resources.GetObject("lblDebugSample.ImageIndex")));
			this.lblDebugSample.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDebugSample.ImeMode")));
			this.lblDebugSample.Location = ((System.Drawing.Point)(resources.GetObject("lblDebugSample.Location")));
			this.lblDebugSample.Name = "lblDebugSample";
			this.lblDebugSample.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDebugSample.RightToLeft")));
			this.lblDebugSample.Size = ((System.Drawing.Size)(resources.GetObject("lblDebugSample.Size")));
			this.lblDebugSample.TabIndex = ((int)(resources.GetObject("lblDebugSample.TabIndex")));
			this.lblDebugSample.Text = resources.GetString("lblDebugSample.Text");
			this.lblDebugSample.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDebugSample.TextAlign")));
			this.lblDebugSample.Visible = ((bool)(resources.GetObject("lblDebugSample.Visible")));
			// 
			// lblSample
			// 
			this.lblSample.AccessibleDescription = resources.GetString("lblSample.AccessibleDescription");
			this.lblSample.AccessibleName = resources.GetString("lblSample.AccessibleName");
			this.lblSample.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblSample.Anchor")));
			this.lblSample.AutoSize = ((bool)(resources.GetObject("lblSample.AutoSize")));
			this.lblSample.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblSample.Dock")));
			this.lblSample.Enabled = ((bool)(resources.GetObject("lblSample.Enabled")));
			this.lblSample.Font = ((System.Drawing.Font)(resources.GetObject("lblSample.Font")));
			this.lblSample.Image = ((System.Drawing.Image)(resources.GetObject("lblSample.Image")));
			this.lblSample.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSample.ImageAlign")));
			this.lblSample.ImageIndex = ((int)(resources.GetObject("lblSample.ImageIndex")));
			this.lblSample.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblSample.ImeMode")));
			this.lblSample.Location = ((System.Drawing.Point)(resources.GetObject("lblSample.Location")));
			this.lblSample.Name = "lblSample";
			this.lblSample.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblSample.RightToLeft")));
			this.lblSample.Size = ((System.Drawing.Size)(resources.GetObject("lblSample.Size")));
			this.lblSample.TabIndex = ((int)(resources.GetObject("lblSample.TabIndex")));
			this.lblSample.Text = resources.GetString("lblSample.Text");
			this.lblSample.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSample.TextAlign")));
			this.lblSample.Visible = ((bool)(resources.GetObject("lblSample.Visible")));
			// 
			// pnlFormatNumber
			// 
			this.pnlFormatNumber.AccessibleDescription = resources.GetString("pnlFormatNumber.AccessibleDescription");
			this.pnlFormatNumber.AccessibleName = resources.GetString("pnlFormatNumber.AccessibleName");
			this.pnlFormatNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlFormatNumber.Anchor")));
			this.pnlFormatNumber.AutoScroll = ((bool)(resources.GetObject("pnlFormatNumber.AutoScroll")));
			this.pnlFormatNumber.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlFormatNumber.AutoScrollMargin")));
			this.pnlFormatNumber.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlFormatNumber.AutoScrollMinSize")));
			this.pnlFormatNumber.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlFormatNumber.BackgroundImage")));
			this.pnlFormatNumber.Controls.Add(this.chkUseThousandsSep);
			this.pnlFormatNumber.Controls.Add(this.pnlDecimalPlaces);
			this.pnlFormatNumber.Controls.Add(this.pnlSymbol);
			this.pnlFormatNumber.Controls.Add(this.pnlNegativeNumbers);
			this.pnlFormatNumber.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlFormatNumber.Dock")));
			this.pnlFormatNumber.Enabled = ((bool)(resources.GetObject("pnlFormatNumber.Enabled")));
			this.pnlFormatNumber.Font = ((System.Drawing.Font)(resources.GetObject("pnlFormatNumber.Font")));
			this.pnlFormatNumber.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlFormatNumber.ImeMode")));
			this.pnlFormatNumber.Location = ((System.Drawing.Point)(resources.GetObject("pnlFormatNumber.Location")));
			this.pnlFormatNumber.Name = "pnlFormatNumber";
			this.pnlFormatNumber.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlFormatNumber.RightToLeft")));
			this.pnlFormatNumber.Size = ((System.Drawing.Size)(resources.GetObject("pnlFormatNumber.Size")));
			this.pnlFormatNumber.TabIndex = ((int)(resources.GetObject("pnlFormatNumber.TabIndex")));
			this.pnlFormatNumber.Text = resources.GetString("pnlFormatNumber.Text");
			this.pnlFormatNumber.Visible = ((bool)(resources.GetObject("pnlFormatNumber.Visible")));
			// 
			// chkUseThousandsSep
			// 
			this.chkUseThousandsSep.AccessibleDescription = resources.GetString("chkUseThousandsSep.AccessibleDescription");
			this.chkUseThousandsSep.AccessibleName = resources.GetString("chkUseThousandsSep.AccessibleName");
			this.chkUseThousandsSep.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkUseThousandsSep.Anchor")));
			this.chkUseThousandsSep.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkUseThousandsSep.Appearance")));
			this.chkUseThousandsSep.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkUseThousandsSep.BackgroundImage")));
			this.chkUseThousandsSep.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkUseThousandsSep.CheckAlign")));
			this.chkUseThousandsSep.Checked = true;
			this.chkUseThousandsSep.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseThousandsSep.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkUseThousandsSep.Dock")));
			this.chkUseThousandsSep.Enabled = ((bool)(resources.GetObject("chkUseThousandsSep.Enabled")));
			this.chkUseThousandsSep.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkUseThousandsSep.FlatStyle")));
			this.chkUseThousandsSep.Font = ((System.Drawing.Font)(resources.GetObject("chkUseThousandsSep.Font")));
			this.chkUseThousandsSep.Image = ((System.Drawing.Image)(resources.GetObject("chkUseThousandsSep.Image")));
			this.chkUseThousandsSep.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkUseThousandsSep.ImageAlign")));
			this.chkUseThousandsSep.ImageIndex = ((int)(resources.GetObject("chkUseThousandsSep.ImageIndex")));
			this.chkUseThousandsSep.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkUseThousandsSep.ImeMode")));
			this.chkUseThousandsSep.Location = ((System.Drawing.Point)(resources.GetObject("chkUseThousandsSep.Location")));
			this.chkUseThousandsSep.Name = "chkUseThousandsSep";
			this.chkUseThousandsSep.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkUseThousandsSep.RightToLeft")));
			this.chkUseThousandsSep.Size = ((System.Drawing.Size)(resources.GetObject("chkUseThousandsSep.Size")));
			this.chkUseThousandsSep.TabIndex = ((int)(resources.GetObject("chkUseThousandsSep.TabIndex")));
			this.chkUseThousandsSep.Text = resources.GetString("chkUseThousandsSep.Text");
			this.chkUseThousandsSep.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkUseThousandsSep.TextAlign")));
			this.chkUseThousandsSep.Visible = ((bool)(resources.GetObject("chkUseThousandsSep.Visible")));
			this.chkUseThousandsSep.CheckedChanged += new System.EventHandler(this.chkUseThousandsSep_CheckedChanged);
			// 
			// pnlDecimalPlaces
			// 
			this.pnlDecimalPlaces.AccessibleDescription = resources.GetString("pnlDecimalPlaces.AccessibleDescription");
			this.pnlDecimalPlaces.AccessibleName = resources.GetString("pnlDecimalPlaces.AccessibleName");
			this.pnlDecimalPlaces.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlDecimalPlaces.Anchor")));
			this.pnlDecimalPlaces.AutoScroll = ((bool)(resources.GetObject("pnlDecimalPlaces.AutoScroll")));
			this.pnlDecimalPlaces.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlDecimalPlaces.AutoScrollMargin")));
			this.pnlDecimalPlaces.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlDecimalPlaces.AutoScrollMinSize")));
			this.pnlDecimalPlaces.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlDecimalPlaces.BackgroundImage")));
			this.pnlDecimalPlaces.Controls.Add(this.udDecimalPlaces);
			this.pnlDecimalPlaces.Controls.Add(this.lblDecimalPlaces);
			this.pnlDecimalPlaces.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlDecimalPlaces.Dock")));
			this.pnlDecimalPlaces.Enabled = ((bool)(resources.GetObject("pnlDecimalPlaces.Enabled")));
			this.pnlDecimalPlaces.Font = ((System.Drawing.Font)(resources.GetObject("pnlDecimalPlaces.Font")));
			this.pnlDecimalPlaces.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlDecimalPlaces.ImeMode")));
			this.pnlDecimalPlaces.Location = ((System.Drawing.Point)(resources.GetObject("pnlDecimalPlaces.Location")));
			this.pnlDecimalPlaces.Name = "pnlDecimalPlaces";
			this.pnlDecimalPlaces.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlDecimalPlaces.RightToLeft")));
			this.pnlDecimalPlaces.Size = ((System.Drawing.Size)(resources.GetObject("pnlDecimalPlaces.Size")));
			this.pnlDecimalPlaces.TabIndex = ((int)(resources.GetObject("pnlDecimalPlaces.TabIndex")));
			this.pnlDecimalPlaces.Text = resources.GetString("pnlDecimalPlaces.Text");
			this.pnlDecimalPlaces.Visible = ((bool)(resources.GetObject("pnlDecimalPlaces.Visible")));
			// 
			// udDecimalPlaces
			// 
			this.udDecimalPlaces.AccessibleDescription = resources.GetString("udDecimalPlaces.AccessibleDescription");
			this.udDecimalPlaces.AccessibleName = resources.GetString("udDecimalPlaces.AccessibleName");
			this.udDecimalPlaces.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("udDecimalPlaces.Anchor")));
			this.udDecimalPlaces.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("udDecimalPlaces.Dock")));
			this.udDecimalPlaces.Enabled = ((bool)(resources.GetObject("udDecimalPlaces.Enabled")));
			this.udDecimalPlaces.Font = ((System.Drawing.Font)(resources.GetObject("udDecimalPlaces.Font")));
			this.udDecimalPlaces.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("udDecimalPlaces.ImeMode")));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource1"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource2"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource3"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource4"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource5"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource6"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource7"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource8"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource9"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource10"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource11"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource12"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource13"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource14"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource15"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource16"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource17"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource18"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource19"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource20"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource21"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource22"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource23"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource24"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource25"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource26"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource27"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource28"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource29"));
			this.udDecimalPlaces.Items.Add(resources.GetString("resource30"));
			this.udDecimalPlaces.Location = ((System.Drawing.Point)(resources.GetObject("udDecimalPlaces.Location")));
			this.udDecimalPlaces.Name = "udDecimalPlaces";
			this.udDecimalPlaces.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("udDecimalPlaces.RightToLeft")));
			this.udDecimalPlaces.Size = ((System.Drawing.Size)(resources.GetObject("udDecimalPlaces.Size")));
			this.udDecimalPlaces.TabIndex = ((int)(resources.GetObject("udDecimalPlaces.TabIndex")));
			this.udDecimalPlaces.Text = resources.GetString("udDecimalPlaces.Text");
			this.udDecimalPlaces.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("udDecimalPlaces.TextAlign")));
			this.udDecimalPlaces.UpDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("udDecimalPlaces.UpDownAlign")));
			this.udDecimalPlaces.Visible = ((bool)(resources.GetObject("udDecimalPlaces.Visible")));
			this.udDecimalPlaces.Wrap = ((bool)(resources.GetObject("udDecimalPlaces.Wrap")));
			this.udDecimalPlaces.SelectedItemChanged += new System.EventHandler(this.udDecimalPlaces_SelectedItemChanged);
			// 
			// lblDecimalPlaces
			// 
			this.lblDecimalPlaces.AccessibleDescription = resources.GetString("lblDecimalPlaces.AccessibleDescription");
			this.lblDecimalPlaces.AccessibleName = resources.GetString("lblDecimalPlaces.AccessibleName");
			this.lblDecimalPlaces.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDecimalPlaces.Anchor")));
			this.lblDecimalPlaces.AutoSize = ((bool)(resources.GetObject("lblDecimalPlaces.AutoSize")));
			this.lblDecimalPlaces.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDecimalPlaces.Dock")));
			this.lblDecimalPlaces.Enabled = ((bool)(resources.GetObject("lblDecimalPlaces.Enabled")));
			this.lblDecimalPlaces.Font = ((System.Drawing.Font)(resources.GetObject("lblDecimalPlaces.Font")));
			this.lblDecimalPlaces.Image = ((System.Drawing.Image)(resources.GetObject("lblDecimalPlaces.Image")));
			this.lblDecimalPlaces.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDecimalPlaces.ImageAlign")));
			this.lblDecimalPlaces.ImageIndex = ((int)(resources.GetObject("lblDecimalPlaces.ImageIndex")));
			this.lblDecimalPlaces.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDecimalPlaces.ImeMode")));
			this.lblDecimalPlaces.Location = ((System.Drawing.Point)(resources.GetObject("lblDecimalPlaces.Location")));
			this.lblDecimalPlaces.Name = "lblDecimalPlaces";
			this.lblDecimalPlaces.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDecimalPlaces.RightToLeft")));
			this.lblDecimalPlaces.Size = ((System.Drawing.Size)(resources.GetObject("lblDecimalPlaces.Size")));
			this.lblDecimalPlaces.TabIndex = ((int)(resources.GetObject("lblDecimalPlaces.TabIndex")));
			this.lblDecimalPlaces.Text = resources.GetString("lblDecimalPlaces.Text");
			this.lblDecimalPlaces.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDecimalPlaces.TextAlign")));
			this.lblDecimalPlaces.Visible = ((bool)(resources.GetObject("lblDecimalPlaces.Visible")));
			// 
			// pnlSymbol
			// 
			this.pnlSymbol.AccessibleDescription = resources.GetString("pnlSymbol.AccessibleDescription");
			this.pnlSymbol.AccessibleName = resources.GetString("pnlSymbol.AccessibleName");
			this.pnlSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlSymbol.Anchor")));
			this.pnlSymbol.AutoScroll = ((bool)(resources.GetObject("pnlSymbol.AutoScroll")));
			this.pnlSymbol.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlSymbol.AutoScrollMargin")));
			this.pnlSymbol.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlSymbol.AutoScrollMinSize")));
			this.pnlSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlSymbol.BackgroundImage")));
			this.pnlSymbol.Controls.Add(this.cboSymbol);
			this.pnlSymbol.Controls.Add(this.lblSymbol);
			this.pnlSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlSymbol.Dock")));
			this.pnlSymbol.Enabled = ((bool)(resources.GetObject("pnlSymbol.Enabled")));
			this.pnlSymbol.Font = ((System.Drawing.Font)(resources.GetObject("pnlSymbol.Font")));
			this.pnlSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlSymbol.ImeMode")));
			this.pnlSymbol.Location = ((System.Drawing.Point)(resources.GetObject("pnlSymbol.Location")));
			this.pnlSymbol.Name = "pnlSymbol";
			this.pnlSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlSymbol.RightToLeft")));
			this.pnlSymbol.Size = ((System.Drawing.Size)(resources.GetObject("pnlSymbol.Size")));
			this.pnlSymbol.TabIndex = ((int)(resources.GetObject("pnlSymbol.TabIndex")));
			this.pnlSymbol.Text = resources.GetString("pnlSymbol.Text");
			this.pnlSymbol.Visible = ((bool)(resources.GetObject("pnlSymbol.Visible")));
			// 
			// cboSymbol
			// 
			this.cboSymbol.AccessibleDescription = resources.GetString("cboSymbol.AccessibleDescription");
			this.cboSymbol.AccessibleName = resources.GetString("cboSymbol.AccessibleName");
			this.cboSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cboSymbol.Anchor")));
			this.cboSymbol.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cboSymbol.BackgroundImage")));
			this.cboSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cboSymbol.Dock")));
			this.cboSymbol.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.cboSymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSymbol.Enabled = ((bool)(resources.GetObject("cboSymbol.Enabled")));
			this.cboSymbol.Font = ((System.Drawing.Font)(resources.GetObject("cboSymbol.Font")));
			this.cboSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cboSymbol.ImeMode")));
			this.cboSymbol.IntegralHeight = ((bool)(resources.GetObject("cboSymbol.IntegralHeight")));
			this.cboSymbol.ItemHeight = ((int)(resources.GetObject("cboSymbol.ItemHeight")));
			this.cboSymbol.Location = ((System.Drawing.Point)(resources.GetObject("cboSymbol.Location")));
			this.cboSymbol.MaxDropDownItems = ((int)(resources.GetObject("cboSymbol.MaxDropDownItems")));
			this.cboSymbol.MaxLength = ((int)(resources.GetObject("cboSymbol.MaxLength")));
			this.cboSymbol.Name = "cboSymbol";
			this.cboSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cboSymbol.RightToLeft")));
			this.cboSymbol.Size = ((System.Drawing.Size)(resources.GetObject("cboSymbol.Size")));
			this.cboSymbol.TabIndex = ((int)(resources.GetObject("cboSymbol.TabIndex")));
			this.cboSymbol.Text = resources.GetString("cboSymbol.Text");
			this.cboSymbol.Visible = ((bool)(resources.GetObject("cboSymbol.Visible")));
			this.cboSymbol.SelectedIndexChanged += new System.EventHandler(this.cboSymbol_SelectedIndexChanged);
			this.cboSymbol.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.cboSymbol_MeasureItem);
			this.cboSymbol.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cboSymbol_DrawItem);
			// 
			// lblSymbol
			// 
			this.lblSymbol.AccessibleDescription = resources.GetString("lblSymbol.AccessibleDescription");
			this.lblSymbol.AccessibleName = resources.GetString("lblSymbol.AccessibleName");
			this.lblSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblSymbol.Anchor")));
			this.lblSymbol.AutoSize = ((bool)(resources.GetObject("lblSymbol.AutoSize")));
			this.lblSymbol.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblSymbol.Dock")));
			this.lblSymbol.Enabled = ((bool)(resources.GetObject("lblSymbol.Enabled")));
			this.lblSymbol.Font = ((System.Drawing.Font)(resources.GetObject("lblSymbol.Font")));
			this.lblSymbol.Image = ((System.Drawing.Image)(resources.GetObject("lblSymbol.Image")));
			this.lblSymbol.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSymbol.ImageAlign")));
			this.lblSymbol.ImageIndex = ((int)(resources.GetObject("lblSymbol.ImageIndex")));
			this.lblSymbol.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblSymbol.ImeMode")));
			this.lblSymbol.Location = ((System.Drawing.Point)(resources.GetObject("lblSymbol.Location")));
			this.lblSymbol.Name = "lblSymbol";
			this.lblSymbol.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblSymbol.RightToLeft")));
			this.lblSymbol.Size = ((System.Drawing.Size)(resources.GetObject("lblSymbol.Size")));
			this.lblSymbol.TabIndex = ((int)(resources.GetObject("lblSymbol.TabIndex")));
			this.lblSymbol.Text = resources.GetString("lblSymbol.Text");
			this.lblSymbol.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSymbol.TextAlign")));
			this.lblSymbol.Visible = ((bool)(resources.GetObject("lblSymbol.Visible")));
			// 
			// pnlNegativeNumbers
			// 
			this.pnlNegativeNumbers.AccessibleDescription = resources.GetString("pnlNegativeNumbers.AccessibleDescription");
			this.pnlNegativeNumbers.AccessibleName = resources.GetString("pnlNegativeNumbers.AccessibleName");
			this.pnlNegativeNumbers.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlNegativeNumbers.Anchor")));
			this.pnlNegativeNumbers.AutoScroll = ((bool)(resources.GetObject("pnlNegativeNumbers.AutoScroll")));
			this.pnlNegativeNumbers.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlNegativeNumbers.AutoScrollMargin")));
			this.pnlNegativeNumbers.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlNegativeNumbers.AutoScrollMinSize")));
			this.pnlNegativeNumbers.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlNegativeNumbers.BackgroundImage")));
			this.pnlNegativeNumbers.Controls.Add(this.lstFormatsNegative);
			this.pnlNegativeNumbers.Controls.Add(this.lblNegativeNumbers);
			this.pnlNegativeNumbers.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlNegativeNumbers.Dock")));
			this.pnlNegativeNumbers.Enabled = ((bool)(resources.GetObject("pnlNegativeNumbers.Enabled")));
			this.pnlNegativeNumbers.Font = ((System.Drawing.Font)(resources.GetObject("pnlNegativeNumbers.Font")));
			this.pnlNegativeNumbers.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlNegativeNumbers.ImeMode")));
			this.pnlNegativeNumbers.Location = ((System.Drawing.Point)(resources.GetObject("pnlNegativeNumbers.Location")));
			this.pnlNegativeNumbers.Name = "pnlNegativeNumbers";
			this.pnlNegativeNumbers.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlNegativeNumbers.RightToLeft")));
			this.pnlNegativeNumbers.Size = ((System.Drawing.Size)(resources.GetObject("pnlNegativeNumbers.Size")));
			this.pnlNegativeNumbers.TabIndex = ((int)(resources.GetObject("pnlNegativeNumbers.TabIndex")));
			this.pnlNegativeNumbers.Text = resources.GetString("pnlNegativeNumbers.Text");
			this.pnlNegativeNumbers.Visible = ((bool)(resources.GetObject("pnlNegativeNumbers.Visible")));
			// 
			// lstFormatsNegative
			// 
			this.lstFormatsNegative.AccessibleDescription = resources.GetString("lstFormatsNegative.AccessibleDescription");
			this.lstFormatsNegative.AccessibleName = resources.GetString("lstFormatsNegative.AccessibleName");
			this.lstFormatsNegative.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstFormatsNegative.Anchor")));
			this.lstFormatsNegative.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstFormatsNegative.BackgroundImage")));
			this.lstFormatsNegative.ColumnWidth = ((int)(resources.GetObject("lstFormatsNegative.ColumnWidth")));
			this.lstFormatsNegative.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstFormatsNegative.Dock")));
			this.lstFormatsNegative.Enabled = ((bool)(resources.GetObject("lstFormatsNegative.Enabled")));
			this.lstFormatsNegative.Font = ((System.Drawing.Font)(resources.GetObject("lstFormatsNegative.Font")));
			this.lstFormatsNegative.HorizontalExtent = ((int)(resources.GetObject("lstFormatsNegative.HorizontalExtent")));
			this.lstFormatsNegative.HorizontalScrollbar = ((bool)(resources.GetObject("lstFormatsNegative.HorizontalScrollbar")));
			this.lstFormatsNegative.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstFormatsNegative.ImeMode")));
			this.lstFormatsNegative.IntegralHeight = ((bool)(resources.GetObject("lstFormatsNegative.IntegralHeight")));
			this.lstFormatsNegative.ItemHeight = ((int)(resources.GetObject("lstFormatsNegative.ItemHeight")));
			this.lstFormatsNegative.Items.AddRange(new object[] {
				resources.GetString("lstFormatsNegative.Items"),
				resources.GetString("lstFormatsNegative.Items1")});
			this.lstFormatsNegative.Location = ((System.Drawing.Point)(resources.GetObject("lstFormatsNegative.Location")));
			this.lstFormatsNegative.Name = "lstFormatsNegative";
			this.lstFormatsNegative.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstFormatsNegative.RightToLeft")));
			this.lstFormatsNegative.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstFormatsNegative.ScrollAlwaysVisible")));
			this.lstFormatsNegative.Size = ((System.Drawing.Size)(resources.GetObject("lstFormatsNegative.Size")));
			this.lstFormatsNegative.TabIndex = ((int)(resources.GetObject("lstFormatsNegative.TabIndex")));
			this.lstFormatsNegative.Visible = ((bool)(resources.GetObject("lstFormatsNegative.Visible")));
			this.lstFormatsNegative.SelectedIndexChanged += new System.EventHandler(this.lstFormatsNegative_SelectedIndexChanged);
			// 
			// lblNegativeNumbers
			// 
			this.lblNegativeNumbers.AccessibleDescription = resources.GetString("lblNegativeNumbers.AccessibleDescription");
			this.lblNegativeNumbers.AccessibleName = resources.GetString("lblNegativeNumbers.AccessibleName");
			this.lblNegativeNumbers.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblNegativeNumbers.Anchor")));
			this.lblNegativeNumbers.AutoSize = ((bool)(resources.GetObject("lblNegativeNumbers.AutoSize")));
			this.lblNegativeNumbers.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblNegativeNumbers.Dock")));
			this.lblNegativeNumbers.Enabled = ((bool)(resources.GetObject("lblNegativeNumbers.Enabled")));
			this.lblNegativeNumbers.Font = ((System.Drawing.Font)(resources.GetObject("lblNegativeNumbers.Font")));
			this.lblNegativeNumbers.Image = ((System.Drawing.Image)(resources.GetObject("lblNegativeNumbers.Image")));
			this.lblNegativeNumbers.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblNegativeNumbers.ImageAlign")));
			this.lblNegativeNumbers.ImageIndex = ((int)(resources.GetObject("lblNegativeNumbers.ImageIndex")));
			this.lblNegativeNumbers.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblNegativeNumbers.ImeMode")));
			this.lblNegativeNumbers.Location = ((System.Drawing.Point)(resources.GetObject("lblNegativeNumbers.Location")));
			this.lblNegativeNumbers.Name = "lblNegativeNumbers";
			this.lblNegativeNumbers.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblNegativeNumbers.RightToLeft")));
			this.lblNegativeNumbers.Size = ((System.Drawing.Size)(resources.GetObject("lblNegativeNumbers.Size")));
			this.lblNegativeNumbers.TabIndex = ((int)(resources.GetObject("lblNegativeNumbers.TabIndex")));
			this.lblNegativeNumbers.Text = resources.GetString("lblNegativeNumbers.Text");
			this.lblNegativeNumbers.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblNegativeNumbers.TextAlign")));
			this.lblNegativeNumbers.Visible = ((bool)(resources.GetObject("lblNegativeNumbers.Visible")));
			// 
			// pnlFormatSpecial
			// 
			this.pnlFormatSpecial.AccessibleDescription = resources.GetString("pnlFormatSpecial.AccessibleDescription");
			this.pnlFormatSpecial.AccessibleName = resources.GetString("pnlFormatSpecial.AccessibleName");
			this.pnlFormatSpecial.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlFormatSpecial.Anchor")));
			this.pnlFormatSpecial.AutoScroll = ((bool)(resources.GetObject("pnlFormatSpecial.AutoScroll")));
			this.pnlFormatSpecial.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlFormatSpecial.AutoScrollMargin")));
			this.pnlFormatSpecial.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlFormatSpecial.AutoScrollMinSize")));
			this.pnlFormatSpecial.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlFormatSpecial.BackgroundImage")));
			this.pnlFormatSpecial.Controls.Add(this.lstSpecial);
			this.pnlFormatSpecial.Controls.Add(this.txtCustomFormat);
			this.pnlFormatSpecial.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlFormatSpecial.Dock")));
			this.pnlFormatSpecial.Enabled = ((bool)(resources.GetObject("pnlFormatSpecial.Enabled")));
			this.pnlFormatSpecial.Font = ((System.Drawing.Font)(resources.GetObject("pnlFormatSpecial.Font")));
			this.pnlFormatSpecial.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlFormatSpecial.ImeMode")));
			this.pnlFormatSpecial.Location = ((System.Drawing.Point)(resources.GetObject("pnlFormatSpecial.Location")));
			this.pnlFormatSpecial.Name = "pnlFormatSpecial";
			this.pnlFormatSpecial.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlFormatSpecial.RightToLeft")));
			this.pnlFormatSpecial.Size = ((System.Drawing.Size)(resources.GetObject("pnlFormatSpecial.Size")));
			this.pnlFormatSpecial.TabIndex = ((int)(resources.GetObject("pnlFormatSpecial.TabIndex")));
			this.pnlFormatSpecial.Text = resources.GetString("pnlFormatSpecial.Text");
			this.pnlFormatSpecial.Visible = ((bool)(resources.GetObject("pnlFormatSpecial.Visible")));
			// 
			// lstSpecial
			// 
			this.lstSpecial.AccessibleDescription = resources.GetString("lstSpecial.AccessibleDescription");
			this.lstSpecial.AccessibleName = resources.GetString("lstSpecial.AccessibleName");
			this.lstSpecial.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstSpecial.Anchor")));
			this.lstSpecial.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstSpecial.BackgroundImage")));
			this.lstSpecial.ColumnWidth = ((int)(resources.GetObject("lstSpecial.ColumnWidth")));
			this.lstSpecial.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstSpecial.Dock")));
			this.lstSpecial.Enabled = ((bool)(resources.GetObject("lstSpecial.Enabled")));
			this.lstSpecial.Font = ((System.Drawing.Font)(resources.GetObject("lstSpecial.Font")));
			this.lstSpecial.HorizontalExtent = ((int)(resources.GetObject("lstSpecial.HorizontalExtent")));
			this.lstSpecial.HorizontalScrollbar = ((bool)(resources.GetObject("lstSpecial.HorizontalScrollbar")));
			this.lstSpecial.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstSpecial.ImeMode")));
			this.lstSpecial.IntegralHeight = ((bool)(resources.GetObject("lstSpecial.IntegralHeight")));
			this.lstSpecial.ItemHeight = ((int)(resources.GetObject("lstSpecial.ItemHeight")));
			this.lstSpecial.Location = ((System.Drawing.Point)(resources.GetObject("lstSpecial.Location")));
			this.lstSpecial.Name = "lstSpecial";
			this.lstSpecial.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstSpecial.RightToLeft")));
			this.lstSpecial.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstSpecial.ScrollAlwaysVisible")));
			this.lstSpecial.Size = ((System.Drawing.Size)(resources.GetObject("lstSpecial.Size")));
			this.lstSpecial.TabIndex = ((int)(resources.GetObject("lstSpecial.TabIndex")));
			this.lstSpecial.Visible = ((bool)(resources.GetObject("lstSpecial.Visible")));
			this.lstSpecial.SelectedIndexChanged += new System.EventHandler(this.lstSpecial_SelectedIndexChanged);
			// 
			// txtCustomFormat
			// 
			this.txtCustomFormat.AccessibleDescription = resources.GetString("txtCustomFormat.AccessibleDescription");
			this.txtCustomFormat.AccessibleName = resources.GetString("txtCustomFormat.AccessibleName");
			this.txtCustomFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtCustomFormat.Anchor")));
			this.txtCustomFormat.AutoSize = ((bool)(resources.GetObject("txtCustomFormat.AutoSize")));
			this.txtCustomFormat.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtCustomFormat.BackgroundImage")));
			this.txtCustomFormat.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtCustomFormat.Dock")));
			this.txtCustomFormat.Enabled = ((bool)(resources.GetObject("txtCustomFormat.Enabled")));
			this.txtCustomFormat.Font = ((System.Drawing.Font)(resources.GetObject("txtCustomFormat.Font")));
			this.txtCustomFormat.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtCustomFormat.ImeMode")));
			this.txtCustomFormat.Location = ((System.Drawing.Point)(resources.GetObject("txtCustomFormat.Location")));
			this.txtCustomFormat.MaxLength = ((int)(resources.GetObject("txtCustomFormat.MaxLength")));
			this.txtCustomFormat.Multiline = ((bool)(resources.GetObject("txtCustomFormat.Multiline")));
			this.txtCustomFormat.Name = "txtCustomFormat";
			this.txtCustomFormat.PasswordChar = ((char)(resources.GetObject("txtCustomFormat.PasswordChar")));
			this.txtCustomFormat.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtCustomFormat.RightToLeft")));
			this.txtCustomFormat.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtCustomFormat.ScrollBars")));
			this.txtCustomFormat.Size = ((System.Drawing.Size)(resources.GetObject("txtCustomFormat.Size")));
			this.txtCustomFormat.TabIndex = ((int)(resources.GetObject("txtCustomFormat.TabIndex")));
			this.txtCustomFormat.Text = resources.GetString("txtCustomFormat.Text");
			this.txtCustomFormat.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtCustomFormat.TextAlign")));
			this.txtCustomFormat.Visible = ((bool)(resources.GetObject("txtCustomFormat.Visible")));
			this.txtCustomFormat.WordWrap = ((bool)(resources.GetObject("txtCustomFormat.WordWrap")));
			this.txtCustomFormat.TextChanged += new System.EventHandler(this.txtCustomFormat_TextChanged);
			// 
			// btnOk
			// 
			this.btnOk.AccessibleDescription = resources.GetString("btnOk.AccessibleDescription");
			this.btnOk.AccessibleName = resources.GetString("btnOk.AccessibleName");
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnOk.Anchor")));
			this.btnOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOk.BackgroundImage")));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnOk.Dock")));
			this.btnOk.Enabled = ((bool)(resources.GetObject("btnOk.Enabled")));
			this.btnOk.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnOk.FlatStyle")));
			this.btnOk.Font = ((System.Drawing.Font)(resources.GetObject("btnOk.Font")));
			this.btnOk.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Image")));
			this.btnOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOk.ImageAlign")));
			this.btnOk.ImageIndex = ((int)(resources.GetObject("btnOk.ImageIndex")));
			this.btnOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnOk.ImeMode")));
			this.btnOk.Location = ((System.Drawing.Point)(resources.GetObject("btnOk.Location")));
			this.btnOk.Name = "btnOk";
			this.btnOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnOk.RightToLeft")));
			this.btnOk.Size = ((System.Drawing.Size)(resources.GetObject("btnOk.Size")));
			this.btnOk.TabIndex = ((int)(resources.GetObject("btnOk.TabIndex")));
			this.btnOk.Text = resources.GetString("btnOk.Text");
			this.btnOk.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnOk.TextAlign")));
			this.btnOk.Visible = ((bool)(resources.GetObject("btnOk.Visible")));
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = resources.GetString("btnCancel.AccessibleDescription");
			this.btnCancel.AccessibleName = resources.GetString("btnCancel.AccessibleName");
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnCancel.Anchor")));
			this.btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.BackgroundImage")));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnCancel.Dock")));
			this.btnCancel.Enabled = ((bool)(resources.GetObject("btnCancel.Enabled")));
			this.btnCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnCancel.FlatStyle")));
			this.btnCancel.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Font")));
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnCancel.ImageAlign")));
			this.btnCancel.ImageIndex = ((int)(resources.GetObject("btnCancel.ImageIndex")));
			this.btnCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnCancel.ImeMode")));
			this.btnCancel.Location = ((System.Drawing.Point)(resources.GetObject("btnCancel.Location")));
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnCancel.RightToLeft")));
			this.btnCancel.Size = ((System.Drawing.Size)(resources.GetObject("btnCancel.Size")));
			this.btnCancel.TabIndex = ((int)(resources.GetObject("btnCancel.TabIndex")));
			this.btnCancel.Text = resources.GetString("btnCancel.Text");
			this.btnCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnCancel.TextAlign")));
			this.btnCancel.Visible = ((bool)(resources.GetObject("btnCancel.Visible")));
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			this.btnApply.AccessibleDescription = resources.GetString("btnApply.AccessibleDescription");
			this.btnApply.AccessibleName = resources.GetString("btnApply.AccessibleName");
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("btnApply.Anchor")));
			this.btnApply.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnApply.BackgroundImage")));
			this.btnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnApply.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("btnApply.Dock")));
			this.btnApply.Enabled = ((bool)(resources.GetObject("btnApply.Enabled")));
			this.btnApply.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("btnApply.FlatStyle")));
			this.btnApply.Font = ((System.Drawing.Font)(resources.GetObject("btnApply.Font")));
			this.btnApply.Image = ((System.Drawing.Image)(resources.GetObject("btnApply.Image")));
			this.btnApply.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnApply.ImageAlign")));
			this.btnApply.ImageIndex = ((int)(resources.GetObject("btnApply.ImageIndex")));
			this.btnApply.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("btnApply.ImeMode")));
			this.btnApply.Location = ((System.Drawing.Point)(resources.GetObject("btnApply.Location")));
			this.btnApply.Name = "btnApply";
			this.btnApply.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("btnApply.RightToLeft")));
			this.btnApply.Size = ((System.Drawing.Size)(resources.GetObject("btnApply.Size")));
			this.btnApply.TabIndex = ((int)(resources.GetObject("btnApply.TabIndex")));
			this.btnApply.Text = resources.GetString("btnApply.Text");
			this.btnApply.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("btnApply.TextAlign")));
			this.btnApply.Visible = ((bool)(resources.GetObject("btnApply.Visible")));
			this.btnApply.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// lblGeneral
			// 
			this.lblGeneral.AccessibleDescription = resources.GetString("lblGeneral.AccessibleDescription");
			this.lblGeneral.AccessibleName = resources.GetString("lblGeneral.AccessibleName");
			this.lblGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblGeneral.Anchor")));
			this.lblGeneral.AutoSize = ((bool)(resources.GetObject("lblGeneral.AutoSize")));
			this.lblGeneral.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblGeneral.Dock")));
			this.lblGeneral.Enabled = ((bool)(resources.GetObject("lblGeneral.Enabled")));
			this.lblGeneral.Font = ((System.Drawing.Font)(resources.GetObject("lblGeneral.Font")));
			this.lblGeneral.Image = ((System.Drawing.Image)(resources.GetObject("lblGeneral.Image")));
			this.lblGeneral.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblGeneral.ImageAlign")));
			this.lblGeneral.ImageIndex = ((int)(resources.GetObject("lblGeneral.ImageIndex")));
			this.lblGeneral.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblGeneral.ImeMode")));
			this.lblGeneral.Location = ((System.Drawing.Point)(resources.GetObject("lblGeneral.Location")));
			this.lblGeneral.Name = "lblGeneral";
			this.lblGeneral.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblGeneral.RightToLeft")));
			this.lblGeneral.Size = ((System.Drawing.Size)(resources.GetObject("lblGeneral.Size")));
			this.lblGeneral.TabIndex = ((int)(resources.GetObject("lblGeneral.TabIndex")));
			this.lblGeneral.Text = resources.GetString("lblGeneral.Text");
			this.lblGeneral.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblGeneral.TextAlign")));
			this.lblGeneral.Visible = ((bool)(resources.GetObject("lblGeneral.Visible")));
			// 
			// lblDebugFormat
			// 
			this.lblDebugFormat.AccessibleDescription = resources.GetString("lblDebugFormat.AccessibleDescription");
			this.lblDebugFormat.AccessibleName = resources.GetString("lblDebugFormat.AccessibleName");
			this.lblDebugFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblDebugFormat.Anchor")));
			this.lblDebugFormat.AutoSize = ((bool)(resources.GetObject("lblDebugFormat.AutoSize")));
			this.lblDebugFormat.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblDebugFormat.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblDebugFormat.Dock")));
			this.lblDebugFormat.Enabled = ((bool)(resources.GetObject("lblDebugFormat.Enabled")));
			this.lblDebugFormat.Font = ((System.Drawing.Font)(resources.GetObject("lblDebugFormat.Font")));
			this.lblDebugFormat.ForeColor = System.Drawing.Color.Red;
			this.lblDebugFormat.Image = ((System.Drawing.Image)(resources.GetObject("lblDebugFormat.Image")));
			this.lblDebugFormat.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDebugFormat.ImageAlign")));
			this.lblDebugFormat.ImageIndex = ((int)(resources.GetObject("lblDebugFormat.ImageIndex")));
			this.lblDebugFormat.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblDebugFormat.ImeMode")));
			this.lblDebugFormat.Location = ((System.Drawing.Point)(resources.GetObject("lblDebugFormat.Location")));
			this.lblDebugFormat.Name = "lblDebugFormat";
			this.lblDebugFormat.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblDebugFormat.RightToLeft")));
			this.lblDebugFormat.Size = ((System.Drawing.Size)(resources.GetObject("lblDebugFormat.Size")));
			this.lblDebugFormat.TabIndex = ((int)(resources.GetObject("lblDebugFormat.TabIndex")));
			this.lblDebugFormat.Text = resources.GetString("lblDebugFormat.Text");
			this.lblDebugFormat.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblDebugFormat.TextAlign")));
			this.lblDebugFormat.Visible = ((bool)(resources.GetObject("lblDebugFormat.Visible")));
			// 
			// OutputFormatDialog
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.pnlFormatNumber);
			this.Controls.Add(this.pnlFormatSpecial);
			this.Controls.Add(this.lblDebugFormat);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.grpSample);
			this.Controls.Add(this.lstCategory);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.lblGeneral);
			this.Controls.Add(this.btnApply);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "OutputFormatDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.grpSample.ResumeLayout(false);
			this.pnlFormatNumber.ResumeLayout(false);
			this.pnlDecimalPlaces.ResumeLayout(false);
			this.pnlSymbol.ResumeLayout(false);
			this.pnlNegativeNumbers.ResumeLayout(false);
			this.pnlFormatSpecial.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Format Utility Functions

		/// <summary>
		/// Generates a Number format string based on the three parameters
		/// </summary>
		/// <param name="numDecPlaces">Number of decimal places required</param>
		/// <param name="bComma">Thousands Separator or not</param>
		/// <param name="accountingNeg">Whether to display parenthesis for negative values.</param>
		private string GenNumberFormat(int numDecPlaces, bool bComma, bool accountingNeg)
		{
			System.Text.StringBuilder sb;

			// For example, (2, true, false) gives "#,##0.00" and (0, false, false) gives "0".
			if (bComma) sb = new System.Text.StringBuilder("#,##0", 20);
			else sb = new System.Text.StringBuilder("0", 20);

			if (numDecPlaces > 0)
			{
				sb.Append('.');
				sb.Append('0', numDecPlaces); 
			}
			// The accounting style adds a negative section that repeats the positive pattern in
			// parentheses. For example, 2 places with commas gives "#,##0.00;(#,##0.00)".
			if (accountingNeg)
			{
				string positiveFmt = sb.ToString();
				sb.Append(";(");
				sb.Append(positiveFmt);
				sb.Append(')');
			}

			return sb.ToString();
		}

		/// <summary>
		/// Generates a Currency format string based on the parameters
		/// </summary>
		/// <param name="decPlaces">Number of decimal places to use</param>
		/// <param name="symbolIndex">
		///		Index of the culture whose currency symbol is used.
		///	</param>
		/// <param name="accountingNeg">Whether negative values get parenthesis.</param>
		private string GenCurrencyFormat(int decPlaces, int symbolIndex, bool accountingNeg)
		{
			// Currency always starts from a grouped pattern, which is why SetCategory hides the
			// thousands checkbox for Currency.
			System.Text.StringBuilder sb = new System.Text.StringBuilder("#,##0", 20);

			if (decPlaces > 0)
			{
				sb.Append('.');
				sb.Append('0', decPlaces);
			}
			// An index outside cultures, such as -1 when nothing is selected, leaves the pattern
			// without a symbol.
			if (symbolIndex >= 0 && symbolIndex < cultures.Length)
			{
				int pattern = cultures[symbolIndex].NumberFormat.CurrencyPositivePattern;
				string symbol = cultures[symbolIndex].NumberFormat.CurrencySymbol;

				// CurrencyPositivePattern 0 to 3 decides where the symbol goes and whether a space
				// separates it. For example, symbol "$" with pattern 0 and 2 places gives
				// "$#,##0.00". Any other pattern adds no symbol.
				switch (pattern)
				{
					case 0 /*Prefix Blah*/:
						sb.Insert(0, symbol);
						break;
					case 1 /*Postfix Blah*/:
						sb.Append(symbol);
						break;
					case 2 /*Prefix Space Blah*/:
						sb.Insert(0, symbol + ' ');
						break;
					case 3 /*Postfix Space Blah */:
						sb.Append(' ' + symbol);
						break;
				}
			}
			if (accountingNeg)
			{
				string positiveFmt = sb.ToString();
				sb.Append(";(");
				sb.Append(positiveFmt);
				sb.Append(')');
			}

			return sb.ToString();
		}

		/// <summary>
		/// Calculates the number of decimal places in a format string.
		/// It figures this out based on the format of a numeric/currency/percentage
		/// </summary>
		/// <param name="str">The Format string to analyze</param>
		/// <returns>The number of decimal places</returns>
		private int CalcDecPlace(string str)
		{
			if (str == null)
			{
				return 0;
			}
			// Counts the zeros after the first '.' that is followed by zeros. For example,
			// "#,##0.00;(#,##0.00)" gives 2, while "0.##" and "0" give 0.
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"\.(0+)");
			System.Text.RegularExpressions.Match m = re.Match(str);
			if (!m.Success)
			{
				return 0;
			}
			return (int)m.Groups[1].Length;
		}

		/// <summary>
		/// Sets the category in the listbox and shows / hides panels as appropriate
		/// </summary>
		private void SetCategory(FormatCategory category)
		{
			// Setting the index only when it differs avoids a needless SelectedIndexChanged. When
			// the index does change, the handler calls SetCategory again with the same category,
			// and that inner call just repeats the switch.
			if (this.lstCategory.SelectedIndex != (int)category)
			{
				this.lstCategory.SelectedIndex = (int)category;
			}
			switch (category)
			{
				case FormatCategory.Currency:
					lblGeneral.Visible = false;
					pnlFormatNumber.Visible = true;
					pnlFormatSpecial.Visible = false;
					pnlDecimalPlaces.Visible = true;
					// The separator checkbox is hidden because GenCurrencyFormat always uses
					// "#,##0".
					this.chkUseThousandsSep.Visible = false;
					pnlSymbol.Visible = true;
					pnlNegativeNumbers.Visible = true;
					break;
				case FormatCategory.Custom:
					lblGeneral.Visible = false;
					pnlFormatNumber.Visible = false;
					pnlFormatSpecial.Visible = true;
					lstSpecial.Items.Clear();
					int count = formatsCustom.Length;
					for (int i = 0; i < count; i++)
					{
						string fmt = formatsCustom[i];
						// Every entry must be non-empty, since fmt[0] is read. A leading '!' is
						// stripped for display, and only the first marked index is kept.
						if (fmt[0] == '!')
						{
							if (m_customDateStartIndex == -1)
								m_customDateStartIndex = i;
							fmt = fmt.Substring(1);
						}
						lstSpecial.Items.Add(fmt);
					}
					// Selecting the first entry raises lstSpecial_SelectedIndexChanged, which
					// copies it into txtCustomFormat and regenerates the format. The list
					// therefore needs at least one item.
					this.lstSpecial.SelectedIndex = 0;
					break;
				case FormatCategory.Date:
					lblGeneral.Visible = false;
					pnlFormatNumber.Visible = false;
					pnlFormatSpecial.Visible = true;
					lstSpecial.Items.Clear();
					lstSpecial.Items.AddRange(formatsDate);
					this.lstSpecial.SelectedIndex = 0;
					break;
				case FormatCategory.General:
					lblGeneral.Visible = true;
					pnlFormatNumber.Visible = false;
					pnlFormatSpecial.Visible = false;
					break;
				case FormatCategory.Number:
					lblGeneral.Visible = false;
					pnlFormatNumber.Visible = true;
					pnlFormatSpecial.Visible = false;
					pnlDecimalPlaces.Visible = true;
					this.chkUseThousandsSep.Visible = true;
					pnlSymbol.Visible = false;
					pnlNegativeNumbers.Visible = true;
					break;
				case FormatCategory.Percentage:
					lblGeneral.Visible = false;
					pnlFormatNumber.Visible = true;
					pnlFormatSpecial.Visible = false;
					pnlDecimalPlaces.Visible = true;
					this.chkUseThousandsSep.Visible = false;
					pnlSymbol.Visible = false;
					pnlNegativeNumbers.Visible = false;
					break;
				case FormatCategory.Time:
					lblGeneral.Visible = false;
					pnlFormatNumber.Visible = false;
					pnlFormatSpecial.Visible = true;
					lstSpecial.Items.Clear();
					lstSpecial.Items.AddRange(formatsTime);
					this.lstSpecial.SelectedIndex = 0;
					break;
			}

		}

		/// <summary>
		/// Function to display the culture information in the Currency symbol
		/// combo box. Not intended to be used by developers, since
		/// it is very specific to the dialog.
		/// </summary>
		void cboSymbol_DrawItem( object sender, DrawItemEventArgs e )
		{
			// Only CultureInfo items are drawn; any other item is left blank.
			System.Globalization.CultureInfo culture = cboSymbol.Items[e.Index] as System.Globalization.CultureInfo;
			//Default item - do not draw
			if(culture == null )
			{
				return;
			}

			// The bold font and brush are created per item and released in finally, even when
			// drawing throws.
			Font boldFont = new Font(e.Font, FontStyle.Bold);
			SolidBrush brush = new SolidBrush(e.ForeColor);

			try
			{
				Graphics gr = e.Graphics;

				Rectangle r = e.Bounds;
				string symbol;
				string captionStr;
				Font helpTextFont = e.Font;

				e.DrawBackground();
				// Exact equality means the focus rectangle is drawn only when Focus is the only
				// state flag set.
				if(e.State == DrawItemState.Focus)
				{
					e.DrawFocusRectangle();
				}

				GetCurrencySymbolCaption(culture, out symbol, out captionStr );
				gr.DrawString( symbol + " ", boldFont, brush, r );

				SizeF szBold = gr.MeasureString( symbol + " ", boldFont );
				// The caption starts after the bold symbol's measured width, rounded up, so the
				// two texts do not overlap.
				r.X += (int)Math.Ceiling(szBold.Width);
				gr.DrawString( captionStr, helpTextFont, brush, r );

			}
			catch(Exception ex)
			{
				// Any drawing error is wrapped in an ApplicationException with a localized
				// message.
				throw new ApplicationException (Design.Resources.CommonResources.cboSymbol_DrawItemError, ex);
            }
			finally
			{
				if(boldFont!=null) boldFont.Dispose();
				if(brush!=null) brush.Dispose();
			}
		}
		
		/// <summary>
		/// Function to calculate the size of each item in the Currency Symbols
		/// combo box. Not intended to be used by developers, since
		/// it is very specific to the dialog.
		/// </summary>
		void cboSymbol_MeasureItem( object sender, MeasureItemEventArgs e )
		{
			Graphics gr = e.Graphics;

			System.Globalization.CultureInfo culture = cboSymbol.Items[e.Index] as System.Globalization.CultureInfo;
			//Default item - do not draw
			if(culture == null )
			{
				return;
			}

			string symbol;
			string captionStr;

			GetCurrencySymbolCaption(culture, out symbol, out captionStr);
			// Measures the symbol and caption together in the combo's regular font, and the size
			// is rounded up to whole pixels.
			SizeF size = gr.MeasureString(symbol + " " + captionStr ,cboSymbol.Font);

			e.ItemHeight = (int)Math.Ceiling(size.Height);
			e.ItemWidth = (int)Math.Ceiling(size.Width);
		}

		/// <summary>
		/// Computes the method on a culture info object that we use to split
		/// up the information displayed in the currency symbol combo box.
		/// </summary>
		/// <param name="culture">Corresponding culture information</param>
		/// <param name="theSymbol">Currency symbol</param>
		/// <param name="theRestOfTheCaption">Explanatory text from culture</param>
		private void GetCurrencySymbolCaption(System.Globalization.CultureInfo culture, out string theSymbol, out string theRestOfTheCaption)
		{
			if(culture == null)
			{
				throw new ArgumentNullException(Design.Resources.CommonResources.OutputFormatDialogGetCurrencySymbolCaptionError);
			}

			// The caption is the culture's display name and the symbol is its currency symbol;
			// DrawItem and MeasureItem both depend on this split.
			theRestOfTheCaption = culture.DisplayName;
			theSymbol = culture.NumberFormat.CurrencySymbol;
		}

		#endregion

		#region UI Managers

		/// <summary>
		/// Handling 'Category' change. This simply shows the correct panel and
		/// initializes it with default values.
		/// </summary>
		private void lstCategory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The index is -1 when the selection is cleared, and there is then nothing to show.
			if (lstCategory.SelectedIndex < 0)
			{
				return;
			}
			// This cast relies on the list order matching FormatCategory.
			FormatCategory category = (FormatCategory)lstCategory.SelectedIndex;
			
			SetCategory(category);

			this.FormatChangedFromUI();
		}

		private void btnUnitTests_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Event to hook into when the value in the udDecimalPlaces changes.
		/// </summary>
		private void udDecimalPlaces_SelectedItemChanged(object sender, System.EventArgs e)
		{
			this.FormatChangedFromUI();
		}
		/// <summary>
		/// Event to hook into when a new symbol is chosen.
		/// </summary>
		private void cboSymbol_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// FormatChangedFromUI reads cboSymbol.SelectedIndex directly, so it does not depend on
			// the field updated below.
			this.FormatChangedFromUI();
			if (cboSymbol.SelectedIndex == -1)
			{
				return;
			}
			// The remembered name lets SetupInternationalCultures reselect this culture and lets
			// UpdateUIForFormatString recognise its currency formats.
			this.currencySymCultureString = cultures[cboSymbol.SelectedIndex].Name ;
		}
		/// <summary>
		/// Event to hook into when a new negative number style is chosen.
		/// </summary>
		private void lstFormatsNegative_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.FormatChangedFromUI();
		}
		/// <summary>
		/// Event to hook into when the box checkbox changes.
		/// </summary>
		private void chkUseThousandsSep_CheckedChanged(object sender, System.EventArgs e)
		{
			this.FormatChangedFromUI();
		}
		/// <summary>
		/// Event to hook into when a new format is chosen
		/// </summary>
		private void lstSpecial_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The flag stops txtCustomFormat_TextChanged from regenerating mid-update. It is then
			// cleared unconditionally before one explicit regeneration.
			isUpdatingUI = true;
			txtCustomFormat.Text = this.lstSpecial.Items[this.lstSpecial.SelectedIndex].ToString();
			isUpdatingUI = false;
			this.FormatChangedFromUI();
		}
		/// <summary>
		/// Event to hook into when the text is changed (typed in)
		/// </summary>
		private void txtCustomFormat_TextChanged(object sender, System.EventArgs e)
		{
			this.FormatChangedFromUI();
		}
		private System.Windows.Forms.ComboBox cboSymbol;
		private System.Windows.Forms.ListBox lstCategory;
		private System.Windows.Forms.Label lblGeneral;
		private System.Windows.Forms.Panel pnlFormatSpecial;
		private System.Windows.Forms.ListBox lstSpecial;
		private System.Windows.Forms.TextBox txtCustomFormat;
		private System.Windows.Forms.Panel pnlFormatNumber;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.DomainUpDown udDecimalPlaces;
		private System.Windows.Forms.Label lblDebugSample;
		private System.Windows.Forms.Label lblDebugFormat;

		#endregion

		#region Format UI Properties

		/// <summary>
		/// Gets or sets the name of the culture whose currency symbol is used.
		/// </summary>
		/// <remarks>
		/// An unknown culture name is replaced by an empty string. Setting
		/// this property refills the Symbol Combo Box.
		/// </remarks>
		public string CurrencySymbolCultureString
		{
			get
			{
				return currencySymCultureString;
			}
			set
			{
				// A null value or an unchanged value is ignored.
				if (currencySymCultureString == value || value == null)
				{
					return;
				}

				if (value != string.Empty)
				{
					try
					{
						// GetCultureInfo throws for an unknown name. The lookup only validates the
						// name, and a failure turns it into an empty string.
						string symbol = System.Globalization.CultureInfo.GetCultureInfo(value).NumberFormat.CurrencySymbol;
                    }
					catch (Exception)
					{
						value = string.Empty;
					}
				}

				currencySymCultureString = value;

                // Refills the combo so it selects the new culture, or falls back when the name is
                // empty.
                SetupInternationalCultures();
			}
		}

        private string _calendar;
        public string Calendar
        {
            get { return _calendar; }
            set
            {
                // UpdateSample passes this value to Culture.SetCalendar when it formats a date
                // sample.
                _calendar = value;
                UpdateUIForFormatString();
                UpdateSample();
            }
        }

        private System.Globalization.CultureInfo _culture = System.Globalization.CultureInfo.CurrentCulture;
        public System.Globalization.CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                // A null value or the same culture reference is ignored, so the UI is only rebuilt
                // on a real change.
                if (value != _culture && value != null)
                {
                    _culture = value;
                    UpdateUIForFormatString();
                    UpdateSample();
                }
            }
        }
        internal ComboBox CurrencyBox
		{
			get
			{
				return cboSymbol;
			}
		}

		/// <summary>
		/// Value to get or return to set the format string. Returns the format or sets the current
		/// state of the dialog based on the format.
		/// </summary>
		public string FormatString
		{
			get
			{
				return formatString;
			}
            set
			{
				// Both the committed and the working value are set, so the UI and sample reflect
				// the incoming string.
				formatString = value;
				curFormat = value;

				UpdateUIForFormatString();
				UpdateSample();

				// Cleared last because the updates above can run FormatChangedFromUI, which sets
				// the flag. This happens because lstSpecial_SelectedIndexChanged clears
				// isUpdatingUI before calling it.
				isDirty = false;
			}
		}

		private string curFormat = string.Empty;

		private void UpdateUIForFormatString()
		{
			try
			{
				bool bFormatProcessed= false;

				// Skipped when the format equals the one committed before the last apply.
				// prevFormat starts empty, so an initial empty format leaves the UI untouched.
				if (curFormat == this.prevFormat) return;

				isUpdatingUI = true;
				if (string.IsNullOrEmpty(curFormat))
				{
					this.SetCategory(FormatCategory.General);
				}
				else
				{
					int i;
					int numDecPlaces = CalcDecPlace(curFormat);
					// Negative style check
					bool bAccounting = false;
					// Accounting style is assumed whenever '(', ')' and ';' all appear somewhere
					// in the string.
					if (curFormat.IndexOf('(') >= 0 && curFormat.LastIndexOf(')') >= 0 && curFormat.IndexOf(';') >= 0)
						bAccounting = true;

					// check currency
					if (!string.IsNullOrEmpty(currencySymCultureString))
					{
						// Only the culture named in currencySymCultureString is tried. A match
						// means that culture's regenerated currency format equals the trimmed
						// input.
						for (int j = 0; j < cultures.Length; j++)
						{
							if (cultures[j].Name.Equals(currencySymCultureString) &&
									GenCurrencyFormat(numDecPlaces, j, bAccounting).Trim() == curFormat.Trim())
							{
								SetCategory(FormatCategory.Currency);
								DecimalPlaces = numDecPlaces;
								this.lstFormatsNegative.SelectedIndex = bAccounting ? 1 : 0;
								this.cboSymbol.SelectedIndex = j;
								bFormatProcessed = true;
								break;
							}
						}
					}
					// check date format
					if (!bFormatProcessed)
					for (i = 0; i < formatsDate.Length; i++)
					{
						// The loop does not break, so a format listed twice ends on its last
						// occurrence.
						if (formatsDate[i] == curFormat)
						{
							this.dateIndex = i;
							SetCategory(FormatCategory.Date);
							this.lstSpecial.SelectedIndex = dateIndex;
							bFormatProcessed= true;
						}
					}

					// check Time format
					if (!bFormatProcessed)
					for (i = 0; i < formatsTime.Length; i++)
					{
						if (formatsTime[i] == curFormat)
						{
							this.timeIndex = i;
							SetCategory(FormatCategory.Time);
							this.lstSpecial.SelectedIndex = timeIndex;
							bFormatProcessed= true;
						}
					}
					// Percentage
					if (!bFormatProcessed && curFormat[curFormat.Length-1] == '%')
					{
						// Only the exact "0%" or "0.00…%" shapes count as Percentage. For example,
						// "#,##0%" falls through to the later checks.
						System.Text.StringBuilder tmpFmt = new System.Text.StringBuilder(30);
						tmpFmt.Append('0');
						if (numDecPlaces > 0)
						{
							tmpFmt.Append('.');
							tmpFmt.Append('0', numDecPlaces);
						}
						tmpFmt.Append('%');
						if (curFormat == tmpFmt.ToString().Trim())
						{
							SetCategory(FormatCategory.Percentage);
							DecimalPlaces = numDecPlaces;
							bFormatProcessed= true;
						}
					}

					// Number
					if (!bFormatProcessed)
					{
						// A comma anywhere turns grouping on. "0.000" matches GenNumberFormat(3,
						// false, false), while "#,##0.0#" matches nothing and becomes Custom.
						bool bComma = (curFormat.IndexOf(',') >= 0);
						if (GenNumberFormat(numDecPlaces, bComma, bAccounting).Trim() == curFormat.Trim())
						{
							SetCategory(FormatCategory.Number);
							DecimalPlaces = numDecPlaces;
							this.AccountingNegative = bAccounting; 
							this.chkUseThousandsSep.Checked = bComma;
							bFormatProcessed= true;
						}
					}

					// Custom
					if (!bFormatProcessed)
					{
						// The string is copied first because SetCategory selects the first custom
						// entry, and that selection can overwrite curFormat.
						string newFormatStr = curFormat;
						SetCategory(FormatCategory.Custom);
						// Setting the text raises txtCustomFormat_TextChanged, which can
						// regenerate curFormat back to this string.
						this.txtCustomFormat.Text = newFormatStr;
						int index = lstSpecial.Items.IndexOf(newFormatStr);
						if (index == -1)
						{
							if (curFormat == null)
							{
								index = 0;
							}
							else
							{
								// An unknown custom format is appended to the list so it can be
								// shown selected.
								this.lstSpecial.Items.Add(newFormatStr);
								index = lstSpecial.Items.Count - 1;
							}
						}
						this.lstSpecial.SelectedIndex = index;
					}
				}
				return;
			}
			catch(System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				// The flag is always cleared, even when the update throws.
				isUpdatingUI = false;
			}
		}

		/// <summary>
		/// Gets or sets the number of decimal places.
		/// Number needs to be between 0 and 30.
		/// </summary>
		internal int DecimalPlaces
		{
			get
			{
				try
				{
					// The displayed text is parsed, and any non-numeric text reads as 0.
					return int.Parse(udDecimalPlaces.Text);
				}
				catch (System.Exception)
				{
					return 0;
				}
			}
			set
			{
				if (value > 30)
				{
					value = 30;
				}
				else if (value < 0)
				{
					value = 0;
				}
				else
				{
					// The items run in reverse, so n decimal places maps to index 30 - n. For
					// example, 2 maps to 28.
					udDecimalPlaces.SelectedIndex = 30 - value; 
				}
			}
		}

		/// <summary>
		/// Gets or sets whether Accounting negative style is used.
		/// </summary>
		internal bool AccountingNegative
		{
			get
			{
				// Index 1 is the parenthesised negative style that GenNumberFormat and
				// GenCurrencyFormat produce when accountingNeg is set.
				return this.lstFormatsNegative.SelectedIndex == 1;
			}

			set
			{
				if (value)
				{
					this.lstFormatsNegative.SelectedIndex = 1;
				}
				else
				{
					this.lstFormatsNegative.SelectedIndex = 0; 
				}
			}
		}

		/// <summary>Gets or sets whether Use Thousands Separator is enabled</summary>
		internal bool UseThousandsSeperator
		{
			get
			{
				return this.chkUseThousandsSep.Checked;
			}
			set
			{
				this.chkUseThousandsSep.Checked = value;
			}
		}

		/// <summary>Gets or sets the currently selected category</summary>
		internal FormatCategory Category
		{
			get
			{
				try
				{
					// With no selection, -1 casts to an undefined category. FormatChangedFromUI
					// then produces an empty string, and UpdateSample keeps its 123.456 sample.
					return (FormatCategory)this.lstCategory.SelectedIndex;
				}
                catch (Exception)
				{
					this.lstCategory.SelectedIndex = (int)OutputFormatDialog.FormatCategory.Custom;
					return FormatCategory.Custom;
				}
			}
			set
			{
				this.lstCategory.SelectedIndex = (int)value;
			}
		}
		#endregion

		#region InternationalFormattingTests
		/// <summary>
		/// Holds the FormatString value from before the last OnApply; UpdateUIForFormatString
		/// compares against it to skip reparsing.
		/// </summary>
		private string prevFormat = "";

		/// <summary>
		/// A custom format equal to this literal is stored as an empty string.
		/// </summary>
		private readonly string formatGeneral = "General";
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			
			// Outside Currency the culture name is cleared, so callers reading
			// CurrencySymbolCultureString see no currency culture.
			if(Category != FormatCategory.Currency)
			{
				this.currencySymCultureString = string.Empty;
			}
			
            // OK and Apply share this handler, so both commit and then close the dialog.
            OnApply();

            Close();
		}
		
		private void OnApply()
		{
			if (this.FormatString != null)
			{
				// Records the committed value before it is replaced. A null FormatString is kept
				// as null.
				this.prevFormat = this.FormatString.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else
			{
				this.prevFormat = this.FormatString;
			}

			if (isDirty) 
			{
				// Only a change made through the UI is committed. The setter then reparses the UI
				// and clears isDirty.
				this.FormatString = this.curFormat.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Closes without committing, so FormatString keeps its last committed value.
			Close();
		}

		#endregion
		/// <summary>
		/// Set only while it is still -1, so it keeps the first '!' index found across every refill
		/// of the Custom list.
		/// </summary>
		private int m_customDateStartIndex = -1;
		/// <summary>
		/// These three lists are filled from the XML settings in SetupInternationalCultures and
		/// stay null if that XML lists no items.
		/// </summary>
		private string[] formatsDate = null;
		private string[] formatsTime = null;
		private string[] formatsCustom = null;
		/// <summary>
		/// An empty value means no culture has been chosen. After SetupInternationalCultures
		/// selects a combo item, it holds that culture's name.
		/// </summary>
		private string currencySymCultureString = string.Empty;

	}
}
