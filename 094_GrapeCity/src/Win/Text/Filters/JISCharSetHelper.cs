/*
 * Classifies single characters against the Shift-JIS code page 932 by encoding each one and
 * decoding the bytes back, counting a character only when the round trip returns it unchanged. The
 * static constructor checks whether code page 932 is installed and, if so, builds a sorted list of
 * two-byte Shift-JIS value ranges, each tagged with a region label. ShiftJISEncoding loads the
 * encoding once under a lock and shares it with every method, and a failed load clears the support
 * flag. IsJISX0208 binary-searches the range list with the two-byte value, while IsJISX0201
 * instead accepts one-byte results in two fixed byte ranges.
 */
namespace GrapeCity.Win.Text.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// 8bit characters (such as a-zA-z, 0-9, and symbols), accent characters(such as a-z), katakana and hiragana.
    /// </summary>
    internal static class JISCharSetHelper
    {
        #region Private private static classes and fields

        /// <summary>
        /// Inclusive range of two-byte Shift-JIS values, read as a big-endian integer and labelled
        /// with a region string; GetJISX0208Range returns the instance whose bounds contain a
        /// character's value.
        /// </summary>
        private class JISRegionRange
        {
            public JISRegionRange(int lowBound, int highBound, string regionID)
            {
                _lowBound = lowBound;
                _highBound = highBound;
                _regionID = regionID;
            }
            public string RegionID
            {
                get { return _regionID; }
            }
            /// <summary>
            /// Both bounds are inclusive, so a range built with equal bounds, such as 33276 to
            /// 33276, matches exactly that one value.
            /// </summary>
            public bool IsInRegion(int encodingValue)
            {
                return ((encodingValue >= _lowBound) && (encodingValue <= _highBound));
            }
            public bool SmallerThanRegionBounds(int encodingValue)
            {
                return (encodingValue < _lowBound);
            }
            /// <summary>
            /// The binary search uses this to move right, because a value above the high bound can
            /// only lie in a later entry.
            /// </summary>
            public bool GreatherThanRegionBounds(int encodingValue)
            {
                return (encodingValue > _highBound);
            }
            private int _lowBound;
            private int _highBound;
            private string _regionID;
        }

        
        /// <summary>
        /// Set lazily by ShiftJISEncoding; it stays null until first requested, then holds code
        /// page 932, or ASCII if loading failed.
        /// </summary>
        private static Encoding _shiftJISEncoding = null;
        /// <summary>
        /// Lock object guarding the one-time creation of _shiftJISEncoding.
        /// </summary>
        private static Object syncRoot = new Object();
        /// <summary>
        /// Every public check reads this first; the static constructor overwrites the initial
        /// value, and ShiftJISEncoding clears it if loading the encoding throws.
        /// </summary>
        private static bool _supportsShiftJISEncoding = true; //optimistic initialize
        /// <summary>
        /// GetJISX0208Range binary-searches this list, so any added entry must be placed by its
        /// bounds to keep the list in ascending order. It stays empty when code page 932 is not
        /// listed.
        /// </summary>
        private static readonly List<JISRegionRange> JISX0208TableSJISMapping = new List<JISRegionRange>();

        #endregion

        #region Static constructor

        /// <summary>
        /// Runs once before the class is first used: it decides Shift-JIS support from the
        /// installed encoding list and fills the region table only when support is found.
        /// </summary>
        static JISCharSetHelper()
        {
            EncodingInfo[] encodings = System.Text.Encoding.GetEncodings();
            // Cleared before the scan so the flag ends true only when code page 932 is found,
            // overriding the field initializer.
            _supportsShiftJISEncoding = false;
            foreach (EncodingInfo info in encodings)
            {
                if (info.CodePage == 932) // Code page of Shift-JIS character set depends on the language version of the machine.
                {
                    _supportsShiftJISEncoding = true;
                    break;
                }
            }

            // Each bound is the lead byte times 256 plus the trail byte, the same value computed
            // in GetJISX0208Range; for example, bytes 0x88 and 0x9F give 34975, the low bound of
            // the 16区 entry.
            if (_supportsShiftJISEncoding)
            {
                JISX0208TableSJISMapping.Add(new JISRegionRange(33088, 33182, "01区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33183, 33196, "02区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33208, 33215, "02区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33224, 33230, "02区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33242, 33256, "02区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33264, 33271, "02区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33276, 33276, "02区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33359, 33368, "03区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33376, 33401, "03区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33409, 33434, "03区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33439, 33521, "04区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33600, 33686, "05区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33695, 33718, "06区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33727, 33750, "06区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33856, 33888, "07区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33904, 33937, "07区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33951, 33982, "08区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(34975, 35068, "16区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35136, 35230, "17区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35231, 35324, "18区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35392, 35486, "19区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35487, 35580, "20区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35648, 35742, "21区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35743, 35836, "22区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35904, 35998, "23区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(35999, 36092, "24区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(36160, 36254, "25区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(36255, 36348, "26区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(36416, 36510, "27区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(36511, 36604, "28区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(36672, 36766, "29区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(36767, 36860, "30区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(36928, 37022, "31区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(37023, 37116, "32区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(37184, 37278, "33区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(37279, 37372, "34区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(37440, 37534, "35区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(33439, 37628, "36区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(37696, 37790, "37区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(37791, 37884, "38区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(37952, 38046, "39区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38047, 38140, "40区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38208, 38302, "41区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38303, 38396, "42区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38464, 38558, "43区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38559, 38652, "44区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38720, 38814, "45区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38815, 38908, "46区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(38976, 39026, "47区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(39071, 39164, "48区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(39232, 39326, "49区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(39327, 39420, "50区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(39488, 39582, "51区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(39583, 39676, "52区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(39744, 39838, "53区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(39839, 39932, "54区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40000, 40094, "55区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40095, 40188, "56区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40256, 40350, "57区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40351, 40444, "58区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40512, 40606, "59区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40607, 40700, "60区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40768, 40862, "61区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(40863, 40956, "62区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(57408, 57502, "63区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(57503, 57596, "64区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(57664, 57758, "65区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(57759, 57852, "66区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(57920, 58014, "67区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58015, 58108, "68区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58176, 58270, "69区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58271, 58364, "70区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58432, 58526, "71区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58527, 58620, "72区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58688, 58782, "73区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58783, 58876, "74区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(58944, 59038, "75区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59039, 59132, "76区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59200, 59294, "77区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59295, 59388, "78区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59456, 59550, "79区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59551, 59644, "80区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59712, 59806, "81区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59807, 59900, "82区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(59968, 60062, "83区"));
                JISX0208TableSJISMapping.Add(new JISRegionRange(60063, 60068, "84区"));
            }
        }

        #endregion

        #region Private private static properties


        /// <summary>
        /// Double-checked lazy load: the unlocked null test skips the lock on later calls, and the
        /// second test inside the lock stops two threads from both creating the encoding.
        /// </summary>
        private static Encoding ShiftJISEncoding
        {
            get
            {
                if (_shiftJISEncoding == null)
                {
                    lock (syncRoot)
                    {
                        if (_shiftJISEncoding == null)
                        {
                            try
                            {
                                _shiftJISEncoding = Encoding.GetEncoding((Int32)932); //CodePage number of Shift-JIS mapped to every character set except ASCII
                            }
                            catch //project can be built & run even on a environment without sys.codepages.ini.
                            {
                                // The flag is cleared so later public calls return false before
                                // encoding, and ASCII is stored so this getter never returns null.
                                _supportsShiftJISEncoding = false;
                                _shiftJISEncoding = Encoding.ASCII;
                            }
                        }
                    }
                }

                return _shiftJISEncoding;
            }
        }
       
        #endregion
        
        #region Public private static methods

        /// <summary>
        /// Wraps the single character in an array and applies the same round-trip test.
        /// </summary>
        public static bool IsShiftJIS(char ch)
        {
            return IsShiftJIS(new char[] { ch });
        }

        /// <summary>
        /// True when encoding the characters with code page 932 and decoding the bytes gives back
        /// the same characters in the same count; characters the code page cannot hold come back
        /// changed, so the comparison fails. An empty array round-trips to an empty array and
        /// returns true when Shift-JIS is supported.
        /// </summary>
        public static bool IsShiftJIS(char[] chs)
        {
            if (_supportsShiftJISEncoding)
            {
                Encoding sjisEnc = ShiftJISEncoding;
                char[] roundTripChs = sjisEnc.GetChars(sjisEnc.GetBytes(chs));

                // A length mismatch alone rules out a match before any per-character comparison.
                if (chs.Length != roundTripChs.Length)
                    return false;
                ////Step1 : Data truncation problem.
                ////Ex) 'ⅳ' =  '4'
                for (int i = 0; i < chs.Length; i++)
                {
                    if (chs[i] - roundTripChs[i] != 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            // Without Shift-JIS support, every input is reported as not Shift-JIS.
            return false;
        }
        /// <summary>
        /// Find the details of a character in the Shift-JIS character set.
        /// </summary>
        /// <param name="ch">The character to look up.</param>
        /// <returns>If the character is in JIS X 0208, returns details about its ranges in the character set. Otherwise, returns null.</returns>
        private static JISRegionRange GetJISX0208Range(char ch)
        {
            if (!_supportsShiftJISEncoding)
            {
                return null;
            }

            Encoding sjisEnc = ShiftJISEncoding;
            
            // The byte count alone does not prove membership, so the check below also requires the
            // decoded character to equal the input.
            byte[] sjisBytes = sjisEnc.GetBytes(new char[] { ch });
            char[] roundTripChs = sjisEnc.GetChars(sjisBytes); 

            //if the given character is one of JIS X 0208 the length of bytes by encoding is always 2.
            if ((sjisBytes.Length == 2) && (roundTripChs.Length == 1) && (roundTripChs[0] - ch == 0))
            {
                // Combines the lead and trail bytes into one value in the table's units: bytes
                // 0x88 and 0x9F give 0x889F, which is 34975. The masks keep the result within 16
                // bits.
                int sjisCharSetEncodingPoint = (((sjisBytes[0] << 8) & 0xFF00) | sjisBytes[1]) & 0xFFFF;

                //Determine how the given character fits into the Shift-JIS character set, if at all.
                int low = 0;
                // Binary search over the sorted range list; with an empty list, low 0 and high -1
                // skip the loop and null is returned.
                int high = JISX0208TableSJISMapping.Count - 1;
                while (low <= high)
                {
                    int currentIndex = (low + high) >> 1;
                    JISRegionRange range = JISX0208TableSJISMapping[currentIndex];
                    if (range.IsInRegion(sjisCharSetEncodingPoint))
                    {
                        return range;
                    }
                    else if (range.GreatherThanRegionBounds(sjisCharSetEncodingPoint))
                    {
                        // The value lies above this range, so the search continues in the upper
                        // half.
                        low = currentIndex + 1;
                    }
                    else
                    {
                        // The value lies below this range's low bound, so the search continues in
                        // the lower half.
                        high = currentIndex - 1;
                    }
                }
            }

            // Reached when the character does not round-trip as one two-byte character, or when
            // its value falls in a gap between ranges, for example between the 08区 and 16区
            // entries.
            return null;
        }

        /// <summary>
        /// Only reports whether GetJISX0208Range found a range; the region label is dropped.
        /// </summary>
        public static bool IsJISX0208(char ch)
        {
            JISRegionRange range = GetJISX0208Range(ch);

            if (range == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same lookup, but it also returns the label of the matching range, such as "16区" for the
        /// value 34975; regionID is string.Empty when no range matches or Shift-JIS is unsupported.
        /// </summary>
        public static bool IsJISX0208(char ch, out string regionID)
        {
            JISRegionRange range = GetJISX0208Range(ch);
            if (range == null)
            {
                regionID = string.Empty;
                return false;
            }

            regionID = range.RegionID;
            return true;
        }

        /// <summary>
        /// Accepts only characters that round-trip through code page 932 as a single byte inside
        /// one of the two listed ranges. Two-byte characters, and one-byte results below 0x20, at
        /// 0x7F, from 0x80 to 0xA0 or above 0xDF, all return false.
        /// </summary>
        public static bool IsJISX0201(char ch)
        {
            if (!_supportsShiftJISEncoding)
            {
                return false;
            }

            Encoding sjisEnc = ShiftJISEncoding;

            byte[] sjisBytes = sjisEnc.GetBytes(new char[] { ch });
            char[] roundTripChs = sjisEnc.GetChars(sjisBytes);

            //if the given character is one of JIS X 0201 the length of bytes by encoding is 1.
            if ((sjisBytes.Length == 1) && (roundTripChs.Length == 1) && (roundTripChs[0]-ch == 0))
            {
                //check the encoding point of given characters
                byte sjisCharSetEncodingPoint = sjisBytes[0];

                //It is right if he range of given char's encoding points is the following one according with it's JIC category. 
                //GL : 0x20 - 0x7E
                //GR : 0xA1 - 0xDF
                if ((sjisCharSetEncodingPoint >= 0x20 && sjisCharSetEncodingPoint <= 0x7E)
                    || (sjisCharSetEncodingPoint >= 0xa1 && sjisCharSetEncodingPoint <= 0xDF)
                    )
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
