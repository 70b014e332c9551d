using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using GrapeCity.Win.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Determines the look of the background.
	/// </summary>
	[TypeConverter(typeof(GradientEffectConverter))]
	[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GradientEffectEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
	[Serializable()]
	public class GradientEffect: ICloneable, ISerializable
	{
		private GradientStyle _style;
		private GradientDirection _direction;
		private Color _startColor = Color.White;
		private Color _endColor = Color.Black;
		private const int _saveVersion = 1;

		/// <summary>
		/// Constructs a new preset, using the default values.
		/// </summary>
		public GradientEffect()
		{
		}
	
		/// <summary>
		/// Constructs a new preset, using the specified values.
		/// </summary>
		/// <param name="style">Specifies the look of the gradient.</param>
		/// <param name="direction">Specifies the direction of the gradient.</param>
		/// <param name="startColor">The color of the gradient start.</param>
		/// <param name="endColor">The color of the gradient end.</param>
		public GradientEffect(GradientStyle style, GradientDirection direction, Color startColor, Color endColor)
		{
			// Fields are assigned directly, so no change events are raised and Color.Empty is kept
			// as given instead of being replaced by White or Black as the setters do.
			_style = style;
			_direction = direction;
			_startColor = startColor;
			_endColor = endColor;
		}

		#region Style
		/// <summary>
		/// Gets or sets the look of the gradient.
		/// </summary>
		/// <value>A <see cref="GradientStyle"/> used to determine the look of the gradient.</value>
		/// <remarks>Default value is <see cref="GradientStyle.Horizontal"/>.</remarks>
		[DefaultValue(typeof(GradientStyle), "Horizontal")]
		[SRDescription("GradientEffect.Style")]
		public GradientStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				// The event is raised only when the value actually differs, so assigning the
				// current value is silent.
				if (value != _style)
				{
					_style = value;
					OnGradientStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion
		#region Direction
		/// <summary>
		/// Gets or sets the direction of the gradient.
		/// </summary>
		/// <value>A <see cref="GradientDirection"/> specifying the direction of the gradient.</value>
		/// <remarks>Default value is <see cref="GradientDirection.NotSet"/>.</remarks>
		[DefaultValue(typeof(GradientDirection), "NotSet")]
		[SRDescription("GradientEffect.Direction")]
		public GradientDirection Direction
		{
			get
			{
				return _direction;
			}
			set
			{
				if (value != _direction)
				{
					_direction = value;
					OnGradientDirectionChanged(EventArgs.Empty);
				}
			}
		}

		internal event EventHandler GradientStyleChanged;
		internal virtual void OnGradientStyleChanged(EventArgs e)
		{
			if (GradientStyleChanged != null)
				GradientStyleChanged(this, e);
		}
		internal event EventHandler GradientDirectionChanged;
		internal virtual void OnGradientDirectionChanged(EventArgs e)
		{
			if (GradientDirectionChanged != null)
				GradientDirectionChanged(this, e);
		}

		#endregion
		#region StartColor
		/// <summary>
		/// Gets or sets the color of the gradient start.
		/// </summary>
		/// <remarks>Default value is <b>White</b>.</remarks>
		[DefaultValue(typeof(Color),"White")]
		[SRDescription("GradientEffect.StartColor")]
		public Color StartColor
		{
			get
			{
				return _startColor;
			}
			set
			{
				// Empty is never stored through this setter; it falls back to White, the field's
				// initial value.
				if (value == Color.Empty)
					value = Color.White;
				// Color equality also compares the name, so a named colour and an unnamed colour
				// with the same ARGB value count as different and raise the event.
				if (value != _startColor)
				{
					_startColor = value;
					OnStartColorChanged(EventArgs.Empty);
				}
			}
		}

		internal event EventHandler StartColorChanged;
		internal virtual void OnStartColorChanged(EventArgs e)
		{
			if (StartColorChanged != null)
				StartColorChanged(this, e);
		}

		#endregion
		#region EndColor
		/// <summary>
		/// Gets or sets the color of the gradient end.
		/// </summary>
		/// <remarks>Default value is <b>Black</b>.</remarks>
		[DefaultValue(typeof(Color),"Black")]
		[SRDescription("GradientEffect.EndColor")]
		public Color EndColor
		{
			get
			{
				return _endColor;
			}
			set
			{
				// Empty falls back to Black, matching the field's initial value.
				if (value == Color.Empty)
					value = Color.Black;
				if (value != _endColor)
				{
					_endColor = value;
					OnEndColorChanged(EventArgs.Empty);
				}
			}
		}

		internal event EventHandler EndColorChanged;
		internal virtual void OnEndColorChanged(EventArgs e)
		{
			if (EndColorChanged != null)
				EndColorChanged(this, e);
		}

		#endregion
		#region Default
		/// <summary>
		/// Used for get the default values.
		/// </summary>
		public static GradientEffect Default
		{
			get
			{
				// A new instance on every read, so callers may change it freely. Its colours stay
				// Empty because the constructor skips the setters' fallback, which makes Visible
				// false.
				return new GradientEffect(GradientStyle.Horizontal, GradientDirection.NotSet, Color.Empty, Color.Empty);
			}
		}
		#endregion

		#region General properties
		internal bool Visible
		{
			get
			{
				// False only when both colours are Empty, which the setters never store. Only the
				// four-argument constructor or deserialization can yield it, as Default does.
				if (!StartColor.Equals(Color.Empty))
					return true;
				if (!EndColor.Equals(Color.Empty))
					return true;
				return false;
			}
		}
		#endregion

		#region Operator overloads
		/// <summary>
		/// Overridden to compare the effects to another object.
		/// </summary>
		/// <param name="obj">The object being compared to this one.</param>
		/// <returns>True if this objects are equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			GradientEffect b = obj as GradientEffect;
			if (b == null)
				return false;
			// Only the four values are compared, not event subscribers; GetHashCode uses the same
			// four values, so equal effects hash alike.
			if (Style != b.Style)
				return false;
			if (Direction != b.Direction)
				return false;
			if (StartColor != b.StartColor)
				return false;
			if (EndColor != b.EndColor)
				return false;
			return true;
		}
		#endregion
		#region ICloneable
		/// <summary>
		/// Creates a new GradientEffect instance with a deep copy of the data of this instance.
		/// </summary>
		/// <returns>A copy of the instance on which the method is called.</returns>
		public object Clone()
		{
			// A shallow copy. The event fields are copied too, so the clone notifies the same
			// handlers as the source. All other fields are values, so changing the clone's
			// properties leaves the source unchanged.
			return base.MemberwiseClone();
		}
		#endregion
		public override int GetHashCode()
		{
			// The hash follows the mutable properties, so an instance must not be changed while it
			// is a key in a hashed collection.
			return this.Style.GetHashCode() ^ this.Direction.GetHashCode() ^ this.StartColor.GetHashCode() ^ this.EndColor.GetHashCode();
		}
		#region Helpers
		/// <summary>
		/// Circular, Rectangular and Elliptical distinguish only Side; every other direction gives
		/// Center. Horizontal, Vertical and both diagonals treat NotSet as Forward. CornerUp and
		/// CornerDown distinguish only Backward. An unknown style gives Horizontal.Forward.
		/// </summary>
		internal static GradientElement GetGradientElement(GradientStyle style, GradientDirection direction)
		{
			switch (style)
			{
				case (GradientStyle.Circular):
					switch (direction)
					{
						case (GradientDirection.Forward):
							return GradientElement.Circular.Center;
						case (GradientDirection.Backward):
							return GradientElement.Circular.Center;
						case (GradientDirection.Center):
							return GradientElement.Circular.Center;
						case (GradientDirection.Side):
							return GradientElement.Circular.Side;
						default:
							return GradientElement.Circular.Center;
					}
				case (GradientStyle.Rectangular):
					switch (direction)
					{
						case (GradientDirection.Forward):
							return GradientElement.Rectangular.Center;
						case (GradientDirection.Backward):
							return GradientElement.Rectangular.Center;
						case (GradientDirection.Center):
							return GradientElement.Rectangular.Center;
						case (GradientDirection.Side):
							return GradientElement.Rectangular.Side;
						default:
							return GradientElement.Rectangular.Center;
					}
				case (GradientStyle.Elliptical):
					switch (direction)
					{
						case (GradientDirection.Forward):
							return GradientElement.Elliptical.Center;
						case (GradientDirection.Backward):
							return GradientElement.Elliptical.Center;
						case (GradientDirection.Center):
							return GradientElement.Elliptical.Center;
						case (GradientDirection.Side):
							return GradientElement.Elliptical.Side;
						default:
							return GradientElement.Elliptical.Center;
					}
				case (GradientStyle.Horizontal):
					switch (direction)
					{
						case (GradientDirection.NotSet):
						case (GradientDirection.Forward):
							return GradientElement.Horizontal.Forward;
						case (GradientDirection.Backward):
							return GradientElement.Horizontal.Backward;
						case (GradientDirection.Center):
							return GradientElement.Horizontal.Center;
						case (GradientDirection.Side):
							return GradientElement.Horizontal.Side;
						default:
							return GradientElement.Horizontal.Forward;
					}
				case (GradientStyle.Vertical):
					switch (direction)
					{
						case (GradientDirection.NotSet):
						case (GradientDirection.Forward):
							return GradientElement.Vertical.Forward;
						case (GradientDirection.Backward):
							return GradientElement.Vertical.Backward;
						case (GradientDirection.Center):
							return GradientElement.Vertical.Center;
						case (GradientDirection.Side):
							return GradientElement.Vertical.Side;
						default:
							return GradientElement.Vertical.Forward;
					}
				case (GradientStyle.DiagonalUp):
					switch (direction)
					{
						case (GradientDirection.NotSet):
						case (GradientDirection.Forward):
							return GradientElement.DiagonalUp.Forward;
						case (GradientDirection.Backward):
							return GradientElement.DiagonalUp.Backward;
						case (GradientDirection.Center):
							return GradientElement.DiagonalUp.Center;
						case (GradientDirection.Side):
							return GradientElement.DiagonalUp.Side;
						default:
							return GradientElement.DiagonalUp.Forward;
					}
				case (GradientStyle.DiagonalDown):
					switch (direction)
					{
						case (GradientDirection.NotSet):
						case (GradientDirection.Forward):
							return GradientElement.DiagonalDown.Forward;
						case (GradientDirection.Backward):
							return GradientElement.DiagonalDown.Backward;
						case (GradientDirection.Center):
							return GradientElement.DiagonalDown.Center;
						case (GradientDirection.Side):
							return GradientElement.DiagonalDown.Side;
						default:
							return GradientElement.DiagonalDown.Forward;
					}
				case (GradientStyle.CornerUp):
					switch (direction)
					{
						case (GradientDirection.NotSet):
						case (GradientDirection.Forward):
						case (GradientDirection.Center):
						case (GradientDirection.Side):
							return GradientElement.CornerUp.Forward;
						case (GradientDirection.Backward):
							return GradientElement.CornerUp.Backward;
						default:
							return GradientElement.CornerUp.Forward;
					}
				case (GradientStyle.CornerDown):
					switch (direction)
					{
						case (GradientDirection.NotSet):
						case (GradientDirection.Forward):
						case (GradientDirection.Center):
						case (GradientDirection.Side):
							return GradientElement.CornerDown.Forward;
						case (GradientDirection.Backward):
							return GradientElement.CornerDown.Backward;
						default:
							return GradientElement.CornerDown.Forward;
					}
				default:
					return GradientElement.Horizontal.Forward;
			}
		}
		#endregion

		#region ISerializable
		// Constructor used in deserialization of the effect
		/// <summary>
		/// The serialization constructor.
		/// </summary>
		/// <param name="info">Used in serialization.</param>
		/// <param name="context">Used in serialization.</param>
		protected GradientEffect(SerializationInfo info, StreamingContext context)
		{
			// GetInt32 throws if the key is absent, so every stored effect must carry it. Fields
			// are set directly, so Empty colours survive and no change events fire.
			int ver = info.GetInt32("GradientEffect_saveVersion"); // Not used yet.
			_startColor = (Color)info.GetValue("_startColor", typeof(Color));
			_endColor = (Color)info.GetValue("_endColor", typeof(Color));
			_direction = (GradientDirection)info.GetValue("_direction", typeof(GradientDirection));
			_style = (GradientStyle)info.GetValue("_style", typeof(GradientStyle));
		}

		/// <summary>
		/// Used by serialization to serialize the object.
		/// </summary>
		/// <param name="info">Used in serialization.</param>
		/// <param name="context">Used in serialization.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the ones read by the deserialization constructor;
			// renaming one makes stored data unreadable.
			info.AddValue("GradientEffect_saveVersion", _saveVersion);
			info.AddValue("_startColor", _startColor);
			info.AddValue("_endColor", _endColor);
			info.AddValue("_direction", _direction);
			info.AddValue("_style", _style);
		}
		#endregion
	}
}
