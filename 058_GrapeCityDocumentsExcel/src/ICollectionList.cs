/*
 * Contract for a feature set of type H that can be cleared, filled, merged with another H,
 * compared with it and tested for overlap and coverage.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  internal interface ICollectionList<H> : IEquatable<H >
  {
    void ClearFeatures();
    void SetAllFeatures();

    bool HasAllFeatures();

    void Merge(H another, bool copyCacheHash = true);

    bool Intersects(H another);

    bool Subsumes(H another);
    void ApplyDefaults();
    void ResetDefaults();
  }
}
