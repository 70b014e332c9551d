/*
 * Declares a three-way logical operator set and a mutable struct that carries the inputs of one
 * cash-flow calculation.
 */
using GrapeCity.Documents.Excel.Expressions;

namespace GrapeCity.Documents.Excel.Functions
{
  internal enum LogicalOperator
  {
    And,
    Or,
    Not
  };

  internal struct CashFlowArgs
  {
    public int Periods;

    public double Payment;

    public double PresentValue;

    public double FutureValue;

    public bool IsEndOfPeriod;
  }
}
