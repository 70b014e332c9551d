/*
 * Fifty-four pattern styles numbered by position from 0.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum PatternFillStyle
    {
        /// <summary>
        /// Twelve percentage patterns take 0 to 11, so pct5 is 0 and pct90 is 11; the numeric value
        /// is not the percentage.
        /// </summary>
        pct5,
        pct10,
        pct20,
        pct25,
        pct30,
        pct40,
        pct50,
        pct60,
        pct70,
        pct75,
        pct80,
        pct90,
        /// <summary>
        /// dkHorz begins the named patterns at value 12.
        /// </summary>
        dkHorz,
        dkVert,
        dkDnDiag,
        dkUpDiag,
        smCheck,
        trellis,
        ltHorz,
        ltVert,
        ltDnDiag,
        ltUpDiag,
        smGrid,
        dotDmnd,
        wdDnDiag,
        wdUpDiag,
        dashUpDiag,
        dashDnDiag,
        narVert,
        narHorz,
        dashVert,
        dashHorz,
        lgConfetti,
        lgGrid,
        horzBrick,
        lgCheck,
        smConfetti,
        zigZag,
        solidDmnd,
        diagBrick,
        openDmnd,
        plaid,
        sphere,
        weave,
        dotGrid,
        divot,
        shingle,
        wave,
        /// <summary>
        /// The last six members run from horz at 48 to diagCross at 53.
        /// </summary>
        horz,
        vert,
        cross,
        dnDiag,
        upDiag,
        diagCross
    }
}
