namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Built-in icon sets for conditional formatting. The digit in a name is the number of icons,
    /// so Icon4Arrows holds four.
    /// </summary>
    public enum IconSetType
    {
        // Summary:
        //     CustomSet.
        CustomSet = 0,
        //
        // Summary:
        //     3 arrows
        Icon3Arrows = 1,
        //
        // Summary:
        //     3 gray arrows
        Icon3ArrowsGray = 2,
        //
        // Summary:
        //     3 flags
        Icon3Flags = 3,
        //
        // Summary:
        //     3 traffic lights 1
        Icon3TrafficLights1 = 4,
        //
        // Summary:
        //     3 traffic lights 2
        Icon3TrafficLights2 = 5,
        /// <summary>
        /// A set of three sign icons.
        /// </summary>
        Icon3Signs = 6,
        /// <summary>
        /// A set of three symbol icons.
        /// </summary>
        Icon3Symbols = 7,
        //
        // Summary:
        //     3 symbols 2
        Icon3Symbols2 = 8,
        //
        // Summary:
        //     4 arrows
        Icon4Arrows = 9,
        //
        // Summary:
        //     4 gray arrows
        Icon4ArrowsGray = 10,
        //
        // Summary:
        //     4 red to black
        Icon4RedToBlack = 11,
        //
        // Summary:
        //     4 ratings
        Icon4CRV = 12,
        //
        // Summary:
        //     4 traffic lights
        Icon4TrafficLights = 13,
        //
        // Summary:
        //     5 arrows
        Icon5Arrows = 14,
        //
        // Summary:
        //     5 gray arrows
        Icon5ArrowsGray = 15,
        //
        // Summary:
        //     5 ratings
        Icon5CRV = 16,
        //
        // Summary:
        //     5 quarters
        Icon5Quarters = 17,
        /// <summary>
        /// A set of three star icons.
        /// </summary>
        Icon3Stars = 18,
        /// <summary>
        /// A set of three triangle icons.
        /// </summary>
        Icon3Triangles = 19,
        /// <summary>
        /// A set of five box icons. The explicit values run from 0 to 20 without gaps.
        /// </summary>
        Icon5Boxes = 20
    }
}
