/*
 * Size classes stored in a byte, from Small (0) to Huge (3).
 */
namespace GrapeCity.QuaveRen.Core.Document.Support {
    internal enum ResourceKind : byte {
        Small,
        Medium,
        Large,
        Huge
    }
}
