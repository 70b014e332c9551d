/*
 * Decides whether the current call chain includes an assembly whose full name matches an allowed
 * key. Allowed keys come from a built-in list, stored as true, and from instances of this
 * attribute on the executing assembly, whose constructors store their keys as false. Both share
 * one static dictionary. The first call that finds at least one such attribute publishes that
 * dictionary as the active set. Until then, each check re-adds the defaults, rereads the
 * attributes and returns false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
sealed class SpreadAssemblyTrustAttribute : Attribute
{
    /// <summary>
    /// Runs each time the attributes are read back through reflection. Because this runs after the
    /// defaults are written, a key that is also in the built-in list ends up stored as false.
    /// </summary>
    public SpreadAssemblyTrustAttribute(params string[] allowedPublicKeys)
    {
        foreach (var allowedPublicKey in allowedPublicKeys)
        {
            AllowedPublicKeys[allowedPublicKey] = false;
        }
    }

    private static IDictionary<string, bool> AllowedPublicKeys
    {
        get { return allowedPublicKeyStore; }
    }
    internal static bool IsCallerTrusted()
    {
        WriteDefaultAllowedPublicKeys();

        ReadCustomAllowedPublicKeys();

        // Return false if allowed public key is not set.
        if (activeAllowedPublicKeys == null || activeAllowedPublicKeys.Count == 0)
        {
            return false;
        }

        var thisAssemblyQualifiedName = Assembly.GetExecutingAssembly().FullName;
        if (string.IsNullOrEmpty(thisAssemblyQualifiedName))
        {
            return false;
        }

        var thisAssemblyToken = GetTokenFromQualifiedName(thisAssemblyQualifiedName);
        if (string.IsNullOrEmpty(thisAssemblyToken))
        {
            return false;
        }

        // Walks the whole current stack, including this method's own frame. A single matching
        // frame makes the result true.
        var stackTrace = new StackTrace();
        var stackFrames = stackTrace.GetFrames();
        if (stackFrames == null || stackFrames.Length == 0)
        {
            return false;
        }

        return stackFrames.Any(stackFrame => IsStackFrameValid(stackFrame, thisAssemblyQualifiedName, thisAssemblyToken));
    }

    private static void WriteDefaultAllowedPublicKeys()
    {
        if (activeAllowedPublicKeys != null)
        {
            return;
        }

        foreach (var allowedPublicKey in DefaultAllowedPublicKeys)
        {
            AllowedPublicKeys[allowedPublicKey] = true;
        }
    }

    private static void ReadCustomAllowedPublicKeys()
    {
        // After the active set is published, no later call repeats this lookup.
        if (activeAllowedPublicKeys != null)
        {
            return;
        }

        SpreadAssemblyTrustAttribute[] attributes = null;
        try
        {
            attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(SpreadAssemblyTrustAttribute), false) as SpreadAssemblyTrustAttribute[];
        }
        catch { }

        if (attributes == null || attributes.Length == 0)
        {
            return;
        }

        if (AllowedPublicKeys.Count == 0)
        {
            return;
        }

        activeAllowedPublicKeys = AllowedPublicKeys;
    }

    private static bool IsStackFrameValid(StackFrame stackFrame, string thisAssemblyQualifiedName, string thisAssemblyToken)
    {
        var stackFrameAssemblyQualifiedName = GetAssemblyQualifiedNameFromStackFrame(stackFrame);
        if (string.IsNullOrEmpty(stackFrameAssemblyQualifiedName))
        {
            return false;
        }

        var stackFrameToken = GetTokenFromQualifiedName(stackFrameAssemblyQualifiedName);
        if (string.IsNullOrEmpty(stackFrameToken))
        {
            return false;
        }

        // A frame counts as this assembly only when both its full name and its token text equal
        // the executing assembly's. For such frames, only keys stored as true can match.
        var isThisAssembly = string.Equals(stackFrameAssemblyQualifiedName, thisAssemblyQualifiedName)
            && string.Equals(stackFrameToken, thisAssemblyToken);
        return activeAllowedPublicKeys.Any(token => IsAssemblyValid(token.Key, stackFrameAssemblyQualifiedName, isThisAssembly, token.Value));
    }

    /// <summary>
    /// Gives null when the method, reflected type or assembly is missing, or reflection throws. The
    /// caller then rejects that frame.
    /// </summary>
    private static string GetAssemblyQualifiedNameFromStackFrame(StackFrame stackFrame)
    {
        try
        {
            var method = stackFrame.GetMethod();
            if (method == null)
            {
                return null;
            }

            var reflectedType = method.ReflectedType;
            if (reflectedType == null)
            {
                return null;
            }

            var assembly = reflectedType.Assembly;
            if (assembly == null)
            {
                return null;
            }

            return assembly.FullName;
        }
        catch { }

        return null;
    }

    private static string GetTokenFromQualifiedName(string qualifiedName)
    {
        // Returns the tail of the name from the token label onward, for example "Lib,
        // Culture=neutral, PublicKeyToken=abc" gives "PublicKeyToken=abc".
        var tokenIndex = qualifiedName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
        if (tokenIndex == -1)
        {
            return null;
        }

        return qualifiedName.Substring(tokenIndex);
    }

    private static bool IsAssemblyValid(string token, string qualifiedName, bool isThisAssembly, bool isThisAssemblyAllowed)
    {
        if (isThisAssembly && !isThisAssemblyAllowed)
        {
            return false;
        }

        var strings = token.Split(';');
        if (strings == null && strings.Length == 0)
        {
            return false;
        }

        // Each ';'-separated part must occur in the name, case-insensitively, after the end of the
        // previous part's match. For example, "Lib;PublicKeyToken=abc" matches "Lib,
        // Culture=neutral, PublicKeyToken=abc": "Lib" ends at 3 and the token text is found after
        // it.
        int index = 0;
        foreach (var str in strings)
        {
            index = qualifiedName.IndexOf(str, index, StringComparison.OrdinalIgnoreCase);
            if (index == -1){
                break;
            }

            index += str.Length;
        }

        return index >= 0;
    }

    private static readonly List<string> DefaultAllowedPublicKeys = new List<string> {
        "FarPoint.Win.Spread;PublicKeyToken=327c3516b1b18457",
        "FarPoint.Win.Spread;PublicKeyToken=a5fa960294d899e7",
        "GrapeCity.Spreadsheet.WinForms;PublicKeyToken=327c3516b1b18457",
        "GrapeCity.Spreadsheet.WinForms;PublicKeyToken=a5fa960294d899e7",
        "GrapeCity.Win.Spread;PublicKeyToken=327c3516b1b18457",
        "GrapeCity.Win.Spread;PublicKeyToken=a5fa960294d899e7",
        "FarPoint.SpreadDesigner;PublicKeyToken=327c3516b1b18457",
        "FarPoint.SpreadDesigner;PublicKeyToken=a5fa960294d899e7",
        };
    /// <summary>
    /// Stays null until a read finds attributes, then refers to the same dictionary as the store.
    /// </summary>
    private static IDictionary<string, bool> activeAllowedPublicKeys = null;

    private static readonly IDictionary<string, bool> allowedPublicKeyStore = new Dictionary<string, bool>();
}
