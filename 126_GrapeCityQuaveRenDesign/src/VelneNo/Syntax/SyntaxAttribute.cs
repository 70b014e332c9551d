/*
 * Stores a named value at a point in the text and derives its span from the length of the value's
 * string. The Name, Value and Position setters call overridable hooks only on a real change.
 */
using System;
using VelneNo.Common;
using System.Drawing;

namespace VelneNo.Syntax
{
	internal class SyntaxAttribute : ISyntaxAttribute
	{
		protected virtual void OnNameChanged(){}
		protected virtual void OnValueChanged(){}
		
		private string name = string.Empty;
		private object _value = null;
		private Point position = Point.Empty;

		public SyntaxAttribute()
		{
		}

		public SyntaxAttribute(Point position, string name, object value)
		{
			this.position = position;
			this.name = name;
			this._value = value;
		}

		public override string ToString()
		{
			// With an empty name, the default type name is returned instead.
			if (this.name != String.Empty)
				return this.name;
			
			return base.ToString ();
		}

		public virtual string Name
		{
			get{return this.name;}
			
			set
			{
				if (this.name != value)
				{
					this.name = value;
					this.OnNameChanged();
				}
			}
		}

		public virtual object Value
		{
			get{return this._value;}
			
			set
			{
				// Inequality between objects compares references, so an equal but separately boxed
				// value still counts as a change.
				if (this._value != value)
				{
					this._value = value;
					this.OnValueChanged();
				}
			}
		}

		protected virtual void OnPositionChanged(){}

		public virtual Point Position
		{
			get{return this.position;}

			set
			{
				if (this.position != value)
				{
					this.position = value;
					this.OnPositionChanged();
				}
			}
		}
		
		public virtual Point EndPosition
		{
			// The span always stays on one line: position (4,2) with value "abc" gives (7,2), and
			// a null value gives a zero-length span.
			get{return new Point(position.X + (_value != null ? _value.ToString ().Length : 0), position.Y);}
		}

		public virtual IRange Range
		{
			get{return new Common.Range(this.position, this.EndPosition);}
		}
		
		// Methods
		public virtual object Clone()
		{
			// The copy is built through the setters, so each change hook fires on it for every
			// field that differs from the defaults.
			SyntaxAttribute attribute = new SyntaxAttribute();
			attribute.Name = name;
			attribute.Value = this.Value;
			attribute.Position = this.Position;

			return attribute;
		}
	}
}
