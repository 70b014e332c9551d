/*
 * Lets the user pick the family, size, style and weight of a report font, each from a list or as
 * an expression, and writes the result to an edited object or to the selected report items. A
 * constructor gathers designer services, InitStyle loads the current font into _designFont, and
 * Initialize builds the controls, fills the four lists, selects the current values, draws a
 * preview and only then wires the list handlers. Each list change validates the choice, replaces
 * _designFont with a new FontDesigner holding the new part, shows the value in the matching
 * read-only text box and refreshes the preview. Nothing is written until OK, when OnAcceptChanges
 * pushes _designFont into the edited item's Font property or, inside one designer transaction,
 * into each selected component.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using TextBox = System.Windows.Forms.TextBox;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using FontWeight = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.FontWeight;
using Fonts = GrapeCity.QuaveRen.Dashboard.Design.Tools.Fonts;
using Globals = DataDynamics.Globalization.Globals;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Enables the user to choose a font to the report item.
    /// </summary>
    internal sealed class FontEditorForm : Form
    {
        /// <summary>
        /// Width in pixels of the column at the left of a font-family row where the 'ab' sample is
        /// drawn in that family; the family name is drawn to its right.
        /// </summary>
        private const int AbTextWidth = 30;
        /// <summary>
        /// Baseline DPI for ScaleX and ScaleY: at 96 DPI they leave sizes unchanged, and at 144 DPI
        /// they multiply by 1.5.
        /// </summary>
        private const int DefaultDpi = 96;

        /// <summary>
        /// Theme expression prefixes. The Fill methods append ".Family", ".Size", ".Style" or
        /// ".Weight" to make list entries, and GetSelectionIndex builds the same strings to match a
        /// current non-constant value back to those entries.
        /// </summary>
        private const string ThemeMajorValue = "=Theme.Fonts!MajorFont";
        private const string ThemeMinorValue = "=Theme.Fonts!MinorFont";
        
        /// <summary>
        /// Working font for the dialog. InitStyle overwrites this starting value, the Style*
        /// property setters replace it on each valid list choice, and OnAcceptChanges writes it
        /// out.
        /// </summary>
        private IFont _designFont = new FontDesigner(new Style());

        /// <summary>
        /// Text of the first entry in every list; choosing index 0 opens the expression editor
        /// instead of taking the entry text as the value.
        /// </summary>
        private static readonly string ExpressionValue = GrapeCity.QuaveRen.Design.Resources.CommonResources.ValueExpression;

        /// <summary>
        /// Source of the caption and text of the invalid-value messages shown by the four list
        /// handlers.
        /// </summary>
        private static readonly System.Resources.ResourceManager stringsManager =
            new System.Resources.ResourceManager(typeof(GrapeCity.QuaveRen.Design.Resources.FontEditorForm));

        /// <summary>
        /// Set only by the two-argument constructor; when present, InitStyle reads and
        /// OnAcceptChanges writes this object's Font property, and the selection is not used.
        /// </summary>
        private readonly ICustomTypeDescriptor _editedItem;
        private readonly IDesignerHost _host;
        private readonly ITheme _themeService;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        /// <summary>
        /// Used by InitStyle to find the primary selection and by ApplyChangesToSelection to find
        /// every component to update.
        /// </summary>
        private readonly ISelectionService _selectionService;

        /// <summary>
        /// Used in owner draw for font families, in order to place 'ab' sample.
        /// </summary>
        private int _nonFontIndicesCount = 1;

        /// <summary>
        /// Optional; when null, ShowMessage and ShowExpressionDialog fall back to MessageBox.Show
        /// and Form.ShowDialog.
        /// </summary>
        private readonly IUIService _uiService;

        private IContainer components;
        private Label lblFontPreview;
        private Label lblFamily;
        private TextBox txtFontFamily;
        private ListBox listFontFamilies;
        private ListBox listFontSizes;
        private TextBox txtFontSize;
        private Label lblSize;
        private ListBox listFontStyles;
        private TextBox txtFontStyle;
        private Label lblStyle;
        private ListBox listFontWeights;
        private TextBox txtFontWeight;
        private Label lblWeight;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontEditorForm"/> class.
        /// </summary>
        public FontEditorForm()
        {
            // Only the controls are created here; the lists stay empty and no list handlers are
            // attached, since Initialize is not called.
            InitializeComponent();
            KeyPreview = true;
        }

        /// <summary>
        /// Edits a single object. The designer host and theme service are required; if either is
        /// missing the constructor returns before Initialize, leaving the form without controls.
        /// </summary>
        public FontEditorForm(ITypeDescriptorContext context, ICustomTypeDescriptor editedItem)
        {
            _editedItem = editedItem;
            _host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            _expressionEvaluator = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
            if (_host == null) return;
            _themeService = Utils.GetServiceFromTypeDescriptorContext(typeof(ITheme), context) as ITheme;
            if (_themeService == null) return;
            _uiService = Utils.GetServiceFromTypeDescriptorContext(typeof(IUIService), context) as IUIService;

            // Initialize runs only when a font could be read; otherwise the form has no controls.
            if (InitStyle())
            {
                Initialize();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontEditorForm"/> class.
        /// </summary>
        /// <param name="context">
        /// Represents a context for reports.
        /// </param>
        public FontEditorForm(ITypeDescriptorContext context)
        {
            _host =  Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            _expressionEvaluator = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
            if (_host == null)
            {
                return;
            }

            _themeService = Utils.GetServiceFromTypeDescriptorContext(typeof(ITheme), context) as ITheme;
            if (_themeService == null)
            {
                return;
            }

            // This path needs the selection service, because with no edited item InitStyle reads
            // the font from PrimarySelection.
            _selectionService = Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            if (_selectionService == null)
            {
                return;
            }
            // Replaces the current selection with context.Instance, so InitStyle's
            // PrimarySelection and ApplyChangesToSelection both see those components; the cast
            // requires the instance to be an ICollection.
            _selectionService.SetSelectedComponents((ICollection)context.Instance);

            _uiService = Utils.GetServiceFromTypeDescriptorContext(typeof(IUIService), context) as IUIService;

            if (InitStyle())
            {
                Initialize();
            }
        }

        /// <summary>
        /// Works directly from a host, which is used without a null check. The UI service is not
        /// looked up, so messages and the expression editor use plain dialogs.
        /// </summary>
        public FontEditorForm(IDesignerHost host)
        {
            _host = host;
            _expressionEvaluator = host.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
            _selectionService = host.GetService(typeof(ISelectionService)) as ISelectionService;
            if (_selectionService == null)
            {
                return;
            }

            _themeService = host.GetService(typeof(ITheme)) as ITheme;
            if (_themeService == null)
            {
                return;
            }

            if (InitStyle())
            {
                Initialize();
            }
        }

        /// <summary>
        /// Reads a property by name through TypeDescriptor, throwing when the name is null or no
        /// such property exists. For an IComponent the value comes from GetComputedValue instead of
        /// PropertyDescriptor.GetValue.
        /// </summary>
        object GetPropertyValue(object obj, string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            PropertyDescriptor pd = TypeDescriptor.GetProperties(obj)[name];
		if (pd == null)
                throw new InvalidOperationException("No '" + name + "' property.");
            var componentpropdesc = obj as IComponent;
            if (componentpropdesc == null)
                return pd.GetValue(obj);
			else
                return pd.GetComputedValue(componentpropdesc);
        }
        /// <summary>
        /// Writes a property by name through TypeDescriptor, with the same checks for a null name
        /// and a missing property as GetPropertyValue.
        /// </summary>
        void SetPropertyValue(object obj, string name, object value)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            PropertyDescriptor pd = TypeDescriptor.GetProperties(obj)[name];
            if (pd == null)
                throw new InvalidOperationException("No '" + name + "' property.");
            pd.SetValue(obj, value);
        }
        /// <summary>
        /// Loads the current font into _designFont and reports whether one was found. With an
        /// edited item its Font property is used; otherwise the font comes from the style of the
        /// primary selection or of that selection's parent.
        /// </summary>
        private bool InitStyle()
        {
            if (_editedItem != null)
            {
                object fontobj = GetPropertyValue(_editedItem, "Font");
                // A chart font designer is rebuilt as a FontDesigner from its style, family, size
                // and weight, so the rest of the dialog works on the same font type in both cases.
                if (fontobj is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.FontDesigner)
                {
                    var dvfontdesigner = fontobj as GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.FontDesigner;
                    _designFont = new GrapeCity.QuaveRen.Design.DdrDesigner.Designers.
                        FontDesigner(dvfontdesigner.FontStyle, dvfontdesigner.FontFamily,
                        dvfontdesigner.FontSize, dvfontdesigner.FontWeight);
                    return _designFont != null;
                }
                // Any other value is used only if it implements IFont; otherwise InitStyle returns
                // false.
                _designFont = fontobj as IFont;
                return _designFont != null;
            }

            object reportElement = null;
            object selectedObject = _selectionService.PrimarySelection;
            // A report item or a type descriptor is used as is, and a child object stands for its
            // parent; any other selection gives false.
            if (selectedObject is ReportItem || selectedObject is ICustomTypeDescriptor)
            {
                reportElement = selectedObject;
            }
            else if (selectedObject is IReportItemChild)
            {
                reportElement = ((IReportItemChild) selectedObject).Parent;
            }

            if (reportElement == null)
            {
                return false;
            }

            // The Style property is looked up on the element's type. An element without one must
            // be a ReportItemCustomTypeDescriptor with a StyleDesigner, whose computed font is
            // used directly.
            PropertyDescriptor styleProperty = TypeDescriptor.GetProperties(reportElement.GetType())["Style"];
            if (styleProperty == null)
            {
                var reportItem = reportElement as ReportItemCustomTypeDescriptor;
                if (reportItem == null || reportItem.StyleDesigner == null)
                {
                    return false;
                }
                _designFont = reportItem.StyleDesigner.ComputedStyle.Font;
                return true;
            }
            

            // Report items and children expose a raw Style, while other descriptors expose a
            // StyleDesigner whose Style is taken. The value from Utils.Clone is wrapped in a
            // StyleDesigner with no Styles given, and its ComputedStyle supplies the font.
            var styleDesigner = new StyleDesigner(
                (Style)
                    Utils.Clone(
                        selectedObject is ReportItem || selectedObject is IReportItemChild
                            ? styleProperty.GetValue(reportElement)
                            : ((StyleDesigner) styleProperty.GetValue(reportElement)).Style),
                new Styles[0],false);

            _designFont = styleDesigner.ComputedStyle.Font;
            return true;
        }

        /// <summary>
        /// Initializes all form controls.
        /// </summary>
        internal void Initialize()
        {
            // Order matters: controls must exist before the lists are filled, and the initial
            // SelectedIndex values are set before the handlers are attached, because setting
            // SelectedIndex raises SelectedIndexChanged and index 0 would otherwise open the
            // expression editor during startup.
            InitializeComponent();
            FillLists();
            SetInitialStates();
            UpdatePreview();
            AttachEventHandlers();
        }

        private static System.Resources.ResourceManager StringsManager
        {
            get { return stringsManager; }
        }

        #region Helper methods

        /// <summary>
        /// Wires all event handlers.
        /// </summary>
        private void AttachEventHandlers()
        {
            listFontFamilies.SelectedIndexChanged += OnFontFamilyChanged;
            listFontSizes.SelectedIndexChanged += OnFontSizeChanged;
            listFontStyles.SelectedIndexChanged += OnFontStyleChanged;
            listFontWeights.SelectedIndexChanged += OnFontWeightChanged;
        }

		/// <summary>
		/// Shows an OK-only message through the designer UI service when present, otherwise through
		/// MessageBox. This method takes the caption first, while both underlying calls take the
		/// text first.
		/// </summary>
		private void ShowMessage(string caption, string text)
		{
			if (_uiService != null)
				_uiService.ShowMessage(text, caption, MessageBoxButtons.OK);
			else
				MessageBox.Show(text, caption, MessageBoxButtons.OK);
		}

        /// <summary>
        /// Validates a style or weight value. value starts as exp, so an accepted non-constant
        /// expression is returned unchanged. A constant must have a string result naming a member
        /// of enumType with exact case, since Enum.IsDefined compares case-sensitively; for
        /// example, if Italic is a member, "Italic" is accepted and rebuilt from the evaluated
        /// string, while "italic" is rejected.
        /// </summary>
        private bool EnumExpressionIsValid(ExpressionInfo exp, Type enumType, out ExpressionInfo value)
        {
            value = exp;
            if (!_expressionEvaluator.IsValid(exp))
                return false;
            if (!exp.IsConstant)
                return true;

            if (exp.ResultType != ExpressionResultType.String)
                return false;

            string enumValueString = _expressionEvaluator.Evaluate(exp) as string;
            if (Enum.IsDefined(enumType, enumValueString))
            {
                value = ExpressionInfo.FromString(enumValueString);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index 0 opens the expression editor seeded with the current weight; cancelling returns
        /// that weight, which is validated and stored again. Other indices take the item text,
        /// including the theme entries.
        /// </summary>
        private void OnFontWeightChanged(object sender, EventArgs e)
        {
            ExpressionInfo exp;
            if (listFontWeights.SelectedIndex == 0)
            {
                exp = ShowExpressionDialog(StyleFontWeight);
            }
            else
            {
                exp = listFontWeights.SelectedItem.ToString();
            }

            ExpressionInfo resultValue;
            if (EnumExpressionIsValid(exp, typeof(FontWeight), out resultValue))
            {
				// On an invalid value the stored weight, text box and preview stay as they were;
				// only the list selection has moved.
				StyleFontWeight = resultValue;
				txtFontWeight.Text = resultValue;
                UpdatePreview();
            }
            else
            {
                string caption = StringsManager.GetString("InvalidFontWeightCaption");
                string text = StringsManager.GetString("InvalidFontWeightText");
				ShowMessage(caption, text);
            }
        }

        /// <summary>
        /// Each of these four properties reads one part of _designFont and, when set, replaces
        /// _designFont with a new FontDesigner that keeps the other three parts, rather than
        /// changing the current font object.
        /// </summary>
        internal ExpressionInfo StyleFontWeight
        {
            get { return _designFont.FontWeight; }
            set
            {
                _designFont = new FontDesigner(_designFont.FontStyle, _designFont.FontFamily, _designFont.FontSize, value);
            }
        }

        internal ExpressionInfo StyleFontStyle
        {
            get { return _designFont.FontStyle; }
            set
            {
                _designFont = new FontDesigner(value, _designFont.FontFamily, _designFont.FontSize, _designFont.FontWeight);
            }
        }

        internal ExpressionInfo StyleFontFamily
        {
            get { return _designFont.FontFamily; }
            set
            {
                _designFont = new FontDesigner(_designFont.FontStyle, value, _designFont.FontSize, _designFont.FontWeight);
            }
        }

        /// <summary>
        /// Sizes are held as expressions with units, such as "12pt", not as numbers.
        /// </summary>
        internal ExpressionInfo StyleFontSize
        {
            get { return _designFont.FontSize; }
            set
            {
                _designFont = new FontDesigner(_designFont.FontStyle, _designFont.FontFamily, value, _designFont.FontWeight);
            }
        }

        /// <summary>
        /// Same flow as the weight handler, with the value checked against the style enum.
        /// </summary>
        private void OnFontStyleChanged(object sender, EventArgs e)
        {
            ExpressionInfo exp;
            if (listFontStyles.SelectedIndex == 0)
            {
                exp = ShowExpressionDialog(StyleFontStyle);
            }
            else
            {
                exp = listFontStyles.SelectedItem.ToString();
            }

            ExpressionInfo resultValue;
            if (EnumExpressionIsValid(exp, typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.FontStyle), out resultValue))
            {
                StyleFontStyle = resultValue;
                txtFontStyle.Text = resultValue.ToString();
                UpdatePreview();
            }
            else
            {
                string caption = StringsManager.GetString("InvalidFontStyleCaption");
                string text = StringsManager.GetString("InvalidFontStyleText");
				ShowMessage(caption, text);
            }
        }

        /// <summary>
        /// Same flow as the weight handler, but SizeIsValid may rewrite a constant into its
        /// normalized Length text, and that text is what gets stored and shown.
        /// </summary>
        private void OnFontSizeChanged(object sender, EventArgs e)
        {
            ExpressionInfo exp;
            if (listFontSizes.SelectedIndex == 0)
            {
                exp = ShowExpressionDialog(StyleFontSize);
            }
            else
            {
                exp = listFontSizes.SelectedItem.ToString();
            }

            ExpressionInfo resultValue;
            if (SizeIsValid(exp, out resultValue))
            {
                StyleFontSize = resultValue;
                txtFontSize.Text = resultValue;
                UpdatePreview();
            }
            else
            {
                string caption = StringsManager.GetString("InvalidFontSizeCaption");
                string text = StringsManager.GetString("InvalidFontSizeText");
				ShowMessage(caption, text);
            }
        }

        /// <summary>
        /// Non-constant expressions pass once valid. A constant is lower-cased with the invariant
        /// culture and parsed as a Length that must be from 1 to 200 points inclusive. For example,
        /// "12PT" becomes "12pt", parses to 12 points and is accepted, with resValue taken from the
        /// Length's string form; "300pt" is rejected. Parse errors of the three caught kinds also
        /// give false.
        /// </summary>
        private bool SizeIsValid(ExpressionInfo size, out ExpressionInfo resValue)
        {
            resValue = size;
            if (!_expressionEvaluator.IsValid(size))
                return false;
            if (!size.IsConstant)
                return true;

            if (size.ResultType != ExpressionResultType.String)
                return false;

            string sized = ((string)_expressionEvaluator.Evaluate(size)).ToLower(CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(sized))
                return false;
            try
            {
                Length readySize = new Length(sized);
                if (readySize.IsValid && readySize.ToPoints() >= 1 && readySize.ToPoints() <= 200)
                {
                    resValue = ExpressionInfo.FromString(readySize.ToString());
                    return true;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (FormatException)
            {
            }
            return false;
        }

        /// <summary>
        /// Unlike size, style and weight, the chosen expression itself is stored, not a rebuilt
        /// form.
        /// </summary>
        private void OnFontFamilyChanged(object sender, EventArgs e)
        {
            ExpressionInfo exp;
            if (listFontFamilies.SelectedIndex == 0)
            {
                exp = ShowExpressionDialog(StyleFontFamily);
            }
            else
            {
                exp = listFontFamilies.SelectedItem.ToString();
            }

            if (FamilyIsValid(exp))
            {
                StyleFontFamily = exp;
                txtFontFamily.Text = exp.ToString();
                UpdatePreview();
            }
            else
            {
                string caption = StringsManager.GetString("InvalidFontFamilyCaption");
                string text = StringsManager.GetString("InvalidFontFamilyText");
				ShowMessage(caption, text);
            }
        }

        /// <summary>
        /// Non-constant expressions pass once valid. A constant must have a string or variant
        /// result that evaluates to a non-empty string; whether such a family is installed is not
        /// checked here.
        /// </summary>
        private bool FamilyIsValid(ExpressionInfo family)
        {
            if (!_expressionEvaluator.IsValid(family))
                return false;
            if (!family.IsConstant)
                return true;

            if (family.ResultType != ExpressionResultType.String && family.ResultType != ExpressionResultType.Variant)
                return false;

            return !string.IsNullOrEmpty(_expressionEvaluator.Evaluate(family) as string);
        }

        /// <summary>
        /// Evaluates the four parts into a family name, point size and FontStyle, lets
        /// Fonts.ValidateStyle adjust the style for that family, and sets a new Font on the preview
        /// label. Parts that cannot be resolved fall back to the defaults of the resolver methods
        /// below.
        /// </summary>
        internal void UpdatePreview()
        {
            string fontFamily = ResolveFamily(StyleFontFamily);
            float fontSize = ResolveSize(StyleFontSize);
            System.Drawing.FontStyle fontStyle = ResolveFontStyle(StyleFontStyle, StyleFontWeight);
            fontStyle = Fonts.ValidateStyle(fontFamily, fontStyle);
            lblFontPreview.Font = new System.Drawing.Font(fontFamily, fontSize, fontStyle);
        }

        /// <summary>
        /// Displays new expression dialog with the set of pre fields.
        /// </summary>
        /// <param name="preDialogText">contains predifine expression</param>
        /// <returns>result text by opening expressiondialog</returns>
        private ExpressionInfo ShowExpressionDialog(ExpressionInfo preDialogText)
        {
            // Returns the edited expression on OK and the original value on any other result, so a
            // cancelled edit leaves the caller with its current value.
            ExpressionInfo retValue;

			var expressionEditorForm = new ExpressionForm(_host);
            // A null or empty value seeds the editor with an empty string.
            if (string.IsNullOrEmpty(preDialogText))
            {
                expressionEditorForm.Expression = string.Empty;
            }
            else
            {
                expressionEditorForm.Expression = preDialogText;
            }

            if (_uiService != null)
                retValue = _uiService.ShowDialog(expressionEditorForm) == DialogResult.OK ? (ExpressionInfo)expressionEditorForm.Expression : preDialogText;
            else
                retValue = expressionEditorForm.ShowDialog() == DialogResult.OK ? (ExpressionInfo)expressionEditorForm.Expression : preDialogText;

            return retValue;
        }

        /// <summary>
        /// Resolves <see cref="ExpressionInfo"/> to a string.
        /// </summary>
        /// <param name="family"> <see cref="ExpressionInfo"/> object</param>
        /// <returns>string</returns>
        private string ResolveFamily(ExpressionInfo family)
        {
            // Returns empty when the expression is invalid or evaluates to null; otherwise it
            // returns the evaluated value's text.
            string retFamily = string.Empty;
            if (_expressionEvaluator.IsValid(family))
            {
                object ff = _expressionEvaluator.Evaluate(family);
                if (ff != null)
                    retFamily = ff.ToString();
            }
            return retFamily;
        }

        /// <summary>
        /// Resolves expression to float value
        /// </summary>
        /// <param name="sizeValue">ExpressionInfo object</param>
        /// <returns>float value</returns>
        private float ResolveSize(ExpressionInfo sizeValue)
        {
            // 10 points is the fallback when the expression is invalid, evaluates to null or does
            // not give a valid Length; otherwise the Length is converted to points, so "12pt"
            // gives 12.
            float val = 10f;
            if (_expressionEvaluator.IsValid(sizeValue))
            {
                object sz = _expressionEvaluator.Evaluate(sizeValue);
                if (sz != null)
                {
                    Length size = new Length(sz.ToString());
                    if (size.IsValid)
                        val = size.ToPoints();
                }
            }
            return val;
        }

        /// <summary>
        /// Sets initial states for controls.
        /// </summary>
        private void SetInitialStates()
        {
            // Each list selects the entry matching the current value, or index 0, the expression
            // entry, when none matches; the read-only text box always shows the current value
            // itself.
            int selectedValue = GetSelectionIndex(StyleFontFamily, listFontFamilies, "Family");
            listFontFamilies.SelectedIndex = selectedValue != -1 ? selectedValue : 0;
            txtFontFamily.Text = StyleFontFamily;
			
            selectedValue = GetSelectionIndex(StyleFontSize, listFontSizes, "Size");
            listFontSizes.SelectedIndex = selectedValue != -1 ? selectedValue : 0;
            txtFontSize.Text = StyleFontSize;

            selectedValue = GetSelectionIndex(StyleFontStyle, listFontStyles, "Style");
            listFontStyles.SelectedIndex = selectedValue != -1 ? selectedValue : 0;
            txtFontStyle.Text = StyleFontStyle;

            selectedValue = GetSelectionIndex(StyleFontWeight, listFontWeights, "Weight");
            listFontWeights.SelectedIndex = selectedValue != -1 ? selectedValue : 0;
            txtFontWeight.Text = StyleFontWeight;
        }

        /// <summary>
        /// Finds the list entry for a current font part. Non-constant values can only match a theme
        /// entry: the major entry is expected at index 1 and the minor at index 2, and anything
        /// else maps to 0. Constant values are compared with every entry ignoring case, and -1
        /// means no match; for example a size "10PT" matches the entry "10pt" when 10 is in
        /// Fonts.SizeList.
        /// </summary>
        private static int GetSelectionIndex(ExpressionInfo lookUpValue, ListBox lookUpList, string fontPropertyName)
        {
            if (!lookUpValue.IsConstant)
            {
                string themeMajorProperty = ThemeMajorValue + "." + fontPropertyName;
                ExpressionInfo majorFontProperty = ExpressionInfo.FromString(themeMajorProperty);
                if (lookUpValue == majorFontProperty)
                {
                    if (string.Compare(lookUpList.Items[1].ToString(), themeMajorProperty, StringComparison.CurrentCulture) == 0)
                        return 1;
                    return 0;
                }

                string themeMinorProperty = ThemeMinorValue + "." + fontPropertyName;
                ExpressionInfo minorFontProperty = ExpressionInfo.FromString(themeMinorProperty);
                if (lookUpValue == minorFontProperty)
                {
                    // Index 2 holds the minor entry only when the major entry was also added;
                    // otherwise the minor entry sits at index 1 and this returns 0.
                    if (string.Compare(lookUpList.Items[2].ToString(), themeMinorProperty, StringComparison.CurrentCulture) == 0)
                        return 2;
                    return 0;
                }

                return 0;
            }

            // The comparison ignores case, so a stored "bold" still selects a "Bold" entry, and
            // the first match in list order wins.
            for (int i = 0; i < lookUpList.Items.Count; i++)
            {
                if (string.Compare(lookUpList.Items[i].ToString(), lookUpValue.ToString(), true) == 0)
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion

        #region Filling listboxes
        /// <summary>
        /// Fills all listboxes with default values.
        /// </summary>
        private void FillLists()
        {
            // Each list gets the expression entry at index 0, then the major and minor theme
            // entries when the theme is not empty and defines that part, then the fixed values.
            // GetSelectionIndex, the change handlers and the family owner-draw code depend on this
            // order.
            FillFontFamiliesList();
            FillFontSizes();
            FillFontStyles();
            FillFontWeights();
        }

        /// <summary>
        /// Weight values are the names of the FontWeight enum, the same set EnumExpressionIsValid
        /// checks against.
        /// </summary>
        private void FillFontWeights()
        {
            listFontWeights.Items.Add(ExpressionValue);
            if (!_themeService.Theme.IsEmpty)
            {
                if (!string.IsNullOrEmpty(_themeService.Theme.Fonts.MajorFont.Weight))
                {
                    listFontWeights.Items.Add(ThemeMajorValue + ".Weight");
                }
                if (!string.IsNullOrEmpty(_themeService.Theme.Fonts.MinorFont.Weight))
                {
                    listFontWeights.Items.Add(ThemeMinorValue +".Weight");
                }
            }
            foreach (string s in Enum.GetNames(typeof(FontWeight)))
            {
                listFontWeights.Items.Add(s);
            }
        }

        private void FillFontStyles()
        {
            listFontStyles.Items.Add(ExpressionValue);

            if (!_themeService.Theme.IsEmpty)
            {
                if (!string.IsNullOrEmpty(_themeService.Theme.Fonts.MajorFont.Style))
                {
                    listFontStyles.Items.Add(ThemeMajorValue + ".Style");
                }
                if (!string.IsNullOrEmpty(_themeService.Theme.Fonts.MinorFont.Style))
                {
                    listFontStyles.Items.Add(ThemeMinorValue +".Style");
                }
            }
            
            foreach (string s in Enum.GetNames(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.FontStyle)))
            {
                listFontStyles.Items.Add(s);
            }
        }

        /// <summary>
        /// Each size from Fonts.SizeList is shown with a "pt" suffix, so 12 becomes "12pt", a form
        /// SizeIsValid can parse.
        /// </summary>
        private void FillFontSizes()
        {
            listFontSizes.Items.Add(ExpressionValue);

            if (!_themeService.Theme.IsEmpty)
            {
                if (!_themeService.Theme.Fonts.MajorFont.Size.IsUndefined)
                {
                    listFontSizes.Items.Add(ThemeMajorValue + ".Size");
                }
                if (!_themeService.Theme.Fonts.MinorFont.Size.IsUndefined)
                {
                    listFontSizes.Items.Add(ThemeMinorValue +".Size");
                }
            }

            foreach (object size in Fonts.SizeList)
            {
                listFontSizes.Items.Add(size + "pt");
            }
        }

        /// <summary>
        /// Counts the entries that are not font names in _nonFontIndicesCount, which starts at 1
        /// for the expression entry. With both theme families present it ends at 3, so the
        /// owner-draw code shows the 'ab' sample only from index 3 on.
        /// </summary>
        private void FillFontFamiliesList()
        {
            listFontFamilies.Items.Add(ExpressionValue);

            if (!_themeService.Theme.IsEmpty)
            {
                if (!string.IsNullOrEmpty(_themeService.Theme.Fonts.MajorFont.Family))
                {
                    listFontFamilies.Items.Add(ThemeMajorValue +".Family");
                    _nonFontIndicesCount++;
                }
                if (!string.IsNullOrEmpty(_themeService.Theme.Fonts.MinorFont.Family))
                {
                    listFontFamilies.Items.Add(ThemeMinorValue+".Family");
                    _nonFontIndicesCount++;
                }
            }
            
            foreach (object family in Fonts.NameList)
            {
                listFontFamilies.Items.Add(family);
            }
        }

        #endregion

        #region Measuring stuff
        /// <summary>
        /// Sets each row's height from the height of its text in the list's own font, since the
        /// list uses OwnerDrawVariable; non-string items keep the default height.
        /// </summary>
        private void OnListFontFamiliesMeasureItem(object sender, MeasureItemEventArgs e)
        {
            ListBox listbox = (ListBox)sender;

            string fontFamilyName = listbox.Items[e.Index] as string;
            if (fontFamilyName == null)
            {
                return;
            }

            SizeF size = e.Graphics.MeasureString(fontFamilyName, listbox.Font);
            e.ItemHeight = (int)size.Height;
        }

        /// <summary>
        /// Draws one font-family row: a highlighted or default background, then for real families a
        /// centred 'ab' sample in that family within the first AbTextWidth pixels, then the name in
        /// the list font. Rows below _nonFontIndicesCount get the name only, starting at the left
        /// edge.
        /// </summary>
        private void OnDrawFontFamilyItem(object sender, DrawItemEventArgs e)
        {
            ListBox listbox = (ListBox)sender;
            bool isItemSelected = ((e.State & DrawItemState.Selected) != 0);

            if (isItemSelected)
            {
                Rectangle backRect = e.Bounds;

                using (Brush backColorBrush = new SolidBrush(SystemColors.Highlight))
                {
                    e.Graphics.FillRectangle(backColorBrush, backRect);
                }
            }
            else
            {
                e.DrawBackground();
            }

            // DrawItem can be raised with index -1, for example for an empty list, so the range
            // check guards the Items lookup while the background and focus rectangle are still
            // drawn.
            if (e.Index >= 0 && e.Index < listbox.Items.Count)
            {
                string fontFamilyName = listbox.Items[e.Index] as string;
                if (fontFamilyName != null)
                {
                    string familyName = fontFamilyName;
                    Color fontColor = isItemSelected ? SystemColors.HighlightText : SystemColors.ControlText;


                    //Below skipping non-font family indices - i.e. expressions, (majorFont,minorFont etc.)
                    if (e.Index > _nonFontIndicesCount - 1)
                    {
                        using (Brush abBrush = new SolidBrush(fontColor))
                        {
                            e.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
                            RectangleF abBounds = new RectangleF(
                                e.Bounds.X,
                                e.Bounds.Y,
                                AbTextWidth,
                                e.Bounds.Height);
                            DrawSampleText(familyName, e, "ab", abBrush, abBounds);
                        }
                    }

                    // Example: with _nonFontIndicesCount at 3, index 2 gets width 0 and its name
                    // starts at x 0, while index 3 is shifted right by 30 pixels to leave room for
                    // the sample.
                    int fontRectangleWidth = (e.Index > _nonFontIndicesCount - 1) ? AbTextWidth : 0;
                    using (Brush fontBrush = new SolidBrush(fontColor))
                    {
                        RectangleF fontBounds = new RectangleF(
                            fontRectangleWidth,
                            e.Bounds.Y,
                            e.Bounds.Width - fontRectangleWidth,
                            e.Bounds.Height);
                        e.Graphics.DrawString(familyName, listbox.Font, fontBrush, fontBounds);
                    }
                }
            }
            // The focus rectangle is drawn last so it sits over the background and text.
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Draws the sample centred and without wrapping in a 10-point font of the given family,
        /// right to left when the form is right to left. Fonts.ValidateStyle picks the style for
        /// that family starting from Regular, and the font is disposed after each draw.
        /// </summary>
        private void DrawSampleText(string name, DrawItemEventArgs e, string sampleText, Brush abBrush, RectangleF abBounds)
        {
            using (StringFormat stringFormat = new StringFormat())
            {
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                if (RightToLeft == RightToLeft.Yes)
                {
                    stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }
                System.Drawing.FontStyle style = Fonts.ValidateStyle(name, System.Drawing.FontStyle.Regular);
                using (System.Drawing.Font font = new System.Drawing.Font(name, 10.0f, style))
                {
                    e.Graphics.DrawString(sampleText, font, abBrush, abBounds, stringFormat);
                }
            }
        }

        /// <summary>
        /// Maps the style and weight expressions to a System.Drawing.FontStyle. Only a style
        /// evaluating to "Italic", in any case, sets Italic. The weight is parsed into FontWeight
        /// ignoring case, falling back to Normal on empty or unknown text, and the five names below
        /// add Bold. For example style "italic" with weight "extrabold" gives Italic plus Bold,
        /// while weight "Medium" adds nothing.
        /// </summary>
        private System.Drawing.FontStyle ResolveFontStyle(ExpressionInfo styleExp, ExpressionInfo weightExp)
        {
            var fontStyle = System.Drawing.FontStyle.Regular;
            if (_expressionEvaluator.IsValid(styleExp))
            {
                object sty = _expressionEvaluator.Evaluate(styleExp);
                if (sty != null && String.Equals(sty.ToString(), "Italic", StringComparison.InvariantCultureIgnoreCase))
                    fontStyle = System.Drawing.FontStyle.Italic;
            }

            FontWeight weight = FontWeight.Normal;
            if (_expressionEvaluator.IsValid(weightExp))
            {
                object wei = _expressionEvaluator.Evaluate(weightExp);
                string weightAsString = null;

                if (wei != null)
                    weightAsString = wei.ToString();

                if (!string.IsNullOrEmpty(weightAsString))
                {
                    try
                    {
                        weight = (FontWeight)Enum.Parse(typeof(FontWeight), weightAsString, true);
                    }
                    catch (ArgumentException)
                    {
                        weight = FontWeight.Normal;
                    }
                }
            }

            switch (weight)
            {
                case FontWeight.SemiBold:
                case FontWeight.Bold:
                case FontWeight.ExtraBold:
                case FontWeight.Heavy:
                case FontWeight.Bolder:
                    fontStyle |= System.Drawing.FontStyle.Bold;
                    break;
            }

            return fontStyle;
        }

        #endregion

        /// <summary>
        /// Runs on OK before the dialog closes through btnOk's DialogResult; Cancel and Escape skip
        /// it, so _designFont is discarded.
        /// </summary>
        private void OnAcceptChanges(object sender, EventArgs e)
        {
            if (_editedItem != null)
            {
                ApplyChangesToItem(_editedItem);
            }
            else
            {
                ApplyChangesToSelection();
            }
        }

        /// <summary>
        /// Checks _editedItem, not the parameter: when the edited item's Font is a chart font
        /// designer, that object is updated in place with the four parts and nothing else is
        /// written. In every other case the parameter's Font property is set to _designFont.
        /// ApplyChangesToSelection runs only when _editedItem is null, so its calls always take the
        /// second path.
        /// </summary>
        private void ApplyChangesToItem(ICustomTypeDescriptor editedItem)
        {
            if (_editedItem != null)
            {
                GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.FontDesigner component =
                    GetPropertyValue(_editedItem, "Font") as GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.FontDesigner;
                if (component != null)
                {
                    component.Update(StyleFontStyle, StyleFontFamily, StyleFontSize, StyleFontWeight);
                    return;
                }
            }
            SetPropertyValue(editedItem, "Font", _designFont);
        }

        /// <summary>
        /// Writes the font to every selected component inside one designer transaction. Type
        /// descriptors get their Font property set; report items and children are resolved to the
        /// report element and updated through its designer's StyleDesigner, through a
        /// ReportItemCustomTypeDescriptor's StyleDesigner, or by rewriting its Style property.
        /// Selected objects of other types are skipped, and an empty selection returns before a
        /// transaction is created.
        /// </summary>
        private void ApplyChangesToSelection()
        {
            ICollection selected = _selectionService.GetSelectedComponents();
            if (selected == null || selected.Count == 0)
            {
                return;
            }

            DesignerTransaction transaction = _host.CreateTransaction();
            try
            {
                foreach (object selectedObject in selected)
                {
                    var component = selectedObject as ICustomTypeDescriptor;
                    if (component != null)
                    {
                        ApplyChangesToItem(component);
                    }
                    else
                    {
                        object reportElement = null;
                        if (selectedObject is ReportItem)
                        {
                            reportElement = selectedObject;
                        }
                        else if (selectedObject is IReportItemChild)
                        {
                            reportElement = ((IReportItemChild) selectedObject).Parent;
                        }
                        if (reportElement != null)
                        {
                            StyleDesigner styleDesigner = GetStyleDesigner(reportElement as ReportComponent);
                            if (styleDesigner != null)
                            {
                                ApplyChangesToItem(styleDesigner);
                            }
                            else
                            {
                                PropertyDescriptor styleProperty = TypeDescriptor.GetProperties(reportElement.GetType())["Style"];
                                if (styleProperty == null)
                                {
                                    var reportItem = reportElement as ReportItemCustomTypeDescriptor;
                                    if (reportItem != null)
                                    {
                                        // Each such item gets its own FontDesigner built from
                                        // _designFont.
                                        reportItem.StyleDesigner.Font = new FontDesigner(_designFont);
                                    }
                                }
                                else
                                {
                                    // The Style value is passed through Utils.Clone, wrapped in a
                                    // StyleDesigner for the Font group, given the new font, and
                                    // then assigned back through the property descriptor so the
                                    // element receives it as a new value.
                                    var style = (Style)GrapeCity.QuaveRen.Design.Utils.Clone(styleProperty.GetValue(reportElement));
                                    var newStyleDesigner = new StyleDesigner(style, new Styles[] { Styles.Font }, false);
                                    newStyleDesigner.Font = new FontDesigner(_designFont.FontStyle, _designFont.FontFamily, _designFont.FontSize, _designFont.FontWeight);
                                    styleProperty.SetValue(reportElement, style);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Commit runs in finally, so changes made before an exception are still committed
                // as one transaction.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Returns the StyleDesigner of the component's ReportComponentDesigner, or null when the
        /// element is not a ReportComponent, there is no host, or its designer is of another type.
        /// </summary>
        private StyleDesigner GetStyleDesigner(ReportComponent reportComponent)
        {
            if (reportComponent != null)
            {
                var designer = _host?.GetDesigner(reportComponent) as ReportComponentDesigner;
                return designer?.StyleDesigner;
            }
            return null;
        }

        /// <summary>
        /// Provides events sent to the dialog.
        /// </summary>
        /// <param name="keyData">
        /// Key to process.
        /// </param>
        /// <returns>
        /// TRUE, if a key was processed, otherwise FALSE.
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape closes the dialog without applying changes; the key is still passed on to the
            // base handling.
            if (keyData == Keys.Escape)
            {
                Close();
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Multiplies before dividing and truncates toward zero: MulDiv(75, 120f, 96) is 93.75,
        /// giving 93.
        /// </summary>
        private int MulDiv(int number, float numerator, int denominator)
        {
            return (int)((number * numerator) / denominator);
        }

        /// <summary>
        /// Scales a horizontal design value from 96 DPI to Globals.dpiX; at 144 DPI, 208 becomes
        /// 312.
        /// </summary>
        private int ScaleX(int x)
        {
            return MulDiv(x, Globals.dpiX, DefaultDpi);
        }

        private int ScaleY(int y)
        {
            return MulDiv(y, Globals.dpiY, DefaultDpi);
        }

        /// <summary>
        /// Scales every control's position and size to the current DPI, then lines up two columns:
        /// labels at the left margin, the family and style boxes after the wider of their two
        /// labels plus 10, the size and weight labels 10 past the family box, their boxes 10 past
        /// the wider of those labels, and the buttons right-aligned under the weight box with 6
        /// pixels between them. The margins 13, 10 and 6 are not scaled.
        /// </summary>
        private void ResetLayout()
        {
            foreach (Control control in Controls)
            {
                control.Location = new Point(ScaleX(control.Location.X), ScaleY(control.Location.Y));
                control.Size = new Size(ScaleX(control.Size.Width), ScaleY(control.Size.Height));
            }

            //Repositioning controls and resizing the preview label
            lblFontPreview.Left = 13;
            lblFamily.Left = 13;
            lblStyle.Left = 13;
            // Example at 96 DPI: label widths 40 and 43 give 43, so the family box starts at 13 +
            // 10 + 43 = 66.
            int labelWidth = (lblFamily.Width > lblStyle.Width) ? lblFamily.Width : lblStyle.Width;
            txtFontFamily.Left = lblFamily.Left + 10 + labelWidth;
            listFontFamilies.Left = txtFontFamily.Left;
            txtFontStyle.Left = txtFontFamily.Left;
            listFontStyles.Left = txtFontFamily.Left;

            lblSize.Left = txtFontFamily.Left + txtFontFamily.Width + 10;
            lblWeight.Left = lblSize.Left;
            labelWidth = (lblSize.Width > lblWeight.Width) ? lblSize.Width : lblWeight.Width;

            txtFontSize.Left = lblSize.Left + labelWidth + 10;
            listFontSizes.Left = txtFontSize.Left;
            txtFontWeight.Left = txtFontSize.Left;
            listFontWeights.Left = txtFontSize.Left;

            btnCancel.Left = txtFontWeight.Left + txtFontWeight.Width - btnCancel.Width;
            btnOk.Left = btnCancel.Left - 6 - btnOk.Width;

            // The preview is stretched from the family label to the right edge of the size box,
            // and the form width grows by the change in preview width before that sum is scaled;
            // for example a preview going from 513 to 520 adds 7 before scaling.
            int previousWidth = lblFontPreview.Width;
            lblFontPreview.Width = txtFontSize.Left + txtFontSize.Width - lblFamily.Left;
            Size = new Size(
                ScaleX(Size.Width + lblFontPreview.Width - previousWidth),
                ScaleY(Size.Height));
        }

        /// <summary>
        /// Layout is adjusted on Load, after the controls exist, so it also runs for a form built
        /// with the default constructor.
        /// </summary>
        private void FontEditorForm_Load(object sender, EventArgs e)
        {
            ResetLayout();
        }

        /// <summary>
        /// Disposes the component container when disposing, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls at 96-DPI positions that ResetLayout later scales. The family list
        /// is owner-drawn with variable row heights through MeasureItem and DrawItem; the four text
        /// boxes are read-only and skipped by Tab; OK and Cancel carry DialogResult values so
        /// either closes a modal dialog, and only OK runs OnAcceptChanges.
        /// </summary>
        private void InitializeComponent()
        {
            lblFontPreview = new Label();
            lblFamily = new Label();
            txtFontFamily = new TextBox();
            listFontFamilies = new ListBox();
            listFontSizes = new ListBox();
            txtFontSize = new TextBox();
            lblSize = new Label();
            listFontStyles = new ListBox();
            txtFontStyle = new TextBox();
            lblStyle = new Label();
            listFontWeights = new ListBox();
            txtFontWeight = new TextBox();
            lblWeight = new Label();
            btnOk = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // lblFontPreview
            // 
            lblFontPreview.BackColor = SystemColors.Window;
            lblFontPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblFontPreview.FlatStyle = FlatStyle.Flat;
            lblFontPreview.Location = new Point(13, 13);
            lblFontPreview.Name = "lblFontPreview";
            lblFontPreview.Size = new Size(513, 48);
            lblFontPreview.TabIndex = 6;
            lblFontPreview.Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.LblFontPreviewText;
            lblFontPreview.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblFamily
            // 
            lblFamily.AutoSize = true;
            lblFamily.Location = new Point(12, 78);
            lblFamily.Name = "lblFamily";
            lblFamily.Size = new Size(40, 17);
            lblFamily.TabIndex = 11;
            lblFamily.Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.LblFamilyText;
            // 
            // txtFontFamily
            // 
            txtFontFamily.Location = new Point(51, 75);
            txtFontFamily.Name = "txtFontFamily";
            txtFontFamily.ReadOnly = true;
            txtFontFamily.Size = new Size(208, 22);
            txtFontFamily.TabIndex = 7;
            txtFontFamily.TabStop = false;
            // 
            // listFontFamilies
            // 
            listFontFamilies.DrawMode = DrawMode.OwnerDrawVariable;
            listFontFamilies.FormattingEnabled = true;
            listFontFamilies.Location = new Point(51, 101);
            listFontFamilies.Name = "listFontFamilies";
            listFontFamilies.Size = new Size(208, 134);
            listFontFamilies.TabIndex = 0;
            listFontFamilies.DrawItem += OnDrawFontFamilyItem;
            listFontFamilies.MeasureItem += OnListFontFamiliesMeasureItem;
            // 
            // listFontSizes
            // 
            listFontSizes.FormattingEnabled = true;
            listFontSizes.ItemHeight = 16;
            listFontSizes.Location = new Point(318, 101);
            listFontSizes.Name = "listFontSizes";
            listFontSizes.Size = new Size(208, 132);
            listFontSizes.TabIndex = 1;
            // 
            // txtFontSize
            // 
            txtFontSize.Location = new Point(318, 75);
            txtFontSize.Name = "txtFontSize";
            txtFontSize.ReadOnly = true;
            txtFontSize.Size = new Size(208, 22);
            txtFontSize.TabIndex = 8;
            txtFontSize.TabStop = false;
            // 
            // lblSize
            // 
            lblSize.AutoSize = true;
            lblSize.ImeMode = ImeMode.NoControl;
            lblSize.Location = new Point(282, 78);
            lblSize.Name = "lblSize";
            lblSize.Size = new Size(39, 17);
            lblSize.TabIndex = 12;
            lblSize.Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.LblSizeText;
            // 
            // listFontStyles
            // 
            listFontStyles.FormattingEnabled = true;
            listFontStyles.ItemHeight = 16;
            listFontStyles.Location = new Point(51, 273);
            listFontStyles.Name = "listFontStyles";
            listFontStyles.Size = new Size(208, 132);
            listFontStyles.TabIndex = 2;
            // 
            // txtFontStyle
            // 
            txtFontStyle.Location = new Point(51, 247);
            txtFontStyle.Name = "txtFontStyle";
            txtFontStyle.ReadOnly = true;
            txtFontStyle.Size = new Size(208, 22);
            txtFontStyle.TabIndex = 9;
            txtFontStyle.TabStop = false;
            // 
            // lblStyle
            // 
            lblStyle.AutoSize = true;
            lblStyle.ImeMode = ImeMode.NoControl;
            lblStyle.Location = new Point(12, 250);
            lblStyle.Name = "lblStyle";
            lblStyle.Size = new Size(43, 17);
            lblStyle.TabIndex = 13;
            lblStyle.Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.LblStyleText;
            // 
            // listFontWeights
            // 
            listFontWeights.FormattingEnabled = true;
            listFontWeights.ItemHeight = 16;
            listFontWeights.Location = new Point(318, 273);
            listFontWeights.Name = "listFontWeights";
            listFontWeights.Size = new Size(208, 132);
            listFontWeights.TabIndex = 3;
            // 
            // txtFontWeight
            // 
            txtFontWeight.Location = new Point(318, 247);
            txtFontWeight.Name = "txtFontWeight";
            txtFontWeight.ReadOnly = true;
            txtFontWeight.Size = new Size(208, 22);
            txtFontWeight.TabIndex = 10;
            txtFontWeight.TabStop = false;
            // 
            // lblWeight
            // 
            lblWeight.AutoSize = true;
            lblWeight.ImeMode = ImeMode.NoControl;
            lblWeight.Location = new Point(268, 250);
            lblWeight.Name = "lblWeight";
            lblWeight.Size = new Size(56, 17);
            lblWeight.TabIndex = 14;
            lblWeight.Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.LblWeightText;
            // 
            // btnOk
            // 
            btnOk.DialogResult = DialogResult.OK;
            btnOk.FlatStyle = FlatStyle.System;
            btnOk.Location = new Point(370, 416);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 4;
            btnOk.Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.BtnOkText;
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += OnAcceptChanges;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.FlatStyle = FlatStyle.System;
            btnCancel.ImeMode = ImeMode.NoControl;
            btnCancel.Location = new Point(451, 416);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.BtnCancelText;
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // FontEditorForm
            // 
            BackColor = SystemColors.Control;
            ClientSize = new Size(538, 446);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(listFontWeights);
            Controls.Add(txtFontWeight);
            Controls.Add(lblWeight);
            Controls.Add(listFontStyles);
            Controls.Add(txtFontStyle);
            Controls.Add(lblStyle);
            Controls.Add(listFontSizes);
            Controls.Add(txtFontSize);
            Controls.Add(lblSize);
            Controls.Add(listFontFamilies);
            Controls.Add(txtFontFamily);
            Controls.Add(lblFamily);
            Controls.Add(lblFontPreview);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FontEditorForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = GrapeCity.QuaveRen.Design.Resources.FontEditorForm.FormText;
            Load += FontEditorForm_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
