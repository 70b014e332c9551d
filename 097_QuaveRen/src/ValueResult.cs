/// <summary>
/// A single value answered as a JSON object, e.g. {"value":"en-US"} for the viewer's language route.
/// </summary>
internal sealed class ValueResult<T>
{
	public ValueResult(T value)
	{
		Value = value;
	}

	[System.Text.Json.Serialization.JsonPropertyName("value")]
	public T Value { get; }
}
