/*
 * Represents any character with a single width variant. Its Key is the full-width form of the
 * seed, and the nested enumerator yields exactly one item, the seed converted to the opposite
 * width, computed when Current is read.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType;

namespace GrapeCity.Win.Text
{
    internal class NormalConvertedCharSet : ConvertedCharSet
    {
        /// <summary>
        /// Works like the alphabet enumerator with only one stage: after construction or Reset the
        /// first MoveNext returns true and every later call returns false, clamping at End.
        /// </summary>
        private class NormalConvertedCharSetEnumerator : IConvertedCharSetEnumerator
        {
            private enum Steps
            {
                Start,
                HalfFull,
                End,
            }
            private NormalConvertedCharSet _owner;
            private Steps _step;
            public NormalConvertedCharSetEnumerator(NormalConvertedCharSet owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                this._owner = owner;
            }
            /// <summary>
            /// Returns null before MoveNext and after the end; otherwise a new one-character array
            /// each time it is read.
            /// </summary>
            public char[] Current
            {
                get
                {
                    switch (this._step)
                    {
                        case Steps.Start:
                        case Steps.End:
                            return null;
                        case Steps.HalfFull:
                            return new char[]{(CharHelper.IsFullWidth(this._owner._seed)) ?
                                        CharHelper.ToHalfWidth(this._owner._seed) :
                                        CharHelper.ToFullWidth(this._owner._seed)};
                        default:
                            return null;
                    }
                }
            }
            public void Reset()
            {
                this._step = Steps.Start;
            }
            public bool MoveNext()
            {
                this._step = (Steps)(this._step + 1);
                if (this._step >= Steps.End)
                {
                    this._step = Steps.End;
                    return false;
                }
                return true;
            }
        }

        private char _seed;
        /// <summary>
        /// Accepts any character without checks, unlike the alphabet and kana sets;
        /// ConvertedCharSet's factory uses it for characters that are neither alphabetic nor kana.
        /// </summary>
        public NormalConvertedCharSet(char character)
        {
            this._seed = character;
        }
        public override char[] Seed
        {
            get {return new char[]{this._seed};}
        }
        /// <summary>
        /// The Key is always the full-width form, so a character and its width variant share a Key.
        /// </summary>
        public override char Key
        {
            get 
            {
                if (CharHelper.IsFullWidth(this._seed))
                {
                    return this._seed;
                }
                else
                {
                    return CharHelper.ToFullWidth(this._seed);
                }
            }
        }
        public override IConvertedCharSetEnumerator GetEnumerator()
        {
            return new NormalConvertedCharSetEnumerator(this);
        }
    }
}
