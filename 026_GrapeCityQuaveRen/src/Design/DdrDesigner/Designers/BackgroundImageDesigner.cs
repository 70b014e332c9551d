/*
 * Wraps the background-image part of a report style so that its four members can be edited as a
 * group of expression properties. Each constructor ends in CreateShadowProperties, which copies
 * Source, Value, MIMEType and BackgroundRepeat from Style.BackgroundImage into fields and
 * registers one property per member with its converter and editor attributes. The getters return
 * those copies, so later changes to the style do not show through them. StyleParentPropertyName
 * ties the edited members back to the style's BackgroundImage member.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ImageValueEditors;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using Container = GrapeCity.QuaveRen.PageReportModel.Container;
	internal sealed class BackgroundImageDesigner : ExpandableStyleDesigner, IBackgroundImage
	{
		private ImageSource _source;
		private ExpressionInfo _value;
		private ExpressionInfo _mimeType;
		private ExpressionInfo _backgroundRepeat;

		public ImageSource Source
		{
			get { return _source; }
		}

		public ExpressionInfo Value
		{
			get { return _value; }
		}

		public ExpressionInfo MIMEType
		{
			get { return _mimeType; }
		}

		public ExpressionInfo BackgroundRepeat
		{
			get { return _backgroundRepeat; }
		}

		/// <summary>
		/// Descriptor returned by AddProperty for Source; the descriptors for the other three
		/// members are not kept.
		/// </summary>
		public PropertyDescriptor SourceProperty { get; private set; }

		public BackgroundImageDesigner(Style style)
			: base(style)
		{
			CreateShadowProperties();
		}

		public BackgroundImageDesigner(ExpressionInfo value)
			: base(new Style())
		{
			// The member is set before CreateShadowProperties so that the copied fields and
			// registered properties pick it up; the other three members keep whatever a new Style
			// gives them.
			Style.BackgroundImage.Value = value;
			CreateShadowProperties();
		}

		public BackgroundImageDesigner(ImageSource source, ExpressionInfo value, ExpressionInfo mimeType, ExpressionInfo backgroundRepeat)
			: base(new Style())
		{
			Style.BackgroundImage.Source = source;
			Style.BackgroundImage.Value = value;
			Style.BackgroundImage.MIMEType = mimeType;
			Style.BackgroundImage.BackgroundRepeat = backgroundRepeat;
			CreateShadowProperties();
		}

		private void CreateShadowProperties()
		{
			_source = Style.BackgroundImage.Source;
			_value = Style.BackgroundImage.Value;
			_mimeType = Style.BackgroundImage.MIMEType;
			_backgroundRepeat = Style.BackgroundImage.BackgroundRepeat;
			// Source is typed as an ImageSource expression and shown through a converter built on
			// NullableEnumConverter.
			SourceProperty = AddProperty<BackgroundImageDesigner>(this, s => s.Source,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(ImageSource)),
				Attributes.Get<TypeConverterAttribute>(typeof(BackgroundImageSourceConverter<NullableEnumConverter>)),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			// Value gets an image visualizer attribute that carries the listed designer and report
			// item types.
			AddProperty<BackgroundImageDesigner>(this, s => s.Value,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleBackgroundImageValueExpressionInfoConverter>)),
				Attributes.Get<System.Type[], ImageVisualizerAttribute>(new System.Type[]
				{
					typeof(StyleTypedDesigner), typeof(TextBox), typeof(CheckBox), typeof(Shape), typeof(Container)
				}),
				Attributes.Get<EditorAttribute>(typeof(BackgroundImageValueTypeEditor)));
			AddProperty<BackgroundImageDesigner>(this, s => s.MIMEType,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<MimeTypeExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			AddProperty<BackgroundImageDesigner>(this, s => s.BackgroundRepeat,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Tools.Enums.BackgroundRepeat)),
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<EnumExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
		}

		/// <summary>
		/// The base GetParentPropertyName returns this for every property, so all four members map
		/// under BackgroundImage.
		/// </summary>
		public override string StyleParentPropertyName
		{
			get { return "BackgroundImage"; }
		}

		/// <summary>
		/// XOR makes the hash independent of member order. A null Value, MIMEType or
		/// BackgroundRepeat is replaced by a fixed literal, so nulls hash consistently with Equals,
		/// where two nulls compare equal.
		/// </summary>
		public override int GetHashCode()
		{
			return Source.GetHashCode() ^ (Value ?? "\"\"").GetHashCode()
				^ (MIMEType ?? "\"\"").GetHashCode() ^ (BackgroundRepeat ?? "\"\"").GetHashCode();
		}

		/// <summary>
		/// Any IBackgroundImage can compare equal, not just this class. Source must be non-null and
		/// the other members may be null, in which case they equal only a null member.
		/// </summary>
		public override bool Equals(object obj)
		{
			var that = obj as IBackgroundImage;
			if (that == null)
			{
				return false;
			}

			return Source.Equals(that.Source)
				&& object.Equals(Value, that.Value)
				&& object.Equals(MIMEType, that.MIMEType)
				&& object.Equals(BackgroundRepeat, that.BackgroundRepeat);
		}
	}
}
