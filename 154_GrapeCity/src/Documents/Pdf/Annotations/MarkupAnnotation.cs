/*
 * Base class for markup annotations that keeps author, rich text, creation date, subject, reply or
 * group reference and popup link in the annotation dictionary. Most setters read the current value
 * first and return when it is equal, so unchanged values cause no write. A newly created markup
 * annotation takes its author from the USERNAME environment variable and has a transparent default
 * color. The Popup setter maintains a two-way link: the old popup's Parent is cleared and the new
 * popup's Parent is set to this annotation.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Annotations
{
	public abstract class MarkupAnnotation : AnnotationBase
	{
		/// <summary>
		/// Maps ReferenceType to the PDF names R and Group. Reply is passed first, and the
		/// ReferenceType getter also falls back to Reply when RT is missing.
		/// </summary>
		private static readonly EnumNameMap<AnnotationReferenceType> sm_mapRefType = new EnumNameMap<AnnotationReferenceType>
			(AnnotationReferenceType.Reply,
			new Tuple<AnnotationReferenceType, IPdfObject>(AnnotationReferenceType.Reply, PdfName.Std.R),
			new Tuple<AnnotationReferenceType, IPdfObject>(AnnotationReferenceType.Group, PdfName.Std.Group)
			);

		internal MarkupAnnotation(IPdfDict obj)
			: base(obj)
		{
		}

		private protected MarkupAnnotation(PdfName type)
			: base(type)
		{
			// The author T is taken from the process's USERNAME environment variable, which is
			// null where the variable is not defined.
			m_PdfObject.SetStringNotEmpty(PdfName.Std.T, Environment.GetEnvironmentVariable("USERNAME"));
		}

		private protected override Color GetDefaultColor()
		{
			// Markup annotations start with a transparent color; the polygon base replaces it with
			// black in its constructor.
			return Color.Transparent;
		}

		/// <summary>
		/// 标注的用户名，可以是标题栏或pop-up文本中显示的用户名。
		/// </summary>
		public string UserName
		{
			get
			{
				// Passes null as the fallback, so a missing T entry reads as null.
				return m_PdfObject.GetString(PdfName.Std.T,null);
			}
			set
			{
				// Equal values return early so the dictionary is not rewritten.
				if (this.UserName == value)
					return;
				m_PdfObject.SetStringNotEmpty(PdfName.Std.T, value);
			}
		}

		/// <summary>
		/// 标注的不透明度，值为0到1之间，默认为1，表示完全不透明。
		/// </summary>
		public float Opacity
		{
			get
			{
				// Opacity only forwards to the base class's Opacity2 storage.
				return Opacity2;
			}
			set
			{
				Opacity2 = value;
			}
		}

		public string RichText
		{
			get
			{
				return m_PdfObject.GetString(PdfName.Std.RC,null);
			}
			set
			{
				if (this.RichText == value)
					return;
				// RC is written through SetRichTextNotEmpty rather than the plain string setter
				// used for T and Subj.
				m_PdfObject.SetRichTextNotEmpty(PdfName.Std.RC, value);
			}
		}

		public PdfDateTime? CreationDate
		{
			get
			{
				return m_PdfObject.GetPdfDateTime(PdfName.Std.CreationDate);
			}
			set
			{
				// Compares the nullable dates so assigning the current value writes nothing.
				if (CreationDate == value)
					return;
				m_PdfObject.SetPdfDateTime(PdfName.Std.CreationDate, value);
			}
		}

		/// <summary>
		/// 获取或设置标注内容的主题
		/// </summary>
		public string Subject
		{
			get
			{
				return m_PdfObject.GetString(PdfName.Std.Subj,null);
			}
			set
			{
				if (this.Subject == value)
					return;
				m_PdfObject.SetStringNotEmpty(PdfName.Std.Subj, value);
			}
		}

		/// <summary>
		/// 被指定的标注回复或加入到其中的标注。
		/// 注意:不允许在该属性中循环引用标注
		/// </summary>
		public MarkupAnnotation ReferenceAnnotation
		{
			get
			{
				// The IRT entry is resolved through AnnotationBase.Create; a referenced annotation
				// that is not a MarkupAnnotation reads as null because of the as cast.
				return PdfResolveHelpers.GetDictWrapperInline<AnnotationBase, IPdfDict>(m_PdfObject, PdfName.Std.IRT, Doc, AnnotationBase.Create) as MarkupAnnotation;
			}
			set
			{
				if (this.ReferenceAnnotation == value)
					return;
				m_PdfObject.Set(PdfName.Std.IRT, value);
			}
		}

		/// <summary>
		/// 设置标注与被指定的标注之间的关系。默认值Reply
		/// 标注也可以包含在另一个标注中。
		/// </summary>
		public AnnotationReferenceType ReferenceType
		{
			get
			{
				return IPdfDictExt.GetStruct(m_PdfObject, PdfName.Std.RT, sm_mapRefType, AnnotationReferenceType.Reply);
			}
			set
			{
				if (ReferenceType == value)
					return;
				// Compared against the effective value, so setting Reply on an annotation without
				// RT does not add the entry.
				IPdfDictExt.SetStruct(m_PdfObject, PdfName.Std.RT, value, sm_mapRefType);
			}
		}

		/// <summary>
		/// 和这个标注相关的弹出标注，如果没有则为null
		/// </summary>
		public PopupAnnotation Popup
		{
			get
			{
				return PdfResolveHelpers.GetDictWrapperInline<AnnotationBase, IPdfDict>(m_PdfObject, PdfName.Std.Popup, Doc, AnnotationBase.Create) as PopupAnnotation;
			}

			set
			{
				// The old popup is read first so its back link can be cleared before the Popup
				// entry is replaced.
				var popup = Popup;
				if (popup == value)
					return;
				if (popup != null)
					popup.Parent = null;
				m_PdfObject.Set(PdfName.Std.Popup, value);
				// The new popup's Parent is set last, after this annotation already refers to it.
				if (value != null)
					value.Parent = this;
			}
		}

		/// <summary>
		///根据Color的图标中获得的用于构建标注关闭时的图标的颜色和标注的标题栏。
		/// </summary>
		public Color Color
		{
			get
			{
				return this.GetColor();
			}
			set
			{
				// The appearance is invalidated only when SetColor reports that the color changed.
				if (this.SetColor(value))
					InvalidateAppearance();
			}
		}

	}
}
