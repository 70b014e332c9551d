internal sealed class EnvironmentVariable
{
	private int _id;
	private string _name;
	private System.Type _type;
	private object _defaultValue;
	internal EnvironmentVariable(int id, string name, System.Type type, object defaultValue)
	{
		this._id = id;
		this._name = name;
		this._type = type;
		this._defaultValue = defaultValue;
	}
	public int Id
	{
		get
		{
			return this._id;
		}
	}
	public string Name
	{
		get
		{
			return _name;
		}
	}
	public System.Type Type
	{
		get
		{
			return this._type;
		}
	}
	public object DefaultValue
	{
		get
		{
			return _defaultValue;
		}
	}
	public static EnvironmentVariable Define(string name, System.Type type)
	{
		return Define(name, type, null);
	}
	public static EnvironmentVariable Define(string name, System.Type type, object defaultValue)
	{
		// Variable names are global across the process, and a duplicate name throws. The static
		// StandardVariables fields therefore define each name once.
		if (s_variables.ContainsKey(name))
		{
			throw new System.ArgumentException("A variable, that has same name, has been defined.");
		}
		int id = s_idGenerator.Generate();
		// Value types with no given default get their zero value, so the casts in the lookups
		// never unbox null; for example, bool defaults to false.
		if (defaultValue == null && type.IsValueType)
		{
			defaultValue = System.Activator.CreateInstance(type);
		}
		EnvironmentVariable variable = new EnvironmentVariable(id, name, type, defaultValue);
		s_variables.Add(name, variable);
		return variable;
	}
	private static System.Collections.Generic.IDictionary<string, EnvironmentVariable> s_variables = new System.Collections.Generic.Dictionary<string, EnvironmentVariable>();
	private static GrapeCity.Framework.IdGenerator<int> s_idGenerator = new GrapeCity.Framework.IdGenerator<int>();
}
