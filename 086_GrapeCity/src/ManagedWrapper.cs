/*
 * Wraps startup and shutdown in a shared reference count: Initialize calls __crt_dll_initialize
 * only while the count is zero and then increments it, and Terminate decrements it and calls
 * __crt_dll_terminate once it is back at zero, so calls must come in pairs. Each method returns 1,
 * the called routine's result, or 0 after printing a caught exception's message.
 */
using System;

using static Module1;

public class ManagedWrapper
{
    public static int Initialize()
    {
        // Stays 1 when the count is already above zero and no initialization runs.
        int res = 1;

        try
        {
            if (managedWrapperReferenceCount == 0)
                res = __crt_dll_initialize();

            // Always increment reference count 
            System.Threading.Interlocked.Increment(ref managedWrapperReferenceCount);
        }
        catch (Exception exc)
        {
            Console.WriteLine(exc.Message);

            res = 0;
        }

        return res;
    }

    public static int Terminate()
    {
        int res = 1;

        try
        {
            // Always decrement reference count 
            System.Threading.Interlocked.Decrement(ref managedWrapperReferenceCount);

            if (managedWrapperReferenceCount == 0)
                res = __crt_dll_terminate();
        }
        catch (Exception exc)
        {
            Console.WriteLine(exc.Message);

            res = 0;
        }

        return res;
    }
}
