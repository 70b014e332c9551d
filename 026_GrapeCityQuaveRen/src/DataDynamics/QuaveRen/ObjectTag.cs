using System;
using System.IO;

namespace DataDynamics.QuaveRen
{
  //  Since BinaryWriter/BinaryReader don't know about COM VARIANTs,
  // we built this class on top of them to support COM VARIANT semantics.
  // We wrap objects stored in the APX in this type.
  // It can hold basic types, strings, and variants from the target language.
  internal class ObjectTag : ICloneable
  {
    /// <summary>
    /// Numeric values are written to the stream as a 16-bit tag, so changing them breaks reading of
    /// existing files.
    /// </summary>
    private enum TagTypes
    {
      VT_I2 = 2,
      VT_I4 = 3,
      VT_R4 = 4,
      VT_R8 = 5,
      VT_CY = 6,
      VT_BSTR = 8,
      VT_BOOL = 11,
      VT_EMPTY = 0,
      VT_DECIMAL = 1,
    }
    public object m_theTag = null;
    public ObjectTag() { }

    internal void Clear()
    {
      m_theTag = null;
    }

    /// <summary>
    /// Reads one 16-bit tag followed by its payload; always returns true, and a tag with no case
    /// leaves the value unchanged.
    /// </summary>
    public bool Load(BinaryReader reader, short fileVersion)
    {
      TagTypes tagType = (TagTypes)reader.ReadUInt16();
      switch (tagType)
      {
        case TagTypes.VT_BSTR:
          // Before version 3 the stored length counts bytes, so halving it gives the character
          // count for ReadChars.
          if (fileVersion < 3)
          {
            short s = reader.ReadInt16();
            char[] chars = reader.ReadChars(s >> 1);  //kludge: using ReadChars on purpose
            m_theTag = new string(chars);
          }
          else
          {
            m_theTag = reader.ReadString();
          }
          break;
        case TagTypes.VT_BOOL:
          // Booleans are read as a 16-bit value where any nonzero value means true.
          short dummy = reader.ReadInt16();
          m_theTag = (dummy != 0);
          break;
        case TagTypes.VT_I2:
          m_theTag = reader.ReadInt16();
          break;
        case TagTypes.VT_I4:
          m_theTag = reader.ReadInt32();
          break;
        case TagTypes.VT_R8:
          m_theTag = reader.ReadDouble();
          break;
        case TagTypes.VT_DECIMAL:
          m_theTag = reader.ReadDecimal();
          break;
        case TagTypes.VT_EMPTY:
          // do nothing
          break;
        // R4 and CY tags carry a payload, but nothing is read for them, so any bytes after the tag
        // stay in the stream.
        case TagTypes.VT_R4:
        case TagTypes.VT_CY:
          // these are not expected types
          // so even if we read them and it won't
          // crash the code it is not expected that these types would be written
          break;
      }
      return true;
    }

    /// <summary>
    /// The type checks below must stay in step with the tags Load accepts; any other type,
    /// including null, is written as VT_EMPTY.
    /// </summary>
    public bool Save(BinaryWriter writer, short fileVersion)
    {

      if (m_theTag is System.Int16)
      {
        writer.Write((short)TagTypes.VT_I2);
        writer.Write((short)m_theTag);
      }
      else if (m_theTag is System.Int32)
      {
        writer.Write((short)TagTypes.VT_I4);
        writer.Write((int)m_theTag);
      }
      else if (m_theTag is System.Double)
      {
        writer.Write((short)TagTypes.VT_R8);
        writer.Write((double)m_theTag);
      }
      else if (m_theTag is System.Boolean)
      {
        writer.Write((short)TagTypes.VT_BOOL);
        writer.Write((short)((bool)m_theTag ? 1 : 0));
      }
      else if (m_theTag is System.String)
      {
        writer.Write((short)TagTypes.VT_BSTR);

        if (fileVersion < 3)
        {
          // The length is the UTF-16 byte count, which Load halves to get the char count.
          short len = (short)(((string)m_theTag).Length);
          writer.Write((short)(len * 2));
          writer.Write(((string)m_theTag).ToCharArray());
        }
        else
        {
          writer.Write((string)m_theTag);
        }
      }
      else if (m_theTag is Decimal)
      {
        writer.Write((short)TagTypes.VT_DECIMAL);
        writer.Write((decimal)m_theTag);
      }
      else
      {
        writer.Write((short)TagTypes.VT_EMPTY);
      }
      return true;
    }

    /// <summary>
    /// Shallow copy: the new tag shares the same boxed value or string.
    /// </summary>
    public object Clone()
    {
      return new ObjectTag
      {
        m_theTag = this.m_theTag
      };
    }
  }
}
