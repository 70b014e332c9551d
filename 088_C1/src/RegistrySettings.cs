using System.Windows.Forms;

/// <summary>
/// Settings the ribbon bar keeps between runs (the drawing toolbar's position), as text values in the application's
/// user registry key (<see cref="Application.UserAppDataRegistry"/>).
/// </summary>
internal static class RegistrySettings
{
    /// <summary>The value saved under the name, or defaultValue when none is.</summary>
    internal static string LoadValue(string name, string defaultValue)
    {
        return Application.UserAppDataRegistry.GetValue(name, defaultValue)?.ToString();
    }

    internal static void SaveValue(string name, string value)
    {
        Application.UserAppDataRegistry.SetValue(name, value);
    }
}
