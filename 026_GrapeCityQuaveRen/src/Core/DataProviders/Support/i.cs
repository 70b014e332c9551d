/*
 * Declares a JSON token lookup by name and by index, plus a plain pair of integers.
 */
using System.Collections.Generic;
using DataApiNet;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
  internal interface IJsonTokenLookup
  {
    /// <summary>
    /// Both dictionaries use int keys, so a value read here can be used as a key in EntriesByIndex.
    /// </summary>
    IDictionary<string, int> IndexByName { get; }
    IDictionary<int, TokenEntry> EntriesByIndex { get; }
    JTokenType GetTokenType(string name);
  }
  // areas of data to request from provider
  internal struct IntPair
  {
    public int FirstValue;
    public int SecondValue;
  }
}
