using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Win;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
  /// <summary>
  /// Shared layout constants for the data-binding wizard pages. Values derived from other fields
  /// depend on declaration order, since static readonly fields are initialized top to bottom.
  /// </summary>
  internal static class DataBindingWizardLayout
  {
    /// <summary>
    /// Padding factor used to align control.
    /// </summary>
    public static readonly Padding GroupPaddings = new( 6, 5, 6, 5 );
    /// <summary>
    /// Height of the rows of the Editors grid
    /// </summary>
    public const int EditorsRowHeight = 25;
    /// <summary>
    /// Vertical gap between rows of the Editors grid
    /// </summary>
    public const int EditorsRowsGap = 6;
    /// <summary>
    /// Size of the standard group even if contains only one row
    /// </summary>
    public const int MediumWidth = 125;
    /// <summary>
    /// Horizontal gap between columns of the Editors grid
    /// </summary>
    public const int EditorsColGap = 6;
    /// <summary>
    /// Height of the button panel (bottom part of the page)
    /// </summary>
    public const int ButtonPanelHeight = 60;
    /// <summary>
    /// Size of the standard group even if contains only one row
    /// </summary>
    public static readonly int MediumWidthInGroup =  MediumWidth - GroupPaddings.Left;
    /// <summary>
    /// Height of the row in the grid
    /// </summary>
    public const int RowHeight = 32;
    /// <summary>
    /// Default height of a row
    /// </summary>
    public const int DefaultRowHeight = 25;
    /// <summary>
    /// Default name of a parameter
    /// </summary>
    public const string DefaultParameterName = "Parameter";
    /// <summary>
    /// Default size of the page form
    /// </summary>
    public static readonly Size DefaultClientSize = new( 657, 520 );
    /// <summary>
    /// The default color of the TextBox border when its content is valid
    /// </summary>
    public static readonly Color DefaultTextBoxValidBorderColor = DataBindingWizardResources.BorderColor.ToColor();
    /// <summary>
    /// The default color of the TextBox border when its content is invalid
    /// </summary>
    public static readonly Color DefaultTextBoxInvalidBorderColor = Color.Red;
    /// <summary>
    /// The default color of the TextBox background when its content is valid
    /// </summary>
    public static readonly Color DefaultTextBoxValidBackgroundColor = new TextBox().BackColor;
    /// <summary>
    /// The default color of the TextBox background when its content is invalid
    /// </summary>
    public static readonly Color DefaultTextBoxInvalidBackgroundColor = Color.FromArgb( 255, 200, 200 );
    /// <summary>
    /// Default size of the Form border with Caption
    /// </summary>
    public static readonly Padding FormPadding = new( 18, 0, 18, 19 );
    /// <summary>
    /// Default padding for the text boxes
    /// </summary>
    public static readonly Padding TextBoxPadding = new( 4, 4, 4, 6 );
    /// <summary>
    /// Default missing padding for the buttons
    /// </summary>
    public static readonly Padding ButtonPadding = new( 4, 0, 4, 0 );
    /// <summary>
    /// Default padding for the tablayout placed at the bottom of the form
    /// </summary>
    public static readonly Padding ButtonPanelPadding = new( FormPadding.Left, 19, FormPadding.Right, FormPadding.Bottom );
    /// <summary>
    /// Default padding for the tablayout placed at the top of the form
    /// </summary>
    public static readonly Padding MainPanelPadding = new( FormPadding.Left, FormPadding.Top, FormPadding.Right, 22 );
  }
}
