namespace GrapeCity.CompoundDocument.DorviNix
{
    internal enum FatSpecialSectorId : int
    {
        MaxRegular = -6,  /* Maximum regular stream ID */
        NotAcceptable = -5,  /* (Not Acceptable) Unacceptable stream ID */
        DiFatSector = -4,  /* (DiFat Sector) Storage DiFat sector location */
        FatSector = -3,  /* (FAT Sector) Storage FAT sector location */
        EndOfChain = -2,  /* (End Of Chain) Last sector */
        FreeSector = -1,  /* (Free Sector) Unused sector */
    }
}
