/*
 * Exception type derived directly from Exception; its three constructors only pass an optional
 * message and inner exception on to the base class.
 */
using System;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data.Dbf
{
    internal class DbfException : Exception
    {
        public DbfException()
        {
        }

        public DbfException(string msg)
            : base(msg)
        {
        }

        public DbfException(string msg, Exception internalException)
            : base(msg, internalException)
        {
        }
    }
}
