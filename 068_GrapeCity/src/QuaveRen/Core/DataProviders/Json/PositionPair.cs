/*
 * Mutable row and column integer pair, zeroed by default.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Json {
    internal struct PositionPair {
        public int Row;
        public int Column;
    }
}
