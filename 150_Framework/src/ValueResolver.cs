/*
 * Base for strategies that look up an environment variable's value for an element.
 */
using GrapeCity.Framework.Views;

internal abstract class ValueResolver
{
    public abstract T Get<T>(IElement element, EnvironmentVariable variable);
}
