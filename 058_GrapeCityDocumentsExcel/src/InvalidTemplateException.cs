/*
 * Public exception that passes only a message to the base Exception.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    public class InvalidTemplateException : Exception
    {
        public InvalidTemplateException(string message) : base(message)
        {
        }
    }
}
