namespace GrapeCity.QuaveRen.Win.Internal
{

    /// <summary>
    /// Summary description for Pict.
    /// </summary>
    internal class PictureInfo
    {
        public PictureInfo()
        {
        }
    }
}
