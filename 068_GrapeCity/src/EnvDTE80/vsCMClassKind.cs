namespace EnvDTE80
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.InteropServices;
  
  
  /// <include file='doc\vsCMClassKind.uex' path='docs/doc[@for="vsCMClassKind"]/*' />
  [Guid("DBDF9319-8FCC-4950-A50D-1E6FB5490869")]
  [TypeIdentifier("1a31287a-4d7d-413e-8e32-3b374931bd89", "EnvDTE80.vsCMClassKind")]
  public enum vsCMClassKind
  {
    /// <include file='doc\vsCMClassKind.uex' path='docs/doc[@for="vsCMClassKind.vsCMClassKindMainClass"]/*' />
    vsCMClassKindMainClass = 1,
    /// <include file='doc\vsCMClassKind.uex' path='docs/doc[@for="vsCMClassKind.vsCMClassKindBlueprint"]/*' />
    vsCMClassKindBlueprint = 2,
    /// <include file='doc\vsCMClassKind.uex' path='docs/doc[@for="vsCMClassKind.vsCMClassKindPartialClass"]/*' />
    vsCMClassKindPartialClass = 4,
    /// <include file='doc\vsCMClassKind.uex' path='docs/doc[@for="vsCMClassKind.vsCMClassKindModule"]/*' />
    vsCMClassKindModule = 8,
  }
}
