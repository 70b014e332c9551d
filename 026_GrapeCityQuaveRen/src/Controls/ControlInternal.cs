using System.Drawing;
using System.IO;
using MivoVia;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Controls
{
  /// <summary>
  /// Enumeration provides the different state types of the draw instance.
  /// </summary>
  internal enum DrawInstanceState
  {
    /// <summary>
    /// DrawInstanceState value to store state of object which is not initialized.
    /// </summary>
    NotInitialized,
    /// <summary>
    /// DrawInstanceState value to store state of started object.
    /// </summary>
    Started,
    /// <summary>
    /// DrawInstanceState value to store state of completed object.
    /// </summary>
    Complete,
    /// <summary>
    /// DrawInstanceState value to store state of incompleted object.
    /// </summary>
    UnFinished,
    /// <summary>
    /// DrawInstanceState value to store state of just finished object.
    /// </summary>
    JustFinished,
    /// <summary>
    /// DrawInstanceState value to store continued state of object.
    /// </summary>
    Continued
  }

  // internal interface stuff per control type
  internal interface IControlInternal
  {
    /// <summary>
    /// use the current or create a specific StyleSheet type for this 
    /// control. coming from PageDraw.
    /// </summary>
    void SetStyleSheet(MivoVia.StyleSheet styleSheet);

    // Size functions - CALLED ON DISTINCT INSTANCES
    bool SupportsFlexSize();
    /// <summary>
    /// size is passed by ref, so an implementation can change it in place; the bool result is
    /// reported separately from that change.
    /// </summary>
    bool FlexSize(GraphicsCache gRef, ref SizeF size);

    // Cut functions - CALLED ON DISTINCT INSTANCES
    bool CalcCut(ref float pos);
    /// <summary>
    /// Unlike CalcCut, pos is passed by value here, so checking a cut position never moves it.
    /// </summary>
    bool CanCut(float pos);

		#region Draw functions (OBSOLETE) - CALLED ON DISTINCT INSTANCES
    void Draw(IARControlSite surface, GraphicsCache cache, PointF offset);
    #endregion

		#region Render function - CALLED ON DISTINCT INSTANCES
    void Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos);
    #endregion

    #region QuickSave support - MAY BE CALLED ON DISTINCT INSTANCES
    /// <summary>
    /// QuickLoad has to read the same fields, in the same order and types, that QuickSave writes.
    /// The binary stream carries no field names, so a change to one needs the same change to the
    /// other.
    /// </summary>
    void QuickSave(BinaryWriter binWriter);
    void QuickLoad(BinaryReader binReader);
    #endregion

    #region Real Identity Management - CALLED ON SITE_INSTANCE

    /// <summary>
    /// Both take a cookie, so an identity created under a cookie is released by passing that same
    /// cookie.
    /// </summary>
    void NewIdentity(int cookie);
    void DisposeIdentity(int cookie);
    #endregion

    #region Site notifications
    void SetDefaultBoundValue(object val);
    void SetSecondaryBoundValue(object val);
    #endregion

    #region helpers
    /// <summary>
    /// Control's size and position has some imperfection with CreateControl and Line. 
    /// This method takes care of the reason.
    /// </summary>
    void CompensateForBorder();
    #endregion
  }
}
