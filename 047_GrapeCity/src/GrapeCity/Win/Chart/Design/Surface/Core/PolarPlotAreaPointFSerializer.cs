using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
}
