/*
 * Describes a named environment variable with an id, value type and default. Define and
 * DefineWithDefault register each name in one static dictionary shared by all callers and take ids
 * from a shared static generator.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Framework;

internal sealed class EnvironmentVariable
{
    private static IDictionary<string, EnvironmentVariable> atts = new Dictionary<string, EnvironmentVariable>();
    private static IdGenerator<int> idGenerator = new IdGenerator<int>();
    private int _id;
    private string _name;
    private Type _type;
    private object _defaultValue;

    internal EnvironmentVariable(int id, string name, Type type, object defaultValue)
    {
        this._id = id;
        this._name = name;
        this._type = type;
        this._defaultValue = defaultValue;
    }
    public int Id { get { return this._id; } }
    public string Name { get { return this._name; } }
    public Type ValueType { get { return this._type; } }
    public object DefaultValue { get { return this._defaultValue; } }

    public static EnvironmentVariable Define(string name, Type type)
    {
        return EnvironmentVariable.DefineWithDefault(name, type, null);
    }

    public static EnvironmentVariable DefineWithDefault(string name, Type type, object defaultValue)
    {
        // Names are global, so defining the same name twice throws, even from unrelated classes.
        if (EnvironmentVariable.atts.ContainsKey(name))
        {
            throw new ArgumentException("A variable, that has same name, has been defined.");
        }
        int id = EnvironmentVariable.idGenerator.Generate();
        // A value type given no default gets its zero value, e.g. typeof(int) gives 0 and
        // typeof(bool) gives false; reference types keep null.
        if (defaultValue == null && type.IsValueType)
        {
            defaultValue = Activator.CreateInstance(type);
        }
        EnvironmentVariable variable = new EnvironmentVariable(id, name, type, defaultValue);
        EnvironmentVariable.atts.Add(name, variable);
        return variable;
    }
}
