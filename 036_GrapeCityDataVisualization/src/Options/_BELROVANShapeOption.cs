/*
 * Holds a shape's content string and two numeric lists, shapeScale and labelCenter. The
 * constructor sets defaults and then, if JSON is given, passes the instance to
 * _KnockoutHelper.JsonToModel together with strictMode.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _BELROVANShapeOption : _Option, IGCESShapeOption
    {
        private string _content;
        private List<double> _shapeScale;
        private List<double> _labelCenter;

        [_JsonDeserializerConverterAttribute(typeof(_NumberArrayConverter), new object[] { true })]
        public List<double> labelCenter
        {
            get { return _labelCenter; }
            set
            {
                // A null value is ignored rather than stored, so once a list is set it cannot be
                // cleared through this setter, and the constructor's null assignments leave the
                // field at its initial null.
                if (value != null)
                {
                    // The stored value is whatever ArrayExtension.slice returns for bounds 0 and
                    // 2; shapeScale below treats its input the same way.
                    _labelCenter = ArrayExtension.slice<double>(value, 0, 2);
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_NumberArrayConverter), new object[] { true })]
        public List<double> shapeScale
        {
            get { return _shapeScale; }
            set
            {
                if (value != null)
                {
                    _shapeScale = ArrayExtension.slice<double>(value, 0, 2);
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), new object[] { false })]
        public string content
        {
            get { return _content; }
            set
            {
                if (_content != value)
                {
                    _content = value;
                }
            }
        }

        public _BELROVANShapeOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {

            content = null;
            shapeScale = null;
            labelCenter = null;

            if (option.HasValue)
            {
                _KnockoutHelper.JsonToModel(this, option, strictMode);
            }

        }
    }
}
