/*
 * Mutable routing state for one message: the current source and destination, the first non-null
 * source ever assigned, and a handled flag.
 */
using GrapeCity.Framework.Views;
using GrapeCity.Framework;

internal class RoutingContext 
{
    #region Private Fields

    private IElement _originalSource;
    
    private IElement _source;
    
    private IElement _destination;
    
    private bool _handled;
    #endregion
    #region Properties
    /// <summary>
    /// Builds a new instance on every call, so callers may change the result without affecting
    /// others.
    /// </summary>
    public static RoutingContext Empty 
	{
        get 
		{
            return new RoutingContext();
        }
    }
    
    public IElement OriginalSource 
	{
        get 
		{
            return _originalSource;
        }
    }
    
    public IElement Source 
	{
        get 
		{
            return _source;
        }
        set 
		{
            // Latches the first non-null Source; later assignments change Source but leave
            // OriginalSource as it was.
            if(_originalSource == null)
			{
                _originalSource = value;
            }
            
            _source = value;
        }
    }

    public IElement Destination 
	{
        get 
		{
            return _destination;
        }
        set 
		{
            _destination = value;
        }
    }
    
    public bool Handled 
	{
        get 
		{
            return _handled;
        }
        set 
		{
            _handled = value;
        }
    }
    #endregion
}
