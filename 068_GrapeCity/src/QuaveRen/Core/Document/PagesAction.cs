/*
 * Kinds of page list change: add, insert, remove or clear.
 */
namespace GrapeCity.QuaveRen.Core.Document {
    internal enum PagesAction {
        Add,
        Insert,
        Remove,
        Clear
    }
}
