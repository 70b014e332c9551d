/*
 * Wraps a PDF link annotation dictionary and exposes its destination, action, highlighting mode
 * and border. It draws the border frame in one of two ways: into the normal appearance form
 * (ClearAppearance) or straight onto a page's graphics (OnDraw). Both drawing paths return early
 * when the border has no visible color, so such a link produces no drawn output. SaveBorder copies
 * the border's color into the annotation color after the base class saves the border.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
	internal class LinkAnnotation : AnnotationBase
	{
		internal LinkAnnotation(IPdfDict obj)
			: base(obj)
		{
		}

		public LinkAnnotation()
			: base(PdfName.Std.Link)
		{
			// A new link gets a Border array of three zeros. In the PDF Border array [horizontal
			// radius, vertical radius, width], this means no corner rounding and zero width.
			m_PdfObject.Set(PdfName.Std.Border, new PdfArray(PdfNumber.Std.V0, PdfNumber.Std.V0, PdfNumber.Std.V0));
			// The initial color comes from the virtual GetDefaultColor, so a derived override
			// decides the starting color.
			SetColor(GetDefaultColor());
		}

		/// <summary>
		/// Chains to the parameterless constructor so the border and color defaults are written
		/// before Rect and Dest are assigned.
		/// </summary>
		public LinkAnnotation(RectangleF rect, DestinationBase dest)
			: this()
		{
			Rect = rect;
			Dest = dest;
		}

		/// <summary>
		/// Same chaining as the destination overload, but this one stores an action under the A
		/// entry instead of a Dest entry.
		/// </summary>
		public LinkAnnotation(RectangleF rect, ActionBase action)
			: this()
		{
			Rect = rect;
			Action = action;
		}

		private protected override void SaveBorder()
		{
			base.SaveBorder();
			#region PdfItemxBorder
			// After the base writes the border, the annotation color is reset to
			// Border.ColorInternal so the two stay in step.
			SetColor(Border.ColorInternal);
			#endregion PdfItemxBorder
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			// Merging starts from a wrapper of the same type over a null dictionary.
			return new LinkAnnotation((IPdfDict)null);
		}
		
		internal override void ClearAppearance()
		{
			#region PdfItemxBorderAppearance
			// Without a visible border color the existing appearance is left as it is and nothing
			// is regenerated.
			if (!Border.HasVisibleColor(null))
				return;
			// An existing normal appearance form is reused with its content cleared; otherwise a
			// new form sized to the annotation rect is created and attached.
			var formXObject= GetNormalAppearance();
			if (formXObject == null)
			{
				formXObject = CreateFormXObjectForRect();
				SetNormalAppearance(formXObject);
			}
			else
				formXObject.SetContent(null, false);
			// The identity matrix is used because the frame is drawn in the form's own
			// coordinates, filling its Bounds.
			GcGraphicsExt.DrawBorderFrame(formXObject.Graphics, formXObject.Bounds, System.Numerics.Matrix3x2.Identity, Border);
			#endregion PdfItemxBorderAppearance
		}

		internal override void OnDraw(Page page, GcGraphics g, System.Numerics.Matrix3x2 matrix, System.Numerics.Matrix3x2 pageMatrix)
		{
			#region PdfItemxBorder
			if (!Border.HasVisibleColor(null))
				return;
			// PdfRect is flipped into the page's drawing coordinates; the caller's matrix is then
			// applied by DrawBorderFrame.
			var rect = DocumentUtilities.FlipRectForPage(page, this.PdfRect);
			GcGraphicsExt.DrawBorderFrame(g, rect, matrix, Border);
			#endregion PdfItemxBorder
		}

		/// <summary>
		/// 链接的目标。
		/// </summary>
		public DestinationBase Dest
		{
			get
			{
				// Dest is resolved from any PDF object through DestinationBase.FromPdfObject,
				// while Action below accepts only a dictionary.
				return PdfResolveHelpers.GetDictWrapperInline<DestinationBase, IPdfObject>(m_PdfObject, PdfName.Std.Dest, Doc, DestinationBase.FromPdfObject);
			}
			set
			{
				m_PdfObject.Set(PdfName.Std.Dest, value);
			}
		}

		/// <summary>
		/// 链接的动作，可以获取链接的url
		/// </summary>
		public ActionBase Action
		{
			get
			{
				return PdfResolveHelpers.GetDictWrapperInline<ActionBase, IPdfDict>(m_PdfObject, PdfName.Std.A, Doc, ActionBase.FromDictionary);
			}
			set
			{
				m_PdfObject.Set(PdfName.Std.A, value);
			}
		}

		/// <summary>
		/// 激活链接可视指示的方式。该属性可以设置为：
		/// <see cref="GrapeCity.Documents.Pdf.Annotations.HighlightingMode.None"/>、<see cref="GrapeCity.Documents.Pdf.Annotations.HighlightingMode.Invert"/>、<see cref="GrapeCity.Documents.Pdf.Annotations.HighlightingMode.Outline"/>、<see cref="GrapeCity.Documents.Pdf.Annotations.HighlightingMode.Push"/>。
		/// </summary>
		public HighlightingMode Highlighting
		{
			get
			{
				return GetHighlightingMode();
			}
			set
			{
				SetHighlightingMode(value);
			}
		}

		/// <summary>
		/// 链接边框显示方式的描述对象。
		/// 当没有设置Border的Color或Color为Empty时，链接边框不会被生成任何显示内容，
		/// 此时链接的Border与设置为BorderStyle.None的效果相同；
		/// 当链接边框的Color不为空时，链接边框按照Border的配置生成显示内容。
		/// </summary>
		public Border Border
		{
			get
			{
				// Border is an alias for BorderInfo, so reads and writes go through the base
				// class's border handling.
				return BorderInfo;
			}
			set
			{
				BorderInfo = value;
			}
		}
	}
}
