/*
 * One compiler diagnostic, holding its severity, its message and the zero-based line and column
 * where it starts.
 */
namespace GrapeCity.QuaveRen.Core.Scripting
{
    public struct CompilationResult
    {
        public Severity Severity { get; set; }
        public string Message { get; set; }
        public int LineNumber { get; set; }
        public int CharacterNumber { get; set; }
    }
}
