/*
 * Holds the data label settings for the BELROVAN chart kind: text offset, label shape, placement
 * along each axis, position, angle, and how the connecting line is drawn and styled. The
 * constructor passes null to the base, calls __Initialize to give every field its default, and
 * then hands any supplied JsonElement to __init, so JSON values are applied after the defaults.
 * Each setter writes its field only when the new value differs from the stored one. The shape
 * setter also swaps null for a fresh default shape.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	/** @ignore */
	public partial class _BELROVANDataLabelOption : _DataLabelOption, IGCESDataLabelOption
	{
		private string _offset;

		[_JsonDeserializerConverter(typeof(Chart._StringConverter), true)]
		public string offset
		{
			get { return _offset; }
			set
			{
				if (_offset != value)
				{
					_offset = value;
				}
			}
		}

		/// <summary>
		/// After __Initialize this holds a new _BELROVANShapeOption built from null, so reading
		/// shape right after construction yields an object, not null.
		/// </summary>
		private IGCESShapeOption _shape;

		[_JsonDeserializerConverter(typeof(Chart._OptionConverter), false, "_BELROVANShapeOption")]
		public IGCESShapeOption shape
		{
			get { return _shape; }
			set
			{
				if (_shape != value)
				{
					// A null assignment stores a new default shape, the same kind __Initialize
					// creates, so any shape already held is replaced by a fresh one rather than
					// cleared.
					if (value == null)
						value = new _BELROVANShapeOption(null);
					_shape = value;
				}
			}
		}

		private DataLabelAxisPlacement _yPlacement;

		/// <summary>
		/// The last attribute argument, Far, is the same value __Initialize gives this field.
		/// </summary>
		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(DataLabelAxisPlacement), DataLabelAxisPlacement.Far)]
		public DataLabelAxisPlacement yPlacement
		{
			get { return _yPlacement; }
			set
			{
				if (_yPlacement != value)
				{
					_yPlacement = value;
				}
			}
		}

		private DataLabelAxisPlacement _xPlacement;

		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(DataLabelAxisPlacement), DataLabelAxisPlacement.Far)]
		public DataLabelAxisPlacement xPlacement
		{
			get { return _xPlacement; }
			set
			{
				if (_xPlacement != value)
				{
					_xPlacement = value;
				}
			}
		}

		private BELROVANPosition _position;

		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(BELROVANPosition), BELROVANPosition.Outside)]
		public BELROVANPosition position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					_position = value;
				}
			}
		}

		private DataLabelAngleType _angle;

		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(DataLabelAngleType), DataLabelAngleType.PerpendicularToY)]
		public DataLabelAngleType angle
		{
			get { return _angle; }
			set
			{
				if (_angle != value)
				{
					_angle = value;
				}
			}
		}

		private ConnectingLineType _connectingLineType;

		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(ConnectingLineType), ConnectingLineType.Always)]
		public ConnectingLineType connectingLineType
		{
			get { return _connectingLineType; }
			set
			{
				if (_connectingLineType != value)
				{
					_connectingLineType = value;
				}
			}
		}

		private IStyleOption _connectingLineStyle;

		[_JsonDeserializerConverter(typeof(_LineStyleOptionConverter), true)]
		public IStyleOption connectingLineStyle
		{
			get { return _connectingLineStyle; }
			set
			{
				if (_connectingLineStyle != value)
				{
					_connectingLineStyle = value;
				}
			}
		}

		/// <summary>
		/// The enum defaults set here match the last argument of each property's converter
		/// attribute, so keep the two in step when changing either; only the offset and the
		/// connecting line style start as null.
		/// </summary>
		private void __Initialize(Chart._Void @void = null)
		{
			this._offset = null;
			this._shape = new _BELROVANShapeOption(null);
			this._yPlacement = DataLabelAxisPlacement.Far;
			this._xPlacement = DataLabelAxisPlacement.Far;
			this._position = BELROVANPosition.Outside;
			this._angle = DataLabelAngleType.PerpendicularToY;
			this._connectingLineType = ConnectingLineType.Always;
			this._connectingLineStyle = default(IStyleOption);
		}

		/// <summary>
		/// The base receives null rather than option, so within this constructor the JSON reaches
		/// only __init, and only after the defaults exist.
		/// </summary>
		public _BELROVANDataLabelOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
		{
			__Initialize();
			if (option != null)
				this.__init(option, strictMode);
		}
	}
}
