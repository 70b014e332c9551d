/*
 * Two-step contract for deserialized data: fixing up references against an owner, and loading.
 */
namespace VelneNo.Common
{
    internal interface ISerializationInfo
    {
        // Methods
        void FixupReferences(object owner);
        void Load();
    }
}
