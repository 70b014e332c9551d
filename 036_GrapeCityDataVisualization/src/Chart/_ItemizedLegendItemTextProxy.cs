/*
 * Bridges the template engine to an itemized legend item. It answers the "$text" token with the
 * item's title wrapped as a data value. It supplies the legend's label format as the default
 * format. It also provides the string formatter, building one from the plot definition's plugin
 * collection when none is passed in.
 */
using GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemizedLegendItemTextProxy : ITokenProxy, IQueryInterface, ITextFormatProxy
    {
        private readonly string _format;

        protected readonly _ItemizedLegendItemDataModel _item;

        protected readonly IStringFormatting _stringFormatting;

        /// <summary>
        /// When no formatter is given, the fallback walks item._legend's definition to its plugin
        /// collection, so the item must already have a legend.
        /// </summary>
        public _ItemizedLegendItemTextProxy(_ItemizedLegendItemDataModel item, string format,
           IStringFormatting stringFormatting = null)
        {
            _item = item;
            _format = format;
            _stringFormatting = stringFormatting != null
              ? stringFormatting
              : _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, item._legend._getDefinition()._plotDefinition._pluginCollection);
        }
        /// <summary>
        /// Only "$text" resolves, and path and index are ignored. Any other token, or a null title,
        /// yields null.
        /// </summary>
        public virtual IValue getTokenValue(string token, string path, double? index =  null)
        {
            if(token == null){ return null; }
            if(token == "$text")
            {
                string title = _item._title();
                if (title != null)
                {
                    return new _DataValueInfo((DataValueType)title, _stringFormatting);
                }
            }
            return null;
        }

        public string _getDefaultFormat(ISyntaxExpression syntaxExpression)
        {
            return this._format;
        }


        public string _getDefaultFormatType()
        {
            return null;
        }

        public IStringFormatting _getStringFormatting()
        {
            return _stringFormatting;
        }

        /// <summary>
        /// Answers only "IQueryInterface" and "ITokenProxy" with itself, even though the class also
        /// implements ITextFormatProxy.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if(name =="IQueryInterface" || name == "ITokenProxy") { return this; }
            return null;
        }
    }
}
