/*
 * Builds a band converter for Crystal formula fields: a new detail band plus the given message
 * logger and formula field definitions.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal sealed class CrystalFormulaConverter : BandConverter
    {
        public CrystalFormulaConverter(IImportMessageLogger messageLogger, FormulaFieldDefinitions formulaFields)
        {
            _band = new DetailBand();
            _messageLogger = messageLogger;
            _formulaFields = formulaFields;
        }
    }
}
