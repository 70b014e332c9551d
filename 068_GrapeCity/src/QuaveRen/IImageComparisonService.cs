/*
 * Internal service contract that gives a boolean verdict on two System.Drawing images.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen
{
  internal interface IImageComparisonService
  {
    bool ImageEquals(Image image1, Image image2);
  }
}
