/*
 * Carries one message, its arguments and its routing context through a message pipe. The route of
 * elements is attached later, once it has been resolved.
 */
using System;

using GrapeCity.Framework.Views;
using GrapeCity.Framework;

internal class MessageEventArgs : EventArgs 
{
    
    #region Private Fields

    private ElementMessage _message;
    private object _args;
    
    private RoutingContext _routing;
    
    private IElement[] _route;
    #endregion
    
    #region Constructors                
    public MessageEventArgs(ElementMessage message, object args) 
	{
        _message = message;
        _args = args;
        // This form always creates a fresh RoutingContext; the three-argument form stores whatever
        // is passed, including null.
        _routing = new RoutingContext();
    }
    

    public MessageEventArgs(ElementMessage message, object args, RoutingContext routing) 
	{
        _message = message;
        _args = args;
        _routing = routing;
    }
    #endregion
    #region Properties

    public ElementMessage Message 
	{
        get 
		{
            return _message;
        }
    }
    
    public object Arguments 
	{
        get 
		{
            return _args;
        }
        internal set 
		{
            _args = value;
        }
    }
    
    public RoutingContext Context
    {
        get 
		{
            return _routing;
        }
    }
    
    /// <summary>
    /// Null until something assigns it; the gesture device's pre-notify step fills it only when it
    /// is still null.
    /// </summary>
    public IElement[] Route 
	{
        get 
		{
            return _route;
        }
        set 
		{
            _route = value;
        }
    }
    #endregion
}
