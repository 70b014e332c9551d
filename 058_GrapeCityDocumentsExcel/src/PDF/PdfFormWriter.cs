/*
 * Turns view-model elements into PDF content on one page: it draws text, paths and images through
 * the renderer base, and turns form-field models into AcroForm fields with widget annotations.
 * Each form model is matched to a document field by name, so models that share a name add widgets
 * to one field, and only the first model's field-level settings are used. Images are decoded once
 * per distinct byte content through the ImageBytes/ImageList pair, which can be shared through a
 * PdfImageStore. After a text element, text group, path or image is drawn, a link annotation is
 * added over its bounds when it carries a hyperlink.
 */
namespace GrapeCity.Documents.Excel.PDF;

using System.IO;
using Drawing;
using Excel.Drawing.OOModels;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Svg;
using System.Drawing;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Excel.ViewModel;
using GrapeCity.Documents.Text;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using PictureShape = GrapeCity.Documents.Excel.ViewModel.PictureShape; // ambiguity: the form-field button model, as the widget code reads it
using GroupShape = GrapeCity.Documents.Excel.ViewModel.GroupShape; // the text shape the renderer base draws
using TextAlignment2 = GrapeCity.Documents.Excel.TextAlignment2; // the field justification FormFieldParser fills (OOModels holds another)

internal class PdfFormWriter : ViewModelRendererBase
{
  private static readonly ILogger Logger = LogHelper.GetLogger<PdfFormWriter>();

  /// <summary>
  /// Target page; its Doc supplies the AcroForm, image handlers, font handlers and optional
  /// content, and its Annotations collection receives the links.
  /// </summary>
  private readonly Page pdfPage;
  private readonly IFontCollection fontCollection;
  private readonly PdfSaveOptions options;

  /// <summary>
  /// ImageBytes[i] holds the raw bytes that ImageList[i] was decoded from, so the two lists must
  /// grow together. DrawImageElement searches ImageBytes to reuse an image that is already decoded.
  /// </summary>
  private List<byte[]> ImageBytes;
  private List<IImage> ImageList;
  private readonly SizeF defaultSize = new SizeF(500, 500);

  /// <summary>
  /// The base renderer draws on the page's graphics; shrink-to-fit settings come from options and
  /// are null when no options are given.
  /// </summary>
  public PdfFormWriter(Page pdfPage, IFontCollection fontCollection, PdfSaveOptions options = null, PdfImageStore cache = null, bool supportComment = false)
    : base(pdfPage.Graphics, fontCollection, options?.ShrinkToFitSettings, supportComment)
  {
    this.pdfPage = pdfPage;
    this.options = options;
    this.fontCollection = fontCollection;

    // With a cache, both lists are the store's own lists, so images decoded here are visible to
    // other holders of that store; without one they stay null until the first image is drawn.
    if (cache != null)
    {
      this.ImageBytes = cache.ImageByteArrays;
      this.ImageList = cache.Images;
    }
  }

  /// <summary>
  /// The canvas is the whole page from the origin, e.g. a 612×792 page gives (0, 0, 612, 792).
  /// </summary>
  protected override RectangleF? CanvasBounds => new RectangleF(PointF.Empty, this.pdfPage.Size);

  protected override void DrawTextElement(TextElement cmd)
  {
    // The text is drawn first; the link then covers Anchor when it is set, otherwise the text
    // bounds.
    base.DrawTextElement(cmd);

    this.AddLink(cmd.Link, cmd.Anchor ?? cmd.TextBounds);
  }

  protected override void DrawTextGroup(GroupShape cmd, bool supportComment)
  {
    base.DrawTextGroup(cmd, supportComment);
    // The check only guards the link step; the base call above receives cmd as it is.
    if (cmd == null)
      return;

    this.AddLink(cmd.Label, cmd.Transform);
  }

  /// <summary>
  /// Dispatches on cmd.Type. For each kind the field is looked up by name and created, configured
  /// and added only when it is absent, then a widget is attached, so the second model named "Q1"
  /// adds a widget to the existing "Q1" field. A model of a kind not handled here produces nothing.
  /// </summary>
  protected override void DrawShadowElement(FormFieldModel cmd)
  {
    if (cmd.Type == FormControlKind.CheckBox)
    {
      CheckBoxField field = this.pdfPage.Doc.AcroForm.Fields.FindByName(cmd.Name) as CheckBoxField;
      if (field == null)
      {
        field = new CheckBoxField();
        // The casts require Value and DefaultValue to hold boxed bools; a null or another type
        // throws.
        field.Value = (bool)cmd.Value;
        field.DefaultValue = (bool)cmd.DefaultValue;
        this.SetPropertyForField(field, cmd);
        this.pdfPage.Doc.AcroForm.Fields.Add(field);
      }
      WidgetAnnotation widget = new WidgetAnnotation();
      widget.CheckStyle = (CheckStyle)Enum.Parse(typeof(CheckStyle), ((CheckableFieldModel)cmd).CheckStyle.ToString());
      this.SetPropertyForWidget(widget, cmd);
      field.Widgets.Add(widget);
    }
    else if (cmd.Type == FormControlKind.TextBox)
    {
      var textBoxVM = cmd as TextFieldModel;
      TextField field = this.pdfPage.Doc.AcroForm.Fields.FindByName(cmd.Name) as TextField;
      if (field == null)
      {
        // A comb box becomes a CombTextField; SetPropertyForTextField then leaves its password,
        // multiline and similar flags untouched.
        if (textBoxVM.Comb)
        {
          field = new CombTextField();
        }
        else
        {
          field = new TextField();
        }

        field.Value = (string)textBoxVM.Value;
        field.DefaultValue = (string)textBoxVM.DefaultValue;
        this.SetPropertyForTextField(field, textBoxVM);
        this.pdfPage.Doc.AcroForm.Fields.Add(field);
      }
      WidgetAnnotation widget = new WidgetAnnotation();
      this.SetPropertyForWidget(widget, textBoxVM);
      // Justification is set per widget, so widgets sharing one text field can each keep their own
      // alignment.
      widget.Justification = this.ConvertTextAlign(textBoxVM.TextAlign);
      field.Widgets.Add(widget);
    }
    else if (cmd.Type == FormControlKind.ListBox)
    {
      ListBoxField field = this.pdfPage.Doc.AcroForm.Fields.FindByName(cmd.Name) as ListBoxField;
      if (field == null)
      {
        field = new ListBoxField();
        this.SetPropertyForListItem(field, cmd as PolygonShape);
        this.pdfPage.Doc.AcroForm.Fields.Add(field);
      }
      WidgetAnnotation widget = new WidgetAnnotation();
      this.SetPropertyForWidget(widget, cmd);
      field.Widgets.Add(widget);
    }
    else if (cmd.Type == FormControlKind.ComboBox)
    {
      ComboBoxField field = this.pdfPage.Doc.AcroForm.Fields.FindByName(cmd.Name) as ComboBoxField;
      if (field == null)
      {
        field = new ComboBoxField();
        this.SetPropertyForCombField(field, cmd as PolygonShape);
        this.pdfPage.Doc.AcroForm.Fields.Add(field);
      }
      WidgetAnnotation widget = new WidgetAnnotation();
      this.SetPropertyForWidget(widget, cmd);
      field.Widgets.Add(widget);
    }
    else if (cmd.Type == FormControlKind.RadioButtonGroup)
    {
      // A group only sets field values and adds no widget; unlike the other kinds, its Title, Note
      // and Enabled overwrite the field even when it already exists.
      RadioButtonField field = this.CreateOrGetRadioButtonField(cmd.Name, this.pdfPage);
      var bg = (TextShape)cmd;
      field.Value = bg.Title;
      field.DefaultValue = bg.Note;
      field.RadiosInUnison = bg.Enabled.Value;
      this.SetPropertyForField(field, bg);
    }
    else if (cmd.Type == FormControlKind.RadioButtonItem)
    {
      var rbItem = (HyperlinkShape)cmd;
      // An item joins the field named by its AltText; if the item comes before its group, the
      // field is created here from the item's values.
      RadioButtonField field = this.CreateOrGetRadioButtonField(rbItem.AltText, this.pdfPage, rbItem);
      WidgetAnnotation widget = new WidgetAnnotation();
      this.SetPropertyForWidget(widget, rbItem);
      field.Widgets.Add(widget);
    }
    else if (cmd.Type == FormControlKind.PushButton)
    {
      PushButtonField field = this.pdfPage.Doc.AcroForm.Fields.FindByName(cmd.Name) as PushButtonField;
      if (field == null)
      {
        field = new PushButtonField();
        this.SetPropertyForField(field, cmd);
        this.pdfPage.Doc.AcroForm.Fields.Add(field);
      }
      // A push button uses the field's own Widget rather than a new one, so later models with the
      // same name reconfigure that single widget.
      WidgetAnnotation widget = field.Widget;
      this.SetPropertyForButtonWidget(widget, cmd as PictureShape);
    }
    else if (cmd.Type == FormControlKind.Signature)
    {
      SignatureField signatureField = this.pdfPage.Doc.AcroForm.Fields.FindByName(cmd.Name) as SignatureField;
      if (signatureField == null)
      {
        signatureField = new SignatureField();
        this.SetPropertyForSignatureField(signatureField, cmd as TaggedShape);
        this.pdfPage.Doc.AcroForm.Fields.Add(signatureField);
      }
      WidgetAnnotation widget = new WidgetAnnotation();
      this.SetPropertyForWidget(widget, cmd);
      signatureField.Widgets.Add(widget);
    }
  }

  /// <summary>
  /// Left, Center and Right map one to one; any other value falls back to LeftJustified.
  /// </summary>
  private VariableTextJustification ConvertTextAlign(TextAlignment2 textAlignment)
  {
    switch (textAlignment)
    {
      case TextAlignment2.Left:
        return VariableTextJustification.LeftJustified;
      case TextAlignment2.Center:
        return VariableTextJustification.Centered;
      case TextAlignment2.Right:
        return VariableTextJustification.RightJustified;
      default:
        return VariableTextJustification.LeftJustified;
    }
  }

  /// <summary>
  /// On a new field, item values apply with fallbacks (Label, else Value; Description, else
  /// DefaultValue; Pinned null gives false). On an existing field, only non-null Pinned and
  /// non-empty Label or Description overwrite, so an empty Label sets Value to "" on a new field
  /// but leaves an existing field's Value alone.
  /// </summary>
  private RadioButtonField CreateOrGetRadioButtonField(string fieldName, Page pdfPage, HyperlinkShape rbItem = null)
  {
    RadioButtonField field = pdfPage.Doc.AcroForm.Fields.FindByName(fieldName) as RadioButtonField;
    if (field == null)
    {
      field = new RadioButtonField();
      field.Name = fieldName;
      if (rbItem != null)
      {
        field.RadiosInUnison = rbItem.Pinned == null ? false : rbItem.Pinned.Value;
        field.Value = rbItem.Label == null ? rbItem.Value : rbItem.Label;
        field.DefaultValue = rbItem.Description == null ? rbItem.DefaultValue : rbItem.Description;
      }
      // All callers pass this.pdfPage, so the parameter and this field refer to the same document
      // here.
      this.pdfPage.Doc.AcroForm.Fields.Add(field);
    }
    else if (rbItem != null)
    {
      if (rbItem.Pinned != null)
      {
        field.RadiosInUnison = rbItem.Pinned.Value;
      }
      if (!string.IsNullOrEmpty(rbItem.Label))
      {
        field.Value = rbItem.Label;
      }
      if (!string.IsNullOrEmpty(rbItem.Description))
      {
        field.DefaultValue = rbItem.Description;
      }
    }
    return field;
  }

  private void SetPropertyForTextField(TextField field, TextFieldModel textBox)
  {
    // MaxLen is always copied, while the "maxlength" extra key is written only for lengths above
    // zero.
    field.MaxLen = textBox.MaxLength;
    if (!textBox.Comb)
    {
      field.Password = textBox.Password;
      field.SpellCheck = textBox.SpellCheck;
      field.Scrollable = textBox.Scrollable;
      field.RichText = textBox.RichText;
      field.Multiline = textBox.Multiline;
    }

    // Extra, non-standard settings go into GcProps under the key names shown, each only when the
    // model sets it; strings are stored as PdfString, flags as PdfBool.True, sizes as PdfNumber.
    if (textBox.autocomplete != null)
    {
      field.GcProps.Add(new PdfName("autocomplete"), new PdfString(textBox.autocomplete));
    }

    if (textBox.autofocus)
    {
      field.GcProps.Add(new PdfName("autofocus"), PdfBool.True);
    }

    if (textBox.disabled)
    {
      field.GcProps.Add(new PdfName("disabled"), PdfBool.True);
    }

    if (textBox.DefaultValue != null)
    {
      // The cast means a non-string DefaultValue throws here.
      field.GcProps.Add(new PdfName("defaultvalue"), new PdfString((string)textBox.DefaultValue));
    }

    if (textBox.placeholder != null)
    {
      field.GcProps.Add(new PdfName("placeholder"), new PdfString(textBox.placeholder));
    }

    if (textBox.autoinit)
    {
      field.GcProps.Add(new PdfName("autoinit"), PdfBool.True);
    }

    if (textBox.dataCharset != null)
    {
      field.GcProps.Add(new PdfName("dataCharset"), new PdfString(textBox.dataCharset));
    }

    if (textBox.dataValidExample != null)
    {
      field.GcProps.Add(new PdfName("dataValidExample"), new PdfString(textBox.dataValidExample));
    }

    if (textBox.type != null)
    {
      field.GcProps.Add(new PdfName("type"), new PdfString(textBox.type));
    }

    if (textBox.MaxLength > 0)
    {
      field.GcProps.Add(new PdfName("maxlength"), new PdfNumber(textBox.MaxLength));
    }

    if (textBox.MinLength > 0)
    {
      field.GcProps.Add(new PdfName("minlength"), new PdfNumber(textBox.MinLength));
    }

    if (textBox.max != null)
    {
      field.GcProps.Add(new PdfName("max"), new PdfString(textBox.max));
    }

    if (textBox.min != null)
    {
      field.GcProps.Add(new PdfName("min"), new PdfString(textBox.min));
    }

    if (textBox.pattern != null)
    {
      field.GcProps.Add(new PdfName("pattern"), new PdfString(textBox.pattern));
    }

    if (textBox.validationMessage != null)
    {
      field.GcProps.Add(new PdfName("validationmessage"), new PdfString(textBox.validationMessage));
    }

    if (textBox.validateOnInput)
    {
      field.GcProps.Add(new PdfName("validateoninput"), PdfBool.True);
    }

    // Only the first matching branch runs, checked in the order NumberFieldModel, ListFieldModel,
    // SizedFieldModel.
    if (textBox is NumberFieldModel)
    {
      var numberBox = (NumberFieldModel)textBox;
      if (numberBox.step > 0)
      {
        field.GcProps.Add(new PdfName("step"), new PdfNumber(numberBox.step));
      }
    }
    else if (textBox is ListFieldModel)
    {
      var selectVM = (ListFieldModel)textBox;
      if (selectVM.multiple)
      {
        field.GcProps.Add(new PdfName("multiple"), PdfBool.True);
      }

      if (selectVM.size > 0)
      {
        field.GcProps.Add(new PdfName("size"), new PdfNumber(selectVM.size));
      }
    }
    else if (textBox is SizedFieldModel)
    {
      var textAreaVM = (SizedFieldModel)textBox;
      if (textAreaVM.size > 0)
      {
        field.GcProps.Add(new PdfName("size"), new PdfNumber(textAreaVM.size));
      }
    }
    // Common field settings (name, flags, scripts) are applied last, after the type-specific ones.
    this.SetPropertyForField(field, textBox);
  }

  /// <summary>
  /// Items come first, so the selection set below can refer to them by index.
  /// </summary>
  private void SetPropertyForListItem(ListBoxField listBox, PolygonShape listItemVM)
  {
    this.SetPropertyForChoiceField(listBox, listItemVM);
    this.SetPropertyForField(listBox, listItemVM);
    // Visible drives multi-select; only a multi-select box receives the Indices list, otherwise
    // the single SelectedIndex from SetPropertyForChoiceField remains.
    listBox.MultiSelect = listItemVM.Visible;
    if (listItemVM.Visible)
    {
      listBox.SelectedIndexes = listItemVM.Indices;
    }
  }

  private void SetPropertyForCombField(ComboBoxField combBox, PolygonShape listItemVM)
  {
    // Editable is taken from the model's Selected flag.
    combBox.Editable = listItemVM.Selected;
    this.SetPropertyForChoiceField(combBox, listItemVM);
    this.SetPropertyForField(combBox, listItemVM);
  }

  private void SetPropertyForWidget(WidgetAnnotation widget, HyperlinkShape checkBoxItemVM)
  {
    widget.CheckStyle = (CheckStyle)Enum.Parse(typeof(CheckStyle), checkBoxItemVM.Image.ToString());
    widget.Name = checkBoxItemVM.Url;

    // The cast selects the FormFieldModel overload; passing the HyperlinkShape type would resolve
    // back to this method.
    this.SetPropertyForWidget(widget, ((FormFieldModel)checkBoxItemVM));
  }

  /// <summary>
  /// Item texts come from Value only when it is an IEnumerable&lt;string&gt;; otherwise no items
  /// are added.
  /// </summary>
  private void SetPropertyForChoiceField(ChoiceField field, PolygonShape listItemVM)
  {
    if (listItemVM.Value is IEnumerable<string>)
    {
      foreach (string item in (IEnumerable<string>)listItemVM.Value)
      {
        field.Items.Add(new ChoiceFieldItem(item));
      }
    }

    if (listItemVM.Names != null)
    {
      // Names[i] becomes the export value of the i-th item, so Names must be no longer than the
      // item list; e.g. items {"A","B"} with Names {"a","b"} export "a" and "b".
      for (int i = 0; i < listItemVM.Names.Length; i++)
      {
        field.Items[i].Value = listItemVM.Names[i];
      }
    }

    // Sort, commit-on-change, selected index and spell check are taken from Hidden, Locked, Index
    // and Grouped respectively.
    field.Sort = listItemVM.Hidden;
    field.CommitOnSelChange = listItemVM.Locked;
    field.SelectedIndex = listItemVM.Index;
    field.SpellCheck = listItemVM.Grouped;
  }

  /// <summary>
  /// General widget settings are applied first; then highlighting and the caption and image for the
  /// normal, down and rollover appearances. An image is set only when its bytes are present, while
  /// captions are always assigned.
  /// </summary>
  private void SetPropertyForButtonWidget(WidgetAnnotation widget, PictureShape buttonVM)
  {
    this.SetPropertyForWidget(widget, buttonVM);
    widget.Highlighting = (HighlightingMode)Enum.Parse(typeof(HighlightingMode), buttonVM.Fill.ToString());

    widget.ButtonAppearance.Caption = buttonVM.FillName;
    if (buttonVM.FillData != null)
    {
      widget.ButtonAppearance.Image = this.pdfPage.Doc.ImageHandlers.GetImageHandler(GrapeCity.Documents.Drawing.Image.FromBytes(buttonVM.FillData, 0));
    }

    widget.ButtonAppearance.DownAppearance.Caption = buttonVM.PictureName;
    if (buttonVM.PictureData != null)
    {
      widget.ButtonAppearance.DownAppearance.Image = this.pdfPage.Doc.ImageHandlers.GetImageHandler(GrapeCity.Documents.Drawing.Image.FromBytes(buttonVM.PictureData, 0));
    }

    widget.ButtonAppearance.RolloverAppearance.Caption = buttonVM.LinkName;
    if (buttonVM.LinkData != null)
    {
      widget.ButtonAppearance.RolloverAppearance.Image = this.pdfPage.Doc.ImageHandlers.GetImageHandler(GrapeCity.Documents.Drawing.Image.FromBytes(buttonVM.LinkData, 0));
    }

    // Caption placement and scale mode are converted by member name, so the model's enum names
    // must match the PDF enums or Enum.Parse throws.
    widget.ButtonAppearance.CaptionImageRelation = (CaptionImageRelation)Enum.Parse(typeof(CaptionImageRelation), buttonVM.Border.ToString());
    widget.ButtonAppearance.ImageScale.Proportional = buttonVM.IsVisible;
    widget.ButtonAppearance.ImageScale.Mode = (ImageScaleMode)Enum.Parse(typeof(ImageScaleMode), buttonVM.ShadowFormat.ToString());
    widget.ButtonAppearance.ImageScale.Position = buttonVM.Offset2;
    widget.ButtonAppearance.ImageScale.IgnoreBorder = buttonVM.IsLocked;
  }

  private void SetPropertyForSignatureField(SignatureField field, TaggedShape signVM)
  {
    // Locked fields are set up only when IsHidden is true; their type comes from the name of
    // Outline, and a field-name list is attached only when Tags has entries.
    if (signVM.IsHidden)
    {
      field.LockedFields = new SignatureLockedFields();
      field.LockedFields.Type = (SignatureLockedFieldsType)Enum.Parse(typeof(SignatureLockedFieldsType), signVM.Outline.ToString());
      if (signVM.Tags != null && signVM.Tags.Count > 0)
      {
        field.LockedFields.FieldNames = signVM.Tags;
      }
    }
    this.SetPropertyForField(field, signVM);
  }

  /// <summary>
  /// Copies name, required, read-only and alternate name; each JavaScript event is attached only
  /// for a non-empty script, so "" leaves it unset.
  /// </summary>
  private void SetPropertyForField(Field field, FormFieldModel cmd)
  {
    field.Name = cmd.Name;
    field.Required = cmd.Required;
    field.ReadOnly = cmd.ReadOnly;
    field.AlternateName = cmd.AlternateName;
    if (!string.IsNullOrEmpty(cmd.FormatValue))
    {
      field.Events.FormatValue = new ActionJavaScript(cmd.FormatValue);
    }

    if (!string.IsNullOrEmpty(cmd.ValueChanged))
    {
      field.Events.ValueChanged = new ActionJavaScript(cmd.ValueChanged);
    }

    if (!string.IsNullOrEmpty(cmd.ValueRecalculate))
    {
      field.Events.RecalculateValue = new ActionJavaScript(cmd.ValueRecalculate);
    }

    if (!string.IsNullOrEmpty(cmd.KeyPress))
    {
      field.Events.KeyPress = new ActionJavaScript(cmd.KeyPress);
    }
  }

  /// <summary>
  /// Places the widget on this page at PaintingBounds, converted from double to float, and sets
  /// flags, lock, border, colors and default appearance. Actions are attached last and only when
  /// the model carries them.
  /// </summary>
  private void SetPropertyForWidget(WidgetAnnotation widget, FormFieldModel cmd)
  {
    widget.Page = this.pdfPage;
    widget.Rect = new RectangleF((float)cmd.PaintingBounds.X, (float)cmd.PaintingBounds.Y, (float)cmd.PaintingBounds.Width, (float)cmd.PaintingBounds.Height);
    widget.Flags = this.GetAnnotationFlag(cmd.Visible, cmd.Printable);
    widget.Locked = cmd.Locked;

    widget.Border.Color = cmd.BorderColor;
    widget.Border.Width = (float)cmd.BorderWidth;
    widget.BackColor = cmd.BackColor;
    // The border style is parsed by name without regard to case (the model's BorderLineStyle2 names the PDF styles one for one; neither holds a Solid3D).
    BorderStyle borderStyle = (BorderStyle)Enum.Parse(typeof(BorderStyle), cmd.BorderStyle.ToString(), ignoreCase: true);
    widget.Border.Style = borderStyle;
    // Helvetica remains whenever the model has no Font or its Name is null or empty; otherwise the
    // named font, or a fallback, replaces it.
    widget.DefaultAppearance.Font = StandardFonts.Helvetica;
    widget.DefaultAppearance.FontSize = (float)cmd.FontSize;
    widget.DefaultAppearance.ForeColor = cmd.ForeColor;
    if (!string.IsNullOrEmpty(cmd.Font?.Name))
    {
      widget.DefaultAppearance.Font = FindFontOrFallback(fontCollection, cmd.Font.Name, cmd.Font.Bold, cmd.Font.Italic);
    }

    if (cmd.EmbedFullFont)
    {
      // Full embedding is set on the handler the document returns for the chosen font, not on the
      // widget itself.
      pdfPage.Doc.FontHandlers.GetFontHandler(widget.DefaultAppearance.Font).EmbedMode = FontEmbedMode.EmbedFullFont;
    }

    if (cmd.RunScriptNodeVM != null)
    {
      this.SetPropertyForActions(widget, cmd.RunScriptNodeVM);
    }
  }

  /// <summary>
  /// Traces: visible and printable give Print|NoView; visible only gives Print; printable only
  /// gives Hidden; neither gives no flags.
  /// </summary>
  private GrapeCity.Documents.Pdf.Annotations.AnnotationFlags GetAnnotationFlag(bool visible, bool printable)
  {
    GrapeCity.Documents.Pdf.Annotations.AnnotationFlags annotationFlag = GrapeCity.Documents.Pdf.Annotations.AnnotationFlags.Print;
    if (visible)
    {
      if (printable)
      {
        annotationFlag |= GrapeCity.Documents.Pdf.Annotations.AnnotationFlags.NoView;
      }
    }
    else
    {
      annotationFlag &= ~GrapeCity.Documents.Pdf.Annotations.AnnotationFlags.Print;
      if (printable)
      {
        annotationFlag |= GrapeCity.Documents.Pdf.Annotations.AnnotationFlags.Hidden;
      }
    }

    return annotationFlag;
  }

  /// <summary>
  /// Each non-null slot of the ActionSet becomes one widget trigger: Open/Close to mouse
  /// enter/leave, Click/Hover to mouse down/up, Focus/Blur to enter/leave,
  /// Submit/Reset/Error/Success to page opened/closed/show/hide. Cancel goes to Activate.
  /// </summary>
  private void SetPropertyForActions(WidgetAnnotation annotation, ActionSet actionItem)
  {
    if (actionItem.Open != null)
    {
      annotation.Events.MouseEnter = this.GetAction(actionItem.Open);
    }

    if (actionItem.Close != null)
    {
      annotation.Events.MouseLeave = this.GetAction(actionItem.Close);
    }

    if (actionItem.Click != null)
    {
      annotation.Events.MouseDown = this.GetAction(actionItem.Click);
    }

    if (actionItem.Hover != null)
    {
      annotation.Events.MouseUp = this.GetAction(actionItem.Hover);
    }

    if (actionItem.Cancel != null)
    {
      annotation.Activate = this.GetAction(actionItem.Cancel);
    }

    if (actionItem.Focus != null)
    {
      annotation.Events.Enter = this.GetAction(actionItem.Focus);
    }

    if (actionItem.Blur != null)
    {
      annotation.Events.Leave = this.GetAction(actionItem.Blur);
    }

    if (actionItem.Submit != null)
    {
      annotation.Events.AnnotationPageOpened = this.GetAction(actionItem.Submit);
    }

    if (actionItem.Reset != null)
    {
      annotation.Events.AnnotationPageClosed = this.GetAction(actionItem.Reset);
    }

    if (actionItem.Error != null)
    {
      annotation.Events.AnnotationPageShow = this.GetAction(actionItem.Error);
    }

    if (actionItem.Success != null)
    {
      annotation.Events.AnnotationPageHide = this.GetAction(actionItem.Success);
    }
  }

  /// <summary>
  /// Builds the PDF action for one node by its type (script, submit form or reset form) and then
  /// chains the following nodes; a node of any other type leaves actionBase null.
  /// </summary>
  private ActionBase GetAction(ActionBase2 actionNode)
  {
    ActionBase actionBase = null;
    if (actionNode is TextAction)
    {
      actionBase = new ActionJavaScript(((TextAction)actionNode).Value);
    }
    else if (actionNode is SubmitFormAction)
    {
      SubmitFormAction actionItem = (SubmitFormAction)actionNode;
      ActionSubmitForm submitFrom = new ActionSubmitForm(actionItem.Target);
      // The submit format is matched by name without regard to case.
      submitFrom.SubmitFormat = (ActionSubmitForm.SubmitFormatType)Enum.Parse(typeof(ActionSubmitForm.SubmitFormatType), actionItem.SubmitFormat.ToString(), true);
      submitFrom.CanonicalDateFormat = actionItem.IncludeHidden;
      // The FDF option flags are applied only for FDF submission.
      if (actionItem.SubmitFormat == FormFieldSubmitFormatType.FDF)
      {
        if (actionItem.IncludeAttachments)
        {
          submitFrom.FDFFormat |= ActionSubmitForm.FDFFormatFlags.IncludeAppendSaves;
        }

        if (actionItem.ExcludeEmpty)
        {
          submitFrom.FDFFormat |= ActionSubmitForm.FDFFormatFlags.IncludeAnnotations;
        }
      }

      // Field list and its exclude and include-empty options are applied only when the model lists
      // at least one field.
      if (actionItem.Fields != null && actionItem.Fields.Count > 0)
      {
        FieldDefHelper.AddRange<ActionFieldsBase.IFieldDef>(submitFrom.Fields, actionItem.Fields);
        submitFrom.ExcludeSpecifiedFields = actionItem.Enabled;
        submitFrom.IncludeFieldsWithNoValue = actionItem.IncludeNotes;
      }

      actionBase = submitFrom;
    }
    else if (actionNode is ResetFormAction)
    {
      var actionItem = actionNode as ResetFormAction;
      ActionResetForm resetFormAction = new ActionResetForm();
      resetFormAction.ExcludeSpecifiedFields = actionItem.Enabled;
      FieldDefHelper.AddRange<ActionFieldsBase.IFieldDef>(resetFormAction.Fields, actionItem.Fields);
      actionBase = resetFormAction;
    }

    // Recursion builds the chain in order: A→B→C gives A.Next = B and B.Next = C.
    if (actionNode.Next != null)
    {
      actionBase.Next = this.GetAction(actionNode.Next);
    }

    return actionBase;
  }

  protected override void DrawPathElement(FreeformScaler lcmd)
  {
    // The path is drawn first; the link covers the Host bounds.
    base.DrawPathElement(lcmd);

    this.AddLink(lcmd.Name, lcmd.Host);
  }

  /// <summary>
  /// Steps: compute layout flags and target rectangle, get or decode the image, make a grayscale,
  /// icon or SVG bitmap when needed, apply transform and clip, paint any fill, draw, then restore
  /// state and add the link.
  /// </summary>
  protected override void DrawImageElement(ImageShape cmd)
  {
    // Nothing is drawn, cached or linked without graphics or when the geometry has no positive
    // width and height.
    if (this.Graphics == null || (cmd.Geometry.Width <= 0 || cmd.Geometry.Height <= 0))
      return;
    RectangleF dest = new RectangleF();
    ImageAlign imageAlign = new ImageAlign();
    RectangleF? srcRect = new RectangleF?();
    bool proportional = true;
    bool zoom = false;
    bool isTile = false;
    bool canDraw = true;
    // Layouts not listed, such as Stretch, keep proportional true and zoom false. canDraw only
    // switches the alignment to top-left in the unrotated path; the image is still drawn.
    switch (cmd.Layout)
    {
      case ImageLayout.None:
        canDraw = false;
        proportional = false;
        break;
      case ImageLayout.Center:
        proportional = false;
        break;
      case ImageLayout.Zoom:
        zoom = true;
        break;
      case ImageLayout.ZoomToFill:
        zoom = true;
        break;
      case ImageLayout.Tile:
        proportional = false;
        zoom = true;
        isTile = true;
        break;
    }
    if (cmd.IsRotated)
    {
      GcBitmap excelBack = new GcBitmap(cmd.ImageData);
      excelBack.ApplyLicenseKey(PictureFormat.LicenseKey);
      // A rotated image is centred on the page at the bitmap's pixel size: a 612×792 page and a
      // 200×100 bitmap give (206, 346, 200, 100). No source rectangle is used in that case.
      dest = new RectangleF((this.pdfPage.Size.Width - excelBack.Width) / 2f, (this.pdfPage.Size.Height - excelBack.Height) / 2f, excelBack.Width, excelBack.Height);
      imageAlign = new ImageAlign(ImageAlignHorz.Center, ImageAlignVert.Center, proportional, proportional, zoom, isTile, isTile);
    }
    else
    {
      dest = new RectangleF((float)cmd.Geometry.X, (float)cmd.Geometry.Y, (float)cmd.Geometry.Width, (float)cmd.Geometry.Height);
      if (canDraw)
      {
        imageAlign = new ImageAlign(ImageAlignHorz.Center, ImageAlignVert.Center, proportional, proportional, zoom, isTile, isTile);
      }
      else
      {
        imageAlign = new ImageAlign(ImageAlignHorz.Left, ImageAlignVert.Top, proportional, proportional, zoom, isTile, isTile);
      }

      // The anchor, when present, becomes the source rectangle and is also where a fill is
      // painted.
      if (cmd.Anchor.HasValue)
      {
        RectangleF src = new RectangleF((float)cmd.Anchor.Value.X, (float)cmd.Anchor.Value.Y, (float)cmd.Anchor.Value.Width, (float)cmd.Anchor.Value.Height);
        srcRect = new RectangleF?(src);
      }
    }

    if (this.ImageBytes == null)
    {
      this.ImageBytes = new List<byte[]>();
    }

    if (this.ImageList == null)
    {
      this.ImageList = new List<IImage>();
    }

    IImage img = null;
    // A stream takes precedence over bytes; ICO and SVG data are not decoded here but turned into
    // bitmaps below.
    if (cmd.ImageStream != null)
    {
      img = GrapeCity.Documents.Drawing.Image.FromStream(cmd.ImageStream, false);
    }
    else if (cmd.ImageKind != ImageType.ICO && cmd.ImageKind != ImageType.SVG && cmd.ImageData != null)
    {
      bool found = false;
      int imageIndex = 0;
      // A linear content comparison against every cached byte array; a match reuses the decoded
      // image at the same index.
      for (; imageIndex < this.ImageBytes.Count; imageIndex++)
      {
        if (this.arraysEqual(ImageBytes[imageIndex], cmd.ImageData))
        {
          found = true;
          break;
        }
      }
      if (!found)
      {
        // Corrupt bytes are logged and the method returns before any transform or clip is applied,
        // leaving graphics state and both lists unchanged.
        try
        {
          img = GrapeCity.Documents.Drawing.Image.FromBytes(cmd.ImageData);
        }
        catch (Exception error)
        {
          Logger.LogDebug("One image is corrupted!" + error.Message);
          return;
        }
        this.ImageBytes.Add(cmd.ImageData);
        this.ImageList.Add(img);
      }
      else
      {
        img = this.ImageList[imageIndex];
      }
    }

    // draw images.
    GcBitmap imgBitmap = null;
    // IsFilled draws the image as a grayscale bitmap instead of the original.
    if (cmd.IsFilled && img != null)
    {
      imgBitmap = img.ToGcBitmap(out var newCreated);
      imgBitmap.ApplyLicenseKey(PictureFormat.LicenseKey);
      imgBitmap.ApplyEffect(GrayscaleEffect.Get(), null);
    }
    else if ((cmd.ImageKind == ImageType.ICO) && (cmd.ImageData != null))
    {
      imgBitmap = LoadIconBitmap(cmd);
    }
    else if ((cmd.ImageKind == ImageType.SVG) && (cmd.ImageData != null))
    {
      imgBitmap = RenderSvgBitmap(cmd);
    }

    // The current transform is saved here and restored after drawing, so the steps do not leak
    // into later elements.
    Matrix3x2 prevTransform = this.Graphics.Transform;
    this.ApplyTransformSteps(cmd.Points, prevTransform);

    //clip before drawing
    IClipRegion clipRegion = (IClipRegion)null;
    // Only the first path is used as the clip; it is popped after drawing.
    if (cmd.Paths.Count > 0)
    {
      IPath clipPath = this.BuildFigurePath(cmd.Paths[0]);
      clipRegion = this.Graphics.CreateClipRegion(clipPath);
      this.Graphics.PushClip(clipRegion);
    }
    if (cmd.FillFormat != null && cmd.ImageKind != ImageType.SVG)
    {
      // The fill brush is built from the outline size; when a brush results, it is painted into
      // the source rectangle before the image, so it lies underneath.
      GrapeCity.Documents.Drawing.Brush brushWithoutBack = this.CreateFillBrush(cmd.FillFormat, ColorModification.Normal2, cmd.Outline.Width, cmd.Outline.Height, cmd.IsFilled);
      if (brushWithoutBack != null)
      {
        this.Graphics.FillRectangle(srcRect.Value, brushWithoutBack);
      }
    }
    if (imgBitmap == null)
    {
      // ZoomToFill stretches the shorter side: dest 100×50 and an image 200×200 give scale 0.5 and
      // 0.25, so the height becomes 50 × 0.5 / 0.25 = 100 and dest is 100×100.
      if (img != null && cmd.Layout == ImageLayout.ZoomToFill)
      {
        float scale_x = dest.Width / img.Width;
        float scalr_y = dest.Height / img.Height;

        if (scale_x > scalr_y)
        {
          dest = new RectangleF(dest.X, dest.Y, dest.Width, dest.Height * scale_x / scalr_y);
        }
        else
        {
          dest = new RectangleF(dest.X, dest.Y, dest.Width * scalr_y / scale_x, dest.Height);
        }
      }

      // A transparent picture is drawn inside an optional-content layer named "linkedPicture". The
      // alpha passed is 1 − Opacity, so a model Opacity of 0.25 draws at 0.75.
      if (cmd.IsTransparent)
      {
        string Ocmc3d = "linkedPicture";
        this.pdfPage.Doc.OptionalContent.AddLayer(Ocmc3d);
        (this.Graphics as EldeRaGraphics).BeginLayer(Ocmc3d);
        this.Graphics.DrawImage(img, dest, srcRect, imageAlign, 1f - (float)cmd.Opacity);
        (this.Graphics as EldeRaGraphics).EndLayer();
      }
      else
      {
        this.Graphics.DrawImage(img, dest, srcRect, imageAlign, 1f - (float)cmd.Opacity);
      }
    }
    else
    {
      // Here the larger scale multiplies the other side directly: dest 100×50 and a 200×200 bitmap
      // give scale 0.5 and 0.25, so the height becomes 50 × 0.5 = 25.
      if (cmd.Layout == ImageLayout.ZoomToFill)
      {
        float scale_x = dest.Width / (float)imgBitmap.Width;
        float scalr_y = dest.Height / (float)imgBitmap.Height;

        if (scale_x > scalr_y)
        {
          dest = new RectangleF(dest.X, dest.Y, dest.Width, dest.Height * scale_x);
        }
        else
        {
          dest = new RectangleF(dest.X, dest.Y, dest.Width * scalr_y, dest.Height);
        }
      }

      // A stretched SVG is parsed again from its bytes and drawn as vectors rather than as the
      // rendered bitmap.
      if (cmd.ImageKind == ImageType.SVG && cmd.Layout == ImageLayout.Stretch)
      {
        GcSvgDocument svg = GcSvgDocument.FromStream(new System.IO.MemoryStream(cmd.ImageData));
        SvgSvgElement rootSvg = svg.RootSvg;
        RectangleF viewBox;
        if (rootSvg.ViewBox.HasValue)
        {
          viewBox = rootSvg.ViewBox.Value.ToRectangleF();
        }
        else
        {
          // Without a view box or any intrinsic size, a 500×500 view box is set so the size read
          // next is not empty.
          if (svg.GetIntrinsicSize(SvgLengthUnits.Pixels).IsEmpty)
          {
            rootSvg.ViewBox = new SvgViewBox(0, 0, 500, 500);
          }
          SizeF imageSize = svg.GetIntrinsicSize(SvgLengthUnits.Pixels);
          viewBox = new RectangleF(0, 0, imageSize.Width, imageSize.Height);
        }
        // Turning off aspect preservation lets the drawing stretch to fill dest.
        rootSvg.PreserveAspectRatio = SvgPreserveAspectRatio.None;
        if (srcRect != null)
        {
          SvgElement svgClipPath = new SvgClipPathElement();
          // A fresh GUID gives each clip path its own ID, so several clipped images do not
          // reference each other's clip.
          svgClipPath.ID = Guid.NewGuid().ToString();
          SvgRectElement rect = new SvgRectElement();
          // Offsets and size differences between source and destination are mapped into view-box
          // units: view box 500×500, dest (10,10,100,100) and src (20,10,150,100) give x 10, y 0,
          // width (150−100)/100 × 500 = 250 and height 500.
          rect.X = srcRect.Value.X - dest.X != 0 ? new SvgLength(viewBox.X + srcRect.Value.X - dest.X) : new SvgLength(viewBox.X);
          rect.Y = srcRect.Value.Y - dest.Y != 0 ? new SvgLength(viewBox.Y + srcRect.Value.Y - dest.Y) : new SvgLength(viewBox.Y);
          rect.Width = srcRect.Value.Width - dest.Width != 0 ? new SvgLength((srcRect.Value.Width - dest.Width) / dest.Width * viewBox.Width) : new SvgLength(viewBox.Width);
          rect.Height = srcRect.Value.Height - dest.Height != 0 ? new SvgLength((srcRect.Value.Height - dest.Height) / dest.Height * viewBox.Height) : new SvgLength(viewBox.Height);
          svgClipPath.Children.Add(rect);

          rootSvg.Children.Add(svgClipPath);
          rootSvg.ClipPath = new SvgReference(svgClipPath.ID);
        }
        if (cmd.IsFilled)
        {
          this.Svg2Grayscale(rootSvg.Children);
        }
        this.Graphics.DrawSvg(svg, dest);
      }
      else
      {
        this.Graphics.DrawImage(imgBitmap, dest, srcRect, imageAlign, 1f - (float)cmd.Opacity);
      }
    }
    if (clipRegion != null)
    {
      this.Graphics.PopClip(clipRegion);
    }
    // Restoring before the link is added leaves later elements with the transform they had before
    // this image.
    this.Graphics.Transform = prevTransform;

    this.AddLink(cmd.Label, cmd.Geometry);
  }

  /// <summary>
  /// Walks the SVG tree depth first, replacing stroke and fill colors of graphic elements (paints
  /// with an Href are kept), gray-scaling embedded images and converting gradient stop colors;
  /// children of every element are visited.
  /// </summary>
  private void Svg2Grayscale(SvgElementCollection root)
  {
    foreach (SvgElement svgElement in root)
    {
      SvgGraphicsElement sgEle = svgElement as SvgGraphicsElement;
      if (sgEle != null)
      {
        SvgImageElement img = svgElement as SvgImageElement;
        if (img != null)
        {
          this.Svg2GrayscaleImage(img);
        }
        if (sgEle.Stroke != null && sgEle.Stroke.Href == null)
        {
          sgEle.Stroke = Svg2GrayscaleColor(sgEle.Stroke);
        }
        if (sgEle.Fill != null && sgEle.Fill.Href == null)
        {
          sgEle.Fill = Svg2GrayscaleColor(sgEle.Fill);
        }
      }
      else
      {
        SvgStopElement stopEle = svgElement as SvgStopElement;
        if (stopEle != null)
        {
          if (stopEle.StopColor != null)
          {
            stopEle.StopColor = Svg2GrayscaleColor(stopEle.StopColor.Value);
          }
        }
      }
      this.Svg2Grayscale(svgElement.Children);
    }
  }

  /// <summary>
  /// Colors use the Rec. 601 luma weights, e.g. pure red (255, 0, 0) gives round(76.245) = 76. The
  /// result is opaque, and any paint that is not a plain color becomes gray.
  /// </summary>
  private SvgPaint Svg2GrayscaleColor(SvgPaint color)
  {
    if (color == null) return null;
    if (color.PaintType == SvgPaintType.Color)
    {
      var c = color.Color.Rgb;
      int grayValue = (int)Math.Round(((0.299 * c.R) + (0.587 * c.G) + (0.114 * c.B)));
      return new SvgPaint(Color.FromArgb(grayValue, grayValue, grayValue));
    }
    return new SvgPaint(Color.Gray);
  }

  private SvgColor Svg2GrayscaleColor(SvgColor color)
  {
    var c = color.Rgb;
    int grayValue = (int)Math.Round(0.299 * c.R + 0.587 * c.G + 0.114 * c.B);
    return new SvgColor(Color.FromArgb(grayValue, grayValue, grayValue));
  }

  /// <summary>
  /// Only data URIs are decoded: percent-encoded text is unescaped first, then everything after the
  /// last comma is read as base64. The decoded image is converted to grayscale and embedded in
  /// place of the original reference.
  /// </summary>
  private void Svg2GrayscaleImage(SvgImageElement imageEle)
  {
    string uriString = imageEle.Href.ToString();

    if (string.IsNullOrEmpty(uriString))
    {
      return;
    }
    byte[] imageData = Array.Empty<byte>();
    if (!string.IsNullOrEmpty(uriString) && base64FirstPartReg(uriString) != null)
    {
      if (uriString.Contains("%"))
      {
        uriString = HttpUtility.UrlDecode(uriString, System.Text.Encoding.UTF8);
      }

      int idx = uriString.LastIndexOf(",", StringComparison.Ordinal);
      imageData = Convert.FromBase64String(uriString.Substring(idx + 1));
    }

    var imgBitmap = GrapeCity.Documents.Drawing.Image.FromBytes(imageData).ToGcBitmap();
    imgBitmap.ApplyEffect(GrayscaleEffect.Get(), null);
    imageEle.Href = new SvgReference(imgBitmap, true);
  }

  // https://en.wikipedia.org/wiki/Data_URI_scheme
  private static Match base64FirstPartReg(string evalStr)
  {
    // Returns null only when there is no semicolon; otherwise it returns the Match, successful or
    // not, for the text before the first semicolon.
    int idx = evalStr.IndexOf(";", StringComparison.Ordinal);
    if (idx == -1)
    {
      return null;
    }
    evalStr = evalStr.Substring(0, idx);
    return Regex.Match(evalStr, @"image/([a-zA-Z]+)", RegexOptions.CultureInvariant);
  }

  private bool arraysEqual(byte[] a1, byte[] a2)
  {
    // A null on either side compares as unequal, even when both are null.
    if (a1 == null || a2 == null)
      return false;

    // Compares by content, so two separate arrays with the same bytes are equal.
    return a1.AsSpan().SequenceEqual(a2);
  }

  /// <summary>
  /// Adds a URI link over the bounds when the text is not empty. Backslashes become slashes and
  /// each character at or above 128 is URL-encoded on its own in UTF-8, so "C:\a\é" becomes
  /// "C:/a/%c3%a9".
  /// </summary>
  private void AddLink(string hyperlink, DoubleRect bounds)
  {
    if (string.IsNullOrEmpty(hyperlink))
      return;

    hyperlink = hyperlink.Replace('\\', '/');

    string newLink = "";
    foreach (char chr in hyperlink.ToCharArray())
    {
      if (chr < 128)
      {
        newLink += chr.ToString();
      }
      else
      {
        newLink += HttpUtility.UrlEncode(chr.ToString());
      }
    }

    this.pdfPage.Annotations.Add(new LinkAnnotation(this.ToRectangleF(bounds), new ActionURI(newLink)));
  }
}
