namespace Ns.Common.Exceptions;

/// <summary>Why this PC may not be used by the signed-in user.</summary>
public enum MachineRegistrationError
{
    /// <summary>Neither the user nor this PC is registered.</summary>
    Unregistered,
    /// <summary>The user is registered to another PC.</summary>
    OtherUser,
    /// <summary>This PC is registered to another user.</summary>
    RegisteredPc,
}

public class MachineRegistrationException : Exception
{
    public MachineRegistrationException(MachineRegistrationError error) : base(error.ToString())
    {
        Error = error;
    }

    public MachineRegistrationError Error { get; }
}
