/*
 * Wraps a NameValueCollection as an IHeaderCollection, so every read and write goes straight to
 * the wrapped collection.
 */
using System;
using System.Collections.Specialized;

internal class HeaderCollectionAdapter : IHeaderCollection
{
   private readonly NameValueCollection _args;

   public HeaderCollectionAdapter(NameValueCollection args)
   {
      _args = args;
   }

   public string this[string key] { set=> _args[key]=value; get => _args[key]; }

   public void Add(string contentDisposition, string[] strings)
   {
      // The indexer set replaces any earlier value, so {"a","b"} is stored as "a;b".
      _args[contentDisposition]= String.Join(";", strings);
   }
}
