/*
 * Serializable user name with a role list; a null Roles makes IsAdmin return false.
 */
using System;
namespace GrapeCity.QuaveRen.ArsClient
{
    [Serializable]
    internal sealed class ArsUser
    {
        public string Name { get; set; }
        
        public ArsRole[] Roles { get; set; }
    }
}
