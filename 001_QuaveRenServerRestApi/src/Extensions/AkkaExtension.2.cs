/*
 * Waits on an Akka inbox for at least one second and returns the received message if it is of type
 * T, otherwise T's default.
 */
using System;
using System.Threading.Tasks;
using Akka.Actor;

namespace QuaveRen.Server.RestApi.Extensions
{
    internal static class AkkaExtension
    {
        private static readonly TimeSpan MinReceiveTimeout = TimeSpan.FromSeconds(1);

        internal static async Task<T> ReceiveAsync<T>(this Akka.Actor.Inbox inbox, TimeSpan timeout)
        {
            // Shorter timeouts are raised to the one-second floor, so 200 ms becomes 1 s while 5 s
            // stays 5 s.
            var message = await inbox.ReceiveAsync((MinReceiveTimeout > timeout)? (MinReceiveTimeout) : (timeout));
    
            if (message is T value)
            {
                return value;
            }
    
            // A message of another type has already been taken from the inbox and is dropped here.
            return default(T);
        }
    }
}
