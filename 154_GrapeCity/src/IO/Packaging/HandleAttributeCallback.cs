/*
 * Callback for attribute handling; it receives only the current element depth.
 */
namespace GrapeCity.IO.Packaging{
    delegate void HandleAttributeCallback(
        int elementDepth
        );
}
