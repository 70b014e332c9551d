/*
 * Keeps identity data for one document: an ID and author, a set of SI1 ids kept unique, the live
 * comments keyed by ID, and two string-keyed style dictionaries. Comment.ClearState writes a
 * comment into Comments and ResetState removes it, so GenerateCommentID sees just the comments
 * currently placed. GenerateSI1ID only proposes an unused id and does not record it; only
 * RegisterSI1ID adds an id to the set.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class DocumentRegistry
    {
        Random _random;
        HashSet<uint> _si1IDs;
        /// <summary>
        /// Upper bound for both SI1 methods; Random.Next excludes its upper argument, so generation
        /// yields 1 to int.MaxValue − 1, while registration also accepts int.MaxValue.
        /// </summary>
        const uint MaxSi1ID = int.MaxValue;

        string _id;
        string _author;
        readonly Dictionary<long, Comment> _commentsByID;
        
        Dictionary<string, FormatDefinition> _styleNodeForExtension;
        Dictionary<string, String> _LatentStyleXmlString;

        internal DocumentRegistry()
        {
            _random = new Random();
            _si1IDs = new HashSet<uint>();
            _commentsByID = new Dictionary<long, Comment>();
            _styleNodeForExtension = new Dictionary<string, FormatDefinition>();
            _LatentStyleXmlString = new Dictionary<string, String>();
        }

        public String ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public String Author
        {
            get { return _author; }
            set { _author = value; }
        }

        public Dictionary<long, Comment> Comments => _commentsByID;
        internal Dictionary<string, FormatDefinition> StyleNodeForExtension
        {
            get { return _styleNodeForExtension; }
            private set { _styleNodeForExtension = value; }
        }
        internal Dictionary<string, String> LatentStyleXmlString
        {
            get { return _LatentStyleXmlString; }
            private set { _LatentStyleXmlString = value; }
        }

        internal void RegisterSI1ID(UInt32 id)
        {
            if (id < 1 || id > MaxSi1ID)
            {
                throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message027, "id", 1, MaxSi1ID));
            }
            if (_si1IDs.Contains(id))
            {
                throw new ArgumentException(string.Format(LocalizedMessages.Message060, id));
            }
            _si1IDs.Add(id);
        }

        internal UInt32 GenerateSI1ID()
        {
            if (_si1IDs.Count >= MaxSi1ID) throw new IndexOutOfRangeException(LocalizedMessages.Message059);
            UInt32 id = (UInt32)_random.Next(1, (int)MaxSi1ID);
            // A collision draws again by recursion until an unused id turns up.
            if (_si1IDs.Contains(id)) return GenerateSI1ID();
            return id;
        }

        internal long GenerateCommentID()
        {
            // Starts just above the count and steps up to the first free key: with IDs 3 and 4
            // present, Count is 2, so 3 and 4 are skipped and 5 is returned.
            long id = Comments.Count;
            while (Comments.ContainsKey(++id));
            return id;
        }
    }
}
