/*
 * Specializes the base serialization manager for BIFF version 8: it hands the base a new
 * RecordSerializerFactory with the stream and returns a new FormulaFormatter and Biff8ExternalData
 * when asked.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System.IO;

    internal class WorkbookSerializationManager : Biff.SerializationManager
    {
        public WorkbookSerializationManager(Stream stream) : base(new RecordSerializerFactory(), stream)
        {
        }

        internal override Biff.FormulaFormatter CreateFormulaFormatter() =>
            new FormulaFormatter();

        internal override BiffExternalData CreateBiffExternalData() =>
            new ExternalData.Biff8ExternalData();

        /// <summary>
        /// Constant 8, matching the Biff8 namespace of the external-data type created above.
        /// </summary>
        public override int BiffVersion =>
            8;
    }
}
