/*
 * Ten alignment codes, implicitly valued 0 through 9 to match the digit in each name.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum Alignment {
        Option0,
        Option1,
        Option2,
        Option3,
        Option4,
        Option5,
        Option6,
        Option7,
        Option8,
        Option9
    }
}
