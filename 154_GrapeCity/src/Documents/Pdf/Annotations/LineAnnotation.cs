namespace GrapeCity.Documents.Pdf.Annotations
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Numerics;
  using System.Runtime.CompilerServices;
  using GrapeCity.Documents.Drawing;
  using GrapeCity.Documents.OpenType;
  using GrapeCity.Documents.Pdf.Graphics;
  using GrapeCity.Documents.Pdf.Localization;
  using GrapeCity.Documents.Pdf.Spec;
  using GrapeCity.Documents.Pdf.Wrappers;
  using GrapeCity.Documents.Text;

  /// <summary>
  /// Used only for implementation purposes.
  /// </summary>
  internal class LineAnnotation : MarkupAnnotation
  {
    private protected const int c_flgTopLeftStart = 32;
    private protected const int c_flgTopLeftEnd = c_flgTopLeftStart << 1;
    private protected const int c_flgMax = c_flgTopLeftEnd;

    internal const float DefaultLineWidth = 1f;
    internal const LineEndingStyle DefaultStartStyle = LineEndingStyle.None;
    internal const LineEndingStyle DefaultEndStyle = LineEndingStyle.None;
    internal const float DefaultFontSize = 8f;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LineAnnotation"/> class.
    /// </summary>
    /// <param name="value">The object to wrap.</param>
    internal LineAnnotation(IPdfDict value)
      : base(value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LineAnnotation"/> class.
    /// </summary>
    public LineAnnotation()
      : base(PdfName.Std.Line)
    {
      SetColor(Color.Black);
      // New annotations store their points in top-left user space until SaveRectAndRd converts
      // them. A new instance with no L reads (0,0) in user space with no flip.
      HasStartFlag = true;
      HasEndFlag = true;
    }

    #endregion Constructors

    internal bool HasStartFlag
    {
      get { return BitFlags.IsFlagOn(m_PdfFlags, c_flgTopLeftStart); }
      set { BitFlags.SetFlagValue(ref m_PdfFlags, c_flgTopLeftStart, value); }
    }

    internal bool HasEndFlag
    {
      get { return BitFlags.IsFlagOn(m_PdfFlags, c_flgTopLeftEnd); }
      set { BitFlags.SetFlagValue(ref m_PdfFlags, c_flgTopLeftEnd, value); }
    }

    /// <summary>
    /// Internal method to create an instance of the class.
    /// </summary>
    /// <param name="param">Parameters for the method.</param>
    /// <returns>Returns a new instance of the class.</returns>
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData param)
    {
      return new LineAnnotation(null);
    }

    /// <summary>
    /// Internal method to initialize an instance of the class
    /// to be a clone of supplied wrapper.
    /// </summary>
    /// <param name="annot">The wrapper to clone.</param>
    /// <param name="param">Parameters for the method.</param>
    private protected override void CopyFromForMerge(PdfWrapperBase annot, MergeDocumentsData param)
    {
      base.CopyFromForMerge(annot, param);

      if (annot is LineAnnotation la)
      {
        HasStartFlag = la.HasStartFlag;
        HasEndFlag = la.HasEndFlag;
      }
    }

    /// <summary>
    /// Internal method to save the rectangle and store the line points in PDF coordinates.
    /// </summary>
    private protected override void SaveRectAndRd()
    {
      // Each point is read in PDF space and written back in PDF space, which clears its top-left
      // flag. After this, L holds only PDF coordinates, whatever space the points were set in.
      base.SaveRectAndRd();

      IPdfArray points;
      if (GetL(out points))
      {
        if (HasStartFlag)
        {
          var st = GetPoint(0, false);
          SetPoint(0, st, false);
        }

        if (HasEndFlag)
        {
          var ed = GetPoint(1, false);
          SetPoint(1, ed, false);
        }
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool GetL(out IPdfArray a)
    {
      return
      m_PdfObject.TryGet(PdfName.Std.L, out a, true);
    }

    private IPdfArray GetLOrSet()
    {
      IPdfArray a;
      if (!GetL(out a))
      {
        a = new PdfArray(4);
        m_PdfObject.Set(PdfName.Std.L, (IPdfObject)a);
      }

      // Pads a short or fresh L to four numbers, so writes to index 2 and 3 for the end point
      // always land inside the array.
      while (a.Count() < 4)
      {
        a.Add(PdfNumber.Std.V0);
      }

      return a;
    }

    private PointF GetPoint(int index, bool userSpace)
    {
      int flg = index == 0 ? c_flgTopLeftStart : c_flgTopLeftEnd;

      PointF pt = PointF.Empty;
      IPdfArray points;
      if (GetL(out points))
      {
        index *= 2;
        float x, y;
        // A short or non-numeric L leaves pt at (0,0), and the flip below is still applied to that
        // (0,0).
        if (points.Count() > index + 1 &&
            points.TryGetFloat(index, out x, true) &&     // if array items were indeed references to numbers
            points.TryGetFloat(index + 1, out y, true))
        {
          pt = new PointF(x, y);
        }
      }

      // The flag records which space the stored L values are in: set means top-left user space,
      // clear means PDF space. A flip happens only when the requested space differs from the
      // stored one, so reading in the stored space returns the raw numbers.
      if (userSpace != BitFlags.IsFlagOn(m_PdfFlags, flg))
      {
        pt = DocumentUtilities.FlipPointForPage(Page, pt);
      }

      return pt;
    }

    private bool SetPoint(int index, PointF value, bool userSpace)
    {
      int flg = index == 0 ? c_flgTopLeftStart : c_flgTopLeftEnd;

      // Returns false with no write only when the stored space already matches and the point is
      // equal, so the callers skip InvalidateAppearance. A point set in the other space is always
      // rewritten, even when it is the same position, because the flag must change.
      if (BitFlags.IsFlagOn(m_PdfFlags, flg) == userSpace &&
        GetPoint(index, userSpace) == value)
      {
        return false;
      }

      // The flag is switched before the numbers are written, so the array holds values in the
      // space named by the flag. Reversing the order would leave values and flag out of step for
      // any read in between.
      BitFlags.SetFlagValue(ref m_PdfFlags, flg, userSpace);
      index *= 2;
      IPdfArray points = GetLOrSet();
      points.Set(index, new PdfNumber(value.X));
      points.Set(index + 1, new PdfNumber(value.Y));

      return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool GetCO(out IPdfArray a)
    {
      return
      m_PdfObject.TryGet(PdfName.Std.CO, out a, true);
    }

    private IPdfArray GetCOOrSet()
    {
      IPdfArray a;
      if (!GetCO(out a))
      {
        a = new PdfArray(2);
        m_PdfObject.Set(PdfName.Std.CO, (IPdfObject)a);
      }

      // Pads CO to two numbers so that setting the vertical offset at index 1 works even when only
      // the horizontal one existed.
      while (a.Count() < 2)
      {
        a.Add(PdfNumber.Std.V0);
      }

      return a;
    }

    private float GetTextOffset(int index)
    {
      IPdfArray a;
      if (GetCO(out a))
      {
        return a.GetFloat(index, 0);
      }

      return 0;
    }

    private bool SetTextOffset(int index, float value)
    {
      if (GetTextOffset(index) == value)
      {
        return false;
      }

      var o = GetCOOrSet();
      o.Set(index, new PdfNumber(value));

      // Removes CO once both offsets are zero, so setting the offsets back to zero leaves no CO
      // entry, just as if they had never been set.
      if (o.Count() == 2 && o.GetFloat(0, 0) == 0 && o.GetFloat(1, 0) == 0)
      {
        // This is not required, but avoids creating empty arrays.
        m_PdfObject.Remove(PdfName.Std.CO);
      }

      return true;
    }

#region Rendering and Appearance

    private void CalculateGeometry(
      Matrix3x2 baseTransform, 
      Matrix3x2 parentTransform, 
      float scale, 
      Page parentPage, 
      out Matrix3x2 matrix, 
      out PointF leaderLinesHatStart, 
      out PointF leaderLinesBodyStart, 
      out PointF leaderLinesOffsetStart, 
      out PointF leaderLinesHatEnd, 
      out PointF leaderLinesBodyEnd,
      out PointF leaderLinesOffsetEnd,
      out TextLayout textLayout,
      out RectangleF textRect,
      out RectangleF extentRect,
      out PointF[] textDirectingLine,
      out LineEndingStyle startStyle,
      out LineEndingStyle endStyle,
      out float lineEndingsSize,
      out float lineWidth,
      out float lineEndingsPadding
      )
    {
      PointF pdfStart;
      PointF pdfEnd;
      // With no page, the points are taken in top-left user space, which is the space
      // ClearAppearance draws in. With a page, the PDF points are flipped for that page.
      if (parentPage == null)
      {
        pdfStart = Start;
        pdfEnd = End;
      }
      else
      {
        pdfStart = DocumentUtilities.FlipPointForPage(parentPage, PdfStart);
        pdfEnd = DocumentUtilities.FlipPointForPage(parentPage, PdfEnd);
      }

      // The goal is to rotate this matrix so the line will lie along the x-axis.
      RectangleF br = DocumentUtilities.GetBoundingRect(new[] { pdfStart, pdfEnd });

      PointF center = new PointF(br.X + br.Width / 2, br.Y + br.Height / 2);

      // Rotation angle.
      float angle = (float)Math.Atan2(pdfEnd.Y - pdfStart.Y, pdfEnd.X - pdfStart.X);
      
      // Rotation matrix.
      var rotationMatrix = Matrix3x2.CreateRotation(angle);

      // Translation to the line's center.
      var translationMatrix = Matrix3x2.CreateTranslation(center.X, center.Y);

      // matrix takes points from the coords where the line starts at (-x, 0), ends at (+x, 0) and has its center at the origin to the target coords.
      matrix = Matrix3x2.Multiply(Matrix3x2.Multiply(Matrix3x2.Multiply(rotationMatrix, translationMatrix), baseTransform), parentTransform);

      // Half the line length, found as half the diagonal of the bounding box of the two end
      // points. For example, start (0,0) and end (30,40) give x = 25, so the line runs from
      // (-25,0) to (25,0) in the local coordinates.
      float x = (float)Math.Sqrt(br.Width * br.Width + br.Height * br.Height) / 2;
      PointF lineStart = new PointF(-x, 0);
      PointF lineEnd = new PointF(x, 0);

      lineWidth = LineWidth;
      lineEndingsPadding = DocumentUtilities.ScaleSize(lineWidth);

      startStyle = LineStartStyle;
      endStyle = LineEndStyle;

      lineEndingsSize = LeaderLinesLength;

      // How far from the anchor points the leader lines go.
      float leaderLinesOffset = LeaderLineOffset;

      // How far the leader lines extend beyond the line itself.
      float leaderLinesExtension = LeaderLinesExtension;

      // Calculate anchor points, first, when not counting possible differences 
      // between start/end points, i.e. when line's Start is at (-x, 0), End is at (+x, 0).
      float yMax = lineStart.Y;
      if (lineEndingsSize == 0)
      {
        leaderLinesHatStart = leaderLinesBodyStart = leaderLinesOffsetStart = lineStart;
        leaderLinesHatEnd = leaderLinesBodyEnd = leaderLinesOffsetEnd = lineEnd;

        // Line endings can reach past the end points, so padding pushes yMax outward even when
        // there are no leader lines.
        if (startStyle != LineEndingStyle.None || endStyle != LineEndingStyle.None)
        {
          yMax -= lineEndingsPadding;     // Giving smaller bounding rectangle.
        }
      }
      else
      {
        // The sign of LL decides which side of the line the leader lines go. A negative LL puts
        // them on the positive-y side, because each y below subtracts sign times the distance.
        int sign = Math.Sign(lineEndingsSize);

        leaderLinesOffsetStart = new PointF(lineStart.X, lineStart.Y - sign * leaderLinesOffset);
        leaderLinesOffsetEnd = new PointF(lineEnd.X, lineEnd.Y - sign * leaderLinesOffset);

        // Leader line points are built as offset, then body, then hat, moving further along the
        // leader in that order. For example, LL=10, LLO=2, LLE=3 give y values -2, -12 and -15.
        leaderLinesBodyStart = new PointF(leaderLinesOffsetStart.X, leaderLinesOffsetStart.Y - lineEndingsSize);
        leaderLinesBodyEnd = new PointF(leaderLinesOffsetEnd.X, leaderLinesOffsetEnd.Y - lineEndingsSize);

        leaderLinesHatStart = new PointF(leaderLinesBodyStart.X, leaderLinesBodyStart.Y - sign * leaderLinesExtension);
        leaderLinesHatEnd = new PointF(leaderLinesBodyEnd.X, leaderLinesBodyEnd.Y - sign * leaderLinesExtension);

        float leaderLineLength;
        // The length counted toward yMax: for a negative LL it is the body-to-offset span, and
        // otherwise the body-to-hat span. With the sample values above this gives -12 - (-15) = 3.
        if (sign < 0)
        {
          leaderLineLength = leaderLinesBodyStart.Y - leaderLinesOffsetStart.Y;
        }
        else
        {
          leaderLineLength = leaderLinesBodyStart.Y - leaderLinesHatStart.Y;
        }

        if (startStyle != LineEndingStyle.None || endStyle != LineEndingStyle.None)
        {
          yMax -= Math.Max(leaderLineLength, lineEndingsPadding);
        }
        else
        {
          yMax -= leaderLineLength;
        }
      }

      var textPos = TextPosition;
      var verticalOffset = VerticalTextOffset;
      var horizontalOffset = HorizontalTextOffset;

      textDirectingLine = null;
      textLayout = null;

      textRect = RectangleF.Empty;
      extentRect = RectangleF.Empty;

      var contents = Contents;
      if (string.IsNullOrEmpty(contents))
      {
        contents = DocumentUtilities.HtmlToText(RichText);
      }

      if (!string.IsNullOrEmpty(contents) && textPos != LineAnnotationTextPosition.None)
      {
        textLayout = new TextLayout(scale);
        textLayout.DefaultFormat.Font = StandardFonts.Helvetica;
        textLayout.DefaultFormat.FontSize = 8.0f;
        textLayout.DefaultFormat.ForeColor = DocumentUtilities.WithAlpha(Opacity, Color.Black);
        textLayout.WrapMode = WrapMode.NoWrap;
        textLayout.Append(contents);

        // start/end points don't matter when calculating text size 
        // under condition that line length is constant.
        textLayout.PerformLayout(true);

        float textW = textLayout.ContentWidth;
        float textH = textLayout.ContentHeight;

        // The space left for inline text is the body length minus the stroke width, minus the
        // padding for each ending that is drawn. The text is placed normally only when it is
        // strictly narrower than this.
        float lineW = Math.Abs(leaderLinesBodyEnd.X - leaderLinesBodyStart.X) - LineWidth;

        if (endStyle != LineEndingStyle.None)
        {
          lineW -= lineEndingsPadding;
        }

        if (startStyle != LineEndingStyle.None)
        {
          lineW -= lineEndingsPadding;
        }

        // Assuming textLayout direction is left-to-right.
        var p = new PointF();

        p.X = -textW / 2;

        float dy;
        // The vertical offset is measured from the middle of the text, so offsets of up to half
        // the text height give dy = 0. For example, offset 10 with textH 8 gives dy = 6.
        if (verticalOffset >= 0)
        {
          dy = Math.Max(0, verticalOffset - (textH / 2));
        }
        else
        {
          dy = Math.Min(0, verticalOffset + (textH / 2));
        }

        if (textW < lineW)   // Text fits, place it in regular position.
        {
          switch (textPos)
          {
            case LineAnnotationTextPosition.Inline:
              p.Y = leaderLinesBodyStart.Y - (textH / 2);
              break;
            case LineAnnotationTextPosition.Top:
              // With Top position, no vertical offset and a negative LL, the caption goes below
              // the line. This keeps it on the opposite side from the leader lines.
              if (verticalOffset == 0 && lineEndingsSize < 0)   // Flipping text.
              {
                p.Y = leaderLinesBodyStart.Y + (lineWidth / 2);
              }
              else
              {
                p.Y = leaderLinesBodyStart.Y - textH - (lineWidth / 2);
              }
              break;
          }
        }
        else
        {
          // When the text does not fit, it is placed just beyond yMax, clear of the leader lines
          // and endings.
          p.Y = yMax - textH;
        }

        // Applying custom caption offset.
        p.X += horizontalOffset;
        p.Y -= dy;

        // A negative offset puts the caption on the other side of the line. It is moved by its own
        // height plus the stroke width so that it does not overlap the line.
        if (verticalOffset < 0)
        {
          // Flipping caption position for negative vertical offsets.
          p.Y += textH + lineWidth;
        }

        // Determining text extent rect (i.e. textRect inflated so that it also includes line's endings).
        textRect = new RectangleF(p.X, p.Y, textW, textH);
        extentRect = textRect;
        DocumentUtilities.ExpandRectToPoint(ref extentRect, leaderLinesHatStart);
        DocumentUtilities.ExpandRectToPoint(ref extentRect, leaderLinesBodyStart);
        DocumentUtilities.ExpandRectToPoint(ref extentRect, leaderLinesOffsetStart);
        DocumentUtilities.ExpandRectToPoint(ref extentRect, leaderLinesHatEnd);
        DocumentUtilities.ExpandRectToPoint(ref extentRect, leaderLinesBodyEnd);
        DocumentUtilities.ExpandRectToPoint(ref extentRect, leaderLinesOffsetEnd);

        extentRect.Inflate(lineEndingsPadding, lineEndingsPadding);
        
        // Determining line going from text rect (textRect) 
        // to line's anchor point (leaderLinesBodyStart).
        if (horizontalOffset != 0 || verticalOffset != 0)
        {
          // distance from textRect to leaderLinesBodyStart:
          float vdist = 0;
          float hdist = 0;
          PointF pt = new PointF(0, leaderLinesBodyStart.Y);
          // The direction line starts at the line centre and runs vertically to the middle of the
          // text's height, then horizontally to the nearest side of the text. When the centre is
          // directly below or above the text, the line stops at the text edge.
          if (pt.Y < textRect.Top)     // from below
          {
            vdist = textRect.Top - pt.Y + (textRect.Height / 2);
            if (pt.X < textRect.Left)  // from left
            {
              hdist = textRect.Left - pt.X;
            }
            else if (pt.X > textRect.Right)   // from right
            {
              hdist = textRect.Right - pt.X;
            }
            else    // vertically aligned
            {
              vdist = textRect.Top - pt.Y;
            }
          }
          else if (pt.Y > textRect.Bottom)   // from above
          {
            vdist = textRect.Bottom - pt.Y - (textRect.Height / 2);
            if (pt.X < textRect.Left)  // from left
            {
              hdist = textRect.Left - pt.X;
            }
            else if (pt.X > textRect.Right)   // from right
            {
              hdist = textRect.Right - pt.X;
            }
            else    // vertically aligned
            {
              vdist = textRect.Bottom - pt.Y;
            }
          }

          // A zero vdist means the line centre lies within the text's vertical range, so no
          // direction line is drawn.
          if (vdist != 0)
          {
            var lst = new List<PointF>() { pt, new PointF(pt.X, pt.Y + vdist) };
            lst.Add(new PointF(pt.X + hdist, pt.Y + vdist));

            textDirectingLine = lst.ToArray();
          }
        }
      }
    }

    private void DrawLine(
      GcGraphics g,
      PointF leaderLinesHatStart,
      PointF leaderLinesBodyStart,
      PointF leaderLinesOffsetStart, 
      PointF leaderLinesHatEnd, 
      PointF leaderLinesBodyEnd,
      PointF leaderLinesOffsetEnd,
      TextLayout textLayout,
      RectangleF textRect,
      RectangleF extentRect,
      PointF[] textDirectingLine,
      LineEndingStyle startStyle,
      LineEndingStyle endStyle,
      float lineEndingsSize)
    {
      float a = Opacity;
      var clr = DocumentUtilities.WithAlpha(a, Color);
      var lec = DocumentUtilities.WithAlpha(a, LineEndingsFillColor);
      float lw = LineWidth;
      IPath CaptionClip = null;

      if (textLayout != null)
      {
        // The text is drawn before the clip is pushed, so the clip does not cut the caption
        // itself.
        g.DrawTextLayout(textLayout, textRect.Location);
        CaptionClip = GcGraphicsExt.CreatePath(g);
        CaptionClip.AddRect(extentRect, FigureEnd.Closed);
        CaptionClip.AddRect(textRect, FigureEnd.Closed);
        // With alternate fill, the area inside extentRect but outside textRect is kept. The clip
        // hides any stroke that passes under the caption.
        CaptionClip.SetFillMode(FillMode.Alternate);
        CaptionClip.Close();
      }

      IClipRegion cr = null;
      if (CaptionClip != null)
      {
        cr = g.CreateClipRegion(CaptionClip);
        g.PushClip(cr);
      }

      // The dash pattern is divided by the line width, because DrawPdfLine and DrawLine appear to
      // scale dashes by the width.
      float[] dash = DocumentUtilities.DivideValues(LineDashPattern, lw);

      g.DrawPdfLine(new[] { leaderLinesBodyStart, leaderLinesBodyEnd }, lw, clr, dash, startStyle, endStyle, lec);

      if (lineEndingsSize != 0)
      {
        g.DrawLine(leaderLinesHatStart, leaderLinesOffsetStart, clr, lw, dash);
        g.DrawLine(leaderLinesHatEnd, leaderLinesOffsetEnd, clr, lw, dash);
      }

      if (textDirectingLine != null)
      {
        using (var gp = GcGraphicsExt.CreatePath(g))
        {
          gp.BeginFigure(textDirectingLine[0]);
          for (int i = 1; i < textDirectingLine.Length; i++)
          {
            gp.AddLine(textDirectingLine[i]);
          }
          gp.EndFigure(FigureEnd.Open);
          gp.Close();
          g.DrawPath(gp, clr, lw, dash);
        }
      }

      if (CaptionClip != null)
      {
        // The clip is popped before it is disposed. The path is disposed last because the region
        // was created from it.
        g.PopClip(cr);
        cr.Dispose();
        CaptionClip.Dispose();
      }
    }
    internal override void ClearAppearance()
    {
      // A copy of a referenced annotation, and rich text when building rich text streams is turned
      // off, both keep their existing appearance.
      if (ReferenceAnnotation != null && ReferenceType == AnnotationReferenceType.Reply)
        return;

      if (!EldeRaDocument.BuildRichTextAppearanceStreams && !string.IsNullOrEmpty(RichText))
        return;

      PointF leaderLinesHatStart;
      PointF leaderLinesBodyStart;
      PointF leaderLinesOffsetStart; 
      PointF leaderLinesHatEnd;
      PointF leaderLinesBodyEnd;
      PointF leaderLinesOffsetEnd;
      TextLayout textLayout;
      RectangleF textRect;
      RectangleF extentRect;
      PointF[] textDirectingLine;
      Matrix3x2 matrix;
      LineEndingStyle startStyle;
      LineEndingStyle endStyle;
      float lineEndingsSize;
      float lineWidth;
      float lineEndingsPadding;

      CalculateGeometry(
       Matrix3x2.Identity, 
       Matrix3x2.Identity,
       72f,
       null,
       out matrix,
       out leaderLinesHatStart,
       out leaderLinesBodyStart,
       out leaderLinesOffsetStart, 
       out leaderLinesHatEnd, 
       out leaderLinesBodyEnd,
       out leaderLinesOffsetEnd,
       out textLayout,
       out textRect,
       out extentRect,
       out textDirectingLine,
       out startStyle,
       out endStyle,
       out lineEndingsSize,
       out lineWidth,
       out lineEndingsPadding
       );

      // Bounding rectangle is defined in terms of non-transformed coordinates, so...
      float xMin = float.MaxValue;
      float yMin = float.MaxValue;

      float xMax = float.MinValue;
      float yMax = float.MinValue;

      // Inflating, because min/max point positions are considered as points, 
      // but parts of figure may also extend beyond these points.
      float inflate = lineEndingsPadding;

      void AddLineEndpoint(PointF pt)
      {
        var cpt = matrix.Transform(pt);
        xMin = Math.Min(xMin, cpt.X);
        yMin = Math.Min(yMin, cpt.Y);
        xMax = Math.Max(xMax, cpt.X);
        yMax = Math.Max(yMax, cpt.Y);
      }

      void AddLineEnding(PointF pt, LineEndingStyle st)
      {
        if (st == LineEndingStyle.None)
        {
          AddLineEndpoint(pt);
          return;
        }

        AddLineEndpoint(new PointF(pt.X - inflate, pt.Y - inflate));
        AddLineEndpoint(new PointF(pt.X + inflate, pt.Y - inflate));
        AddLineEndpoint(new PointF(pt.X + inflate, pt.Y + inflate));
        AddLineEndpoint(new PointF(pt.X - inflate, pt.Y + inflate));
      }

      void AddRect(RectangleF rc)
      {
        AddLineEndpoint(new PointF(rc.Left, rc.Top));
        AddLineEndpoint(new PointF(rc.Right, rc.Top));
        AddLineEndpoint(new PointF(rc.Right, rc.Bottom));
        AddLineEndpoint(new PointF(rc.Left, rc.Bottom));
      }

      AddLineEndpoint(leaderLinesHatStart);
      AddLineEndpoint(leaderLinesOffsetStart);
      AddLineEnding(leaderLinesBodyStart, startStyle);

      AddLineEndpoint(leaderLinesHatEnd);
      AddLineEndpoint(leaderLinesOffsetEnd);
      AddLineEnding(leaderLinesBodyEnd, endStyle);

      if (textLayout != null)
      {
        AddRect(textRect);
        AddRect(extentRect);
      }

      if (textDirectingLine != null)
      {
        foreach (var pt in textDirectingLine)
        {
          AddLineEndpoint(pt);
        }
      }

      // Including stroke width, considering it to expand equally in all directions.
      float dx = lineWidth / 2;
      xMin -= dx;
      yMin -= dx;
      xMax += dx;
      yMax += dx;

      // The rectangle is taken from the transformed points, so it is axis-aligned in the space
      // where the annotation is drawn.
      SetRectRaw(RectangleF.FromLTRB(xMin, yMin, xMax, yMax));

      var N = GetNormalAppearance();

      if (N == null)
      {
        N = CreateFormXObjectForRect();
        SetNormalAppearance(N);
      }
      else
      {
        N.SetContent(null, false);
      }

      // Translate the matrix so that 'bounding rectangle origin' becomes drawing origin
      matrix.M31 -= xMin;
      matrix.M32 -= yMin;

      // Apply matrix to the whole contents of the XObject
      N.Graphics.SetTransformInternal(matrix);

      // Draw the shape
      DrawLine(
        N.Graphics,
      leaderLinesHatStart,
      leaderLinesBodyStart,
      leaderLinesOffsetStart, 
      leaderLinesHatEnd, 
      leaderLinesBodyEnd,
      leaderLinesOffsetEnd,
      textLayout,
      textRect,
      extentRect,
      textDirectingLine,
      startStyle,
      endStyle,
      lineEndingsSize
      );
    }

    internal override void OnDraw(
      Page parentPage, 
      GcGraphics g,
      Matrix3x2 baseTransform,
      Matrix3x2 parentTransform)
    {
      // The incoming transform is both folded into the matrix and restored at the end.
      // SetTransformInternal replaces the transform rather than adding to it.
      var parentState = g.Transform;

      Matrix3x2 matrix;
      PointF leaderLinesHatStart;
      PointF leaderLinesBodyStart;
      PointF leaderLinesOffsetStart; 
      PointF leaderLinesHatEnd;
      PointF leaderLinesBodyEnd;
      PointF leaderLinesOffsetEnd;
      TextLayout textLayout;
      RectangleF textRect;
      RectangleF extentRect;
      PointF[] textDirectingLine;
      LineEndingStyle startStyle;
      LineEndingStyle endStyle;
      float lineEndingsSize;
      float lineWidth;
      float lineEndingsPadding;

      CalculateGeometry(
      baseTransform, 
      parentState, 
      g.Resolution,
      parentPage,
      out matrix,
      out leaderLinesHatStart,
      out leaderLinesBodyStart,
      out leaderLinesOffsetStart, 
      out leaderLinesHatEnd, 
      out leaderLinesBodyEnd,
      out leaderLinesOffsetEnd,
      out textLayout,
      out textRect,
      out extentRect,
      out textDirectingLine,
      out startStyle,
      out endStyle,
      out lineEndingsSize,
      out lineWidth,
      out lineEndingsPadding
      );

      g.SetTransformInternal(matrix);

      // Draw the shape
      DrawLine(
        g,
      leaderLinesHatStart,
      leaderLinesBodyStart,
      leaderLinesOffsetStart, 
      leaderLinesHatEnd, 
      leaderLinesBodyEnd,
      leaderLinesOffsetEnd,
      textLayout,
      textRect,
      extentRect,
      textDirectingLine,
      startStyle,
      endStyle,
      lineEndingsSize
      );

      g.Transform = parentState;
    }

#endregion Rendering and Appearance

    #region Api

    /// <summary>
    /// Line start point in 'regular' (i.e. non-PDF) user coordinates (in points, 1/72 of an inch)
    /// relative to page's left top corner.
    /// </summary>
    public PointF Start
    {
      get { return GetPoint(0, true); }
      set
      {
        if (SetPoint(0, value, true))
        {
          InvalidateAppearance();
        }
      }
    }

    /// <summary>
    /// Line start point in PDF user coordinates which may be flipped if page is rotated relative to this coordinate space.
    /// </summary>
    public PointF PdfStart
    {
      get { return GetPoint(0, false); }
      set
      {
        if (SetPoint(0, value, false))
        {
          InvalidateAppearance();
        }
      }
    }

    /// <summary>
    /// Line end point in 'regular' (i.e. non-PDF) user coordinates (in points, 1/72 of an inch)
    /// relative to page's left top corner.
    /// </summary>
    public PointF End
    {
      get { return GetPoint(1, true); }
      set
      {
        if (SetPoint(1, value, true))
        {
          InvalidateAppearance();
        }
      }
    }

    /// <summary>
    /// Line end point in PDF user coordinates which may be flipped if page is rotated relative to this coordinate space.
    /// </summary>
    public PointF PdfEnd
    {
      get { return GetPoint(1, false); }
      set
      {
        if (SetPoint(1, value, false))
        {
          InvalidateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets the width of the line in points.
    /// </summary>
    public float LineWidth
    {
      get { return BorderInfo.Width; }
      set { BorderInfo.Width = value; }
    }

    /// <summary>
    /// Gets or sets the dash pattern of the line.
    /// </summary>
    public float[] LineDashPattern
    {
      get { return BorderInfo.DashPattern; }
      set
      {
        BorderInfo.DashPattern = value;

        // setting border style to solid or dashed depending if dash is set
        BorderInfo.Style = value == null || value.Length == 0 ? BorderStyle.Solid : BorderStyle.Dashed;
      }
    }

    /// <summary>
    /// Gets or sets the type of ending styles for line start point.
    /// </summary>
    public LineEndingStyle LineStartStyle
    {
      get { return GetLineEndingStyle(0); }
      set
      {
        if (SetLineEndingStyle(0, value))
        {
          InvalidateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets the type of ending styles for line end point.
    /// </summary>
    public LineEndingStyle LineEndStyle
    {
      get { return GetLineEndingStyle(1); }
      set
      {
        if (SetLineEndingStyle(1, value))
        {
          InvalidateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets the fill color for line endings.
    /// </summary>
    public Color LineEndingsFillColor
    {
      get { return GetInteriorColor(DefaultFillColor); }
      set
      {
        if (SetInteriorColor(value, DefaultFillColor))
        {
          InvalidateAppearance();
        }
      }
    }

    internal static readonly Color DefaultFillColor = Color.Transparent;

    /// <summary>
    /// Leader line length.
    /// </summary>
    public float LeaderLinesLength
    {
      get { return m_PdfObject.GetFloat(PdfName.Std.LL, 0); }
      set
      {
        if (LeaderLinesLength == value)
        {
          return;
        }

        m_PdfObject.SetFloat(PdfName.Std.LL, value, 0);

        InvalidateAppearance();
      }
    }

    /// <summary>
    /// Leader line extension.
    /// </summary>
    public float LeaderLinesExtension
    {
      get { return m_PdfObject.GetFloat(PdfName.Std.LLE, 0); }
      set
      {
        if (LeaderLinesExtension == value)
        {
          return;
        }

        // A negative leader line length is allowed, because it sets the side. Extension and offset
        // must be zero or more.
        if (value < 0)
          throw new ArgumentException(Strings.CanNotBeNegative);

        m_PdfObject.SetFloat(PdfName.Std.LLE, value, 0);

        InvalidateAppearance();
      }
    }

    /// <summary>
    /// How far from anchor point leader line starts.
    /// </summary>
    public float LeaderLineOffset
    {
      get { return m_PdfObject.GetFloat(PdfName.Std.LLO, 0); }
      set
      {
        if (LeaderLineOffset == value)
        {
          return;
        }

        if (value < 0)
          throw new ArgumentException(Strings.CanNotBeNegative);

        m_PdfObject.SetFloat(PdfName.Std.LLO, value, 0);

        InvalidateAppearance();
      }
    }

    /// <summary>
    /// Gets or sets <see cref="LineAnnotationTextPosition"/>.
    /// </summary>
    public LineAnnotationTextPosition TextPosition
    {
      get 
      {
        // Without Cap set to true, CP is ignored and the position reads as None. A Cap with no CP
        // reads as Inline.
        if (!m_PdfObject.GetBool(PdfName.Std.Cap, false))
        {
          return LineAnnotationTextPosition.None;
        }

        return m_PdfObject.GetEnum(PdfName.Std.CP, LineAnnotationTextPosition.Inline); 
      }
      set
      {
        if (TextPosition == value)
          return;

        // None removes both entries instead of storing a value. Inline is written as the default
        // for CP.
        if (value == LineAnnotationTextPosition.None)
        {
          m_PdfObject.Remove(PdfName.Std.Cap);
          m_PdfObject.Remove(PdfName.Std.CP);
        }
        else
        {
          m_PdfObject.SetBool(PdfName.Std.Cap, true, null);
          m_PdfObject.SetEnumName<LineAnnotationTextPosition>(PdfName.Std.CP, value, LineAnnotationTextPosition.Inline);
        }

        InvalidateAppearance();
      }
    }

    /// <summary>
    /// Gets or sets a caption offset along x-axis relative to line 'anchor points' 
    /// -- offset from midpoints of the line if <see cref="VerticalTextOffset"/> is 0.
    /// </summary>
    public float HorizontalTextOffset
    {
      get { return GetTextOffset(0); }
      set
      {
        if (SetTextOffset(0, value))
        {
          InvalidateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets a caption offset along y-axis relative to line 'anchor points'.
    /// </summary>
    public float VerticalTextOffset
    {
      get { return GetTextOffset(1); }
      set
      {
        if (SetTextOffset(1, value))
        {
          InvalidateAppearance();
        }
      }
    }

    #endregion Api

  }
}
