using System;

namespace GrapeCity.Documents.OpenType
{
    // Sizing the interpreter (the control value program) and running a glyph's instructions.
    internal partial class HintingInterpreter
    {
        /// <summary>
        /// Sets the size: scales the control values, runs the control value program (prep) and
        /// keeps the graphics state and control values it leaves, which each glyph starts from.
        /// </summary>
        internal void Initialize(int ppem)
        {
            this.ppem = ppem;
            scale = (float)ppem / unitsPerEm;
            invalidated = false;
            if (cvtCount != 0)
                ScaleCvt();
            ResetGraphicsState();
            Array.Clear(zone0Points, 0, zone0Points.Length);
            Array.Clear(zone0Original, 0, zone0Original.Length);
            if (prepCodes != null && prepCodes.Length != 0)
                RunPinned(prepCodes);

            savedRoundLogic = roundLogic;
            savedRoundPeriod = roundPeriod;
            savedRoundPhase = roundPhase;
            savedRoundThreshold = roundThreshold;
            savedMinDistance = minDistance;
            savedCvtCutIn = cvtCutIn;
            savedSingleWidthCutIn = singleWidthCutIn;
            savedSingleWidthValue = singleWidthValue;
            savedDeltaBase = deltaBase;
            savedDeltaShift = deltaShift;
            savedAutoFlip = autoFlip;
            if (cvtCount != 0)
                Array.Copy(cvtScaled, cvtSaved, cvtCount);
        }

        /// <summary>
        /// Runs the glyph's instructions over the points the caller put in
        /// <see cref="Zone1OriginalPoints"/> (outline points, then the four phantom points), which
        /// hold the hinted points afterwards. With <paramref name="defaultState"/> the glyph starts
        /// from the default graphics state instead of the one the control value program left;
        /// with <paramref name="keepTouched"/> the touch flags of an earlier run (a composite's
        /// other components) are kept.
        /// </summary>
        internal void ExecuteGlyph(GlyphLoader.GlyphBase glyph, int pointOffset, bool defaultState, bool keepTouched)
        {
            this.glyph = glyph;
            this.pointOffset = pointOffset;
            int count = Math.Min(glyph.PointCount + 4 + pointOffset, zone1Points.Length);
            Array.Copy(zone1Points, zone1Original, count);
            if (!keepTouched)
            {
                Array.Clear(touchedX, 0, touchedX.Length);
                Array.Clear(touchedY, 0, touchedY.Length);
            }

            if (defaultState || ignoreCvtParameters)
            {
                ResetGraphicsState();
            }
            else
            {
                roundLogic = savedRoundLogic ?? RoundToGrid;
                roundPeriod = savedRoundPeriod;
                roundPhase = savedRoundPhase;
                roundThreshold = savedRoundThreshold;
                minDistance = savedMinDistance;
                cvtCutIn = savedCvtCutIn;
                singleWidthCutIn = savedSingleWidthCutIn;
                singleWidthValue = savedSingleWidthValue;
                deltaBase = savedDeltaBase;
                deltaShift = savedDeltaShift;
                autoFlip = savedAutoFlip;
            }
            if (cvtCount != 0)
                Array.Copy(cvtSaved, cvtScaled, cvtCount);

            if (glyph.Instructions != null && glyph.Instructions.Length != 0)
                RunPinned(glyph.Instructions);
        }

        /// <summary>Runs a program with both zones pinned for the point pointers.</summary>
        private unsafe void RunPinned(byte[] program)
        {
            fixed (System.Drawing.PointF* z1 = zone1Points, z0 = zone0Points)
            {
                zone1 = z1;
                zone0 = z0;
                try
                {
                    BeginProgram(program);
                    Run(0);
                }
                finally
                {
                    zone1 = null;
                    zone0 = null;
                }
            }
        }
    }
}
