/*
 * TryCompile returns success as a bool and hands back the assembly and compilation results through
 * out parameters. enableDebug defaults to false.
 */
using System.Collections.Generic;
using System.Reflection;
using GrapeCity.QuaveRen.Core.Scripting;

namespace GrapeCity.QuaveRen
{
  internal interface IScriptCompiler
  {
    bool TryCompile(Language language, string sourceCode, string[] references, out Assembly assembly, out IEnumerable<CompilationResult> compilationResults, bool enableDebug = false);
  }
}
