/*
 * Holds one mapping from a single character to its reading string, as a value type that can be
 * binary-serialized and edited through AlphabetReadingMapEntryConverter. The public constructor
 * sets both parts. The private serialization constructor rebuilds them from the "Alphabet" and
 * "Reading" entries that GetObjectData writes.
 */
#nullable disable
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace C1.Win.Input.GrapeCity.Editors
{
  [Serializable]
  [TypeConverter(typeof (AlphabetReadingMapEntryConverter))]
  internal struct AlphabetReadingMapEntry : ISerializable
  {
    private char a;
    private string b;

    public AlphabetReadingMapEntry(char alphabet, string reading)
    {
      this.a = alphabet;
      this.b = reading;
    }

    /// <summary>
    /// Entries are matched by name, so their order does not matter and unknown names are skipped. A
    /// missing entry leaves char.MinValue or an empty string, which is the pair the converter shows
    /// as its null text.
    /// </summary>
    private AlphabetReadingMapEntry(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException(nameof (info));
      char alphabet = char.MinValue;
      string reading = string.Empty;
      foreach (SerializationEntry serializationEntry in info)
      {
        string name = serializationEntry.Name;
        if (!string.IsNullOrEmpty(name))
        {
          if (name == nameof (Alphabet))
          {
            alphabet = Convert.ToChar(serializationEntry.Value);
          }
          else
          {
            if (!(name == nameof (Reading)))
              continue;
            reading = Convert.ToString(serializationEntry.Value);
          }
        }
      }
      this.a = alphabet;
      this.b = reading;
    }

    public char Alphabet
    {
      get => this.a;
      private set => this.a = value;
    }

    public string Reading
    {
      get => this.b;
      private set => this.b = value;
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(nameof (Alphabet), (object) this.a);
      info.AddValue(nameof (Reading), (object) this.b);
    }
  }
}
