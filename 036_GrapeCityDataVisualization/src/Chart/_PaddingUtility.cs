/*
 * Builds a padding option from up to four optional pixel amounts, wrapping each given side as a
 * pixel value.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _PaddingUtility
	{
		public static _PaddingOption _buildPadding(double? left = null, double? top = null, double? right = null, double? bottom = null)
		{
            var p = new _PaddingOption();
            
			// A null side is left as the new option's default instead of zero, so
			// _buildPadding(top: 5) sets only top.
			if(left != null)
			{
				p.left = _ValueOptionExtension._pixelValueOption((double) left);
			}

			if(top != null)
			{
				p.top = _ValueOptionExtension._pixelValueOption((double) top);
			}

			if(right != null)
			{
				p.right = _ValueOptionExtension._pixelValueOption((double) right);
			}
            
			if(bottom != null)
			{
				p.bottom = _ValueOptionExtension._pixelValueOption((double) bottom);
			}

			return p;
		}
	}
}
