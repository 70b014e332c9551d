/*
 * Abstract root of the expression tree, whose operations are built from visitors passed to Accept:
 * FormulaWriter for text, NodeCloner for Clone, NodeComparer for Equals and ReferenceShifter for
 * moving references. Parse turns text into a tree and ToString turns it back, and when a base cell
 * is set in R1C1 with arrays involved they shift references in opposite directions, so a round
 * trip returns the same positions.
 */
using GrapeCity.Documents.Excel;
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel.Expressions
{
  public abstract class SyntaxNode : ICloneable
  {
    public abstract IList<SyntaxNode> Children { get; }
    internal abstract void Accept(ISyntaxVisitor visitor);
    public override string ToString()
    {
      return ToString(UnParseContext.Default);
    }
    public virtual string ToString(UnParseContext context)
    {
      FragmentBuilder builder = new FragmentBuilder();
      SyntaxNode node = this;
      int baseRow = context.BaseRow;
      int baseColumn = context.BaseColumn;
      if (context.AllowArrays)
      {
        if (context.IsR1C1)
        {
          if (baseRow != 0 || baseColumn != 0)
          {
            ReferenceShifter shifter = new ReferenceShifter
            {
              RowOffset = -baseRow,
              ColumnOffset = -baseColumn
            };
            // The shift runs on a clone so the caller's tree is left unchanged; the offsets are
            // the negated base, the reverse of the shift Parse applies.
            node = node.Clone();
            node.Accept(shifter);
          }
        }
        // Once arrays are allowed, ToText gets zeros in both notations, not only after the R1C1
        // shift.
        baseRow = 0;
        baseColumn = 0;
      }
      FormulaWriter writer = new FormulaWriter(builder, context);
      node.Accept(writer);
      return builder.ToText(baseRow, baseColumn);
    }
    public static SyntaxNode Parse(string text)
    {
      return Parse(text, ParseContext.Default);
    }
    public static SyntaxNode Parse(string text, ParseContext context)
    {
      if (string.IsNullOrEmpty(text))
      {
        return EmptyNode.Instance;
      }
      FormulaParser parser = new FormulaParser();
      TableItemDetector result;
      int baseRow = context.BaseRow;
      int baseColumn = context.BaseColumn;
      // For array formulas the passed context's base is zeroed before parsing and the original
      // values are kept only in locals, so the context object comes back holding zeros.
      if (context.IsArrayFormula)
      {
        context.BaseColumn = 0;
        context.BaseRow = 0;
      }
      try
      {
        result = parser.Parse(text, context);
      }
      catch(InvalidFormulaException ex)
      {
        throw new ArgumentException(ResourceStrings.ExceptionSyntaxErrorFormula2, ex);
      }
      // A null parser result is reported the same way as a thrown syntax error.
      if (result == null)
      {
        throw new ArgumentException(ResourceStrings.ExceptionSyntaxErrorFormula2);
      }
      SyntaxNode node = result.Node;
      if (context.IsArrayFormula && context.IsR1C1)
      {
        if (baseRow != 0 || baseColumn != 0)
        {
          ReferenceShifter shifter = new ReferenceShifter
          {
            RowOffset = baseRow,
            ColumnOffset = baseColumn
          };
          // Shifting in place is fine here because the tree was just built by the parser.
          node.Accept(shifter);
        }
      }
      return node;
    }
    public override bool Equals(object obj)
    {
      if ((object)this == obj)
      {
        return true;
      }
      SyntaxNode node = (obj as SyntaxNode);
      if (node != null)
      {
        NodeComparer comparer = NodeComparer.GetInstance(this);
        node.Accept(comparer);
        return comparer.IsEqual;
      }
      return false;
    }
    /// <summary>
    /// Every node of the same type hashes alike, which keeps hashes consistent with the
    /// visitor-based Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return GetType().GetHashCode();
    }
    public SyntaxNode Clone()
    {
      NodeCloner cloner = new NodeCloner();
      this.Accept(cloner);
      return cloner.Result;
    }
    object ICloneable.Clone()
    {
      return Clone();
    }
    protected SyntaxNode()
    {
    }
  }
}
