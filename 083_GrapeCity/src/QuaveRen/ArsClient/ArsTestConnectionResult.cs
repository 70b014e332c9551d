/*
 * Serializable success flag and error text, with Success set independently of Error.
 */
using System;
namespace GrapeCity.QuaveRen.ArsClient
{
    [Serializable]
    public class ArsTestConnectionResult
    {
        public bool Success { get; set; }

        public string Error { get; set; }
    }
}
