/*
 * Serializable role with an identifier and a name; Extensions.IsAdmin matches on Name.
 */
using System;
namespace GrapeCity.QuaveRen.ArsClient
{

    [Serializable]
    internal sealed class ArsRole
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

}
