/*
 * Keeps the settings that say where a reading string goes and how it is produced, and the type
 * converters that let the forms designer show, edit and generate code for those settings.
 * ReadingStringOutput is a value type holding a target object, an output mode and an
 * alphabet-mapping flag; None is its all-default value, and equality compares the target by
 * reference. ReadingStringOutputConverter turns it into a display string or into a constructor
 * call for generated code, and builds new values from designer property values.
 * AlphabetReadingMapEntry pairs a character with its reading and converts to and from text of the
 * form "character, reading" through its own converter. AlphabetReadingMapEntryCollection adds
 * char-based add, insert and remove helpers on top of the generic collection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>振り仮名文字列の出力設定を表す構造体です。</summary>
	[TypeConverter(typeof(ReadingStringOutputConverter))]
	internal struct ReadingStringOutput
	{
		/// <summary>
		/// Stored as object rather than Control, so Target can hold any value while TargetControl
		/// shows only the ones that are controls.
		/// </summary>
		private object _outputTarget;
		private ReadingStringOutputMode _outputMode;
		private bool _enableAlphabetReadingMapping;

		/// <summary>
		/// 設定なしの <see cref="ReadingStringOutput"/> を表します。
		/// </summary>
		public static ReadingStringOutput None
		{
			get
			{
				// A fresh default value: null target, the enum's default mode and mapping off. The
				// string converter compares against this to decide whether to show the "none"
				// text.
				return new ReadingStringOutput();
			}
		}

		/// <summary>
		/// <see cref="ReadingStringOutput"/> の新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="outputTarget">出力先としてのコントロールを指定します。指定しない場合は null を指定します。</param>
		/// <param name="outputMode">振り仮名文字列の出力モードを指定します。</param>
		public ReadingStringOutput(object outputTarget, ReadingStringOutputMode outputMode)
			: this(outputTarget, outputMode, false)
		{
		}

		/// <summary>
		/// <see cref="ReadingStringOutput"/> の新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="outputTarget">出力先としてのコントロールを指定します。指定しない場合は null を指定します。</param>
		/// <param name="outputMode">振り仮名文字列の出力モードを指定します。</param>
		/// <param name="enableAlphabetReadingMapping">
		/// 設定されている場合はアルファベットから読み仮名の独自マッピングを行います。
		/// <c>true</c> はアルファベットから読み仮名の独自マッピングを行います。
		/// <c>false</c> はアルファベットから読み仮名の独自マッピングを行いません。
		/// </param>
		public ReadingStringOutput(object outputTarget, ReadingStringOutputMode outputMode, bool enableAlphabetReadingMapping)
		{
			_outputTarget = outputTarget;
			_outputMode = outputMode;
			_enableAlphabetReadingMapping = enableAlphabetReadingMapping;
		}

		/// <summary>振り仮名文字列の出力先となるコントロールを取得または設定します。</summary>
		[
			SRDescription("ReadingStringOutput.TargetControl"),
			TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ExcludeMeReferenceConverter))
		]
		public Control TargetControl
		{
			get
			{
				// Yields null both when no target is set and when the target is an object that is
				// not a Control, for which Target still returns the object.
				if (null == _outputTarget)
				{
					return null;
				}

				return _outputTarget as Control;
			}
			set
			{
				_outputTarget = value;
			}
		}

		/// <summary>出力先を取得します。</summary>
		[
			Browsable(false)
		]
		public object Target
		{
			get
			{
				return _outputTarget;
			}
			set
			{
				_outputTarget = value;
			}
		}

		/// <summary>振り仮名文字列の出力モードを取得または設定します。</summary>
		[
			SRDescription("ReadingStringOutput.OutputMode")
		]
		public ReadingStringOutputMode OutputMode
		{
			get
			{
				return _outputMode;
			}
			set
			{
				_outputMode = value;
			}
		}

		/// <summary>設定されている場合はアルファベットから読み仮名の独自マッピングを行います。
		/// <c>true</c> はアルファベットから読み仮名の独自マッピングを行います。
		/// <c>false</c> はアルファベットから読み仮名の独自マッピングを行いません。
		/// </summary>
		[
			SRDescription("ReadingStringOutput.EnableAlphabetReadingMapping")
		]
		public bool EnableAlphabetReadingMapping
		{
			get
			{
				return _enableAlphabetReadingMapping;
			}
			set
			{
				_enableAlphabetReadingMapping = value;
			}
		}

		/// <summary>指定したオブジェクトが、<see cref="ReadingStringOutput"/> と等しいかどうかを判定します。</summary>
		/// <param name="obj">この <see cref="ReadingStringOutput"/> と比較するオブジェクトを指定します。</param>
		/// <returns>指定したオブジェクトが、この<see cref="ReadingStringOutput"/> と等しい場合は <c>true</c>、それ以外の場合は <c>false</c> を返します。</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is ReadingStringOutput))
			{
				return false;
			}

			return this == (ReadingStringOutput)obj;
		}

		/// <summary>同じ型の 2 つのインスタンスの値が等しいかどうかを判定します。</summary>
		/// <param name="a"><see cref="ReadingStringOutput"/> のインスタンスを指定します。</param>
		/// <param name="b"><see cref="ReadingStringOutput"/> のインスタンスを指定します。</param>
		/// <returns>等しい場合は <c>true</c>、それ以外の場合は <c>false</c> を返します。</returns>
		public static bool operator ==(ReadingStringOutput a, ReadingStringOutput b)
		{
			// The target is compared as object, so this is reference equality: two values pointing
			// at the same control are equal, while two separately boxed equal values are not.
			return a._outputTarget == b._outputTarget
				&& a.OutputMode == b.OutputMode
				&& a.EnableAlphabetReadingMapping == b.EnableAlphabetReadingMapping;
		}
		/// <summary>同じ型の 2 つのインスタンスの値が等しくないかどうかを判定します。</summary>
		/// <param name="a"><see cref="ReadingStringOutput"/> のインスタンスを指定します。</param>
		/// <param name="b"><see cref="ReadingStringOutput"/> のインスタンスを指定します。</param>
		/// <returns>等しくない場合は <c>true</c>、それ以外の場合は <c>false</c> を返します。</returns>
		public static bool operator !=(ReadingStringOutput a, ReadingStringOutput b)
		{
			return !(a == b);
		}

		/// <summary>現在の <see cref="ReadingStringOutput"/> に対するハッシュコードを返します。</summary>
		/// <returns>この <see cref="ReadingStringOutput"/> に対して算出されたハッシュコードを返します。</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// <see cref="ReadingStringOutput"/> 型のインスタンスを操作するための <see cref="TypeConverter"/> を提供します。
	/// </summary>
	internal class ReadingStringOutputConverter : TypeConverter
	{
		/// <summary>
		/// Supporting InstanceDescriptor lets the designer write this struct into generated code as
		/// a constructor call; supporting string gives the text shown in the property grid.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
			{
				return true;
			}
			if (destType == typeof(string))
			{
				return true;
			}

			return base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor)
				&& value is ReadingStringOutput)
			{
				ReadingStringOutput roOutput = (ReadingStringOutput)value;
				// The descriptor targets the three-argument constructor with TargetControl,
				// OutputMode and the mapping flag; if no matching constructor is found, the method
				// falls through to the base conversion.
				ConstructorInfo constructor = typeof(ReadingStringOutput).GetConstructor(new Type[] { typeof(Control), typeof(ReadingStringOutputMode), typeof(bool) });
				if (constructor != null)
				{
					return new InstanceDescriptor(constructor
						, new object[] { roOutput.TargetControl, roOutput.OutputMode, roOutput.EnableAlphabetReadingMapping});
				}
			}

			if (destinationType == typeof(string)
				&& value is ReadingStringOutput)
			{
				ReadingStringOutput roOutput = (ReadingStringOutput)value;
				// The "none" text is shown for the default value and for any value whose target is
				// missing or not a Control. Otherwise the text is, for example,
				// "[ReadingStringOutput TargetControl=textBox1, OutputMode=<mode>,
				// EnableAlphabetReadingMapping=True]", using the control's Name.
				if (ReadingStringOutput.None == roOutput || null == roOutput.TargetControl)
				{
					return SR.GetString("Ime.NoneReadingStringOutput");
				}

				return "[ReadingStringOutput TargetControl=" + roOutput.TargetControl.Name
					+ ", OutputMode=" + roOutput.OutputMode.ToString()
					+ ", EnableAlphabetReadingMapping=" + roOutput.EnableAlphabetReadingMapping.ToString()
					+ "]";
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Every key must be present with a non-null value for the two value types, because
			// unboxing a null into ReadingStringOutputMode or bool throws a
			// NullReferenceException.
			return new ReadingStringOutput(
				(Control)propertyValues["TargetControl"],
				(ReadingStringOutputMode)propertyValues["OutputMode"],
				(bool)propertyValues["EnableAlphabetReadingMapping"]);
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// The properties are sorted into a fixed order so they always appear as target, mode,
			// flag.
			return TypeDescriptor.GetProperties(value, attributes).Sort(
				new string[]{
					"TargetControl",
					"OutputMode",
					"EnableAlphabetReadingMapping"});
		}
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}

	/// <summary>読み取った文字列が返された時に発生する <see cref="EventArgs" /> クラスです。</summary>
	internal class ResultStringEventArgs : EventArgs
	{
		private string _readString;
		private Control _sourceControl;

		/// <summary>読み仮名文字列を出力するターゲットコントロールを取得します。</summary>
		/// <value><see cref="Control"/> です。</value>
		public Control SourceControl
		{
			get
			{
				return _sourceControl;
			}
		}

		/// <summary>出力された振り仮名の文字列を取得します。</summary>
		public string ReadString
		{
			get
			{
				return _readString;
			}
		}

		/// <summary>
		/// 保持するプロパティを初期化して <see cref="ResultStringEventArgs" /> クラスのインスタンスを作成します。 
		/// </summary>
		/// <param name="sourceControl">読み仮名文字列を出力するターゲットコントロールを指定します。</param>
		/// <param name="readString">出力した振り仮名の文字列を指定します。</param>
		public ResultStringEventArgs(Control sourceControl, string readString)
		{
			_sourceControl = sourceControl;
			_readString = readString;
		}
	}

	/// <summary>
	/// Converts AlphabetReadingMapEntry to and from a single text line and to an InstanceDescriptor
	/// for generated code; ConvertTo and ConvertFrom use the same culture list separator, so the
	/// text round-trips.
	/// </summary>
	internal class AlphabetReadingMapEntryTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string)
				|| base.CanConvertFrom(context, sourceType);
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return typeof(InstanceDescriptor).IsAssignableFrom(destinationType) ||
				base.CanConvertTo(context, destinationType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Surrounding white space is ignored, and a blank string yields null instead of an
				// entry.
				string strText = value.ToString().Trim();
				if (strText.Length == 0)
				{
					return null;
				}
				if (culture == null)
				{
					culture = System.Globalization.CultureInfo.CurrentCulture;
				}

				// The localized null text maps back to the default entry, the same text ConvertTo
				// produces for an entry with no character and no reading.
				if (strText == SR.GetString("Common.NullString"))
				{
					return new AlphabetReadingMapEntry();
				}

				// Only the first character of the culture's list separator is used. With "," the
				// input "A, xyz" splits into "A" and " xyz", giving 'A' and "xyz" after trimming.
				// Any other number of parts, such as a reading that itself contains the separator,
				// falls to the base converter.
				string[] strs = strText.Split(new char[] { culture.TextInfo.ListSeparator[0] });
				if (strs.Length == 2)
				{
					char alphabet = (char)TypeDescriptor.GetConverter(typeof(char)).ConvertFromString(context, culture, strs[0]);
					string reading = strs[1].Trim();
					return new AlphabetReadingMapEntry(alphabet, reading);
				}
			}

			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}


			if (typeof(string) == destinationType
				&& value != null && value is AlphabetReadingMapEntry)
			{
				var entry = (AlphabetReadingMapEntry)value;
				// An entry whose character is '\0' and whose reading is null or empty counts as
				// empty and is shown as the localized null text.
				if (entry.Alphabet == char.MinValue && string.IsNullOrEmpty(entry.Reading))
				{
					return SR.GetString("Common.NullString");
				}
				if (culture == null)
				{
					culture = System.Globalization.CultureInfo.CurrentCulture;
				}

				// Joined with the list separator plus a space, so ('A', "xyz") becomes "A, xyz"
				// under a "," culture; ConvertFrom trims that space off the reading again.
				string strListSep = culture.TextInfo.ListSeparator + " ";
				string[] _val = new string[] { 
					TypeDescriptor.GetConverter(typeof(char)).ConvertToString(context, culture, entry.Alphabet), 
					entry.Reading
				};

				return string.Join(strListSep, _val);
			}

			if (typeof(InstanceDescriptor).IsAssignableFrom(destinationType)
				&& value != null && value is AlphabetReadingMapEntry)
			{
				var entry = (AlphabetReadingMapEntry)value;
				ConstructorInfo constructor =
				   typeof(AlphabetReadingMapEntry).GetConstructor(
					  new Type[] { typeof(char), typeof(string)});
				if (constructor != null)
				{
					return new InstanceDescriptor(constructor,
						new object[] { entry.Alphabet, entry.Reading});
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new AlphabetReadingMapEntry(
				(char)propertyValues["Alphabet"],
				(string)propertyValues["Reading"]);
		}
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Instance creation is refused when a context exists but has no property descriptor;
			// without any context it is allowed.
			if (context != null && context.PropertyDescriptor == null)
			{
				return false;
			}
			return true;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(value, attributes);
		}
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}

	[Serializable, TypeConverter(typeof(AlphabetReadingMapEntryTypeConverter))]
	internal struct AlphabetReadingMapEntry : ISerializable
	{
		private char _alphabet;
		private string _reading;

		public AlphabetReadingMapEntry(char alphabet, string reading)
		{
			this._alphabet = alphabet;
			this._reading = reading;
		}

		/// <summary>
		/// Values are read by name instead of by position, empty or unknown names are skipped, and
		/// a missing value leaves '\0' or an empty string. So a deserialized entry never has a null
		/// reading, whereas the default struct value does.
		/// </summary>
		private AlphabetReadingMapEntry(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			char alphabet = char.MinValue;
			string reading = string.Empty;
			foreach (var entry in info)
			{
				string name = entry.Name;
				if (string.IsNullOrEmpty(name))
				{
					continue;
				}

				if (name == "Alphabet")
				{
					alphabet = Convert.ToChar(entry.Value);
				}
				else if (name == "Reading")
				{
					reading = Convert.ToString(entry.Value);
				}
			}

			this._alphabet = alphabet;
			this._reading = reading;
		}

		public char Alphabet
		{
			get
			{
				return this._alphabet;
			}
			private set
			{
				this._alphabet = value;
			}
		}

		public string Reading
		{
			get
			{
				return this._reading;
			}
			private set
			{
				this._reading = value;
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Alphabet", this._alphabet);
			info.AddValue("Reading", this._reading);
		}
	}

	internal class AlphabetReadingMapEntryCollection : CollectionBase<AlphabetReadingMapEntry>
	{
		public void Remove(char alphabet)
		{
			// Walking backwards keeps RemoveAt from shifting entries that are still to be checked.
			// Every entry with the given character is removed, which matters because Add does not
			// stop duplicates.
			for (int i = this.Count - 1; i >= 0; --i)
			{
				if (this[i].Alphabet == alphabet)
				{
					this.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Wraps the pair in a new entry with no check for an existing entry with the same
		/// character.
		/// </summary>
		public void Add(char alphabet, string reading)
		{
			this.Add(new AlphabetReadingMapEntry(alphabet, reading));
		}
		public void Insert(int index, char alphabet, string reading)
		{
			this.Insert(index, new AlphabetReadingMapEntry(alphabet, reading));
		}
	}
}
