/*
 * Writes and reads the workbook's defined names. A name of the form "Sheet!Name" is split into a
 * sheet scope, written as that sheet's Index in two fields, and the bare name. The formula follows
 * the name, and its size, like the record length, is written as 0 and filled in through a label
 * afterwards. Reading takes the same fields in order and rebuilds "Sheet!Name" from the second
 * sheet field.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.IO;

    internal class NameRecordSerializer : RecordSerializer
    {
        public NameRecordSerializer() : base(RecordId.Name)
        {
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            WorkbookIndexedItemContext context2 = (WorkbookIndexedItemContext) context;
            BinaryWriter binaryWriter = manager.BinaryWriter;
            binaryWriter.Write(this.Id);
            // This is the offset of the record's length placeholder, which label.WriteInt16 fills
            // at the very end.
            Label label = new Label(binaryWriter.BaseStream.Position);
            binaryWriter.Write((ushort) 0);
            Name name = (Name) context2.Workbook.Names.GetByIndex(context2.Index);
            ushort num = 0;
            binaryWriter.Write(num);
            binaryWriter.Write((byte) 0);
            // "Sheet1!Total" gives text "Total" and s "Sheet1". Without a '!', IndexOf returns -1,
            // so text is the whole name and s stays empty.
            string text = name.TheName.Substring(name.TheName.IndexOf('!') + 1);
            string s = string.Empty;
            if (name.TheName != text)
            {
                s = name.TheName.Substring(0, name.TheName.IndexOf('!'));
            }
            binaryWriter.Write((byte) text.Length);
            // Marks the placeholder for the formula's size. CountPosition is set to where the
            // formula starts, and label2.WriteInt16 runs after FormulaFormatter has written the
            // formula.
            ModifyedLabel label2 = new ModifyedLabel(binaryWriter.BaseStream.Position);
            binaryWriter.Write((ushort) 0);
            if (s.Length > 0)
            {
                ushort value = (ushort) context2.Workbook.GetSheetByNames(s).Index;
                binaryWriter.Write(value);
                binaryWriter.Write(value);
            }
            else
            {
                binaryWriter.Write((uint) 0);
            }
            binaryWriter.Write((byte) 0);
            binaryWriter.Write((byte) 0);
            binaryWriter.Write((byte) 0);
            binaryWriter.Write((byte) 0);
            // This byte is what Read hands to ReadUnicodeStringChars as the string flag, and it
            // comes just before the name's characters.
            binaryWriter.Write((byte) 1);
            Utility.WriteUnicodeStringChars(binaryWriter, text);
            FormulaFormatter formatter = new FormulaFormatter();
            label2.CountPosition = binaryWriter.BaseStream.Position;
            if (s.Length > 0)
            {
                context2.Workbook.GetWorksheetByNames(s);
            }
            else
            {
                WorksheetData data = context2.Workbook.Worksheets[0];
            }
            formatter.Write(manager, name.Formula);
            label2.WriteInt16(binaryWriter);
            label.WriteInt16(binaryWriter);
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            WorkbookContext context2 = (WorkbookContext) context;
            BinaryReader binaryReader = manager.BinaryReader;
            binaryReader.ReadUInt16();
            binaryReader.ReadUInt16();
            binaryReader.ReadByte();
            byte length = binaryReader.ReadByte();
            // ixals comes from the field that Write fills with the formula's size, and it is
            // passed to FormulaFormatter.Read twice.
            ushort ixals = binaryReader.ReadUInt16();
            binaryReader.ReadUInt16();
            // This is the second of the two sheet fields; the first one is skipped.
            ushort num2 = binaryReader.ReadUInt16();
            byte num3 = binaryReader.ReadByte();
            byte num4 = binaryReader.ReadByte();
            byte num5 = binaryReader.ReadByte();
            byte num6 = binaryReader.ReadByte();
            string str = string.Empty;
            if (length > 0)
            {
                str = Utility.ReadUnicodeStringChars(binaryReader, length, binaryReader.ReadByte());
            }
            FormulaFormatter formatter = new FormulaFormatter();
            // The formula sits right after the name and before the four optional strings whose
            // lengths num3 to num6 gave. Those strings are read only to move past them.
            Formula formula = formatter.Read(manager, context2.Workbook, ixals, ixals, false);
            if (num3 > 0)
            {
                Utility.ReadUnicodeStringChars(binaryReader, num3, binaryReader.ReadByte());
            }
            if (num4 > 0)
            {
                Utility.ReadUnicodeStringChars(binaryReader, num4, binaryReader.ReadByte());
            }
            if (num5 > 0)
            {
                Utility.ReadUnicodeStringChars(binaryReader, num5, binaryReader.ReadByte());
            }
            if (num6 > 0)
            {
                Utility.ReadUnicodeStringChars(binaryReader, num6, binaryReader.ReadByte());
            }
            // num2 of 1 scopes the name to Sheets[0]. A value of 0, or one above the sheet count,
            // leaves the name unscoped.
            if ((num2 > 0) && (num2 <= context2.Workbook.Sheets.Count))
            {
                str = context2.Workbook.Sheets[num2 - 1].Name + "!" + str;
            }
            Name item = new Name(context2.Workbook.Names);
            item.TheName = str;
            item.Formula = formula;
            context2.Workbook.Names.Add(str, item);
        }
    }
}
