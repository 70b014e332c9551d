/*
 * Holds a command's numeric id, name and argument type, set once in the constructor;
 * DefaultValues.RegisterTyped creates these with the group packed into the id.
 */
using System;

internal sealed class Command
{
    private uint _id;
    private string _name;
    private Type _argumentType;

    internal Command(uint id, string name, Type argumentType)
    {
        this._id = id;
        this._name = name;
        this._argumentType = argumentType;
    }

    internal uint Id { get { return (uint)_id; } }

    public string Name { get { return _name; } }
    public Type ArgumentType { get { return _argumentType; } }
}
