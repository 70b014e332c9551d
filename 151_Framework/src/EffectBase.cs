/*
 * Effect base whose clone paths all go through DeepwiseClone, a memberwise copy unless overridden.
 */
#nullable enable

using System;

internal abstract class EffectBase : ICloneable
{
  protected virtual object DeepwiseClone() => this.MemberwiseClone();

  object ICloneable.Clone() => this.DeepwiseClone();

  public EffectBase Clone() => (EffectBase) this.DeepwiseClone();
}
