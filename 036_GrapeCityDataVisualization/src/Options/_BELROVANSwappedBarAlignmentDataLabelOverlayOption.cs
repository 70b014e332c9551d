/*
 * Holds the settings for a swapped-bar data label placed by alignment: offset, vertical and
 * horizontal alignment, angle, shape and connecting line style. The constructor assigns the
 * defaults VAlign.Top and SwapBarHAlign.Auto, with everything else null. Only afterwards does it
 * apply the optional JsonElement through _KnockoutHelper.JsonToModel, so the JSON step comes after
 * the defaults. Each setter stores the incoming value as is, with no validation or change.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BELROVANSwappedBarAlignmentDataLabelOverlayOption : _DataLabelOption, IGCESSwappedBarAlignmentDataLabelOption
    {
        private string _offset;
        private VAlign _vAlign;
        private SwapBarHAlign _hAlign;
        private double? _angle;
        private DataLabelShapeType? _shape;
        private IStyleOption _connectingLineStyle;

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), new object[] { true, typeof(DataLabelShapeType) })]
        public DataLabelShapeType? shape
        {
            get { return _shape; }
            set
            {
                if (_shape != value)
                {
                    _shape = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), new object[] { true })]
        public double? angle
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

        /// <summary>
        /// The VAlign.Top attribute argument matches the default set in the constructor; hAlign
        /// below pairs SwapBarHAlign.Auto the same way.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), new object[] { true, typeof(VAlign), VAlign.Top })]
        public VAlign vAlign
        {
            get { return _vAlign; }
            set
            {
                if (_vAlign != value)
                {
                    _vAlign = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), new object[] { true, typeof(SwapBarHAlign), SwapBarHAlign.Auto })]
        public SwapBarHAlign hAlign
        {
            get { return _hAlign; }
            set
            {
                if (_hAlign != value)
                {
                    _hAlign = value;
                }
            }
        }

        /// <summary>
        /// offset is held as a string, and its converter gets the flag false, unlike the true flag
        /// that every other property in this class passes.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), new object[] { false })]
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

        [_JsonDeserializerConverterAttribute(typeof(_LineStyleOptionConverter), new object[] { true })]
        public IStyleOption connectingLineStyle
        {
            get { return _connectingLineStyle; }
            set
            {
                // Comparison through object is by reference: two distinct style objects are
                // treated as different even when their contents are equal.
                if ((object)_connectingLineStyle != (object)value)
                {
                    _connectingLineStyle = value;
                }
            }
        }

        /// <summary>
        /// strictMode goes both to the base constructor and to JsonToModel, while option goes only
        /// to JsonToModel.
        /// </summary>
        public _BELROVANSwappedBarAlignmentDataLabelOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {

            offset = null;
            vAlign = VAlign.Top;
            hAlign = SwapBarHAlign.Auto;
            angle = null;
            shape = null;
            connectingLineStyle = null;

            if (option.HasValue)
            {
                _KnockoutHelper.JsonToModel(this, option, strictMode);
            }

        }
    }
}
