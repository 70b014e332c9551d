/*
 * Adds a typed receive with a minimum wait to an Akka Inbox.
 */
using System;
using System.Threading.Tasks;

using Akka.Actor;

namespace QuaveRen.Server.RestApi.Extensions
{
    internal static class AkkaExtension
    {
        private static readonly TimeSpan MinReceiveTimeout = TimeSpan.FromSeconds(1);

        internal static async Task<T> ReceiveAsync<T>(this Inbox inbox, TimeSpan timeout)
        {
            // Timeouts below one second are raised to one second: 200 ms waits one second, while 5
            // s is used as given.
            object received = await inbox.ReceiveAsync(MinReceiveTimeout > timeout ? MinReceiveTimeout : timeout);
            // A message of any other type yields default(T), such as null or 0.
            if (received is T returnedValue)
            {
                return returnedValue;
            }
            return default(T);
        }
    }
}
