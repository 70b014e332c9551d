/*
 * Declares an exception type that carries no message or data of its own.
 */
using System;

namespace C1.Win.C1Themes
{
    public class
    EShouldNeverBeHere
    : Exception
    {
        public
        EShouldNeverBeHere()
        {
        }
    }
}
