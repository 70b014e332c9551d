/*
 * Internal attribute with no members or constructor arguments; applying it only marks its target.
 */
namespace System.Drawing
{
	internal class BitmapSuffixInSameAssemblyAttribute:Attribute{
		public BitmapSuffixInSameAssemblyAttribute(){}
	}
}
