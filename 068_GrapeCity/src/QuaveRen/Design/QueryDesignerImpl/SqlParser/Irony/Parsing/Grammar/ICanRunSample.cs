using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar
{
  // Implemented by grammar classes, that can run a sample, typically small program, and display the compiled form of the program (IL, python bytecode, etc).
  // Used in infrastructire to provide quick ad-hoc tests.
  interface ICanRunSample
  {
    /// <summary>
    /// The result is a single string, so any compiled output must be rendered as text.
    /// </summary>
    string RunSample(RunSampleArgs args);
  }
}
