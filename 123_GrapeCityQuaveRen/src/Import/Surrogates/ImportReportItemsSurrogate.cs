/*
 * Reads a collection of report items during import, under an element name that defaults to
 * ReportItems. Each child is read by its own surrogate and then replaced by that surrogate's
 * converted item when it has one. With smart tablix conversion, a Tablix is replaced by a list or
 * table built from it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import.Converters;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.Import.Surrogates
{
    internal class ImportReportItemsSurrogate : CollectionSurrogateBase<ReportItemCollection, ReportItem>
    {
        private const string DefaultElementName = "ReportItems";

        public override string ElementName { get; }

        public ImportReportItemsSurrogate(Manager manager) :
            this(manager, DefaultElementName)
        {
        }

        public ImportReportItemsSurrogate(Manager manager, string elementName) :
            base(manager)
        {
            ElementName = elementName;
        }

        /// <summary>
        /// Returns false when the read result is not a T. It also returns false when an import
        /// surrogate yields no converted T, and item then still holds the value as read.
        /// </summary>
        protected override bool TryReadItem<T>(ManagedXmlReader reader, SurrogateBase surrogate, out T item)
        {
            item = surrogate.Read(reader) as T;
            if (item == null)
                return false;

            IImportSurrogate importItem = surrogate as IImportSurrogate;
            if (importItem != null)
            {
                var convertedItem = importItem.ConvertedItem as T;
                if (convertedItem != null)
                {
                    item = convertedItem;
                    return true;
                }
            }
            else
            {
                // Null import options skip conversion, so the item is kept as read.
                if (Manager.ImportOptions?.TablixOptions.CoversionType == Rdl.Import.TablixConversionType.SmartConvert &&
                    item is Tablix tablix)
                {
                    if (TablixToListConverter.Convert(tablix) is T listObj)
                    {
                        item = listObj;
                        return true;
                    }

                    // The list conversion is tried first. If the table conversion also fails, the
                    // Tablix itself is kept and still accepted.
                    if (TablixToTableConverter.Convert(tablix) is T tableObj)
                    {
                        item = tableObj;
                    }
                    return true;
                }
                return true;
            }
            return false;
        }
    }
}
