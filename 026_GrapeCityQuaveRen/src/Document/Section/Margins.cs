/*
 * Stores four page margins in inches and exposes them through properties in a selectable unit,
 * converting with DrawCanvas on every get and set. Setters reject values that convert to a
 * negative inch amount and raise Changed only after storing. Save and Load use integer twips for
 * document versions below 3 and raw inch floats otherwise, so both must be given the same
 * fileVersion.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class Margins : ICloneable
	{
		public Margins()
		{ }
		public Margins(float left, float top, float right, float bottom)
		{
			// The m_puUnits initializer runs before this body, so these arguments are always read
			// in the default Inches unit; Clone relies on this when it passes the stored inch
			// values.
			float fx = DrawCanvas.ConvertUnitsToInchesX(m_puUnits, left);
			if (fx < 0.0f)
				throw new ArgumentException("Left margin value must be greater than 0");
			m_fLeft = fx;

			fx = DrawCanvas.ConvertUnitsToInchesY(m_puUnits, top);
			if (fx < 0.0f)
				throw new ArgumentException("Top margin value must be greater than 0");
			m_fTop = fx;
			
			fx = DrawCanvas.ConvertUnitsToInchesX(m_puUnits, right);
			if (fx < 0.0f)
				throw new ArgumentException("Right margin value must be greater than 0");
			m_fRight = fx;

			fx = DrawCanvas.ConvertUnitsToInchesY(m_puUnits, bottom);
			if (fx < 0.0f)
				throw new ArgumentException("Bottom margin value must be greater than 0");
			m_fBottom = fx;
		}
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		/// <returns></returns>
		internal bool Save(BinaryWriter writer , short fileVersion)
		{
			// Twips are 1/1440 inch rounded to whole numbers, e.g. 0.75 in is written as 1080.
			if (fileVersion < 3)
			{
				writer.Write(Globals.InchesToTwipsX(m_fLeft));
				writer.Write(Globals.InchesToTwipsY(m_fTop));
				writer.Write(Globals.InchesToTwipsX(m_fRight));
				writer.Write(Globals.InchesToTwipsY(m_fBottom));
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
		
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		/// <returns></returns>
		internal bool Load(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// TwipsToInches rounds to four decimals, so 1080 reads back as 0.75; margins saved
				// this way keep only whole-twip precision.
				m_fLeft = Globals.TwipsToInchesX(reader.ReadInt32());
				m_fTop = Globals.TwipsToInchesY(reader.ReadInt32());
				m_fRight = Globals.TwipsToInchesX(reader.ReadInt32());
				m_fBottom = Globals.TwipsToInchesY(reader.ReadInt32());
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

		[DefaultValue(typeof(Units), "Inches")]
		internal Units Units
		{
			get { return m_puUnits; }
			set 
			{ 
				// Changing the unit leaves the stored inch values alone; only what the getters
				// return and how the setters read input changes.
				m_puUnits = value;
				this.RaiseChanged();
			}
		}

		private Units m_puUnits = Units.Inches;//default

		[DefaultValue(1f)]
		public float Left
		{
			get { return DrawCanvas.ConvertInchesToUnitsX(m_puUnits, m_fLeft);}
			set
			{
				// Conversion and check happen before the field is written, so a rejected value
				// leaves the margin unchanged and raises no Changed.
				float fx = DrawCanvas.ConvertUnitsToInchesX(m_puUnits, value);
				if (fx < 0.0f)
					throw new ArgumentException("Left margin value must be greater than 0");
				m_fLeft = fx;
				this.RaiseChanged();
			}
		}
		[DefaultValue(1f)]
		public float Top
		{
			get { return DrawCanvas.ConvertInchesToUnitsY(m_puUnits,m_fTop); }
			set
			{
				float fx = DrawCanvas.ConvertUnitsToInchesY(m_puUnits, value);
				if (fx < 0.0f)
					throw new ArgumentException("Top margin value must be greater than 0");
				m_fTop = fx;
				this.RaiseChanged();
			}
		}
		[DefaultValue(1f)]
		public float Right
		{
			get { return DrawCanvas.ConvertInchesToUnitsX(m_puUnits,m_fRight); } 
			set
			{
				float fx = DrawCanvas.ConvertUnitsToInchesX(m_puUnits, value);
				if (fx < 0.0f)
					throw new ArgumentException("Right margin value must be greater than 0");
				m_fRight = fx;
				this.RaiseChanged();
			}
		}
		[DefaultValue(1f)]
		public float Bottom
		{
			get { return DrawCanvas.ConvertInchesToUnitsY(m_puUnits,m_fBottom); }
			set
			{
				float fx = DrawCanvas.ConvertUnitsToInchesY(m_puUnits,value);
				if (fx < 0.0f)
					throw new ArgumentException("Bottom margin value must be greater than 0");
				m_fBottom = fx;
				this.RaiseChanged();
			}
		}

		#region Events

		public event EventHandler Changed;

		private void RaiseChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// Backing values are always in inches and default to 1 inch each.
		/// </summary>
		private float m_fLeft = 1.0f;
		private float m_fTop = 1.0f;
		private float m_fRight = 1.0f;
		private float m_fBottom = 1.0f;

		/// <returns></returns>
		public object Clone()
		{
			// Copying the unit through the field after construction makes the copy report the same
			// values as the original without raising Changed; subscribers to Changed are not
			// carried over.
			return new Margins(m_fLeft, m_fTop, m_fRight, m_fBottom) { m_puUnits = m_puUnits };
		}

		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			Margins objMrgns = obj as Margins;
			// Comparison is exact on the stored inch floats plus the unit, so the same margins
			// held under different units compare unequal.
			return objMrgns != null
				&& m_fLeft == objMrgns.m_fLeft
				&& m_fTop == objMrgns.m_fTop
				&& m_fRight == objMrgns.m_fRight
				&& m_fBottom == objMrgns.m_fBottom
				&& m_puUnits == objMrgns.m_puUnits;
		}
	}
}
