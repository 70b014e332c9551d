/*
 * Describes one content stream operator by name, position and operand count, and wraps that
 * description in a trace operation for an operator being processed. OperatorInfo is a value type
 * whose typed equality compares all three fields. The operator log entries and this operation both
 * rely on that equality when they decide whether two records are the same. The operation's
 * Description and the operator's ToString both produce their text through format strings from
 * Strings.
 */
namespace GrapeCity.Documents.Pdf.Parser
{
    using GrapeCity.Documents.Pdf.Log;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Operators;
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents pdf operator.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct OperatorInfo : IEquatable<OperatorInfo>
    {
        /// <summary>
        /// Operator name.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Operator position.
        /// </summary>
        public readonly PdfOperatorPosition Position;

        /// <summary>
        /// Operands count.
        /// </summary>
        public readonly int OperandCount;

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="name">Operator name.</param>
        /// <param name="position">Operator position.</param>
        /// <param name="operandCount">Operands count.</param>
        public OperatorInfo(string name, PdfOperatorPosition position, int operandCount)
        {
            Name = name;
            Position = position;
            OperandCount = operandCount;
        }

        public override string ToString()
        { 
            // Position is passed as the first format argument, then Name, then OperandCount, so
            // the format string sets how they appear in the text.
            return string.Format(Strings.OperatorInfoFormat, Position, Name, OperandCount);
        }

        public bool Equals(OperatorInfo other)
        { 
            // Name uses string ==, which is ordinal and case-sensitive, and two null names count
            // as equal.
            return Name == other.Name && Position == other.Position && OperandCount == other.OperandCount;
        }
    }

    /// <summary>
    /// Represents the page operator processing operation.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OperationProcessOperator : OperationBase
    {
        /// <summary>
        /// Serialized as the XML attribute named Operator.
        /// </summary>
        [XmlAttribute("Operator")]
        public OperatorInfo Operator;

        /// <summary>
        /// Leaves Operator at its default value, which has a null Name and an OperandCount of zero.
        /// </summary>
        internal OperationProcessOperator() : base() { }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="operatorName">Operator name.</param>
        /// <param name="operatorPosition">Operator position.</param>
        /// <param name="operandCount">Operands count.</param>
        public OperationProcessOperator(string operatorName, PdfOperatorPosition operatorPosition, int operandCount) : base()
        {
            Operator = new OperatorInfo(operatorName, operatorPosition, operandCount);
        }

        /// <summary>
        /// Operator is formatted through its ToString override, so the description carries the
        /// operator's position, name and operand count.
        /// </summary>
        public override string Description => string.Format(Strings.TraceOperationProcessesOperatorFormat, Operator);

        public override bool IsSame(OperationBase other)
        {
            if (base.IsSame(other))
            {
                var otherOperation = other as OperationProcessOperator;
                if (otherOperation != null)
                {
                    return this.Operator.Equals(otherOperation.Operator);
                }
            }
            // Also reached when other is a different operation type.
            return false;
        }
    }
}
