namespace GrapeCity.Documents.Excel
{
    // Summary:
    //     Identifies the icon to be used for a specific icon set.
    public enum IconType
    {         
        // Summary:
        //     Equivalent to specifying NoCellIcon as the icon.
        NoCellIcon = 0,
        //
        // Summary:
        //     green up arrow.
        GreenUpArrow = 1,
        //
        // Summary:
        //     yellow side arrow.
        YellowSideArrow = 2,
        //
        // Summary:
        //     red down arrow.
        RedDownArrow = 3,
        //
        // Summary:
        //     Operator for "GrayUpArrow".
        GrayUpArrow = 4,
        //
        // Summary:
        //     Operator for "GraySideArrow".
        GraySideArrow = 5,
        //
        // Summary:
        //     Operator for "GrayDownArrow".
        GrayDownArrow = 6,
        //
        // Summary:
        //     green flag.
        GreenFlag = 7,
        //
        // Summary:
        //     Operator for "YellowFlag".
        YellowFlag = 8,
        //
        // Summary:
        //     Operator for "RedFlag".
        RedFlag = 9,
        //
        // Summary:
        //     green circle.
        GreenCircle = 10,
        //
        // Summary:
        //     Operator for "YellowCircle".
        YellowCircle = 11,
        //
        // Summary:
        //     red circle with border.
        RedCircleWithBorder = 12,
        //
        // Summary:
        //     black circle with border.
        BlackCircleWithBorder = 13,
        //
        // Summary:
        //     green traffic light.
        GreenTrafficLight = 14,
        //
        // Summary:
        //     Operator for "YellowTrafficLight".
        YellowTrafficLight = 15,
        //
        // Summary:
        //     Operator for "RedTrafficLight".
        RedTrafficLight = 16,
        //
        // Summary:
        //     Operator for "YellowTriangle".
        YellowTriangle = 17,
        //
        // Summary:
        //     Operator for "RedDiamond".
        RedDiamond = 18,
        //
        // Summary:
        //     green check symbol.
        GreenCheckSymbol = 19,
        //
        // Summary:
        //     Operator for "YellowExclamationSymbol".
        YellowExclamationSymbol = 20,
        //
        // Summary:
        //     Operator for "RedCrossSymbol".
        RedCrossSymbol = 21,
        //
        // Summary:
        //     green check.
        GreenCheck = 22,
        //
        // Summary:
        //     Operator for "YellowExclamation".
        YellowExclamation = 23,
        //
        // Summary:
        //     Operator for "RedCross".
        RedCross = 24,
        //
        // Summary:
        //     Operator for "YellowUpInclineArrow".
        YellowUpInclineArrow = 25,
        //
        // Summary:
        //     Operator for "YellowDownInclineArrow".
        YellowDownInclineArrow = 26,
        //
        // Summary:
        //     Operator for "GrayUpInclineArrow".
        GrayUpInclineArrow = 27,
        //
        // Summary:
        //     Operator for "GrayDownInclineArrow".
        GrayDownInclineArrow = 28,
        //
        // Summary:
        //     red circle.
        RedCircle = 29,
        //
        // Summary:
        //     Operator for "PinkCircle".
        PinkCircle = 30,
        //
        // Summary:
        //     Operator for "GrayCircle".
        GrayCircle = 31,
        //
        // Summary:
        //     Operator for "BlackCircle".
        BlackCircle = 32,
        //
        // Summary:
        //     Operator for "CircleWithOneWhiteQuarter".
        CircleWithOneWhiteQuarter = 33,
        //
        // Summary:
        //     Operator for "CircleWithTwoWhiteQuarters".
        CircleWithTwoWhiteQuarters = 34,
        //
        // Summary:
        //     Operator for "CircleWithThreeWhiteQuarters".
        CircleWithThreeWhiteQuarters = 35,
        //
        // Summary:
        //     Operator for "WhiteCircleAllWhiteQuarters".
        WhiteCircleAllWhiteQuarters = 36,
        //
        // Summary:
        //     Operator for "Icon0Bars".
        Icon0Bars = 37,
        //
        // Summary:
        //     Operator for "Icon1Bar".
        Icon1Bar = 38,
        //
        // Summary:
        //     Operator for "Icon2Bars".
        Icon2Bars = 39,
        //
        // Summary:
        //     Operator for "Icon3Bars".
        Icon3Bars = 40,
        //
        // Summary:
        //     Operator for "Icon4Bars".
        Icon4Bars = 41,
        //
        // Summary:
        //     gold star.
        GoldStar = 42,
        //
        // Summary:
        //     Operator for "HalfGoldStar".
        HalfGoldStar = 43,
        //
        // Summary:
        //     Operator for "SilverStar".
        SilverStar = 44,
        //
        // Summary:
        //     green up triangle.
        GreenUpTriangle = 45,
        //
        // Summary:
        //     Operator for "YellowDash".
        YellowDash = 46,
        //
        // Summary:
        //     red down triangle.
        RedDownTriangle = 47,
        //
        // Summary:
        //     Operator for "Icon4FilledBoxes".
        Icon4FilledBoxes = 48,
        //
        // Summary:
        //     Operator for "Icon3FilledBoxes".
        Icon3FilledBoxes = 49,
        //
        // Summary:
        //     Operator for "Icon2FilledBoxes".
        Icon2FilledBoxes = 50,
        //
        // Summary:
        //     Operator for "Icon1FilledBox".
        Icon1FilledBox = 51,
        //
        // Summary:
        //     Operator for "Icon0FilledBoxes".
        Icon0FilledBoxes = 52
    }
}
