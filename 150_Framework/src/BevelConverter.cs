/*
 * Converts Bevel values to and from a culture-dependent text form of four fields (color, width,
 * lightness, darkness), and to an InstanceDescriptor that rebuilds a Bevel through its
 * four-argument constructor. Each field is parsed or formatted by the standard converter for Color
 * or int, with the same culture passed to each. Property support lets the four fields be edited
 * one by one, and CreateInstance rebuilds the Bevel from the edited values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using GrapeCity.Framework.Drawing;
using System.Drawing;
using System.Collections;
using System.Globalization;
class BevelConverter:TypeConverter{public override bool CanConvertFrom(ITypeDescriptorContext context,Type sourceType){if(sourceType == typeof(string)){return true;}
return base.CanConvertFrom(context,sourceType);}public override bool CanConvertTo(ITypeDescriptorContext context,Type destinationType){if(destinationType == typeof(InstanceDescriptor)){return true;}
// A blank or whitespace-only string yields null rather than a Bevel, and a null culture falls back
// to the current culture.
return base.CanConvertTo(context,destinationType);}public override object ConvertFrom(ITypeDescriptorContext context,CultureInfo culture,object value){if(value is string){string text = ((String)value).Trim();if(text.Length == 0){return null;}
if(culture == (CultureInfo)null){culture = CultureInfo.CurrentCulture;}
// Only the first character of the list separator splits the text, and exactly four parts must
// result; any other count falls through to the base converter, which rejects strings.
String []parts = text.Split(new char[]{culture.TextInfo.ListSeparator[0]});if(parts.Length == 4){Color color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(context,culture,parts[0]);int width = (int)(int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(context,culture,parts[1]);int lightness = (int)(int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(context,culture,parts[2]);int darkness = (int)(int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(context,culture,parts[3]);return new Bevel(color,width,lightness,darkness);}}
return base.ConvertFrom(context,culture,value);}public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType){if(destinationType == (Type)null){throw new ArgumentNullException();}
if(destinationType == typeof(string) && value is Bevel){Bevel bevel = (Bevel)(object)value;if(culture == (CultureInfo)null){culture = CultureInfo.CurrentCulture;}
// Parts are joined with the separator plus a space, e.g. "Red, 2, 30, 40" when the separator is a
// comma.
String separator = culture.TextInfo.ListSeparator + " ";string []parts = new string[4];parts[0] = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(context,culture,bevel.Color);parts[1] = TypeDescriptor.GetConverter(typeof(int)).ConvertToString(context,culture,bevel.Width);parts[2] = TypeDescriptor.GetConverter(typeof(int)).ConvertToString(context,culture,bevel.Lightness);parts[3] = TypeDescriptor.GetConverter(typeof(int)).ConvertToString(context,culture,bevel.Darkness);return String.Join(separator,parts);}
// The descriptor is returned only if Bevel has a constructor taking Color and three ints;
// otherwise the base converter handles the request.
if(destinationType == typeof(InstanceDescriptor) && value != (Object)null && value is Bevel){Bevel source = (Bevel)(object)value;ConstructorInfo constructor = typeof(Bevel).GetConstructor(new Type[]{typeof(Color),typeof(int),typeof(int),typeof(int)});if(constructor != (ConstructorInfo)null){return new InstanceDescriptor(constructor,new object[]{source.Color,source.Width,source.Lightness,source.Darkness});}}
return base.ConvertTo(context,culture,value,destinationType);}public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,object value,Attribute []attributes){return TypeDescriptor.GetProperties(value,attributes);}public override bool GetPropertiesSupported(ITypeDescriptorContext context){return true;}
/// <summary>
/// When a context is given but carries no property descriptor, instance creation is reported as
/// unsupported.
/// </summary>
public override bool GetCreateInstanceSupported(ITypeDescriptorContext context){if(context != (ITypeDescriptorContext)null && context.PropertyDescriptor == (PropertyDescriptor)null){return false;}
// The dictionary must hold all four keys with Color and int values, or a cast here throws.
return true;}public override object CreateInstance(ITypeDescriptorContext context,IDictionary propertyValues){return new Bevel((Color)propertyValues[(object)"Color"],(int)propertyValues[(object)"Width"],(int)propertyValues[(object)"Lightness"],(int)propertyValues[(object)"Darkness"]);}}
