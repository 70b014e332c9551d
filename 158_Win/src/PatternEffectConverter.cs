/*
 * Converts PatternEffect values to and from text for property editing, and to an
 * InstanceDescriptor so a designer can emit a constructor call. ConvertTo joins the style and
 * color with the culture's list separator plus a space, and ConvertFrom splits on that separator's
 * first character, so the two methods must stay in step. GetProperties, CreateInstance and
 * GetCreateInstanceSupported let the value be expanded into Style and Color and rebuilt from
 * edited parts.
 */
using GrapeCity.Win.Common;

/// <summary>
/// PatternEffect型のデータを変換するのに使用されます。
/// </summary>
internal class PatternEffectConverter : MarginsTypeConverterBase
{
	/// <summary>
	/// 指定した型のオブジェクトからこのコンバータに変換できるかどうかを判断します。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <param name="sourceType">変換元の型。</param>
	/// <returns>指定した型のオブジェクトからこのコンバータに変換できる場合は true。それ以外の場合は false。</returns>
	public override bool CanConvertFrom(
		System.ComponentModel.ITypeDescriptorContext context,
		System.Type sourceType)
	{
		// Strings are accepted here because ConvertFrom parses them itself; other source types are
		// left to the base class.
		if (sourceType == typeof(string))
		{
			return true;
		}

		return base.CanConvertFrom(context, sourceType);
	}
	/// <summary>
	/// このコンバータを使用して、指定した値から型に変換します。使用可能な型は、指定した<see cref="System.ComponentModel.ITypeDescriptorContext"/>インスタンスを使用するコンテキストによって異なります。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <param name="culture"><see cref="System.Globalization.CultureInfo"/>を使用します。<see cref="System.Globalization.CultureInfo"/>はオブジェクト変換と共に渡されます。</param>
	/// <param name="value">変換対象オブジェクト。</param>
	/// <returns>
	/// <see cref="System.ComponentModel.TypeConverter"/>を実装するクラスによって異なります。
	/// 変換を実行できない場合は null。
	/// </returns>
	public override object ConvertFrom(
		System.ComponentModel.ITypeDescriptorContext context,
		System.Globalization.CultureInfo culture,
		object value)
	{
		if (value is string)
		{
			// Trimming first means blank or whitespace-only text counts as empty and yields null.
			string strValue = ((string)value).Trim();
			if ((strValue.Length == 0) ||
				(strValue == GrapeCity.Framework.SR<GrapeCity.Win.Common.Resources.CommonResources>.GetString("Common.NullString")))
			{
				return null;
			}

			// The literal "Default" is matched case-sensitively and maps to the shared
			// PatternEffect.Default instance rather than being parsed.
			if (strValue == "Default")
			{
				return PatternEffect.Default;
			}

			if (culture == null)
			{
				culture = System.Globalization.CultureInfo.CurrentCulture;
			}

			// Only the first character of the list separator is used to split, so with a separator
			// of "," the text "S, Red" gives two parts and "S, 255, 0, 0" gives four.
			string[] strItems = strValue.Split(culture.TextInfo.ListSeparator[0]);
			// Two parts means a style plus a single color token, such as a named color or "Empty".
			if (strItems.Length == 2)
			{
				PatternStyle style =
					(PatternStyle)(System.ComponentModel.TypeDescriptor.GetConverter(
					typeof(PatternStyle)).ConvertFromString(context, culture, strItems[0]));

				// With exactly two parts this join returns just the second part.
				string colorStr = string.Join(culture.TextInfo.ListSeparator,
					strItems, 1, strItems.Length - 1);

				System.Drawing.Color color = System.Drawing.Color.Empty;
				// The color converter writes Color.Empty as an empty string and ConvertTo replaces
				// that with "Empty", so this case-insensitive check restores Color.Empty.
				if (colorStr.Trim().ToUpper() == "EMPTY")
				{
					color = System.Drawing.Color.Empty;
				}
				else
				{
					color = (System.Drawing.Color)
						(System.ComponentModel.TypeDescriptor.GetConverter(
						typeof(System.Drawing.Color)).ConvertFromString(context, culture, colorStr));
				}

				return new PatternEffect(style, color);
			}
			else if (strItems.Length == 4)
			{
				PatternStyle style =
					(PatternStyle)(System.ComponentModel.TypeDescriptor.GetConverter(
					typeof(PatternStyle)).ConvertFromString(context, culture, strItems[0]));

				System.Drawing.Color color = System.Drawing.Color.Empty;
				color = System.Drawing.Color.FromArgb(int.Parse(strItems[1]),
					int.Parse(strItems[2]), int.Parse(strItems[3]));

				return new PatternEffect(style, color);
			}
		}

		// Any other part count, or any non-string value, goes to the base converter. Inside the
		// try block only that base call can throw.
		try
		{
			return base.ConvertFrom(context, culture, value);
		}
		catch
		{
			// A string the base class cannot handle is reported as NotSupportedException carrying
			// the text. Non-string failures return null instead.
			if (value is string)
			{
				throw new System.NotSupportedException(
					GrapeCity.Framework.SR<GrapeCity.Win.Common.Resources.CommonResources>.GetString("Common.Exception:TextParseFailedFormat", value.ToString()));
			}

			return null;
		}
	}
	/// <summary>
	/// オブジェクトをこのコンバータで指定した型に変換できるかどうかを判断します。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <param name="destinationType">変換する型を表す型。</param>
	/// <returns>オブジェクトをこのコンバータで指定した型に変換できる場合は true。それ以外の場合は false。</returns>
	public override bool CanConvertTo(
		System.ComponentModel.ITypeDescriptorContext context,
		System.Type destinationType)
	{
		// InstanceDescriptor is also allowed so that designer serialization can rebuild the value
		// through its constructor.
		if (destinationType == typeof(string))
		{
			return true;
		}

		if (destinationType ==
			typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
		{
			return true;
		}

		return base.CanConvertTo(context, destinationType);
	}
	/// <summary>
	/// このコンバータを使用して、指定のコンテキストおよびカルチャ情報を使用して、指定した値オブジェクトから指定した型に変換します。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <param name="culture"><see cref="System.Globalization.CultureInfo"/>を使用します。<see cref="System.Globalization.CultureInfo"/>はオブジェクト変換と共に渡されます。</param>
	/// <param name="value">変換対象オブジェクト。</param>
	/// <param name="destinationType">オブジェクトの変換対象の型。</param>
	/// <returns>変換された型のオブジェクト。</returns>
	public override object ConvertTo(
		System.ComponentModel.ITypeDescriptorContext context,
		System.Globalization.CultureInfo culture,
		object value,
		System.Type destinationType)
	{
		if (destinationType == typeof(string))
		{
			// A null value is written as the localized null text, which ConvertFrom turns back
			// into null.
			if (value == null)
			{
				return GrapeCity.Framework.SR<GrapeCity.Win.Common.Resources.CommonResources>.GetString("Common.NullString");
			}

			// Any non-null value that is not a PatternEffect throws InvalidCastException here.
			PatternEffect bv = (PatternEffect)value;

			if (culture == null)
			{
				culture = System.Globalization.CultureInfo.CurrentCulture;
			}

			// The extra space is harmless on reading because ConvertFrom splits only on the
			// separator character.
			string separator = culture.TextInfo.ListSeparator + " ";
			string[] valueItems =
				{
					System.ComponentModel.TypeDescriptor.GetConverter(
						typeof(PatternStyle)).ConvertToString(context, culture, bv.Style),
					System.ComponentModel.TypeDescriptor.GetConverter(
						typeof(System.Drawing.Color)).ConvertToString(context, culture, bv.Color)
				};
			// An empty color string would leave a trailing separator, so "Empty" is written
			// instead for ConvertFrom to recognize.
			if (valueItems[1].Length == 0)
			{
				valueItems[1] = "Empty";
			}

			return string.Join(separator, valueItems);
		}

		if ((destinationType ==
			typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) &&
			(value != null) &&
			(value is PatternEffect))
		{
			PatternEffect bv = (PatternEffect)value;

			// The descriptor requires a public (PatternStyle, Color) constructor. If that
			// constructor is not found, the method falls through to the base conversion.
			System.Reflection.ConstructorInfo ctor =
				typeof(PatternEffect).GetConstructor(
				new System.Type[]
				{
					typeof(PatternStyle),
					typeof(System.Drawing.Color)
				});

			if (ctor != null)
			{
				return new System.ComponentModel.Design.Serialization.
					InstanceDescriptor(ctor,
					new object[]
					{
						bv.Style,
						bv.Color
					});
			}
		}

		return base.ConvertTo(context, culture, value, destinationType);
	}
	/// <summary>
	/// このオブジェクトがプロパティをサポートするかどうかを判断します。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <returns>常に true。</returns>
	public override bool GetPropertiesSupported(
		System.ComponentModel.ITypeDescriptorContext context)
	{
		return true;
	}
	/// <summary>
	/// プロパティ要素を取得します。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <param name="value">プロパティ要素を取得するオブジェクト。</param>
	/// <param name="attributes">プロパティのフィルターを使用する属性配列。</param>
	/// <returns>
	/// <see cref="System.ComponentModel.PropertyDescriptorCollection"/>。
	/// </returns>
	public override System.ComponentModel.PropertyDescriptorCollection GetProperties(
		System.ComponentModel.ITypeDescriptorContext context,
		object value,
		System.Attribute[] attributes)
	{
		// The PatternEffect properties are sorted so that Style is listed before Color.
		System.ComponentModel.PropertyDescriptorCollection pdc =
			System.ComponentModel.TypeDescriptor.GetProperties(
			typeof(PatternEffect), attributes);

		string[] sortOrder = {
								 "Style",
								 "Color"
							 };
		pdc = pdc.Sort(sortOrder);

		return pdc;
	}
	/// <summary>
	/// 指定したプロパティ セットを使用して、このクラスの新しいインスタンスを作成します。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <param name="propertyValues">プロパティの値の<see cref="System.Collections.IDictionary"/>。</param>
	/// <returns>新しく作成された<see cref="object"/>。</returns>
	public override object CreateInstance(
		System.ComponentModel.ITypeDescriptorContext context,
		System.Collections.IDictionary propertyValues)
	{
		// The dictionary must hold "Style" and "Color" entries of the exact boxed types, because
		// the casts do not convert between types.
		return new PatternEffect(
			(PatternStyle)propertyValues["Style"],
			(System.Drawing.Color)propertyValues["Color"]);
	}
	/// <summary>
	/// このオブジェクトに対して <see cref="System.ComponentModel.TypeConverter.CreateInstance(System.Collections.IDictionary)"/> を呼び出す場合、<see cref="System.ComponentModel.TypeConverter.CreateInstance(System.Collections.IDictionary)"/> メソッドに新しいオブジェクトの値が与えられるかどうかを判断します。
	/// </summary>
	/// <param name="context">書式コンテキスト。</param>
	/// <returns>新しいインスタンスの作成がサポートされる場合は true。それ以外の場合は false。</returns>
	public override bool GetCreateInstanceSupported(
		System.ComponentModel.ITypeDescriptorContext context)
	{
		// The decision is delegated to a helper inherited from the base class.
		return CanGetCreateInstanceSupported(context);
	}
}
