namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf
{
    /// <summary>
    /// Represents the type of the DBF field.
    /// </summary>
    /// <remarks>
    /// DBF Field Types
    /// <list type = "table" >
    /// <listheader><term>DBF Format<br/>field code</term><description>Field Type</description>
    /// </listheader>
    /// <item><term>B</term> <description>Double</description></item>
    /// <item><term>C</term> <description>Character</description></item>
    /// <item><term>D</term> <description>Date</description></item>
    /// <item><term>F</term> <description>Float</description></item>
    /// <item><term>N</term> <description>Numeric</description></item>
    /// <item><term>L</term> <description>Logical</description></item>
    /// <item><term>M</term> <description>Memo</description></item>
    /// <item><term>@</term> <description>Timestamp</description></item>
    /// <item><term>I</term> <description>Long</description></item>
    /// <item><term>+</term> <description>Autoincrement</description></item>
    /// <item><term>O</term> <description>Double</description></item>
    /// <item><term>G</term> <description>OLE</description></item>
    /// <item><term>P</term> <description>Picture</description></item>
    /// <item><term>Q</term> <description>Varbinary</description></item>
    /// <item><term>V</term> <description>Varchar</description></item>
    /// <item><term>X</term> <description>General</description></item>
    /// <item><term>Y</term> <description>Currency</description></item>
    /// <item><term>T</term> <description>DateTime</description></item>
    /// <item><term>4</term> <description>Currency</description></item>
    /// <item><term>7</term> <description>Timestamp</description></item>
    /// </list>
    /// </remarks>
    public enum DbfType : byte
    {
        /// <summary>
        /// Autoincrement(+) dBASE Level 7.
        /// An updatable and always unique four-byte, little-endian integer from 1 to 4.294.967.295 (2^32-1).
        /// Records that are marked for deletion are not counted until the table is packed.
        /// If you try to manually enter a value into a field of this type, you get an error about trying to update read-only data.
        /// </summary>
        Autoincrement = 0x2B,
        /// <summary>
        /// Timestamp(@) dBASE Level 7.
        /// Stored within the 8 bytes of this field are two, four-byte integers stored in little-endian format.
        /// The first integer represents the number of days since January 1, 4713 BC.
        /// The second integer represent the number of milliseconds since midnight.
        /// </summary>
        Timestamp = 0x40,
        /// <summary>
        /// Binary(B) dBASE Level 7.
        /// This data is stored directly in the data file without any translation.
        /// Its intended use is for fields that are linked to data stored in an external file.
        /// The dBASE engine considers this data to be binary and as a result will not translate index file codepages based on its contents.
        /// The field's dbf codepage is still honored though.
        /// </summary>
        Binary = 0x42,
        /// <summary>
        /// Character(C). ASCII text stored with a trailing blank padded direction.
        /// The maximum character size is 254.
        /// For constructing indexes, the maximum number of significant characters is 100.
        /// These records by default are always ordered in a case insensitive manner.
        /// This means that uppercase characters sort with their lowercase equivalent, giving you sort order similar to a dictionary.
        /// </summary>
        Char = 0x43,
        /// <summary>
        /// Date(D). This field is stored as a text field in the data file with the format of YYYYMMDD.
        /// Internely, the database server converts the value to a Julian day number and passes it to the client along with the field's type code.
        /// </summary>
        Date = 0x44,
        /// <summary>
        /// Float(F) dBASE Level 7.
        /// Same as Character fields.
        /// The float version is used for indicating that the field should be stored in a local float format when opening tables.
        /// </summary>
        Float = 0x46,
        /// <summary>
        /// General(G) dBASE Level 7.
        /// The General field type is used for the storage of OLE objects.
        /// Each record in a General field consumes 10 bytes of space inside the data file.
        /// </summary>
        Ole = 0x47,
        /// <summary>
        /// Long(I) dBASE Level 7.
        /// A four-byte little-endian integer format.
        /// Records that are marked for deletion are not counted until the records are packed.
        /// Unlike a memo field, inplace editing of a long field is allowed.
        /// Unlike autoincrement fields, you can overwrite the value within a long field.
        /// To increment a long, you must manually read the value and write it back out.
        /// The long field allows you to store any integer in the range -2,147,483,647-2,147,483,647.
        /// One practical use for long fields are foreign keys in a one-to-many relationship.
        /// </summary>
        Long = 0x49,
        /// <summary>
        /// Logical(L).
        /// A one byte field that stores a single ASCII char value of T for True or F for False.
        /// </summary>
        Logical = 0x4C,
        /// <summary>
        /// Memo(M). There are two versions of this field in use: dBASE III and dBASE Level 7+.
        /// The dBASE 3 field type is an ASCII text with no embedded EOF (0x1A) characters.
        /// It occupies 10 bytes inside the data file, the content being stored in the memo file.
        /// The dBASE level 7 memo field is stored as a 4-byte pointer to an address within the data file.
        /// This address contains a 12-byte header.
        /// The first 4 bytes represent the data type stored in the memo data.
        /// The second 4 bytes represent the length of the data this memo contains.
        /// The remaining 4 bytes are blank.
        /// After the 12 byte header, the actual data stored in the memo field is located.
        /// </summary>
        Memo = 0x4D,
        /// <summary>
        /// Numeric(N).
        /// An ASCII text representation of a number with a leading blank space.
        /// </summary>
        Numeric = 0x4E,
        /// <summary>
        /// Double(O) dBASE Level 7.
        /// This is the same as the float field type.
        /// The difference between this field and the float field is that the double is always stored in a large-endian IEEE bit format.
        /// A local float is most likely a float defined by the operating system that the client computer is running on and may or may not be an IEEE format.
        /// This field is considered non-updatable at this time and attempts to update it will throw an exception.
        /// </summary>
        Double = 0x4F,
    }
}
