// The report scheduler plug-in's namespace, which the till summary task imports and takes nothing
// from; that plug-in is not in the tree.
namespace Valtatia.PcsServicePlugins.ReportScheduler
{
}
