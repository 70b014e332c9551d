/*
 * Implemented by containers whose export cache can be reset on demand.
 */
namespace GrapeCity.Drawing{
    interface IMediaContainer
    {
        void ResetExportCache();
    }
}
