namespace GrapeCity.Documents.Excel.Encryption
{
  /// <summary>
  /// Compound-file sector numbers from -6 up to -1 are reserved markers rather than sector indexes;
  /// any non-negative value is a real sector.
  /// </summary>
  internal enum CfbSectorMarker
  {
    MaxRegular = -6,
    NotAcceptable = -5,
    DiFatSector = -4,
    FatSector = -3,
    EndOfChain = -2,
    FreeSector = -1,
  }
  internal enum NodeColor : byte
  {
    Red = 0,
    Black = 1,
  }

  /// <summary>
  /// Unknown, Unallocated and Empty all have the value 0, so a 0 read from a file always compares
  /// equal to each.
  /// </summary>
  internal enum DirectoryEntryType : byte
  {
    Unknown,
    Unallocated = 0,
    Empty = 0,
    StorageObject,
    StreamObject,
    RootStorageObject = 5,
  }
}
