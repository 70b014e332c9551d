/*
 * Describes a content stream operator by its name, position and operand count, and wraps that
 * description in an operation whose Description and IsSame are built from it. OperatorInfo is an
 * immutable value whose Equals compares all three fields. OperationProcessOperator.IsSame relies
 * on that comparison once the base comparison has passed.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Operators;

namespace GrapeCity.Documents.Pdf.Parser
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal struct OperatorInfo : IEquatable<OperatorInfo>
  {
    public readonly string Name;

    public readonly PdfOperatorPosition Position;

    public readonly int OperandCount;


    public OperatorInfo(string name, PdfOperatorPosition position, int operandCount)
    {
      Name = name;
      Position = position;
      OperandCount = operandCount;
    }

    public override string ToString()
    {
      return string.Format(Strings.ParserOperatorInfoMask, Position, Name, OperandCount);
    }

    /// <summary>
    /// Two infos are equal only when the name (ordinal string equality), the position and the
    /// operand count all match.
    /// </summary>
    public bool Equals(OperatorInfo other)
    {
      return 
        Name == other.Name && 
        Position == other.Position &&
        OperandCount == other.OperandCount;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class OperationProcessOperator : OperationBase
  {
    internal OperationProcessOperator()
    {
    }

    public OperationProcessOperator(string operatorName, PdfOperatorPosition operatorPosition, int operandCount)
    {
      Operator = new OperatorInfo(operatorName, operatorPosition, operandCount);
    }

    [XmlAttribute("Operator")]
    public OperatorInfo Operator;

    public override string Description
    {
      get
      {
        return string.Format(Strings.ParserProcessOperator, Operator);
      }
    }

    /// <summary>
    /// Returns true only when the base comparison passes, other is also an
    /// OperationProcessOperator, and both carry equal OperatorInfo values; any other operation type
    /// gives false.
    /// </summary>
    public override bool IsSame(OperationBase other)
    {
      if(base.IsSame(other))
      {
        if (other is OperationProcessOperator o)
        {
          return Operator.Equals(o.Operator);
        }
      }
      return false;
    }
  }
}
