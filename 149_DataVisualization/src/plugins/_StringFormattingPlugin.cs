/*
 * String formatting factory; each create call returns a new _StringFormatting.
 */
namespace DataVisualization.plugins
{
    class _StringFormattingPlugin : IStringFormattingPlugin
    {
        public models.IStringFormatting create()
        {
            return new models._StringFormatting();
        }
    }
}
