/*
 * Defines one test that decides whether a project code element is collected.
 */
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
    internal interface ICodeElementFilter
    {
        bool MatchFilter(CodeElement codeElement);
    }
}
