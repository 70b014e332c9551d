using GrapeCity.QuaveRen.Data.Query.Core;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
}
