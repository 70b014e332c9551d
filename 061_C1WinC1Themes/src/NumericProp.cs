/*
 * Adds optional minimum and maximum bounds to a numeric theme property. Typed reading and writing
 * of numbers is left to subclasses through ReadValue and WriteValue. The bounds take part in the
 * inherited serialization: reset clears them, reading fills them, and writing skips any bound
 * equal to default(T). AssignAttrsFrom copies the bounds only between properties of the same
 * numeric type.
 */
using System;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class NumericProp<T> : ThemeProp<T> where T: struct
	{
		private T m_MinValue;
		private T m_MaxValue;
		protected const string c_propMinValue = "MinValue";
		protected const string c_propMaxValue = "MaxValue";


		protected override void SerializeReset()
		{
			m_MinValue = default(T);
			m_MaxValue = default(T);
			base.SerializeReset();
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propMinValue:
					m_MinValue = ReadValue(serializer);
					break;
				case c_propMaxValue:
					m_MaxValue = ReadValue(serializer);
					break;
				case c_propValue:
					Value = ReadValue(serializer);
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// A bound equal to default(T), e.g. 0 for int, counts as unset and is not written; on
			// reading it stays at the reset value, so it still round-trips.
			if (m_MinValue.Equals(default(T)) == false)
				WriteValue(serializer, c_propMinValue, m_MinValue);
			if (m_MaxValue.Equals(default(T)) == false)
				WriteValue(serializer, c_propMaxValue, m_MaxValue);
			// Only an explicitly specified value is written here, through the subclass's
			// WriteValue.
			if (IsValueConst)
				WriteValue(serializer, c_propValue, m_Value);
			base.SerializeWrite(serializer);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);
			var x = source as NumericProp<T>;
			if (x != null)
			{
				m_MinValue = x.m_MinValue;
				m_MaxValue = x.m_MaxValue;
			}
		}

		protected abstract void WriteValue(Serializer serializer, string valueName, T value);

		protected abstract T ReadValue(Serializer serializer);

		/// <summary>
		/// The bounds are stored, serialized and copied, but nothing in this class applies them to
		/// Value.
		/// </summary>
		public T MinValue { get { return m_MinValue; } set { m_MinValue = value; } }


		public T MaxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
	}
}
