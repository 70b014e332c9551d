/*
 * Serializes option objects to JSON. _canConvert accepts every IOption except five classes in a
 * fixed list of names, and _writeJson then either writes the option's raw option value directly
 * or, when there is none, writes its members one by one.
 */
#nullable enable

using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultOptionJsonSerializerConverter : _BaseJsonSerializerConverter
    {
        public static readonly _DefaultOptionJsonSerializerConverter _defaultConverter = new _DefaultOptionJsonSerializerConverter();

        public override bool _canConvert(object value)
        {
            if (value is IOption option)
            {
                // The match is by class name, so these five types are refused here even though
                // they implement IOption.
                switch (value.GetType().GetClassName())
                {
                    // filter classes in hard code
                    case "_Color":
                    case "_AreaStyle":
                    case "_BinOption":
                    case "_FontOption":
                    case "_SnapOption":
                        return false;
                }

                return true;
            }

            return false;
        }

        public override void _writeJson(IJsonWriter jsonWriter, object value, IJsonSerializerContext context)
        {
            var dest = value as IOption;
            var destrawOption = dest.option();
            // A raw option takes precedence and is written whole, skipping the member walk.
            if (destrawOption != null)
            {
                jsonWriter._writeValue(destrawOption);
                return;
            }

            _writeObjectMembers(jsonWriter, dest, context);
        }
    }
}
