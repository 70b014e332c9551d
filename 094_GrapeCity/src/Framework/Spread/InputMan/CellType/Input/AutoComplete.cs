/*
 * Builds autocomplete suggestions for an input cell. Source lists produce raw strings from COM
 * string enumerators, registry entries, a history snapshot or caller-supplied enumerators.
 * Selectors decide which strings match the typed text, how each is rewritten, which neighbours
 * count as duplicates and how the list sorts. CreateSourceList chains the sources chosen by
 * AutoCompleteSource flags, and CreateCandidateSelector nests prefix-aware selectors around a
 * case-insensitive starts-with test. CandidateBookBuilder.Build resets and expands the source,
 * keeps up to 1000 matches, removes duplicates, merge-sorts, removes duplicates again and returns
 * a CandidateBook. GetAppendedString and IsComplete read that book for inline completion and
 * exact-match checks.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Security;

    /// <summary>Autocomplete utility methods</summary>
    [SuppressUnmanagedCodeSecurity]
    internal partial class AutoComplete
    {
        /// <summary>
        /// Flag set handed to the COM list as a plain int by SystemSourceList.SetOptions and read
        /// back by GetOptions, so the values can be combined with bitwise OR.
        /// </summary>
        [Flags]
        internal enum AutoCompleteOptions
        {
            None = 0,
            CurrentDirectory = 1,
            MyComputer = 2,
            Desktop = 4,
            Favorites = 8,
            FileSystem = 0x10,
            FileSystemDirectories = 0x20,
        }

        /// <summary>
        /// COM interface declared only so that an "is" test on a COM object can query whether it
        /// supports Expand, and so that the call can be made through it.
        /// </summary>
        [ComImport, Guid("77A130B0-94FD-11D0-A544-00C04FD7d062"), TypeLibType(TypeLibTypeFlags.FLicensed), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IACList
        {
            void Expand([MarshalAs(UnmanagedType.LPWStr)] string pszExpand);    // Expands enumeration source based on expandString    
        }

        /// <summary>
        /// Extended COM list interface; SystemSourceList probes for it before reading or writing
        /// the option flags, and treats an object without it as having no options.
        /// </summary>
        [ComImport, Guid("470141a0-5186-11d2-bbb6-0060977b464c"), TypeLibType(TypeLibTypeFlags.FLicensed), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IACList2
        {
            void Expand([MarshalAs(UnmanagedType.LPWStr)] string pszExpand);    // Expands enumeration source based on expandString

            int GetOptions();											// Returns current dwFlag setting

            void SetOptions(
                [MarshalAs(UnmanagedType.U4)] int dwFlag// Setting for autoEnable member
                );
        }

        #region List

        #region Base List

        /// <summary>
        /// Common shape for every candidate source: a string enumerator that can also be expanded
        /// for the typed text and carry option flags. CandidateBookBuilder drives it only through
        /// Reset, Expand, MoveNext and Current, in that order.
        /// </summary>
        internal abstract class SourceList : IEnumerator<string>
        {
            public abstract bool MoveNext();

            public abstract void Reset();

            public abstract string Current { get; }

            public abstract void Expand(string expandString);

            public abstract AutoCompleteOptions GetOptions();

            public abstract void SetOptions(AutoCompleteOptions options);

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public virtual void Dispose()
            {
            }
        }

        #endregion

        #region System Default Lists

        /// <summary>
        /// Adapts a COM object to SourceList by testing at each call which interfaces it supports.
        /// A missing interface turns the call into a no-op, or into false or None, rather than an
        /// error.
        /// </summary>
        internal class SystemSourceList : SourceList
        {
            private object _comObject;

            public SystemSourceList(object comObject)
            {
                _comObject = comObject;
            }

            /// <summary>
            /// The check in MoveNext runs before each fetch while _count goes 0, 1, 2 and so on, so
            /// at most 1001 strings come out between two Reset calls.
            /// </summary>
            private const int GIVEUP_COUNT = 1000;
            private int _count;

            /// <summary>
            /// Fetches one string per call through IEnumString.Next. A non-zero HRESULT ends the
            /// enumeration only when the fetched count is zero or the string is empty; otherwise
            /// the fetched string is still returned.
            /// </summary>
            public override bool MoveNext()
            {
                if (!(_comObject is IEnumString))
                {
                    return false;
                }
                if (_count > GIVEUP_COUNT)
                {
                    return false;
                }

                string[] result = new string[1];

                // Next writes the number of fetched items into this unmanaged int. The buffer is
                // freed on both the early-return path and the normal path.
                IntPtr lpceltFetched = Marshal.AllocHGlobal(sizeof(int));
                int hr;
                hr = (_comObject as IEnumString).Next(1, result, lpceltFetched);
                // Zero is S_OK. Any other result, such as S_FALSE at the end of the list, is
                // checked through the fetched count instead of being treated as an error.
                if (hr != 0)
                {
                    int count = Marshal.ReadInt32(lpceltFetched);
                    if (count == 0 || result[0].Length == 0)
                    {
                        _current = string.Empty;
                        Marshal.FreeHGlobal(lpceltFetched);
                        return false;
                    }
                }
                Marshal.FreeHGlobal(lpceltFetched);

                _current = result[0];
                _count++;
                return true;
            }

            /// <summary>
            /// Resets the COM enumerator and clears the cached string and the give-up counter, so a
            /// new pass can again return up to the full cap. Objects without IEnumString are left
            /// untouched.
            /// </summary>
            public override void Reset()
            {
                if (_comObject is IEnumString)
                {
                    (_comObject as IEnumString).Reset();
                    _current = string.Empty;
                    _count = 0;
                }
            }

            private string _current = string.Empty;
            public override string Current
            {
                get { return _current; }
            }

            /// <summary>
            /// Exceptions from the COM call are swallowed, so a failing Expand leaves the
            /// enumerator as it was and the build goes on with whatever it yields.
            /// </summary>
            public override void Expand(string expandString)
            {
                if (_comObject is IACList)
                {
                    try
                    {
                        (_comObject as IACList).Expand(expandString);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            /// <summary>
            /// Reads the COM flag word and casts it to AutoCompleteOptions. A missing interface or
            /// a failed call both give None.
            /// </summary>
            public override AutoCompleteOptions GetOptions()
            {
                if (_comObject is IACList2)
                {
                    try
                    {
                        return (AutoCompleteOptions)(_comObject as IACList2).GetOptions();
                    }
                    catch (Exception)
                    {
                    }
                }
                return AutoCompleteOptions.None;
            }

            /// <summary>
            /// Writes the flags through IACList2 when the object supports it; unsupported objects
            /// and failed calls leave the options unchanged.
            /// </summary>
            public override void SetOptions(AutoCompleteOptions options)
            {
                if (_comObject is IACList2)
                {
                    try
                    {
                        (_comObject as IACList2).SetOptions((int)options);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        internal class HistorySourceList : SystemSourceList
        {
            public HistorySourceList()
                : base(new ACLHistory())
            {
            }
        }

        internal class RecentlyUsedSourceList : SystemSourceList
        {
            public RecentlyUsedSourceList()
                : base(new ACLMRU())
            {
            }
        }

        internal class FileSystemSourceList : SystemSourceList
        {
            public FileSystemSourceList()
                : base(new ACListISF())
            {
            }

            /// <summary>
            /// Passes the COM list only the directory part of the typed text, up to and including
            /// the last backslash. For example, "C:\Win\sys" expands "C:\Win\", while text with no
            /// backslash, or null, expands the empty string.
            /// </summary>
            public override void Expand(string expandString)
            {
                if (expandString == null)
                {
                    expandString = string.Empty;
                }
                int index = expandString.LastIndexOfAny(new char[] { '\\' });
                if (index != -1)
                {
                    base.Expand(expandString.Substring(0, index + 1));
                }
                else
                {
                    base.Expand(string.Empty);
                }
            }
        }

        #endregion

        #region MultiSourceList

        /// <summary>
        /// Chains several sources into one enumeration in array order. Expand and SetOptions fan
        /// out to every source, and GetOptions merges their flags.
        /// </summary>
        internal class MultiSourceList : SourceList
        {
            private SourceList[] _lists;

            public MultiSourceList(SourceList[] lists)
            {
                _lists = lists;
            }

            /// <summary>
            /// -1 means enumeration has not started; a value equal to _lists.Length means every
            /// source is exhausted.
            /// </summary>
            private int _currentIndex = -1;
            public override bool MoveNext()
            {
                // Advances to the next source each time the current one runs dry. Trace with two
                // lists: from -1 the index steps to 0 and lists[0].MoveNext is tried; when it
                // returns false the index steps to 1; when lists[1] is also done the index reaches
                // 2 and the loop stops. An empty array stops at 0 and returns false.
                while (_currentIndex == -1 || (_currentIndex < _lists.Length && !_lists[_currentIndex].MoveNext()))
                {
                    _currentIndex++;
                }
                return _currentIndex < _lists.Length;
            }

            /// <summary>
            /// Walks the index back down to -1, resetting each source that was reached. Sources
            /// never reached are not reset, because the walk starts at the current index.
            /// </summary>
            public override void Reset()
            {
                while (_currentIndex != -1)
                {
                    if (_currentIndex < _lists.Length)
                    {
                        _lists[_currentIndex].Reset();
                    }
                    _currentIndex--;
                }
            }

            /// <summary>
            /// Returns null both before the first MoveNext and after the last source is exhausted.
            /// </summary>
            public override string Current
            {
                get
                {
                    if (_currentIndex >= 0 && _currentIndex < _lists.Length)
                    {
                        return _lists[_currentIndex].Current;
                    }
                    return null;
                }
            }

            public override void Expand(string expandString)
            {
                for (int i = 0; i < _lists.Length; i++)
                {
                    _lists[i].Expand(expandString);
                }
            }

            /// <summary>
            /// ORs the flags of all sources, so a flag reported by any one source appears in the
            /// result. With no sources the result is None.
            /// </summary>
            public override AutoCompleteOptions GetOptions()
            {
                AutoCompleteOptions result = AutoCompleteOptions.None;
                for (int i = 0; i < _lists.Length; i++)
                {
                    result |= _lists[i].GetOptions();
                }
                return result;
            }

            public override void SetOptions(AutoCompleteOptions options)
            {
                for (int i = 0; i < _lists.Length; i++)
                {
                    _lists[i].SetOptions(options);
                }
            }
        }

        #endregion

        #region CustomSourceList

        /// <summary>
        /// Wraps any non-generic enumerator, such as a custom source or list items, as a
        /// SourceList. It has no expansion and no options.
        /// </summary>
        internal class CustomSourceList : SourceList
        {
            private IEnumerator _customList;

            public CustomSourceList(IEnumerator customList)
            {
                _customList = customList;
            }

            public override bool MoveNext()
            {
                return _customList.MoveNext();
            }

            public override void Reset()
            {
                _customList.Reset();
            }

            public override string Current
            {
                get
                {
                    // Items are converted with ToString, so non-string items can be listed; a null
                    // item yields a null candidate.
                    object value = _customList.Current;
                    if (value == null)
                    {
                        return null;
                    }
                    return value.ToString();
                }
            }

            public override void Expand(string expandString)
            {
            }

            public override AutoCompleteOptions GetOptions()
            {
                return AutoCompleteOptions.None;
            }

            public override void SetOptions(AutoCompleteOptions options)
            {
            }
        }
        #endregion

        #region RecentlyUsedSourceList2
        /// <summary>
        /// Takes a one-time snapshot at construction of folder entries and typed addresses from the
        /// current user's registry. Later registry changes are not seen by this instance.
        /// </summary>
        internal class RecentlyUsedSourceList2 : SourceList
        {
            private List<string> _list = new List<string>();

            public RecentlyUsedSourceList2()
            {
                // The assert lets the registry reads run even when callers up the stack lack
                // registry permission. The finally block reverts it even if a read throws.
                new System.Security.Permissions.RegistryPermission(System.Security.Permissions.PermissionState.Unrestricted).Assert();
                try
                {
                    // An empty machine name opens the local machine's current-user hive.
                    Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, String.Empty);

                    Microsoft.Win32.RegistryKey runMRUKey = rootKey.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU");
                    List<string> folderNames = new List<string>();
                    if (runMRUKey != null)
                    {
                        // MRUList is a string whose characters each name a value in the same key;
                        // the loop reads those values in the order the characters appear.
                        object mruList = runMRUKey.GetValue("MRUList");
                        if (mruList is string)
                        {
                            for (int i = 0; i < ((string)mruList).Length; i++)
                            {
                                string item = runMRUKey.GetValue(((string)mruList)[i].ToString(), null) as string;
                                // Keeps only the text before the last backslash, so
                                // "C:\Tools\app.exe" becomes "C:\Tools". Null, and empty results
                                // such as "\x" cut down to "", are skipped.
                                int lastIndex = item == null ? -1 : item.LastIndexOf('\\');
                                if (lastIndex != -1)
                                {
                                    item = item.Substring(0, lastIndex);
                                }
                                if (!String.IsNullOrEmpty(item))
                                {
                                    folderNames.Add(item);
                                }
                            }
                        }
                        runMRUKey.Close();
                    }
                    Microsoft.Win32.RegistryKey explorerUrlKey = rootKey.OpenSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs");
                    List<string> urlNames = new List<string>();
                    if (explorerUrlKey != null)
                    {
                        // Reads values named url1, url2 and onward, up to the key's total value
                        // count. Missing or empty ones are skipped.
                        for (int i = 1; i <= explorerUrlKey.ValueCount; i++)
                        {
                            string item = explorerUrlKey.GetValue(String.Format("url{0}", i), null) as string;
                            if (!String.IsNullOrEmpty(item))
                            {
                                urlNames.Add(item);
                            }
                        }
                        explorerUrlKey.Close();
                    }
                    rootKey.Close();

                    // Folder entries come before typed addresses in the snapshot, which sets their
                    // enumeration order.
                    _list.AddRange(folderNames);
                    _list.AddRange(urlNames);
                }
                finally
                {
                    System.Security.CodeAccessPermission.RevertAssert();
                }
            }

            public override AutoCompleteOptions GetOptions()
            {
                return AutoCompleteOptions.None;
            }

            public override void SetOptions(AutoCompleteOptions options)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override void Expand(string expandString)
            {
            }

            public override string Current
            {
                get { return _list[_currentIndex]; }
            }

            public override void Reset()
            {
                _currentIndex = -1;
            }

            private int _currentIndex = -1;
            /// <summary>
            /// Steps through the snapshot by index; Current is only meaningful after a MoveNext
            /// that returned true.
            /// </summary>
            public override bool MoveNext()
            {
                _currentIndex++;
                return _currentIndex < _list.Count;
            }
        }
        #endregion

        #region HistorySourceList2
        /// <summary>
        /// Copies every string the COM-based HistorySourceList yields at construction, so this
        /// instance holds a fixed list. It is subject to the 1001-item cap of SystemSourceList.
        /// </summary>
        internal class HistorySourceList2 : SourceList
        {
            private List<string> _list = new List<string>();

            public HistorySourceList2()
            {
                HistorySourceList it = new HistorySourceList();
                it.Reset();
                while (it.MoveNext())
                {
                    _list.Add(it.Current);
                }
            }

            public override AutoCompleteOptions GetOptions()
            {
                return AutoCompleteOptions.None;
            }

            public override void SetOptions(AutoCompleteOptions options)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override void Expand(string expandString)
            {
            }

            public override string Current
            {
                get { return _list[_currentIndex]; }
            }

            public override void Reset()
            {
                _currentIndex = -1;
            }

            private int _currentIndex = -1;
            public override bool MoveNext()
            {
                _currentIndex++;
                return _currentIndex < _list.Count;
            }
        }
        #endregion

        #endregion

        #region Selector

        /// <summary>
        /// Default selector behaviour: every value passes unchanged, no pair is ever a duplicate,
        /// and the null Comparer makes CandidateBookBuilder skip sorting. Subclasses override the
        /// parts they change.
        /// </summary>
        internal abstract class CandidateSelector
        {
            public virtual string Filter(string value)
            {
                return value;
            }

            public virtual bool Select(string value)
            {
                return true;
            }

            public virtual bool IsDuplicate(string first, string second, out bool selectSecondOne)
            {
                selectSecondOne = false;
                return false;
            }

            public abstract string SearchingString { get; }

            public virtual IComparer<string> Comparer
            {
                get { return null; }
            }
        }
        #region Normal

        /// <summary>
        /// Orders candidates with a culture-sensitive comparison that ignores case.
        /// </summary>
        internal class NormalCandidateComparer : IComparer<string>
        {
            #region IComparer<string> 成员

            public int Compare(string x, string y)
            {
                return string.Compare(x, y, true);
            }

            #endregion
        }

        /// <summary>
        /// Base matching rule: a candidate matches when it starts with the typed text, ignoring
        /// case. A null typed text becomes the empty string, which matches every non-null
        /// candidate.
        /// </summary>
        internal class NormalCandidateSelector : CandidateSelector
        {
            private string _searchingString;

            public NormalCandidateSelector(string searchingString)
            {
                _searchingString = (searchingString == null) ? string.Empty : searchingString;
            }

            public override bool Select(string value)
            {
                if (value == null)
                {
                    return false;
                }
                return value.StartsWith(SearchingString, StringComparison.CurrentCultureIgnoreCase);
            }

            /// <summary>
            /// Two strings that differ only in case are duplicates. The second one is kept, so the
            /// later item of an adjacent pair survives.
            /// </summary>
            public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
            {
                selectSecondOne = true;
                return string.Compare(first, second, true) == 0;
            }

            public override string SearchingString
            {
                get { return _searchingString; }
            }

            public override IComparer<string> Comparer
            {
                // Returns a new comparer on every access. CandidateBookBuilder reads this property
                // twice per build.
                get { return new NormalCandidateComparer(); }
            }
        }
        #endregion

        #region Extended
        /// <summary>
        /// Decorator that forwards every selector call to the wrapped selector, so subclasses can
        /// override just the calls they change.
        /// </summary>
        internal class ExtendedCandidateSelector : CandidateSelector
        {
            private CandidateSelector _baseSelector;

            public ExtendedCandidateSelector(CandidateSelector baseSelector)
            {
                _baseSelector = baseSelector;
            }

            public override string SearchingString
            {
                get { return _baseSelector.SearchingString; }
            }

            public override string Filter(string value)
            {
                return _baseSelector.Filter(value);
            }

            public override bool Select(string value)
            {
                return _baseSelector.Select(value);
            }

            public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
            {
                return _baseSelector.IsDuplicate(first, second, out selectSecondOne);
            }

            public override IComparer<string> Comparer
            {
                get { return _baseSelector.Comparer; }
            }
        }
        #endregion

        #region Prefix
        /// <summary>
        /// Extends the wrapped selector so that values carrying a known prefix also match when the
        /// prefix is removed. Optionally, two strings that differ only by a prefix or by an ignored
        /// tail such as "/" are treated as duplicates.
        /// </summary>
        internal class PrefixCandidateSelector : ExtendedCandidateSelector
        {
            private string[] _prefixes;
            private string[] _ignoredTails;

            private int _searchingStringPrefixIndex;
            private string _noPrefixSearchingString;

            private bool _mainPrefixes;

            public PrefixCandidateSelector(string[] prefixes, CandidateSelector baseSelector)
                : this(prefixes, true, null, baseSelector)
            {
            }

            /// <summary>
            /// With mainPrefixes false, prefixes only widen Select and do not take part in
            /// duplicate detection.
            /// </summary>
            public PrefixCandidateSelector(string[] prefixes, bool mainPrefixes, string[] ignoredTails, CandidateSelector baseSelector)
                : base(baseSelector)
            {
                _prefixes = (prefixes == null) ? new string[0] : prefixes;
                _ignoredTails = (ignoredTails == null) ? new string[0] : ignoredTails;
                _mainPrefixes = mainPrefixes;

                int index = FindPrefix(SearchingString);
                _searchingStringPrefixIndex = index;
                _noPrefixSearchingString = _searchingStringPrefixIndex != -1 ? SearchingString.Substring(_prefixes[index].Length) : SearchingString;
            }

            /// <summary>
            /// Returns the index of the first prefix in array order that matches, ignoring case, or
            /// -1 for null or no match. Array order therefore decides which prefix is stripped when
            /// several match.
            /// </summary>
            private int FindPrefix(string value)
            {
                if (value == null)
                {
                    return -1;
                }

                for (int i = 0; i < _prefixes.Length; i++)
                {
                    if (value.StartsWith(_prefixes[i], StringComparison.CurrentCultureIgnoreCase))
                    {
                        return i;
                    }
                }
                return -1;
            }

            public override bool Select(string value)
            {
                string searchingString = SearchingString;
                int index = FindPrefix(value);
                if (index != -1)
                {
                    string noPrefixValue = value.Substring(_prefixes[index].Length);
                    if (base.Select(noPrefixValue))
                    {
                        return true;
                    }
                }

                return base.Select(value);
            }

            /// <summary>
            /// First compares the prefix-free forms through the wrapped selector. If that fails and
            /// ignored tails exist, two strings that differ only by one ignored tail count as
            /// duplicates, and the longer one is kept.
            /// </summary>
            public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
            {
                // When _mainPrefixes is false both indexes stay -1. The base then compares the
                // full strings, and the tail branches below return false at their index check.
                int index_first = _mainPrefixes ? FindPrefix(first) : -1;
                int index_second = _mainPrefixes ? FindPrefix(second) : -1;
                if (base.IsDuplicate(index_first == -1 ? first : first.Substring(_prefixes[index_first].Length),
                    index_second == -1 ? second : second.Substring(_prefixes[index_second].Length),
                    out selectSecondOne))
                {
                    if (_mainPrefixes &&
                        (index_first != -1 || index_second != -1))
                    {
                        selectSecondOne = second.Length >= first.Length;
                    }
                    return true;
                }

                if (_ignoredTails.Length == 0)
                {
                    return false;
                }
                else if (first.Length < second.Length)
                {
                    if (index_first == -1 || !second.StartsWith(first, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return false;
                    }
                    string tail = second.Substring(first.Length);
                    for (int i = 0; i < _ignoredTails.Length; i++)
                    {
                        if (string.Compare(_ignoredTails[i], tail, true) == 0)
                        {
                            selectSecondOne = true;
                            return true;
                        }
                    }
                }
                else
                {
                    // Mirror of the branch above for a longer first string; equal lengths also
                    // land here, but they leave an empty tail that matches no non-empty ignored
                    // tail.
                    if (index_second == -1 || !first.StartsWith(second, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return false;
                    }
                    string tail = first.Substring(second.Length);
                    for (int i = 0; i < _ignoredTails.Length; i++)
                    {
                        if (string.Compare(_ignoredTails[i], tail, true) == 0)
                        {
                            selectSecondOne = false;
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Decorator that keeps the wrapped selector's matching and duplicate rules but supplies
        /// itself as the sort comparer. Strings then sort by their text without any listed prefix.
        /// </summary>
        internal class PrefixCandidateComparer : ExtendedCandidateSelector, IComparer<string>
        {
            private string[] _prefixes;

            public PrefixCandidateComparer(string[] prefixes, CandidateSelector baseSelector)
                : base(baseSelector)
            {
                _prefixes = (prefixes == null) ? new string[0] : prefixes;
            }

            private int FindPrefix(string value)
            {
                if (value == null)
                {
                    return -1;
                }

                for (int i = 0; i < _prefixes.Length; i++)
                {
                    if (value.StartsWith(_prefixes[i], StringComparison.CurrentCultureIgnoreCase))
                    {
                        return i;
                    }
                }
                return -1;
            }

            public override IComparer<string> Comparer
            {
                get
                {
                    return this;
                }
            }

            int IComparer<string>.Compare(string x, string y)
            {
                int px = FindPrefix(x);
                string xx = x;
                if (px != -1)
                {
                    xx = x.Substring(_prefixes[px].Length);
                }
                int py = FindPrefix(y);
                string yy = y;
                if (py != -1)
                {
                    yy = y.Substring(_prefixes[py].Length);
                }

                int result = string.Compare(xx, yy, true);
                if (result == 0)
                {
                    if (px != -1 || py != -1)
                    {
                        result = string.Compare(x, y, true);
                    }
                }
                return result;
            }
        }

        #endregion

        #region Multi
        /// <summary>
        /// Combines selectors: a value matches if any selector accepts it, and a pair is a
        /// duplicate if any selector says so. Filters are applied in sequence.
        /// </summary>
        internal class MultiCandidateSelector : CandidateSelector
        {
            private CandidateSelector[] _selectors;

            public MultiCandidateSelector(params CandidateSelector[] selectors)
            {
                _selectors = (selectors == null) ? new CandidateSelector[0] : selectors;
            }

            /// <summary>
            /// The typed text is taken from the first selector only; with no selectors it is the
            /// empty string.
            /// </summary>
            public override string SearchingString
            {
                get
                {
                    if (_selectors.Length != 0)
                    {
                        return _selectors[0].SearchingString;
                    }
                    return string.Empty;
                }
            }

            /// <summary>
            /// Each selector's output feeds the next one, so filters compose in array order.
            /// </summary>
            public override string Filter(string value)
            {
                for (int i = 0; i < _selectors.Length; i++)
                {
                    value = _selectors[i].Filter(value);
                }
                return value;
            }

            public override bool Select(string value)
            {
                for (int i = 0; i < _selectors.Length; i++)
                {
                    if (_selectors[i].Select(value))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// The out flag is overwritten by each selector that is asked. When none reports a
            /// duplicate it holds the last selector's value, or true if there are no selectors.
            /// </summary>
            public override bool IsDuplicate(string first, string second, out bool selectSecondOne)
            {
                selectSecondOne = true;
                for (int i = 0; i < _selectors.Length; i++)
                {
                    if (_selectors[i].IsDuplicate(first, second, out selectSecondOne))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion
        #endregion

        #region Book

        /// <summary>
        /// Result of one build: the selector that produced it, an enumerator over the final
        /// candidate list, and whether the list holds every match.
        /// </summary>
        internal class CandidateBook
        {
            private CandidateSelector _selector;
            private IEnumerator<string> _candidates;
            /// <summary>
            /// False when Build stopped collecting at its 1000-candidate limit, so the list may be
            /// missing matches.
            /// </summary>
            private bool _isAll;

            public CandidateBook(CandidateSelector selector, IEnumerator<string> candidates, bool isAll)
            {
                _selector = selector;
                _candidates = candidates;
                _isAll = isAll;
            }

            public CandidateSelector Selector
            {
                get
                {
                    return _selector;
                }
            }

            public IEnumerator<string> Candidates
            {
                get
                {
                    return _candidates;
                }
            }

            public bool IsAll
            {
                get
                {
                    return _isAll;
                }
            }
        }

        /// <summary>
        /// Turns one SourceList into a CandidateBook for a given selector. The same builder can be
        /// reused for each new piece of typed text, because Build resets the source first.
        /// </summary>
        internal class CandidateBookBuilder
        {
			private const int GIVEUP_COUNT = 1000;
            private SourceList _sourceList;

            public CandidateBookBuilder(SourceList sourceList)
            {
                _sourceList = sourceList;
            }

            /// <summary>
            /// Build must Reset before Expand, because Expand prepares the source for the typed
            /// text and MoveNext then reads from the start. Duplicate removal runs before and after
            /// sorting, because sorting can make duplicates adjacent that were apart in source
            /// order.
            /// </summary>
            public CandidateBook Build(CandidateSelector selector)
            {
                List<string> books = new List<string>();
                bool isAll = true;

                _sourceList.Reset();
                _sourceList.Expand(selector.SearchingString);
                while (_sourceList.MoveNext())
                {
                    if (selector.Select(_sourceList.Current))
                    {
                        books.Add(selector.Filter(_sourceList.Current));
                        // Stops collecting once 1000 filtered matches are held and records that
                        // the list is partial.
                        if (books.Count >= GIVEUP_COUNT)
                        {
                            isAll = false;
                            break;
                        }
                    }
                }

                // Removes one item of each adjacent duplicate pair while keeping i valid. Trace
                // with i = 1 and the second item chosen: i drops to 0, item 0 is removed, and the
                // loop's i++ returns to 1, so the survivor is compared with the next item. Keeping
                // the first instead removes item i and re-checks the same position.
                for (int i = 1; i < books.Count; i++)
                {
                    bool selectSecondOne;
                    if (selector.IsDuplicate(books[i - 1], books[i], out selectSecondOne))
                    {
                        if (selectSecondOne)
                        {
                            i--;
                            books.RemoveAt(i);
                        }
                        else
                        {
                            books.RemoveAt(i);
                            i--;
                        }
                    }
                }

                // Sorting is skipped when the selector offers no comparer, which leaves source
                // order.
                if (selector.Comparer != null)
                {
                    MergeSort<string>(books, selector.Comparer);
                }
                // Same adjacent-pair pass as above, run on the sorted list.
                for (int i = 1; i < books.Count; i++)
                {
                    bool selectSecondOne;
                    if (selector.IsDuplicate(books[i - 1], books[i], out selectSecondOne))
                    {
                        if (selectSecondOne)
                        {
                            i--;
                            books.RemoveAt(i);
                        }
                        else
                        {
                            books.RemoveAt(i);
                            i--;
                        }
                    }
                }

                return new CandidateBook(selector, books.GetEnumerator(), isAll);
            }

        }
        #endregion

        #region Utils

        /// <summary>
        /// Builds the source list named by the AutoCompleteSource flags in a fixed order: recently
        /// used, history, file system, custom source, list items. The custom source and list items
        /// are included only when their enumerators are non-null.
        /// </summary>
        public static SourceList CreateSourceList(AutoCompleteSource source, IEnumerator customSource, IEnumerator listItems)
        {
            ArrayList list = new ArrayList();
            if ((source & AutoCompleteSource.RecentlyUsedList) != 0)
            {
                list.Add(new RecentlyUsedSourceList2());
            }
            if ((source & AutoCompleteSource.HistoryList) != 0)
            {
                list.Add(new HistorySourceList2());
            }
            // FileSystem takes precedence; FileSystemDirectories is used only when the FileSystem
            // flag is absent.
            if ((source & AutoCompleteSource.FileSystem) != 0)
            {
                FileSystemSourceList fileSystem = new FileSystemSourceList();
                fileSystem.SetOptions(AutoCompleteOptions.FileSystem);
                list.Add(fileSystem);
            }
            else if ((source & AutoCompleteSource.FileSystemDirectories) != 0)
            {
                FileSystemSourceList fileSystem = new FileSystemSourceList();
                fileSystem.SetOptions(AutoCompleteOptions.FileSystemDirectories);
                list.Add(fileSystem);
            }
            if (customSource != null && ((source & AutoCompleteSource.CustomSource) != 0))
            {
                list.Add(new CustomSourceList(customSource));
            }
            if (listItems != null && ((source & AutoCompleteSource.ListItems) != 0))
            {
                list.Add(new CustomSourceList(listItems));
            }

            // Returns null when no flag produced a source, and a single source directly without
            // the multi-list wrapper.
            if (list.Count == 0)
            {
                return null;
            }
            if (list.Count == 1)
            {
                return (SourceList)list[0];
            }
            return new MultiSourceList((SourceList[])list.ToArray(typeof(SourceList)));
        }

        public static CandidateSelector CreateCandidateSelector(string searchingString)
        {
            return new PrefixCandidateComparer(
                        new string[] { "www.", "file:///", "http://www.", "http://", "https://" },
                        new MultiCandidateSelector(new CandidateSelector[] {
                            new PrefixCandidateSelector(new string[] { "http://", "https://" },
                                new PrefixCandidateSelector(
                                    new string[] { "www." }, //this must be the main prefix
                                    false,
                                    new string[] { "/" },
                                    new NormalCandidateSelector(searchingString)
                                )
                            ),
                            new PrefixCandidateSelector(new string[] { "file:///" },
                                true,
                                new string[] { "/" },
                                new NormalCandidateSelector(searchingString)
                            )
                        }));
        }

        #region Sort
        /// <summary>
        /// Stable top-down merge sort: equal items keep their relative order. An empty list gives
        /// end = -1, so nothing runs.
        /// </summary>
        private static void MergeSort<T>(List<T> list, IComparer<T> comparer)
        {
            MergeSort(list, comparer, 0, list.Count - 1);
        }

        private static void MergeSort<T>(List<T> list, IComparer<T> comparer, int start, int end)
        {
            if (start < end)
            {
                // Midpoint of the inclusive range. For 0..4 it is 2, which splits the range into
                // 0..2 and 3..4.
                int mid = (start + end) >> 1;
                MergeSort(list, comparer, start, mid);
                MergeSort(list, comparer, mid + 1, end);
                MergeSort_Merge(list, comparer, start, mid, end);
            }
        }

        /// <summary>
        /// Copies both sorted halves out, then writes them back into list[start..end] in merged
        /// order.
        /// </summary>
        private static void MergeSort_Merge<T>(List<T> list, IComparer<T> comparer, int start, int mid, int end)
        {
            int aCount = mid - start + 1;
            int bCount = end - mid;
            T[] a = new T[aCount];
            T[] b = new T[bCount];
            list.CopyTo(start, a, 0, aCount);
            list.CopyTo(mid + 1, b, 0, bCount);
            int ia = 0;
            int ib = 0;
            int i = start;
            while ((ia < aCount) && (ib < bCount))
            {
                // Taking from the left half on ties keeps the sort stable, so items that the
                // comparer ranks equal keep their order from the duplicate pass.
                if (comparer.Compare(a[ia], b[ib]) <= 0)
                {
                    list[i++] = a[ia++];
                }
                else
                {
                    list[i++] = b[ib++];
                }
            }

            while (ia < aCount)
            {
                list[i++] = a[ia++];
            }

            while (ib < bCount)
            {
                list[i++] = b[ib++];
            }
        }
        #endregion

        #region temp method
        //Completes the current candidateBook.
        public static string GetAppendedString(CandidateBook candidateBook)
        {
            // Nothing is appended after a trailing separator.
            if (candidateBook.Selector.SearchingString.EndsWith("\\") ||
                candidateBook.Selector.SearchingString.EndsWith("/"))
            {
                return string.Empty; //Don't complete, If the path is typed in '\\' or '/', just show the candidate.
            }
            string appendedString = string.Empty;
            candidateBook.Candidates.Reset();
            // Only the first candidate, which is the lowest by sort order when a comparer was
            // used, decides the completion text.
            if (candidateBook.Candidates.MoveNext())
            {
                string returnValue = candidateBook.Candidates.Current; //the first one
                string searchingString = candidateBook.Selector.SearchingString;

                // Finds the typed text anywhere in the candidate, ignoring case, so a candidate
                // with a stripped prefix can still be completed. If the text is not found, nothing
                // is appended.
                int startIndex = CultureInfo.CurrentCulture.CompareInfo.IndexOf(
                    returnValue, searchingString, CompareOptions.IgnoreCase
                );
                if (startIndex != -1)
                {
                    int endIndex = startIndex + searchingString.Length;
                    // The completion stops at the next separator after the typed text. Example:
                    // typed "C:\Pro" against "C:\Program Files\Common" gives endIndex 6 and the
                    // next '\' at index 16, so "gram Files\" is appended.
                    int index = returnValue.IndexOfAny(new char[] { '\\', '/' }, endIndex);
                    if (index == -1)
                    {
                        appendedString = returnValue.Substring(endIndex);
                    }
                    else
                    {
                        while (index + 1 < returnValue.Length && returnValue[index] == returnValue[index + 1])
                        {
                            index++;
                        }
                        appendedString = returnValue.Substring(endIndex, index - endIndex + 1);
                    }
                }
            }
            // Rewinds the enumerator so later readers of the book start again from the first
            // candidate.
            candidateBook.Candidates.Reset();
            return appendedString;
        }

        public static bool IsComplete(string text, List<string> candidates)
        {
            if (candidates.Count != 1)
            {
                return false;
            }
            if (string.Compare(text, candidates[0], true) == 0)
            {
                return true;
            }
            string[] prefixes = new string[] { "www.", "file:///", "http://www.", "http://", "https://" };
            for (int i = 0; i < prefixes.Length; i++)
            {
                if (string.Compare(prefixes[i] + text, candidates[0], true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #endregion
    }

}
