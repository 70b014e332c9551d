/*
 * Maps source names to bindings that resolve dotted field paths against a ValueSourceBase. The
 * constructor picks one provider. The dictionary provider looks up sources already held under each
 * name. The document provider first registers the object in a BrabeVelDocument's
 * DataTemplate.DataSources and then reads it back. Each Add creates a SourceBinding through that
 * provider. CountItems and GetValue later pick the binding by the first key of the path, and the
 * binding turns the path into a joined name plus per-level index segments for
 * ValueSourceBase.GetCount or GetValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class DataSourceManager
    {
        /// <summary>
        /// Each path entry pairs a field name with an index, and -1 marks a level with no explicit
        /// index.
        /// </summary>
        internal interface ISourceBinding
        {

            int CountItems(List<KeyValuePair<string, int>> path, bool countValues);
            object GetObject(List<KeyValuePair<string, int>> path, int index);
            object GetObject(string path, int index);
            CultureInfo GetCulture();
        }
        internal interface ISourceProvider
        {
            ISourceBinding CreateBinding(string name, object source);
            ValueSourceBase GetSource(string name);
        }
        internal class DictionarySourceProvider: ISourceProvider
        {
            private IDictionary<string, object> sources;
            public DictionarySourceProvider(IDictionary<string, object> sources)
            {
                this.sources = sources;
            }

            /// <summary>
            /// The source argument is not used here: the binding fetches the object stored under
            /// name in the dictionary, so name must already be a key there that holds a
            /// ValueSourceBase.
            /// </summary>
            public ISourceBinding CreateBinding(string name,object source)
            {
                return new SourceBinding(this,name);
            }
            public ValueSourceBase GetSource(string name)
            {
                return (ValueSourceBase) this.sources[name];
            }
        }

        internal class DocumentSourceProvider : ISourceProvider
        {
            private GrapeCity.Documents.Word.BrabeVelDocument document;
            public DocumentSourceProvider()
            {
                this.document = new GrapeCity.Documents.Word.BrabeVelDocument("LICENSE-KEY-PLACEHOLDER");
            }

            public ISourceBinding CreateBinding(string name, object source)
            {
                // The raw object is registered with the document's data template first, so
                // GetSource can read the entry back under the same name as a ValueSourceBase.
                this.document.DataTemplate.DataSources.Add(name,source);
                return new SourceBinding(this, name);
            }

            public ValueSourceBase GetSource(string name)
            {
                return (ValueSourceBase)this.document.DataTemplate.DataSources[name];

            }
        }

        /// <summary>
        /// Resolves paths for one named source. The builder and segments buffers are reused by
        /// every call, so a list returned by GetSegments is overwritten by the next call, and
        /// CountItems copies it before changing it.
        /// </summary>
        public class SourceBinding : ISourceBinding
        {
            private ValueSourceBase source;
            private StringBuilder builder = new StringBuilder();
            private List<(string, int)> segments = new List<(string, int)>();
            
            public SourceBinding(ISourceProvider provider,string name)
            {
                source = provider.GetSource(name);
            }
            public int CountItems(List<KeyValuePair<string,int>> path, bool countValues)
            {
                if (path.Count==0)
                {
                    return 0;
                }
                if (countValues)
                {
                    // When values are counted, a trailing "value" key with index -1 is appended
                    // unless the path already ends with that key.
                    if (path.Last().Key!=value)
                    {
                        path = new List<KeyValuePair<string, int>>(path){new KeyValuePair<string, int>(value,-1)};
                    }
                }
                // The last key is left out of the name only when the path has at least two keys,
                // so a one-key path keeps its only key.
                var name = Convert.ToString(JoinKeys(path,(path.Count>1)));
                List<(string,int)> indexes = new List<(string, int)>(GetSegments(path,true));
                if (indexes.Count > 0)
                {
                    // The innermost remaining segment is the collection being counted, so its own
                    // index is dropped and only the enclosing positions are passed.
                    indexes.RemoveAt(indexes.Count - 1);
                }
                // Example: [(Orders,0),(Items,2)] with countValues gains (value,-1) and gets the
                // name "Orders.Items". The segments are (Orders,0) and (Orders.Items,2) once the
                // unindexed tail is dropped, and removing the last leaves [(Orders,0)]. A null
                // count from the source becomes 0.
                return source.GetCount(name,indexes).GetValueOrDefault();
            }

            public CultureInfo GetCulture()
            {
                return source.Culture;
            }

            public object GetObject(string path, int index)
            {
                   // String paths are split on '.' with index 0 on every level, so "Orders.Total"
                   // becomes [(Orders,0),(Total,0)].
                   return GetObject(SourceBinding.SplitPath(path),index); 
            }

            public object GetObject(List<KeyValuePair<string, int>> path, int index)
            {
                // Example: [(Orders,-1),(Total,-1)] with index 3 gives the name "Orders.Total" and
                // the segments (Orders,0),(Orders.Total,0). The leaf segment is dropped and the
                // remaining last index is replaced by 3, so the source is asked for Orders.Total
                // at (Orders,3). An index of -1 keeps the indices from the path.
                var name = Convert.ToString(this.JoinKeys(path));
                List<(string, int)> indexes = GetSegments(path, false);
                // A single segment is kept even though it is the leaf, so a one-key path still
                // passes one index, which the index argument can override.
                if (indexes.Count > 1)
                {
                    indexes.RemoveAt(indexes.Count - 1);
                }
                if (indexes.Count > 0 && index != -1)
                {
                    var last = indexes.Last();
                    indexes.RemoveAt(indexes.Count - 1);
                    indexes.Add((last.Item1,index));
                }

                var result = source.GetValue(name, indexes);
                // ValueNode results are unwrapped to their Raw value, and any other result is
                // returned unchanged.
                return result is ValueNode ? ((ValueNode)result).Raw : result;
            }
            
            private static List<KeyValuePair<string,int>> SplitPath(string path)
            {
                List<KeyValuePair<string,int>> keys = new List<KeyValuePair<string, int>>();
                foreach (var part in path.Split('.'))
                {
                    keys.Add(new KeyValuePair<string,int>(part, 0));
                }
                return keys;
            }
            private string JoinKeys(List<KeyValuePair<string,int>> path,bool skipLast = false)
            {
                builder.Clear();
                foreach (var key in path)
                {
                    // KeyValuePair equality compares both key and index, so every entry equal to
                    // the last one is skipped, not just the final position.
                    if (skipLast&&key.Equals(path.Last()))
                    {
                        continue;
                    }
                    builder.Append(key.Key);
                    builder.Append('.');
                }
                if (builder.Length > 0)
                {
                    // Removes the dot appended after the last key.
                    builder.Length -= 1;
                }
                return builder.ToString();
            }
            /// <summary>
            /// Builds one segment per level, named by the dotted prefix up to that level, and turns
            /// -1 indices into 0. For example, [(A,1),(B,-1)] gives (A,1),(A.B,0).
            /// </summary>
            private List<(string,int)> GetSegments(List<KeyValuePair<string,int>> path,bool dropUnindexedLast)
            {
                var lastUnindexed = false;
                segments.Clear();
                builder.Clear();
                int position = 0;
                for (; position != path.Count; position++)
                {
                    var key = path[position];
                    lastUnindexed = key.Value == -1;
                    builder.Append(key.Key);
                    segments.Add((builder.ToString(), key.Value == -1 ? 0 : key.Value));
                    builder.Append(".");
                }
                builder.Clear();
                // With dropUnindexedLast set, the final segment is removed only when the last key
                // had index -1.
                if (dropUnindexedLast && segments.Any())
                {

                    if (lastUnindexed)
                    {
                        segments.RemoveAt(segments.Count-1);
                    }
                }
                return segments;
            }
        }
        private const string DefaultName = "DefaultSource";
        /// <summary>
        /// This is the key CountItems appends when values are counted; inside the DefaultSource
        /// setter, value means the setter's parameter instead.
        /// </summary>
        private const string value = "value";

        /// <summary>
        /// Bindings are stored by source name. Add throws on a duplicate name because
        /// Dictionary.Add does, after the provider has already created the binding.
        /// </summary>
        private readonly Dictionary<string, ISourceBinding> bindings = new Dictionary<string, ISourceBinding>();
        private ISourceProvider provider;

        public DataSourceManager()
        {
            provider = new DocumentSourceProvider();
        }
        
        public DataSourceManager(IDictionary<string, object> sources)
        {
            provider = new DictionarySourceProvider(sources);
        }
        public object DefaultSource
        {
            get
            {
                // Returns the matching name/binding pair, or a default pair with a null key when
                // no default source is set.
                return bindings.FirstOrDefault(binding => binding.Key == "DefaultSource");
            }
            set
            { 
                // Setting the property replaces any existing default binding, and assigning null
                // only removes it.
                if (bindings.ContainsKey(DefaultName))
                {
                    bindings.Remove(DefaultName);
                }
                if (value != null)
                {
                    Add(DefaultName,value);
                }
            }
        }
        public void Add(string name, object source)
        {
            // Null sources are ignored without error, and no binding is created under that name.
            if (source == null)
            {
                return;
            }
            ISourceBinding binding = provider.CreateBinding(name, source);
            bindings.Add(name,binding);
        }
        
        public void Remove(string name)
        {
            bindings.Remove(name);
        }

        public void Clear()
        {
            bindings.Clear();
        }

        public IEnumerable<string> GetFieldNames()
        {
            return bindings.Select((binding) => binding.Key);
        }

        public bool ContainsSource(string name)
        {
            return bindings.Any(binding => binding.Key == name);
        }
        
        internal int CountItems(ComparableExpression expression,bool countValues)
        {
            // The first argument key names the source; an unknown name makes the dictionary lookup
            // throw KeyNotFoundException.
            return bindings[expression.ArgumentKeys[0].Key].CountItems(expression.ArgumentKeys, countValues);
        }

        internal object GetValue(List<KeyValuePair<string,int>> path,int index, DataTemplateMissingFieldsHandling handling)
        {
            object obj = null;
            try
            {
                obj = bindings[path[0].Key].GetObject(path, index);
                ValueNode node = obj as ValueNode;
                if (node != null)
                    return node.Raw;
            }
            catch (Exception)
            {
                // Any failure, including an unknown source name, becomes a KeyNotFoundException
                // naming the path without indices under Strict handling, and a null result
                // otherwise.
                if (handling == DataTemplateMissingFieldsHandling.Strict)
                    throw new KeyNotFoundException(ErrorMessages.Format(string.Format(LocalizedMessages.Label057, FormatPath(path, true))));
                return null;
            }
            return obj;
        }

        public CultureInfo GetCulture(string name)
        {
            return bindings[name].GetCulture();
        }

        internal static string FormatPath(List<KeyValuePair<string, int>> path, bool omitIndices = false)
        {
            // Example: [(Orders,2),(Total,-1)] gives "Orders[2].Total", and with omitIndices it
            // gives "Orders.Total".
            return string.Join(".", path.Select((key) => key.Key + (omitIndices ? "" : key.Value >= 0 ? string.Format("[{0}]", (object)key.Value) : "")));
        }
    }
}
