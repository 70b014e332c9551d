/*
 * Compile-time page pool settings; const values are copied into each use at build time.
 */
namespace GrapeCity.QuaveRen.Core.Document {
    internal static class PagePoolConstants {
        public const double DefaultFillFactor = 0.7;
        public const int MaxPages = 1000000;
        public const int DefaultPagePoolSize = 100;
    }
}
