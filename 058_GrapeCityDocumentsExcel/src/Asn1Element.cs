/*
 * Builds and reads trees of ASN.1 tag-length-value elements. Each element holds a one-byte tag and
 * either raw content or child elements. Add builds the tree for Encode, which encodes the children
 * recursively before writing the header. The byte-array constructor decodes one element and, when
 * tag bit 0x20 (constructed) is set, walks its content with ParseChildren and ReadElement to
 * rebuild the children. Lengths use the short form below 128 and the long form with one to four
 * length bytes above it; the constructor rejects the indefinite form.
 */
using System;
using System.Collections;
namespace GrapeCity.Documents.Excel
{
  /// <summary>
  ///  ASN.1 element
  /// </summary>
  internal class Asn1Element
  {
    private byte tag;
    private byte[] data;
    /// <summary>
    /// Null until the first Add; ChildCount reads it as zero while null.
    /// </summary>
    private ArrayList children;
    public int ChildCount
    {
      get
      {
          return (this.children == null) ? 0 : this.children.Count;
      }
    }
    public Asn1Element(byte tag,byte[] data)
    {

      this.tag = tag;
      this.data = data;
    }
    public Asn1Element(byte tag) : this(tag, null)
    {
    }
    /// <summary>
    /// Expects encoded[0] to be the tag and encoded[1] the first length byte; bytes past the
    /// element's end are ignored.
    /// </summary>
    public Asn1Element(byte[] encoded)
    {
      this.tag = encoded[0];
      int num = 0;
      int num2 = (int)encoded[1];
      // Long form: the low seven bits give the count of big-endian length bytes. E.g. 82 01 2C
      // gives num=2 and length 0x012C = 300, with content starting at offset 4.
      if (num2 > 128)
      {
        num = num2 - 128;
        num2 = 0;
        for (int i = 0; i < num; i++)
        {
          num2 *= 256;
          num2 += (int)encoded[i + 2];
        }
      }
      else if (num2 == 128)
      {
        throw new NotSupportedException("Undefined length encoding.");
      }
      this.data = new byte[num2];
      Buffer.BlockCopy(encoded, 2 + num, this.data, 0, num2);
      // Constructed tags carry nested elements, so the copied content is parsed into children,
      // while data also keeps the raw content.
      if ((this.tag & 32) == 32)
      {
        int num3 = 0;
        this.ParseChildren(this.data, ref num3, this.data.Length);
      }
    }
    /// <summary>
    /// Returns its argument so callers can keep the child; a null argument is not added and null is
    /// returned.
    /// </summary>
    public Asn1Element Add(Asn1Element asn1)
    {
      if (asn1 != null)
      {
          if (this.children == null)
              this.children = new ArrayList();
          this.children.Add(asn1);
      }
      return asn1;
    }
    /// <summary>
    /// Children take precedence over data: when any exist, each is encoded in order and the results
    /// are concatenated as the content; otherwise the stored data is used as is.
    /// </summary>
    public byte[] Encode()
    {
      byte[] array = null;
      byte[] array2;
      if (this.ChildCount > 0)
      {
        int num = 0;
        ArrayList arrayList = new ArrayList();
        foreach (Asn1Element child in this.children)
        {
          byte[] array3 = child.Encode();
          arrayList.Add(array3);
          num += array3.Length;
        }
        array = new byte[num];
        int dstOffset = 0;
        for (int i = 0; i < this.children.Count; i++)
        {
          byte[] array4 = (byte[])arrayList[i];
          Buffer.BlockCopy(array4, 0, array, dstOffset, array4.Length);
          dstOffset += array4.Length;
        }
      }
      else if (this.data != null)
      {
        array = this.data;
      }
      // num2 becomes the second header byte: the length itself in short form, or 0x80 plus the
      // count of length bytes that follow.
      int num2 = 0;
      if (array != null)
      {
        int num3 = array.Length;
        // E.g. 200 content bytes give the header tag, 0x81, 0xC8 and 203 bytes in all; 300 bytes
        // give tag, 0x82, 0x01, 0x2C.
        if (num3 > 127)
        {
          if (num3 <= 255)
          {
            array2 = new byte[3 + num3];
            Buffer.BlockCopy(array, 0, array2, 3, num3);
            num2 = 129;
            array2[2] = (byte)num3;
          }
          else if (num3 <= 65535)
          {
            array2 = new byte[4 + num3];
            Buffer.BlockCopy(array, 0, array2, 4, num3);
            num2 = 130;
            array2[2] = (byte)(num3 >> 8);
            array2[3] = (byte)num3;
          }
          else if (num3 <= 16777215)
          {
            array2 = new byte[5 + num3];
            Buffer.BlockCopy(array, 0, array2, 5, num3);
            num2 = 131;
            array2[2] = (byte)(num3 >> 16);
            array2[3] = (byte)(num3 >> 8);
            array2[4] = (byte)num3;
          }
          else
          {
            array2 = new byte[6 + num3];
            Buffer.BlockCopy(array, 0, array2, 6, num3);
            num2 = 132;
            array2[2] = (byte)(num3 >> 24);
            array2[3] = (byte)(num3 >> 16);
            array2[4] = (byte)(num3 >> 8);
            array2[5] = (byte)num3;
          }
        }
        else
        {
          array2 = new byte[2 + num3];
          Buffer.BlockCopy(array, 0, array2, 2, num3);
          num2 = num3;
        }
        // When the element was built from children only, the concatenated content is kept as data;
        // later calls still re-encode the children because ChildCount is checked first.
        if (this.data == null)
        {
          this.data = array;
        }
      }
      else
      {
        // No content at all encodes as the tag followed by a zero length byte.
        array2 = new byte[2];
      }
      array2[0] = this.tag;
      array2[1] = (byte)num2;
      return array2;
    }
    private void ParseChildren(byte[] buffer, ref int offset, int end)
    {
      // At least two bytes must remain so that a tag and a length byte can be read.
      while (offset < end - 1)
      {
        this.ReadElement(buffer, ref offset, out byte childTag, out int length, out byte[] content);
        if (childTag != 0)
        {
          Asn1Element asn = this.Add(new Asn1Element(childTag,content));
          if ((childTag & 32) == 32)
          {
            // Nested children are parsed with a copy of the offset, so the outer loop then skips
            // the whole content by adding length once.
            int num2 = offset;
            asn.ParseChildren(buffer, ref num2, num2 + length);
          }
          offset += length;
        }
      }
    }
    /// <summary>
    /// Leaves offset at the first content byte, not past the content; callers advance by length
    /// themselves.
    /// </summary>
    private void ReadElement(byte[] buffer, ref int offset, out byte elementTag, out int length, out byte[] content)
    {
      elementTag = buffer[offset++];
      length = (int)buffer[offset++];
      // Any length byte with the top bit set is read as long form here; 0x80 means zero length
      // bytes and gives length 0.
      if ((length & 128) == 128)
      {
        int num = length & 127;
        length = 0;
        for (int i = 0; i < num; i++)
        {
          length = length * 256 + (int)buffer[offset++];
        }
      }
      content = new byte[length];
      Buffer.BlockCopy(buffer, offset, content, 0, length);
    }

  }
}
