namespace GrapeCity.QuaveRen.Chart.Core.Maps
{
    using GrapeCity.QuaveRen.Chart.Core;
    using GrapeCity.QuaveRen.Chart.Core.Objects;
    using GrapeCity.QuaveRen.Chart.Core.Compatibility;
    using GrapeCity.QuaveRen.Chart.Core.Errors;
}
