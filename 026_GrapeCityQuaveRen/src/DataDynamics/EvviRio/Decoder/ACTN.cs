/*
 * Fixes the three optional actions at codes 0, 1 and 2.
 */
namespace DataDynamics.EvviRio.Decoder
{
    internal enum ACTN //Optional SPRM Actions
    {
        actnSpec = 0,
        actnByte = 1,
        actnWord = 2,
    }
}
