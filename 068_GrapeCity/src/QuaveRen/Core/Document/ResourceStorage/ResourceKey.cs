/*
 * Value key around one int, where -1 marks Empty; equality compares the int and the hash code is
 * the int itself, so Create(-1) equals Empty.
 */
using System;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
    internal struct ResourceKey : IEquatable<ResourceKey>
    {
        public static readonly ResourceKey Empty = new ResourceKey(-1);

        private readonly int _key;

        /// <summary>
        /// Private, so instances come only from Create or Empty.
        /// </summary>
        private ResourceKey(int key)
        {
            _key = key;
        }

        public bool IsEmpty
        {
            get { return _key == -1; }
        }

        public static ResourceKey Create(int id)
        {
            return new ResourceKey(id);
        }

        public bool Equals(ResourceKey other)
        {
            return other._key == _key;
        }

        public override int GetHashCode()
        {
            return _key;
        }

        public override string ToString()
        {
            return IsEmpty ? ResourceStrings.GetString(33562) : _key.ToString();
        }
    }
}
