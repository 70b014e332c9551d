/*
 * Declares three serializable exception types with no members of their own, so a failure is
 * identified only by its type.
 */
using Akka;
using System;

namespace SelsaLor.Core.Actors
{
    [Serializable]
    public sealed class WorkersNotFoundException : Exception
    {
    }

    [Serializable]
    public sealed class WorkerNotRespondedException : Exception
    {
    }

    [Serializable]
    public sealed class WorkerTerminatedException : Exception
    {
    }
}
