/*
 * Holds four page margins, stored internally in inches whatever unit is selected. The public Left,
 * Top, Right and Bottom properties convert between the selected Units and inches through cb on
 * every get and set. Setters reject values whose inch form is negative and raise Changed after
 * each successful set or unit change. Save and Load write and read the stored inch values in left,
 * top, right, bottom order: as twips through cc for file versions below 3, and as raw floats from
 * version 3 on.
 */
using System;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class Margins : ICloneable			
	{
		/// <summary>
		/// Stored margins are always in inches, and a new instance starts at 1 on each side.
		/// </summary>
		private float m_fLeft = 1;
		private float m_fTop = 1;
		private float m_fRight = 1;
		private float m_fBottom = 1;
		/// <summary>
		/// This only affects how the public properties convert values; changing it leaves the
		/// stored inch values untouched.
		/// </summary>
		private Units m_puUnits = Units.Inches;
		public Margins()
		{
		}

		/// <summary>
		/// Creates a new instance of Margins with specified values
		/// </summary>
		/// <param name="left">Left margin</param>
		/// <param name="top">Top margin</param>
		/// <param name="right">Right margin</param>
		/// <param name="bottom">Bottom margin</param>
		public Margins(float left, float top, float right, float bottom)
		{
			// m_puUnits still holds its initializer value Units.Inches here, so the arguments are
			// read as inches.
			float x = cb.ConvertUnitsToInchesX(m_puUnits, left);
			if ( x < 0 )
				throw new ArgumentException("Left margin value must be greater than 0");
			m_fLeft = x;
			x = cb.ConvertUnitsToInchesY(m_puUnits, top);
			if ( x < 0 )
				throw new ArgumentException("Top margin value must be greater than 0");
			m_fTop = x;
			x = cb.ConvertUnitsToInchesX(m_puUnits, right);
			if ( x < 0 )
				throw new ArgumentException("Right margin value must be greater than 0");
			m_fRight = x;
			x = cb.ConvertUnitsToInchesY(m_puUnits, bottom);
			if ( x < 0 )
				throw new ArgumentException("Bottom margin value must be greater than 0");
			m_fBottom = x;
		}

		/// <summary>
		/// This must stay in step with Load: same field order and same fileVersion cut-off. For
		/// example, version 2 takes the twips branch and version 3 the float branch.
		/// </summary>
		internal bool Save(BinaryWriter writer, short fileVersion)
		{
			if (fileVersion < 3)
			{
				writer.Write(cc.InchesToTwipsX(m_fLeft));
				writer.Write(cc.InchesToTwipsY(m_fTop));
				writer.Write(cc.InchesToTwipsX(m_fRight));
				writer.Write(cc.InchesToTwipsY(m_fBottom));
			}
			else
			{
				writer.Write(m_fLeft);
				writer.Write(m_fTop);
				writer.Write(m_fRight);
				writer.Write(m_fBottom);
			}
			return true;
		}

		internal bool Load(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// Each old-format value is read as a 32-bit integer of twips and converted back to
				// inches.
				m_fLeft   = cc.TwipsToInchesX(reader.ReadInt32());
				m_fTop    = cc.TwipsToInchesY(reader.ReadInt32());
				m_fRight  = cc.TwipsToInchesX(reader.ReadInt32());
				m_fBottom = cc.TwipsToInchesY(reader.ReadInt32());
			}
			else
			{
				m_fLeft = reader.ReadSingle();
				m_fTop = reader.ReadSingle();
				m_fRight = reader.ReadSingle();
				m_fBottom = reader.ReadSingle();
			}
			return true;
		}

		[DefaultValue(Units.Inches)]
		internal Units Units
		{
			get { return m_puUnits; }
			// Raises Changed because every reported margin value may now differ, even though the
			// stored inches do not.
			set { m_puUnits = value; RaiseChanged(); }
		}

		/// <summary>
		/// Gets or sets left margin
		/// </summary>
		[DefaultValue((float)1)]
		public float Left
		{
			get {return cb.ConvertInchesToUnitsX(m_puUnits, m_fLeft);}
			set
			{
				float x = cb.ConvertUnitsToInchesX(m_puUnits, value);
				if ( x < 0 )
					throw new ArgumentException("Left margin value must be greater than 0");
				m_fLeft = x;
				RaiseChanged();
			}
		}

		/// <summary>
		/// Gets or sets top margin
		/// </summary>
		[DefaultValue((float)1)]
		public float Top
		{
			get {return cb.ConvertInchesToUnitsY(m_puUnits, m_fTop);}
			set
			{
				float x = cb.ConvertUnitsToInchesY(m_puUnits, value);
				if ( x < 0 )
					throw new ArgumentException("Top margin value must be greater than 0");
				m_fTop = x;
				RaiseChanged();
			}
		}

		/// <summary>
		/// Gets or sets right margin
		/// </summary>
		[DefaultValue((float)1)]
		public float Right
		{
			get {return cb.ConvertInchesToUnitsX(m_puUnits, m_fRight);}
			set
			{
				float x = cb.ConvertUnitsToInchesX(m_puUnits, value);
				if ( x < 0 )
					throw new ArgumentException("Right margin value must be greater than 0");
				m_fRight = x;
				RaiseChanged();
			}
		}

		/// <summary>
		/// Gets or sets bottom margin
		/// </summary>
		[DefaultValue((float)1)]
		public float Bottom
		{
			get {return cb.ConvertInchesToUnitsY(m_puUnits, m_fBottom);}
			set
			{
				float x = cb.ConvertUnitsToInchesY(m_puUnits, value);
				if ( x < 0 )
					throw new ArgumentException("Bottom margin value must be greater than 0");
				m_fBottom = x;
				RaiseChanged();
			}
		}

		event EventHandler _changed;
		public event EventHandler Changed { add {_changed += value;} remove {_changed -= value;} }
		private void RaiseChanged()
		{
			if(_changed != null)
				_changed(this, EventArgs.Empty);
		}
		public object Clone()
		{
			// The constructor receives inch values and reads them as inches because the clone's
			// units are still the default. Units are copied only afterwards, so the values are not
			// converted twice.
			Margins r = new Margins(m_fLeft, m_fTop, m_fRight, m_fBottom);
			r.m_puUnits = this.m_puUnits;
			return r;
		}
		public override bool Equals(object obj)
		{
			Margins r = obj as Margins;
			if(r != null)
				return m_fLeft == r.m_fLeft && m_fTop == r.m_fTop && m_fRight == r.m_fRight && m_fBottom == r.m_fBottom && m_puUnits == r.m_puUnits;
			return false;
		} 
	}
}
