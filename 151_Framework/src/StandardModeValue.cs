// The six modes NhValueConverter lists; matched to typed text by ToString, each mode's type name.
internal abstract class StandardModeValue
{
}

internal class ModeFirst : StandardModeValue
{
}

internal class ModeSecond : StandardModeValue
{
}

internal class ModeThird : StandardModeValue
{
}

internal class ModeFourth : StandardModeValue
{
}

internal class ModeFifth : StandardModeValue
{
}

internal class ModeSixth : StandardModeValue
{
}
