/*
 * Date parser factory; each create call returns a new _DateParser instance.
 */
using DataVisualization.models;

namespace DataVisualization.plugins
{
    class _DateParserPlugin : IDateParserPlugin
    {
        public IDateParser create()
        {
            return new _DateParser();
        }
    }
}
