/*
 * Holds the two inputs for evaluating one expression: a map from sheet-prefixed cell addresses to
 * report nodes, and the root node that cell references are resolved against.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
  internal class EvalScope
  {
    private ReportNode _root;
    private Dictionary<string, ReportNode> _cells;

    public ReportNode Root
    {
      get { return _root; }
      private set { _root = value; }
    }

    public Dictionary<string, ReportNode> Cells
    {
      get { return _cells; }
      private set { _cells = value; }
    }

    public EvalScope(Dictionary<string, ReportNode> cells, ReportNode root)
    {
      Cells = cells;
      Root = root;
    }
  }
}
