/*
 * Event data pairing a Command with its argument; RoutedElementCommand passes one instance to
 * every step of its route.
 */
using System;

internal class CommandEventArgs : EventArgs
{
    private Command _command;
    private object _argument;

    public CommandEventArgs(Command command, object argument)
    {
        this._command = command;
        this._argument = argument;
    }

    public Command Command
    {
        get { return this._command; }
    }

    public object Data
    {
        get { return this._argument; }
    }
}
