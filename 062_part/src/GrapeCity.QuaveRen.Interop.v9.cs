/*
 * Declares a public class with no state and an empty parameterless constructor.
 */
using System.Windows.Forms;

public class ManagedWrapper
{
    public ManagedWrapper()
    {
    }
}
