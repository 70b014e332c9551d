/*
 * Numbers the styles consecutively from zero.
 */
namespace DataDynamics.EvviRio
{
    internal enum PnNumberingStyle
    {
        /// <summary>
        /// Only this value is explicit; each later member is one higher, so pnzodiacl is 22 and
        /// inserting a member shifts every one after it.
        /// </summary>
        pncard = 0,
        pndec,
        pnucltr,
        pnucrm,
        pnlcltr,
        pnlcrm,
        pnord,
        pnordt,
        pnchosung,
        pndbnum,
        pndbnumd,
        pndbnumk,
        pndbnuml,
        pndbnumt,
        pndecd,
        pnganada,
        pngbnum,
        pngbnumd,
        pngbnumk,
        pngbnuml,
        pnzodiac,
        pnzodiacd,
        pnzodiacl,
    }
}
