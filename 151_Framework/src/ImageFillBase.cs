/*
 * Empty abstract base that sets image fills apart from other fills.
 */
#nullable enable

internal abstract class ImageFillBase : Fill
{
}
