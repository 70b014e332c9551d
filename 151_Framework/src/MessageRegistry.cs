/*
 * Gives named messages unique 32-bit ids. Each registry draws a byte group id from a static
 * generator shared by all registries, and each message draws a ushort from its own registry's
 * generator. Names must be unique within a registry.
 */
using System;
using GrapeCity.Framework;
using System.Collections.Generic;
using GrapeCity.Framework.Views;
using System.Windows.Forms;

internal sealed class MessageRegistry
{   
    #region Private Fields
    private byte _groupId;
    
    private IDictionary<string, ElementMessage> _messages;
    
    private IdGenerator<ushort> _messageIds;
    
    #endregion
	
    #region Constructors

    public MessageRegistry()
    {
        _groupId = _groupIds.Generate();
        _messages = new Dictionary<string, ElementMessage>();
        _messageIds = new IdGenerator<ushort>();
    }
    #endregion
    
    #region Properties

    internal byte Id
    {
        get
        {
            return _groupId;
        }
    }
    #endregion

    #region Methods
    
    public ElementMessage Register(string messageName)
    {
        return Register(messageName, null, null);
    }
    
    public ElementMessage Register(string messageName, Type messageArgsType,MessageTranslator defaultTranslator)
    {
        // The duplicate check runs before an id is generated, so a rejected name consumes no id.
        if (_messages.ContainsKey(messageName))
        {
            throw new ArgumentException("A message, that has same name, has been registered.");
        }

        // Group id shifted left 16 plus the local id; for example, group 2 and local 5 give
        // 0x00020005 = 131077.
        var message = new ElementMessage((((uint)Id) << 16) + _messageIds.Generate(),
                                    messageName,
                                    messageArgsType,
                                    defaultTranslator);
        

        _messages.Add(messageName, message);
        
        return message;
    }
    #endregion
    #region Static Fields

    /// <summary>
    /// Shared by every registry, so each constructed registry takes a distinct group id from the
    /// same generator.
    /// </summary>
    private static IdGenerator<byte> _groupIds = new IdGenerator<byte>();
    #endregion
}
