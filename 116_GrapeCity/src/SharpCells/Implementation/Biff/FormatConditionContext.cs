/*
 * Gives nested serialization contexts one shared condition index. A context built from another
 * FormatConditionContext forwards ConditionIndex to that context, so a whole chain reads and
 * writes the index kept by the first one, which stores its own value starting at 0.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for FormatConditionContext.
	/// </summary>
	internal class FormatConditionContext : WorksheetIndexedItemContext
	{
		abstract class State
		{
			public abstract int ConditionIndex {get; set;}
		}

		class Impl : State
		{
			int conditionIndex;
			public override int ConditionIndex
			{
				get{return conditionIndex;}
				set{conditionIndex = value;}
			}
		}

		class Proxy : State
		{
			FormatConditionContext fcc;
			public Proxy(FormatConditionContext fcc)
			{
				this.fcc = fcc;
			}
			public override int ConditionIndex
			{
				get{return fcc.ConditionIndex;}
				set{fcc.ConditionIndex = value;}
			}
		}

		State state;

		public FormatConditionContext(Context context)
			: base(context)
		{
			if(context is FormatConditionContext)
				state = new Proxy((FormatConditionContext) context);
			else
				state = new Impl();
		}

		public int ConditionIndex
		{
			get{return state.ConditionIndex;}
			set{state.ConditionIndex = value;}
		}
	}
}
