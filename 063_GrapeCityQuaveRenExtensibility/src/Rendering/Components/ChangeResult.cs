/*
 * Pairs a ChangeType with an optional IAction as one immutable value. The one-argument constructor
 * and None leave the action null, so code that reads Action must expect null.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	public struct ChangeResult
	{
		#region Fields (2) 

		private readonly ChangeType changeType;
		private readonly IAction action;
		#endregion Fields 

		public IAction Action => action;

	    /// <summary>
	    /// Each read builds a new value rather than returning a cached one.
	    /// </summary>
	    public static ChangeResult None => new ChangeResult(ChangeType.None);

	    #region Constructors (2) 
		public ChangeResult(ChangeType changeType) : this(null, changeType)
		{
		}
       
		public ChangeResult(IAction action, ChangeType changeType)
		{
			this.action = action;
			this.changeType = changeType;
		}
		#endregion Constructors 
    
		#region Properties (1) 
		public ChangeType ChangeType => changeType;
	    #endregion Properties 
	}
}
