/*
 * Names an Action on a Resource, both as plain strings.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class Permission
    {
        public string Resource { get; set; }
        public string Action { get; set; }
    }
}
