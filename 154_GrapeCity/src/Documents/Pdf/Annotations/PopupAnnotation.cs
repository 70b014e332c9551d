/*
 * Wraps a popup annotation that belongs to a markup annotation. It exposes the Parent link, the
 * Open flag (false when the entry is missing) and the color. Parent can be set only inside the
 * assembly, and MarkupAnnotation.Popup sets it when it assigns a popup.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
	/// <summary>
	/// pop-up标注是同另一标注相结合来显示信息
	/// pop-up标注指定打开和关闭状态的显示行为
	/// </summary>
	public class PopupAnnotation : AnnotationBase
	{
		internal const bool DefaultOpen = false;

		internal PopupAnnotation(IPdfDict obj) : base(obj)
		{
		}

		public PopupAnnotation() : base(PdfName.Std.Popup)
		{
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return new PopupAnnotation((IPdfDict)null);
		}
		
		/// <summary>
		/// 和这个PopupAnnotation相关的标注，如果没有则返回空
		/// </summary>
		public MarkupAnnotation Parent
		{
			get
			{
				// A parent that resolves to a non-markup annotation reads as null because of the
				// as cast.
				return PdfResolveHelpers.GetDictWrapperInline<AnnotationBase, IPdfDict>(m_PdfObject, PdfName.Std.Parent, Doc, AnnotationBase.Create) as MarkupAnnotation;
			}
			internal set
			{
				m_PdfObject.Set(PdfName.Std.Parent, value);
			}
		}

		/// <summary>
		/// 是否打开PopupAnnotation.打开状态为<see langword="true"/>，关闭状态为<see langword="false"/>
		/// </summary>
		public bool Open
		{
			get
			{
				return m_PdfObject.GetBool(PdfName.Std.Open, DefaultOpen);
			}
			set
			{
				// Setting the current value returns early without writing.
				if (Open == value)
					return;
				m_PdfObject.SetBool(PdfName.Std.Open, value, DefaultOpen);
			}
		}


		/// <summary>
		/// 由Color的色彩配置的，用于构建标注图标和标注关闭时的标注标题栏。
		/// </summary>
		public Color Color
		{
			get
			{
				return this.GetColor();
			}
			set
			{
				// The color is stored without invalidating any appearance, unlike
				// MarkupAnnotation.Color.
				this.SetColor(value);
			}
		}
	}
}
