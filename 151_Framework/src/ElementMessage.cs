/*
 * Describes one registered message type: its numeric id, its name, the argument type it accepts,
 * and the translator used when a route element has no processor. Instances are built by
 * MessageRegistry and do not change after construction.
 */
using System;
using GrapeCity.Framework.Views;

[System.Diagnostics.DebuggerDisplay("ID={Id}, Name={Name}")]
internal sealed class ElementMessage 
{
    #region Private Fields
    
    private uint _messageId;
    
    private string _name;
    
    private Type _paramsType;
    
    private MessageTranslator _defaultTranslator;
    #endregion
    
    #region Constructors

    internal ElementMessage(uint messageId, string messageName, Type paramsType, MessageTranslator defaultTranslator)
    {
        _messageId = messageId;
        _name = messageName;
        // A null argument type falls back to EventArgs, and a null translator to
        // DefaultMessageTranslator, so DefaultTranslator is never null.
        _paramsType = (paramsType != null)?paramsType:typeof(EventArgs);
        _defaultTranslator = (defaultTranslator != null)?defaultTranslator:new DefaultMessageTranslator();
    }
    #endregion

    #region Properties
    /// <summary>
    /// The upper 16 bits hold the registry's group id and the lower bits the registry-local
    /// counter.
    /// </summary>
    internal uint Id
    {
        get
        {
            return _messageId;
            
        }
    }

    public string Name
    {
        get
        {
            return _name;
            
        }
    }

    public MessageTranslator DefaultTranslator
    {
        get
        {
            return _defaultTranslator;
            
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Tests against the registered type; null args give false.
    /// </summary>
    public bool IsValidArgs(object args)
    {
        return _paramsType.IsInstanceOfType(args);
    }
    
    public override string ToString()
    {
        base.ToString();
        return string.Format("Message[ID={0}, Name={1}]", Id, Name);
    }
    #endregion
}
