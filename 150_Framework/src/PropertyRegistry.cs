/*
 * Keeps named message ids for one group. Each instance takes a byte group id from a shared static
 * generator and numbers its messages with its own ushort generator. A name already registered in
 * the same instance throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Framework;

internal sealed class PropertyRegistry
{
    private static IdGenerator<byte> messageNamingSpaceRegistry = new IdGenerator<byte>();
    private byte id;
    private IDictionary<string, CommandId> _atts;
    private IdGenerator<ushort> _genrator;

    public PropertyRegistry()
    {
        this.id = messageNamingSpaceRegistry.Generate();
        this._atts = new Dictionary<string, CommandId>();
        this._genrator = new IdGenerator<ushort>();
    }

    internal byte GroupId { get { return id; } }

    public CommandId Register(string name)
    {
        return RegisterWithHandler(name, null, null);
    }

    public CommandId RegisterWithHandler(string name, Type accessorType, MessageHandler span)
    {
        if (this._atts.ContainsKey(name))
        {
            throw new ArgumentException("A message, that has same name, has been registered.");
        }
        // Id is the group shifted left 16 plus the counter, e.g. group 1 and a generated 3 give
        // 65539; CommandId fills in a missing payload type or handler.
        CommandId message = new CommandId((((uint)this.GroupId) << 16) + this._genrator.Generate(), name, accessorType, span);
        this._atts.Add(name, message);
        return message;
    }
}
