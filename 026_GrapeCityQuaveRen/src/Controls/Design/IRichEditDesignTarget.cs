using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Controls.Design
{
  /// <summary>
  /// Provides the properties and methods to be implemented in order to make a control editable by RichTextEditor.
  /// </summary>
  public interface IRichEditDesignTarget
  {
    #region Properties
    /// <summary>
    /// Gets or sets the background color of the control.
    /// </summary>
    Color BackColor { get; set; }
    /// <summary>
    /// Gets or sets the foreground font of the control.
    /// </summary>
    Color ForeColor { get; set; }
    /// <summary>
    /// Gets or sets the font style of the selected text in the control.
    /// </summary>
    Font SelectionFont { get; set; }
    /// <summary>
    /// Gets or sets the text of the control.
    /// </summary>
    string RTF { get; set; }
    /// <summary>
    /// Gets or sets the selected text of the control.
    /// </summary>
    string SelectedText { get; set; }
    /// <summary>
    /// Gets or sets the alignment of the selected text in the control.
    /// </summary>
    GrapeCity.QuaveRen.Drawing.TextAlignment SelectionAlignment { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether bullets should be added 
    /// to selected text.
    /// </summary>
    bool SelectionBullet { get; set; }
    /// <summary>
    /// Gets or sets the distance between characters in the selected text
    /// of the control.
    /// </summary>
    float SelectionCharOffset { get; set; }
    /// <summary>
    /// Gets or sets the indentation on the first line of text relative to the following line.
    /// </summary>
    float SelectionHangingIndent { get; set; }
    /// <summary>
    /// Gets or sets the indentation for the selected text.
    /// </summary>
    float SelectionIndent { get; set; }
    /// <summary>
    /// Gets or sets the right-side indentation of a selected text.
    /// </summary>
    float SelectionRightIndent { get; set; }
    /// <summary>
    /// Gets or sets a zero-based index in the control that specifies the start of the selected text.
    /// </summary>
    int SelectionStart { get; set; }
    /// <summary>
    /// Gets or sets a value indicating the number of characters selected in control.
    /// </summary>
    int SelectionLength { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether text is read only.
    /// </summary>
    bool SelectionProtected { get; set; }
    /// <summary>
    /// Gets or sets the background color of the selected text of the control.
    /// </summary>
    Color SelectionBackColor { get; set; }
    /// <summary>
    /// Gets or sets the text associated with a control.
    /// </summary>
    string Text { get; set; }
    /// <summary>
    /// Gets or sets the HTML representation of selected text:
    /// Reading the property returns the selected text together with HTML element tags for styles defining font style.
    /// Assignment to the property inserts the specified HTML code into the text field.
    /// </summary>
    string Html { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Clears the rich edit.
    /// </summary>
    void Clear();
    /// <summary>
    /// Loads an RTF from its location on a disk.
    /// </summary>
    /// <param name="stream">The source stream of an RTF to be loaded to the control.</param>
    /// <param name="type">Type of source stream.</param>
    void LoadFile(System.IO.Stream stream, RichTextType type);
    #endregion
  }
}
