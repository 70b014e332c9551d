/*
 * Keeps an ordered list of effects in the shared formatting store. Each entry lives under its own
 * root key and records its EffectKind in an EffectType value beside its settings. InsertEffect
 * writes that kind first and then asks the base list to insert the entry. CreateEffect, handed to
 * the base as its factory, reads the kind back and builds the matching wrapper class. Add is
 * InsertEffect at the end of the list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class EffectList : FormattingBagList<FormattingEffect>
    {
        internal EffectList(IFormattingSource2 drawingAttributesCache, string rootKey) : base(drawingAttributesCache, rootKey, CreateEffect)
        {
        }

        internal FormattingEffect Add(EffectKind effect)
        {
            // Using Count as the index appends, so with three effects the new one goes to index 3.
            return InsertEffect(Count, effect);
        }

        internal FormattingEffect InsertEffect(int index, EffectKind effect)
        {
            // A fresh Guid becomes the entry's key segment, so two effects of the same kind never
            // share stored values.
            Guid guid = Guid.NewGuid();
            string text = JoinKeyPath(new string[] { RootKey, guid.ToString(), "EffectType" });
            // The kind is written before Insert because CreateEffect throws when no EffectType
            // value exists under the entry's root key.
            Store.DirectFormatting[text] = effect;
            try
            {
                return Insert(index, guid);
            }
            catch (Exception ex)
            {
                // Removes the kind written above, so a failed insert leaves no stray EffectType
                // value behind, and then rethrows the exception.
                Store.DirectFormatting.Remove(text);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the wrapper for a stored entry. It throws a plain Exception when EffectType is
        /// absent, when it holds something other than an EffectKind, or when it names a kind with
        /// no arm in the switch.
        /// </summary>
        private static FormattingEffect CreateEffect(IFormattingSource2 drawingAttributesCache, string rootKey)
        {
            string key = JoinKeyPath(new string[] { rootKey, "EffectType" });
            if (!drawingAttributesCache.DirectFormatting.TryGetValue(key, out var value))
            {
                throw new Exception();
            }

            if (!(value is EffectKind))
            {
                throw new Exception();
            }

            // Every arm passes the same store and root key, so the wrapper reads and writes the
            // entry's values in place.
            return ((EffectKind)value) switch
            {
                EffectKind.Blur => new BlurEffect(drawingAttributesCache, rootKey),
                EffectKind.Crack => new CrackEffect(drawingAttributesCache, rootKey),
                EffectKind.StepPressure => new StepPressureEffect(drawingAttributesCache, rootKey),
                EffectKind.Pressure => new PressureEffect(drawingAttributesCache, rootKey),
                EffectKind.ShadeCount => new ShadeCountEffect(drawingAttributesCache, rootKey),
                EffectKind.Grain => new GrainEffect(drawingAttributesCache, rootKey),
                EffectKind.Scaling => new ScalingEffect(drawingAttributesCache, rootKey),
                EffectKind.Intensity => new IntensityEffect(drawingAttributesCache, rootKey),
                EffectKind.Smoothness => new SmoothnessEffect(drawingAttributesCache, rootKey),
                EffectKind.Grid => new GridEffect(drawingAttributesCache, rootKey),
                EffectKind.PencilSize => new PencilSizeEffect(drawingAttributesCache, rootKey),
                EffectKind.Size => new SizeEffect(drawingAttributesCache, rootKey),
                EffectKind.BrushPressure => new BrushPressureEffect(drawingAttributesCache, rootKey),
                EffectKind.BrushSize => new BrushSizeEffect(drawingAttributesCache, rootKey),
                EffectKind.SoftIntensity => new SoftIntensityEffect(drawingAttributesCache, rootKey),
                EffectKind.ScalingTexture => new ScalingTextureEffect(drawingAttributesCache, rootKey),
                EffectKind.PencilSizeSketch => new PencilSizeSketchEffect(drawingAttributesCache, rootKey),
                EffectKind.PressureSketch => new PressureSketchEffect(drawingAttributesCache, rootKey),
                EffectKind.Detail => new DetailEffect(drawingAttributesCache, rootKey),
                EffectKind.SmoothnessPaint => new SmoothnessPaintEffect(drawingAttributesCache, rootKey),
                EffectKind.ScalingGlass => new ScalingGlassEffect(drawingAttributesCache, rootKey),
                EffectKind.BrushSizeStroke => new BrushSizeStrokeEffect(drawingAttributesCache, rootKey),
                EffectKind.EdgeOffsets => new EdgeOffsets(drawingAttributesCache, rootKey),
                EffectKind.Chalk => new ChalkEffect(drawingAttributesCache, rootKey),
                EffectKind.Cutout => new CutoutEffect(drawingAttributesCache, rootKey),
                EffectKind.Glass => new GlassEffect(drawingAttributesCache, rootKey),
                EffectKind.Amount => new AmountEffect(drawingAttributesCache, rootKey),
                _ => throw new Exception()
            };
        }
    }
}
