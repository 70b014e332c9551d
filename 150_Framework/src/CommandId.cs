/*
 * Identifies a registered message by numeric id and name, and carries its payload type and its
 * handler. A null payload type becomes EventArgs and a null handler becomes a
 * DefaultMessageHandler, so neither is null afterwards.
 */
using System;
using System.Diagnostics;

[DebuggerDisplay("ID={Id}, Name={Name}")]
internal sealed class CommandId
{
    private uint id;
    private string _name;
    private Type _parType;
    private MessageHandler _span;

    internal CommandId(uint id, string name, Type accessorType, MessageHandler span)
    {
        this.id = id;
        this._name = name;
        this._parType = accessorType == null ? typeof(EventArgs) : accessorType;
        this._span = span ?? new DefaultMessageHandler();
    }

    internal uint Id { get { return id; } }

    public string Name { get { return this._name; } }
    public MessageHandler Handler { get { return this._span; } }

    /// <summary>
    /// Subclasses of the payload type match too, e.g. any EventArgs-derived object matches when no
    /// type was given.
    /// </summary>
    public bool IsPayloadOfType(object accessor)
    {
        return this._parType.IsInstanceOfType(accessor);
    }

    public override string ToString()
    {
        return string.Format("Message[ID={0}, Name={1}]", this.Id, this.Name);
    }
}
