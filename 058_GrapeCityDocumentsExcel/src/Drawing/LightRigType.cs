namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Preset light rigs of a shape's 3-D scene.
    /// </summary>
    public enum LightRigType
    {
        LightRigLegacyFlat1,
        LightRigLegacyFlat2,
        LightRigLegacyFlat3,
        LightRigLegacyFlat4,
        LightRigLegacyNormal1,
        LightRigLegacyNormal2,
        LightRigLegacyNormal3,
        LightRigLegacyNormal4,
        LightRigLegacyHarsh1,
        LightRigLegacyHarsh2,
        LightRigLegacyHarsh3,
        LightRigLegacyHarsh4,
        LightRigThreePoint,
        LightRigBalanced,
        LightRigSoft,
        LightRigHarsh,
        LightRigFlood,
        LightRigContrasting,
        LightRigMorning,
        LightRigSunrise,
        LightRigSunset,
        LightRigChilly,
        LightRigFreezing,
        LightRigFlat,
        LightRigTwoPoint,
        LightRigGlow,
        LightRigBrightRoom,
    }
}
