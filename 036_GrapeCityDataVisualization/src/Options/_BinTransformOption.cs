/*
 * Describes a bin transform, whose type is fixed to TransformType.Bin. It carries a nested bin
 * option, the name of the input field and an output name. The nested option may be set to null,
 * but field and outputAs reject null with OptionError once they hold a value. Defaults are written
 * before any JSON element is deserialized into the instance.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options
{
    public partial class _BinTransformOption : _TransformOption, IBinTransformOption, ITransformOption, IOption
    {
        private IBinOption _bin;
        private string _field;
        private string _outputAs;

        [_JsonDeserializerConverter(typeof(_BinOptionConverter), false)]
        public IBinOption bin
        {
            get { return _bin; }
            set
            {
                // The _bin == null test makes the assignment run whenever nothing is stored, even
                // when value is also null; otherwise only a different reference replaces it.
                if (_bin == null || !object.ReferenceEquals(_bin, value))
                {
                    if (value != null)
                    {
                        _bin = value;
                    }
                    else
                    {
                        _bin = null;
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string field
        {
            get { return _field; }
            set
            {
                // Null throws only when it differs from the current value. On a fresh instance
                // field is null, so field = null does nothing, but after field = "price" the same
                // assignment throws InvalidType.
                if (_field != value)
                {
                    var tmpValue = value;
                    if (tmpValue != null)
                    {
                        _field = tmpValue;
                    }
                    else
                    {
                        throw new OptionError(ErrorCode.InvalidType);
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string outputAs
        {
            get { return _outputAs; }
            set
            {
                // Same null rule as field: null throws only once outputAs holds a non-null string.
                if (_outputAs != value)
                {
                    var tmpValue = value;
                    if (tmpValue != null)
                    {
                        _outputAs = tmpValue;
                    }
                    else
                    {
                        throw new OptionError(ErrorCode.InvalidType);
                    }
                }
            }
        }

        public _BinTransformOption(JsonElement? option = default(JsonElement?), bool? strictMode = default(bool?)) : base(null, strictMode)
        {
            // The transform type is set before the defaults and before deserialization, so it is
            // already Bin while the option is read.
            type = TransformType.Bin;

            _bin = null;
            _field = null;
            _outputAs = null;

            if (option != null)
            {
                _JsonDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
