/*
 * Anti-aliasing choice; Auto is value 0, so an unset field means Auto.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics {
    public enum AntiAliasMode {
        Auto,
        None,
        Graphics,
        Text,
        Both
    }
}
