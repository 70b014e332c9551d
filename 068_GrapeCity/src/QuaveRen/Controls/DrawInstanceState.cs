/*
 * Drawing progress states, from NotInitialized (0, the default) through Continued (5).
 */
namespace GrapeCity.QuaveRen.Controls {
    internal enum DrawInstanceState {
        NotInitialized,
        Started,
        Complete,
        UnFinished,
        JustFinished,
        Continued
    }
}
