/*
 * Keeps named Commands for one group. Each instance takes a byte group id from a shared static
 * generator and numbers its commands with its own ushort generator. A name already registered in
 * the same instance throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Framework;

internal sealed class DefaultValues
{
    public DefaultValues()
    {
        this.id = idGenerator.Generate();
        this.commands = new Dictionary<string, Command>();
        this.genrator = new IdGenerator<ushort>();
    }

    internal byte GroupId { get { return id; } }
    public Command Register(string name)
    {
        return RegisterTyped(name, null);
    }

    public Command RegisterTyped(string name, Type argumentType)
    {
        if (this.commands.ContainsKey(name))
        {
            throw new ArgumentException("A command, that has same name, has been registered.");
        }
        // The group id fills bits 16–23 and the counter the low 16 bits; for group 2 and a
        // generated 5 the id is 0x20005, or 131077.
        Command command = new Command((((uint)this.GroupId) << 16) + this.genrator.Generate(), name, argumentType);
        this.commands.Add(name, command);
        return command;
    }

    private IDictionary<string, Command> commands;
    private IdGenerator<ushort> genrator;
    private static IdGenerator<byte> idGenerator = new IdGenerator<byte>();
    private byte id;
}
