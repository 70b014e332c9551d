
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
}
