/*
 * Lets a user-defined worksheet function compute its result asynchronously. The engine enters
 * through the explicit FunctionCallInfo.EvaluateWithContext, which collects the arguments into a
 * plain object array the same way CustomFunction does for synchronous functions, then calls the
 * subclass's EvaluateAsync. If the returned task has already finished, its value goes to the
 * callback and is returned at once. Otherwise a continuation reports the value, or #CALC for any
 * unsuccessful task, through the callback later, while the current pass is marked Busy.
 */
using System;
using System.Threading.Tasks;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
  public abstract class AsyncCustomFunction : CustomFunction, FunctionCallInfo
  {
    protected abstract Task<object> EvaluateAsync(object[] arguments, ICalcContext context);

    /// <summary>
    /// Re-implements the interface member so the engine sees this function as asynchronous,
    /// replacing the base class's answer of false.
    /// </summary>
    bool FunctionCallInfo.IsAsync => true;

    protected AsyncCustomFunction(string name, FunctionValueType result)
      : this(name, result, (Parameter[]) null)
    {
    }

    protected AsyncCustomFunction(string name, FunctionValueType result, Parameter[] parameters)
      : this(name, (string) null, result, parameters)
    {
    }

    protected AsyncCustomFunction(
      string name,
      string description,
      FunctionValueType result,
      Parameter[] parameters)
      : base(name, description, result, parameters)
    {
      // Reference-accepting parameters are rejected, so every argument reaching EvaluateAsync is a
      // resolved value; a null array or null entries pass the check.
      if (parameters == null)
        return;
      foreach (Parameter parameter in parameters)
      {
        if (parameter != null && parameter.AcceptReference)
          throw new ArgumentException(CellMessages.AsyncCustomFunctionCannotUseReference);
      }
    }

    /// <summary>
    /// Sealed so subclasses implement only EvaluateAsync; any synchronous call through Evaluate
    /// yields null.
    /// </summary>
    public sealed override object Evaluate(object[] arguments, ICalcContext context) => (object) null;

    CalcReferenceBase FunctionCallInfo.EvaluateWithContext(EvalContext context, ArgumentReader reader, CalcCallback callback)
    {
      // StartEvaluation returns a value only when the task finished synchronously and callbacks
      // are enabled, and null otherwise, which ToCalcResult stores as a boxed null.
      object result = this.StartEvaluation(context, reader, callback);
      return this.ToCalcResult(result, context.Context);
    }

    private object StartEvaluation(EvalContext context, ArgumentReader reader, CalcCallback callback)
    {
      object[] objArray = new object[reader.Count];
      for (int index = 0; index < reader.Count; ++index)
      {
        if (index >= this.ParameterSet.Items.Length)
        {
          CalcReferenceBase argument = reader.EvaluateAt(context, index);
          if (argument != null)
            objArray[index] = argument.GetObject();
        }
        else if (!reader.IsPending(index))
        {
          objArray[index] = this.ParameterSet.Items[index].Value;
          if (objArray[index] is CalcValue)
            objArray[index] = ((CalcValue) objArray[index]).ToObject(reader.Settings);
        }
        else
        {
          switch (this.ParameterSet.Items[index].Type)
          {
            case ArgumentValueFlags.Number:
              objArray[index] = reader.GetNumberAt(context, index);
              continue;
            case ArgumentValueFlags.Text:
              objArray[index] = reader.GetTextAt(context, index);
              continue;
            case ArgumentValueFlags.Logical:
              objArray[index] = reader.GetLogicalAt(context, index);
              continue;
            case ArgumentValueFlags.Element:
              objArray[index] = reader.GetScalarAt(context, index).ToObject(reader.Settings);
              continue;
            case ArgumentValueFlags.Text | ArgumentValueFlags.Number:
              break;
          }
          CalcReferenceBase argument = reader.EvaluateAt(context, index);
          if (argument != null)
          {
            Operand operand = this.ParameterSet.Items[index];
            if (operand.IsOptional && ((object) argument is MultiAreaReference || argument.RefKind == ReferenceKind2.Reference))
              objArray[index] = (object) new CalcReference(argument);
            else if (operand.IsDefault)
              objArray[index] = argument.GetRawValue();
            else
              objArray[index] = argument.GetObject();
          }
        }
      }
      // With the callback disabled, the arguments are still read, but the function body never
      // starts.
      if (!callback.IsEnabled)
        return (object) null;
      Task<object> task = this.EvaluateAsync(objArray, (ICalcContext) new CalcContextAdapter(context));
      // A task that is already finished, such as one from Task.FromResult, is reported right away
      // and its value returned, so no Busy state is set.
      if (task.IsCompleted)
      {
        CalcReferenceBase completed = this.ToCalcResult(task.Result, context.Context);
        callback.OnCalculated(completed);
        return task.Result;
      }
      // Copied into a local so the continuation uses the settings taken at call time instead of
      // reading the context later.
      CalcContext2 calcSettings = context.Context;
      task.ContinueWith((Action<Task<object>>) (r =>
      {
        // Faulted or cancelled tasks are reported as #CALC instead of rethrowing inside the
        // continuation.
        if (r.Status == TaskStatus.RanToCompletion)
          callback.OnCalculated(this.ToCalcResult(r.Result, calcSettings));
        else
          callback.OnCalculated(this.ToCalcResult((object) CalcError.Calc, calcSettings));
      }));
      // The caller sees Busy for this pass; the real value arrives later through OnCalculated.
      callback.OnCompleted();
      context.Error = CalcError.Busy;
      return (object) null;
    }
  }
}
