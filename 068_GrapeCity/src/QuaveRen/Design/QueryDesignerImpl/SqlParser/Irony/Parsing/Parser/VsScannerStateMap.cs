/*
 * Explicit layout makes Value share its four bytes with TerminalIndex, TokenSubType and
 * TerminalFlags, so writing those fields builds the int and writing Value splits it apart.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser {

 /// <summary>Simple structure with information about scanner's state.</summary>
 [StructLayout(LayoutKind.Explicit)]
 internal struct VsScannerStateMap  {
   [FieldOffset(0)]
   public int Value;
   [FieldOffset(0)]
   public byte TerminalIndex;
   [FieldOffset(1)]
   public byte TokenSubType;
   [FieldOffset(2)]
   public short TerminalFlags;
  }
}
