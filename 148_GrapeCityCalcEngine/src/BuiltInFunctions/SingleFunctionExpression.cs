/*
 * Implements the implicit intersection operator, written '@' in formulas and exported as
 * _xlfn.SINGLE(...). Evaluation reduces a reference to its implicit intersection, a values array
 * through context.AssignValue, and an array-typed rich value to its primitive object. The static
 * EvaluateCore, EvaluateRebuild and Unparse overloads take the argument explicitly, so other
 * expressions can reuse the same logic. Because this expression is the operator itself, it never
 * asks for another one to be added around it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions;

// @ (Argument)
// _xlfn.SINGLE((Argument)
internal sealed class SingleFunctionExpression : OneArgumentFunctionExpression
{
    /// <summary>
    /// The function is looked up once in the static constructor and shared by every instance.
    /// </summary>
    private static Function SingleFunction;

    static SingleFunctionExpression()
    {
      SingleFunction = BuiltInDatas.GetFunction(BuiltinFunction.SINGLE);
    }

    public SingleFunctionExpression(Expression args) : base(SingleFunction, args)
    {
      // The result is never a live array, so the flag inherited from the base constructor is
      // cleared.
      _exprFlags &= ~(ExpressionFlags.LiveArray);
    }

    public SingleFunctionExpression(Expression[] args) : base(SingleFunction, args)
    {
      _exprFlags &= ~(ExpressionFlags.LiveArray);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      EvaluateRebuild(context, Argument, result);
    }

    internal static void EvaluateRebuild(EvaluationContext context, Expression Argument, Value result)
    {
      Argument.EvaluateRebuild(context, result);

      // Only the value types handled below are changed; any other result passes through as the
      // argument produced it.
      switch (result._valueType)
      {
        case ValueType.Object:
          {
            IRichValueArraySupport richValue = result._obj as IRichValueArraySupport;

            if (richValue != null)
            {
              // A Rich value is unwrapped once. Evaluation continues to the Array case only when
              // the inner value is an Array; otherwise the result is left alone.
              switch (richValue.EvaluatedValueType)
              {
                case RichValueValueType.Rich:
                  {
                    richValue = ((IReadonlyPrimitiveValue)richValue).GetObject(context) as IRichValueArraySupport;
                    if (richValue == null || (richValue.EvaluatedValueType != RichValueValueType.Array))
                    {
                      break;
                    }
                    goto case RichValueValueType.Array;
                  }
                case RichValueValueType.Array:
                  {
                    // The rich value is marked Primitive, and its object then replaces the result.
                    richValue.EvaluatedValueType = RichValueValueType.Primitive;
                    result.SetValue(((IReadonlyPrimitiveValue)richValue).GetObject(context), true);
                  }
                  break;
              }
            }
          }
          break;
        case ValueType.Reference:
        case ValueType.AdjustableReference:
          result.ToImplicitIntersectionReference(context);
          break;
        case ValueType.ValuesArray:
          context.AssignValue(result.GetValuesArray(), result);
          break;
      }
    }

    /// <summary>
    /// Returns the primitive object of the value, after unwrapping one Rich layer when the inner
    /// value supports IRichValueArraySupport.
    /// </summary>
    internal static object GetObject(EvaluationContext context, IRichValueArraySupport richValueArraySupport)
    {
      switch (richValueArraySupport.EvaluatedValueType)
      {
        case RichValueValueType.Rich:
          {
            richValueArraySupport = ((IReadonlyPrimitiveValue)richValueArraySupport).GetObject(context) as IRichValueArraySupport;
            if (richValueArraySupport == null)
            {
              break;
            }
            var type = richValueArraySupport.EvaluatedValueType;
            goto case RichValueValueType.Array;
          }
        case RichValueValueType.Array:
          {
            return ((IReadonlyPrimitiveValue)richValueArraySupport).GetObject(context);
          }
      }

      return ((IReadonlyPrimitiveValue)richValueArraySupport).GetObject(context);
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      EvaluateCore(context, Argument, result);
    }

    internal static void EvaluateCore(EvaluationContext context, Expression Argument, Value result)
    {
      Argument.EvaluateCore(context, result, true);

      switch (result._valueType)
      {
        // The referenced range is calculated first, so the intersected cell holds a current value.
        // The reference's own source is used, or the context's source when the reference has none.
        case ValueType.Reference:
        case ValueType.AdjustableReference:
          (result._refSource ?? context._contextRefSource).EnsureCalculated(context, result._row, result._column, result._row2, result._column2);
          result.ToImplicitIntersectionReference(context);
          break;
        case ValueType.ValuesArray:
          context.AssignValue(result.GetValuesArray(), result);
          break;
      }
    }

    protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      Unparse(engine, Argument, sb);
    }

    internal static void Unparse(FormulaEngine engine, Expression Argument, StringBuilder sb)
    {
      // When exporting, the function form is written, e.g. _xlfn.SINGLE(A1:A3); otherwise the
      // prefix form @A1:A3 is written.
      if (engine.IsExporting)
      {
        sb.Append("_xlfn.SINGLE(");
        Argument.Unparse(engine, sb);
        sb.Append(')');
      }
      else
      {
        sb.Append('@');
        Argument.Unparse(engine, sb);
      }
    }

    /// <summary>
    /// Returning false here and returning this in the next method prevent a second '@' from being
    /// wrapped around the operator.
    /// </summary>
    protected internal override bool IsImplicitIntersectionOperatorAdded()
    {
      return false;
    }

    internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
    {
      return this;
    }
}
