using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Collections;
using System.Security;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;

[SuppressUnmanagedCodeSecurity]
internal partial class PathCompletion
{
    /// <summary>
    /// Bit flags combined with OR; the values are passed as an int through the COM options
    /// interface, so they must match what the COM object expects.
    /// </summary>
    [Flags]
    internal enum AutoCompleteOptions
    {
        None = 0x00,
        AutoSuggest = 0x01,
        AutoAppend = 0x02,
        Search = 0x04,
        FilterPrefixes = 0x08,
        UseTab = 0x10,
        UpDownKeyDropsList = 0x20,
    }

    /// <summary>
    /// Optional COM interface; a source object that does not implement it simply ignores the typed
    /// prefix.
    /// </summary>
    [ComImport,
    Guid("77A130B0-94FD-11D0-A544-00C04FD7d062"),
    TypeLibTypeAttribute(TypeLibTypeFlags.FLicensed),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    private interface IAutoCompleteText
    {
        void SetText(string text);
    }

    /// <summary>
    /// Optional COM interface; when a source does not implement it, options read back as None and
    /// writes are dropped.
    /// </summary>
    [ComImport,
    Guid("470141A0-5186-11D2-BBB6-0060977B464C"),
    TypeLibTypeAttribute(TypeLibTypeFlags.FLicensed),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    private interface IAutoCompleteOptions
    {
        int GetOptions();

        void SetOptions(int options);
    }


    /// <summary>
    /// Builds one enumerator per requested flag, in the order recent list, history, file system,
    /// custom list, list items; a combined source later yields them in this same order.
    /// </summary>
    public static PathCompletion.CompletionSource CreateSource(AutoCompleteSource source, IEnumerator history, IEnumerator mruExtList)
    {
        ArrayList autoCompleteEnumerators = new ArrayList();
        
        // First check to see whether we should be adding the recently used list.
        if ((source & AutoCompleteSource.RecentlyUsedList) != 0)
        {
            autoCompleteEnumerators.Add(new RegistryHistorySource());
        }
        // Next check whether we should be adding the url history list.
        if ((source & AutoCompleteSource.HistoryList) != 0)
        {
            autoCompleteEnumerators.Add(new HistorySource());
        }
        // Next check whether we should be adding the filesystem.
        if ((source & AutoCompleteSource.FileSystem) != 0)
        {
            // FileSystem takes precedence: when both file system flags are set, only one file
            // system source is added, with UseTab rather than UpDownKeyDropsList.
            PathCompletion.FileSystemSource fileSystemEnumerator = new PathCompletion.FileSystemSource();
            fileSystemEnumerator.SetOptions(PathCompletion.AutoCompleteOptions.UseTab);
            autoCompleteEnumerators.Add(fileSystemEnumerator);

        }
        else if ((source & AutoCompleteSource.FileSystemDirectories) != 0)
        {
            PathCompletion.FileSystemSource fileSystemEnumerator = new PathCompletion.FileSystemSource();
            fileSystemEnumerator.SetOptions(PathCompletion.AutoCompleteOptions.UpDownKeyDropsList);
            autoCompleteEnumerators.Add(fileSystemEnumerator);
        }
        // Next check whether we should be adding the additional custom list.
        if (history != null && (source & AutoCompleteSource.CustomSource) != 0)
        {
            // We need to add the custom list of urls 
            autoCompleteEnumerators.Add(new EnumeratorWrapper(history));
        }

        // A null list is skipped even when its flag is set, so the flag alone never adds an empty
        // wrapper.
        if (mruExtList != null && (source & AutoCompleteSource.ListItems) != 0)
        {
            autoCompleteEnumerators.Add(new EnumeratorWrapper(mruExtList));
        }

        // If they've specified more than one source, we need to be using the combined autocomplete enumerator.
        if (autoCompleteEnumerators.Count == 0)
        {
            // No flags matched, so callers must handle a null source.
            return null;
        }
        else if (autoCompleteEnumerators.Count == 1)
        {
            // A single source is returned as is, with no combined wrapper around it.
            return (PathCompletion.CompletionSource)autoCompleteEnumerators[0];
        }
        else
        {
            return new CompositeSource((PathCompletion.CompletionSource[])autoCompleteEnumerators.ToArray(typeof(PathCompletion.CompletionSource)));
        }

    }

    /// <summary> Builds the auto complete policy needed for URLs </summary>
    /// <returns> The generated policy </returns>
    public static PathCompletion.PathMatcher BuildUrlMatcher(string tx)
    {
        return new PrefixIgnoringComparer(new string[] { "www.", "file:///", "http://www.", "http://", "https://" },
            new CompositePathMatcher(
            new AffixMatcher( new string[] { "http://", "https://" },
            new AffixMatcher( new string[] { "www." } , false , new string[]{"/"}, 
                new LiteralPathMatcher(tx))),
            new AffixMatcher(new string[] { "file:///" }, true, new string[] { "/" },
            new LiteralPathMatcher(tx))
            ));
    }
	
#region List merge sort
    // MergeSort list
    private static void MergeSort<T>(System.Collections.Generic.List<T> source, System.Collections.Generic.IComparer<T> comparer)
    {
        // An empty list gives right = -1, so the recursion below does nothing.
        MergeSort<T>(source, comparer, 0, source.Count - 1);
    }

    // MergeSort list
    private static void MergeSort<T>(System.Collections.Generic.List<T> source, System.Collections.Generic.IComparer<T> comparer, int left, int right)
    {
        if (left < right)
        {
            // Stable merge sort: equal items keep their input order, which the later duplicate
            // pass depends on when it removes neighbours.
            int middle = (left + right) >> 1;
            MergeSort<T>(source, comparer, left, middle);
            MergeSort<T>(source, comparer, middle + 1, right);
            MergeSort_Merge<T>(source, comparer, left, middle, right);
        }
    }

    // MergeSort Merge data
    private static void MergeSort_Merge<T>(System.Collections.Generic.List<T> source, System.Collections.Generic.IComparer<T> comparer, int left, int middle, int right)
    {
        int leftCount = (middle - left) + 1;
        int rightCount = right - middle;
        T[] leftArray = new T[leftCount];
        T[] rightArray = new T[rightCount];
        source.CopyTo(left, leftArray, 0, leftCount);
        source.CopyTo(middle + 1, rightArray, 0, rightCount);
        int leftPosition = 0;
        int rightPosition = 0;
        int pos = left;
        for (; leftPosition < leftCount && rightPosition < rightCount; )
        {
            // Using <= takes the left item on ties, which keeps the sort stable.
            if (comparer.Compare(leftArray[leftPosition], rightArray[rightPosition]) <= 0)
            {
                source[pos++] = leftArray[leftPosition++];
            }
            else
            {
                source[pos++] = rightArray[rightPosition++];
            }
        }

        while (leftPosition < leftCount)
        {
            source[pos++] = leftArray[leftPosition++];
        }

        while (rightPosition < rightCount)
        {
            source[pos++] = rightArray[rightPosition++];
        }
    }
#endregion


    /// <summary> Returns the part of the first completion item that follows the typed prefix,
    /// up to and including the next slash (or the rest of the item if there is none).
    /// </summary>
    /// <param name="result"> The completion result, including the matcher and the items </param>
    /// <returns> The next path segment </returns>
    public static string GetNextSegment(CompletionResult result)
    {
        // When the prefix already ends in a separator, there is no partial segment to complete.
        if (result.Matcher.Prefix.EndsWith("\\") || result.Matcher.Prefix.EndsWith("/"))
        {
            return string.Empty;
        }

        string strInitDirPath = string.Empty;
        // The enumerator is shared with the caller, so it is rewound both before reading and
        // after.
        result.Items.Reset();
        if (result.Items.MoveNext())
        {
            // First get the filename
            string strFileName = result.Items.Current;
            string strPath = result.Matcher.Prefix;

            int iIndex = CultureInfo.CurrentCulture.CompareInfo.IndexOf(strFileName, strPath, CompareOptions.IgnoreCase);
            if (iIndex != -1)
            {
                // This will get you just the name of the part that the user has input.
                int iStartPath = iIndex + strPath.Length;

                // Find the first occurance of a backslash or slash
                int iSlash = strFileName.IndexOfAny(new char[] { '\\', '/' }, iStartPath);
                if (iSlash == -1)
                {
                    // None, so take the rest of the item.
                    strInitDirPath = strFileName.Substring(iStartPath);
                }
                else
                {
                    while (iSlash + 1 < strFileName.Length && strFileName[iSlash] == strFileName[iSlash + 1])
                    {
                        iSlash++;
                    }

                    // Includes the separator itself. Example: "c:\di" against "c:\dir\f" returns
                    // "r\".
                    strInitDirPath = strFileName.Substring(iStartPath, iSlash - iStartPath + 1);
                }
            }
        }

        // Leaves the enumerator rewound for the next reader.
        result.Items.Reset();
        return strInitDirPath;
    }

    // Determines whether the input text matches the only remaining candidate
    public static bool IsComplete(string strInput, List<string> prefixDescriptions)
    {
        // If we have more than one possible answer, then it's false,
        // otherwise, if it matches one of our CURRENTLY AVAILABLE strings,
        // then it is true.
        if (prefixDescriptions.Count != 1)
        {
            // Zero or several candidates mean the input cannot be final.
            return false;
        }

        // Otherwise, we do currently have a possible answer.        

        if (string.Compare(strInput, prefixDescriptions[0], true) == 0)
        {
            return true;
        }

        string[] array = {"www.", "file:///", "http://www.", "http://", "https://"};
        foreach (string s in array)
        {
            if (string.Compare(s + strInput, prefixDescriptions[0], true) == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Base for every suggestion source; the prefix and option calls are hints that a source may
    /// ignore.
    /// </summary>
    internal abstract class CompletionSource : IEnumerator<string>, IEnumerator, IDisposable
	{
        public virtual void Dispose() { }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

		public abstract string Current { get; }
        public abstract bool MoveNext();
        public abstract void Reset();
        public abstract void SetPrefix(string prefix);
        public abstract AutoCompleteOptions GetOptions();
        public abstract void SetOptions(AutoCompleteOptions options);
    }

	internal class ComStringSource : PathCompletion.CompletionSource
    {
        private object comObject;
        /// <summary>
        /// At most 1001 items are read per enumeration, because the check allows the count to reach
        /// the limit before stopping.
        /// </summary>
        private const int SOURCE_LIMIT = 1000;
        private int fetchedCount;
        private string current = string.Empty;

        public ComStringSource(object comObject)
        {
            this.comObject = comObject;
        }

        public override string Current
        {
            get { return this.current; }
        }

        public override bool MoveNext()
        {
            if (!(this.comObject is IEnumString))
            {
                return false;
            }

            if (this.fetchedCount > SOURCE_LIMIT)
            {
                return false;
            }

            string[] rgelt = new string[1];
            // Four bytes receive the count of fetched strings written by IEnumString.Next.
            IntPtr fetched = Marshal.AllocHGlobal(4);
            // A non-zero return with nothing fetched or an empty string ends the enumeration.
            if ((this.comObject as IEnumString).Next(1, rgelt, fetched) != 0)
            {
                if (Marshal.ReadInt32(fetched) == 0 || rgelt[0].Length == 0)
                {
                    this.current = string.Empty;
                    Marshal.FreeHGlobal(fetched);
                    return false;
                }
            }
            
            Marshal.FreeHGlobal(fetched);
            this.current = rgelt[0];
            this.fetchedCount++;
            return true;
        }

        public override void Reset()
        {
            if (this.comObject is IEnumString)
            {
                (this.comObject as IEnumString).Reset();
                this.current = string.Empty;
                // The read count restarts only when the object is an IEnumString, the same case in
                // which MoveNext can advance.
                this.fetchedCount = 0;
            }
        }

        public override void SetPrefix(string prefix)
        {
            if (this.comObject is PathCompletion.IAutoCompleteText)
            {
                // COM failures here are swallowed, so a failing source still enumerates without
                // the prefix.
                try
                {
                    (this.comObject as PathCompletion.IAutoCompleteText).SetText(prefix);
                }
                catch { }
            }
        }

        public override AutoCompleteOptions GetOptions()
        {
            if (this.comObject is PathCompletion.IAutoCompleteOptions)
            {
                try
                {
                    return (AutoCompleteOptions)(this.comObject as PathCompletion.IAutoCompleteOptions).GetOptions();
                }
                catch { }
            }
            return AutoCompleteOptions.None;
        }

        public override void SetOptions(AutoCompleteOptions options)
        {
            if (this.comObject is PathCompletion.IAutoCompleteOptions)
            {
                try
                {
                    (this.comObject as PathCompletion.IAutoCompleteOptions).SetOptions((int)options);
                }
                catch { }
            }
        }
    }

    // The auto complete list
    internal class ShellHistorySource : ComStringSource
    {
        public ShellHistorySource() :
            base(new ShellAutoCompleteList())
        {
        }
    }

    // Auto complete from the url history
    internal class UrlHistorySource : ComStringSource
    {
        public UrlHistorySource() :
            base(new UrlHistoryList())
        {
        }
    }

    // Auto complete from the file system
    internal class FileSystemSource : ComStringSource
    {
        public FileSystemSource() :
            base(new FileSystemList())
        {
        }

        /// <summary>
        /// Only the directory part up to and including the last backslash is passed on. Example:
        /// "c:\dir\fi" becomes "c:\dir\"; text with no backslash becomes empty.
        /// </summary>
        public override void SetPrefix(string prefix)
        {
            if (prefix == null)
            {
                prefix = string.Empty;
            }

            int last = prefix.LastIndexOfAny(new char[] { '\\' });
            if (last != -1)
            {
                base.SetPrefix(prefix.Substring(0, last + 1));
            }
            else
            {
                base.SetPrefix(string.Empty);
            }
        }
    }

    // Merged auto complete enumerator
    internal class CompositeSource : CompletionSource
	{
        private CompletionSource[] list;
        /// <summary>
        /// -1 means not started; a value equal to list.Length means every source is exhausted.
        /// </summary>
        int iSource = -1;

        // Auto complete enumerator
        public CompositeSource(CompletionSource[] listEnums)
        {
            this.list = listEnums;
        }

        public override string Current
        {
            get
            {
                if (this.iSource < 0 || this.iSource >= this.list.Length)
                    return null;
                return this.list[this.iSource].Current;
            }
        }

        // Auto complete next enumerator
        public override bool MoveNext()
        {
            if (this.iSource == -1)
            {
                this.iSource = 0;
            }

            // Moves to the next source when the current one runs dry, so the items of all sources
            // come out one after another.
            for (; this.iSource < this.list.Length; this.iSource++)
            {
                if (this.list[this.iSource].MoveNext())
                    break;
            }
            // If we get this far, then we are finished the current item, otherwise
            // we've gone one over the cliff, so we're done here.
            return this.iSource < this.list.Length;
        }

        // Auto complete to reset
        public override void Reset()
        {
            // Start backwards so that every list that was used gets reset.
            while (this.iSource != -1)
            {
                // Once finished, iSource equals the length and has no source at that position, so
                // only valid slots are reset.
                if (this.iSource < this.list.Length)
                {
                    this.list[this.iSource].Reset();
                }
                this.iSource--;
            }
        }

        // Passes the prefix on to every list
        public override void SetPrefix(string prefix)
        {
            for (int i = 0; i < this.list.Length; i++)
            {
                this.list[i].SetPrefix(prefix);
            }
        }

        // Combined options of every list
        public override AutoCompleteOptions GetOptions()
        {
            // The result is the union of the flags of every source.
            AutoCompleteOptions ret = AutoCompleteOptions.None;
            for (int i = 0; i < this.list.Length; i++)
            {
                ret |= this.list[i].GetOptions();
            }
            return ret;
        }

        // Passes the options on to every list
        public override void SetOptions(AutoCompleteOptions options)
        {
            for (int i = 0; i < this.list.Length; i++)
            {
                this.list[i].SetOptions(options);
            }
        }
    }

    // Customized auto complete enumerator
    internal class EnumeratorWrapper : CompletionSource
	{
        private IEnumerator source;

        // Auto complete enumerator
        public EnumeratorWrapper(IEnumerator source)
        {
            this.source = source;
        }

        /// <summary> Gets the current URL </summary>
        public override string Current
        {
            get
            {
                object c = this.source.Current;
                if (c == null)
                    return null;
                return c.ToString();
            }
        }

        public override bool MoveNext()
        {
            return this.source.MoveNext();
        }

        public override void Reset()
        {
            this.source.Reset();
        }

        /// <summary>
        /// A caller-supplied list has no prefix or options, so these calls do nothing.
        /// </summary>
        public override void SetPrefix(string prefix)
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

    // Auto complete enumerator
    internal class RegistryHistorySource : CompletionSource
    {
        // Get the list of strings from the MRU lists
        private List<string> mru = new List<string>();

        // Current position in the enumerator
        private int index = -1;

        // Create an auto complete enumerator for the MRU list.
        public RegistryHistorySource()
        {
            // First open up the RunMRU key for the currentuser
            Microsoft.Win32.RegistryKey hkCU = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, string.Empty);
            // A missing key leaves that part of the list empty rather than failing.
            Microsoft.Win32.RegistryKey subRunMRU = hkCU.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU");
            List<string> runMRUStrings = new List<string>();
            if (subRunMRU != null)
            {
                object value = subRunMRU.GetValue("MRUList");
                if (value is string)
                {
                    // Each character of MRUList names a value of the same name; items are read in
                    // that order.
                    for (int i = 0; i < (value as string).Length; i++)
                    {
                        string strData = subRunMRU.GetValue(((value as string)[i]).ToString(), null) as string;
                        // Everything from the last backslash on is dropped. Example: "notepad\1"
                        // becomes "notepad".
                        int slashIndex = strData.LastIndexOf('\\');
                        if (slashIndex != -1)
                        {
                            strData = strData.Substring(0, slashIndex);
                        }
                        if (!string.IsNullOrEmpty(strData))
                        {
                            runMRUStrings.Add(strData);
                        }
                    }
                }
                subRunMRU.Close();
            }

            // Then open up the TypedURLs key
            Microsoft.Win32.RegistryKey subTypedURLs = hkCU.OpenSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs");
            List<string> typedUrlStrings = new List<string>();
            if (subTypedURLs != null)
            {
                // The values are read as url1 up to urlN, where N is the value count; a gap in the
                // numbering skips later entries.
                for (int i = 1; i <= subTypedURLs.ValueCount; i++)
                {
                    string strData = subTypedURLs.GetValue(string.Format("url{0}", i), null) as string;
                    if (!string.IsNullOrEmpty(strData))
                    {
                        typedUrlStrings.Add(strData);
                    }
                }

                subTypedURLs.Close();
            }

            hkCU.Close();

            // Now add typed URLs onto this enumerator.
            this.mru.AddRange(runMRUStrings);
            this.mru.AddRange(typedUrlStrings);
        }


        // MRU enumerator
        public override AutoCompleteOptions GetOptions()
        {
            return AutoCompleteOptions.None;
        }

        public override void SetOptions(AutoCompleteOptions options)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void SetPrefix(string prefix)
        {
        }

        // Current URL
        public override string Current
        {
            get
            {
                // Valid only after MoveNext has returned true; at index -1 or past the end this
                // throws.
                return this.mru[this.index];
            }
        }

        // Reset inventory
        public override void Reset()
        {
            this.index = -1;
        }

        // Next inventory
        public override bool MoveNext()
        {
            this.index++;
            return this.index < this.mru.Count;
        }
    }

    // URL history enumerator
    internal class HistorySource : CompletionSource
	{
        // Get the string list from history
        private List<string> history = new List<string>();

        // Current item enumerator
        private int index = -1;

        // Create a history automatic completion enumerator
        public HistorySource()
        {
            // First get the URL from the current enumerator
            ShellHistorySource c = new ShellHistorySource();
            // The history is read once, when the source is created; later changes are not seen.
            c.Reset();
            while (c.MoveNext())
            {
                this.history.Add(c.Current);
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


        public override void SetPrefix(string prefix)
        {
        }

        public override string Current
        {
            get
            {
                return this.history[this.index];
            }
        }

        public override void Reset()
        {
            this.index = -1;
        }

        public override bool MoveNext()
        {
            this.index++;
            return this.index < this.history.Count;
        }
    }

    // Defines which items can be shown as completions and how each is displayed.
    internal abstract class PathMatcher
    {
        public abstract string Prefix { get; }

        // Converts an item from the completion list to its display format
        public virtual string Transform(string A_0)
        {
            return A_0;
        }

        // Determines whether the item matches the text the user entered
        public virtual bool Matches(string A_0)
        {
            return true;
        }

        // Compares two display items and tells whether they are duplicates and which one to remove
        public virtual bool IsDuplicate(string A_0, string A_1, out bool A_2)
        {
            A_2 = false;
            return false;
        }

        public virtual IComparer<string> Comparer { get { return null; } }
    }

    // Compares strings ignoring case
    internal class IgnoreCaseComparer : IComparer<string>
    {
        public int Compare(string A_0, string A_1)
        {
            return string.Compare(A_0, A_1, true);
        }
    }

    // Matches items that start with the given text.
    internal class LiteralPathMatcher : PathMatcher
    {
        private string _prefix;

        public LiteralPathMatcher(string tx)
		{
            _prefix = tx != null ? tx : string.Empty;
        }

        public override string Prefix
        {
            get
            {
                return _prefix;
            }
        }

        public override bool Matches(string A_0)
        {
            if (A_0 == null)
            {
                return false;
            }
            return A_0.StartsWith(this.Prefix, StringComparison.CurrentCultureIgnoreCase);
        }

        public override bool IsDuplicate(string A_0, string A_1, out bool A_2)
        {
            // Case-insensitive duplicates always remove the first item.
            A_2 = true;
            return string.Compare(A_0, A_1, true) == 0;
        }

        public override IComparer<string> Comparer
        {
            get
            {
                return new IgnoreCaseComparer();
            }
        }
    }

    // Passes every call on to another matcher
    internal class DelegatingPathMatcher : PathMatcher
    {
        private PathMatcher pattern;
       /// <summary>
       /// Every call is forwarded unchanged, so subclasses override only the parts they change.
       /// </summary>
       public DelegatingPathMatcher(PathMatcher A_0)
       {
           this.pattern = A_0;
        }

        public override string Prefix
        {
            get
            {
                return this.pattern.Prefix;
            }
        }

        // Convert
        public override string Transform(string A_0)
        {
            return this.pattern.Transform(A_0);
        }

        // Applying the prefix rule for the item
        public override bool Matches(string A_0)
        {
            return this.pattern.Matches(A_0);
        }

        // Comparison
        public override bool IsDuplicate(string A_0, string A_1, out bool A_2)
        {
            return this.pattern.IsDuplicate(A_0, A_1, out A_2);
        }

        // Sort comparer
        public override IComparer<string> Comparer
        {
            get
            {
                return this.pattern.Comparer;
            }
        }
    }

    // Matches items with or without one of the given prefixes and completes the given suffixes
    internal class AffixMatcher : DelegatingPathMatcher
    {
        private string[] prefix;
        private string[] _completeAdd;
        private int _prefixIndex;

        private string _showPrefixDescription;
        private bool isDelPrefixDescription;

        /// <summary>
        /// This form strips the prefixes for comparison and has no completion suffixes.
        /// </summary>
        public AffixMatcher(string[] A_0, PathMatcher A_1)
            : this(A_0, true, null, A_1)
        {
        }

        // Custom prefix
        public AffixMatcher(string[] A_0, bool A_1, string[] A_2, PathMatcher A_3)
            : base(A_3)
        {
            prefix = A_0 != null ? A_0 : new string[0];
            _completeAdd = A_2 != null ? A_2 : new string[0];
            isDelPrefixDescription = A_1;
            int index = GetPrefixDescriptionListResult(this.Prefix);

            _prefixIndex = index;
            _showPrefixDescription = this._prefixIndex != -1 ? this.Prefix.Substring(this.prefix[index].Length) : this.Prefix;
        }

			// Returns the index of the prefix the text starts with, or -1
			private int GetPrefixDescriptionListResult(string tx)
			{
				if (tx == null)
				{
					return -1;
				}
				// The first listed prefix that matches wins, so a longer prefix must come before
				// any shorter one it begins with.
				for (int i = 0; i < prefix.Length; i++)
				{
					if (tx.StartsWith(prefix[i], StringComparison.CurrentCultureIgnoreCase))
					{
						return i;
					}
				}
				return -1;
			}

        // Matches the item with or without its prefix
        public override bool Matches(string A_0)
        {
            // An item matches with its prefix removed, or failing that, as it stands.
            int firstIndex = GetPrefixDescriptionListResult(A_0);
            if (firstIndex != -1)
            {
                string rest = A_0.Substring(this.prefix[firstIndex].Length);
                if (base.Matches(rest))
                {
                    return true;
                }
            }

            return base.Matches(A_0); ;
        }

        // Compares both items without their prefixes, then checks whether they differ only by a completion suffix
        public override bool IsDuplicate(string A_0, string A_1, out bool A_2)
        {
            int firstIndex = this.isDelPrefixDescription ? GetPrefixDescriptionListResult(A_0) : -1;
            int secondIndex = this.isDelPrefixDescription ? GetPrefixDescriptionListResult(A_1) : -1;

            // If there's an existing prefix, compare the rest of the item; if not, compare the original value.
            if (base.IsDuplicate(firstIndex == -1 ? A_0 : A_0.Substring(this.prefix[firstIndex].Length),
                secondIndex == -1 ? A_1 : A_1.Substring(this.prefix[secondIndex].Length), out A_2))
            {
                if (this.isDelPrefixDescription && (firstIndex != -1 || secondIndex != -1))
                {
                    // When the items are equal once the prefixes are removed, the shorter one is
                    // kept: the first is removed only if the second is at least as long.
                    A_2 = A_1.Length >= A_0.Length;
                }
                return true;
            }

            // Without completion suffixes there is nothing more to check
            if (this._completeAdd.Length == 0)
            {
                return false;
            }

            // Check whether the longer item is the shorter one plus a completion suffix.
            if (A_0.Length < A_1.Length)
            {
                if (firstIndex == -1 || !A_1.StartsWith(A_0, StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }

                string rest = A_1.Substring(A_0.Length);
                for (int i = 0; i < this._completeAdd.Length; i++)
                {
                    if (string.Compare(this._completeAdd[i], rest, true) == 0)
                    {
                        A_2 = true;
                        return true;
                    }
                }
            }
            else
            {
                if (secondIndex == -1 || !A_0.StartsWith(A_1, StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
                string rest = A_0.Substring(A_1.Length);
                for (int i = 0; i < this._completeAdd.Length; i++)
                {
                    if (string.Compare(this._completeAdd[i], rest, true) == 0)
                    {
                        // Here the first item is the longer one, so the second is removed.
                        A_2 = false;
                        return true;
                    }
                }
            }

            return false;
        }
    }

    // Sorts items ignoring the given prefixes
    internal class PrefixIgnoringComparer : DelegatingPathMatcher, IComparer<string>
    {
        private string[] prefix;

        public PrefixIgnoringComparer(string[] A_0, PathMatcher A_1) : base(A_1)
        {
            prefix = A_0 != null ? A_0 : new string[0];
        }

        // Returns the index of the prefix the text starts with, or -1
        private int GetPrefixDescriptionListResult(string tx)
        {
            if (tx == null)
            {
                return -1;
            }
            for (int i = 0; i < this.prefix.Length; i++)
            {
                if (tx.StartsWith(this.prefix[i], StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        // Sorts items that are the same apart from their prefix next to each other
        public override IComparer<string> Comparer
        {
            get
            {
                return this;
            }
        }

        // Compares the items without their prefixes
        int IComparer<string>.Compare(string A_0, string A_1)
        {
            int firstIndex = GetPrefixDescriptionListResult(A_0);
            string firstText = A_0;
            if (firstIndex != -1)
            {
                firstText = A_0.Substring(this.prefix[firstIndex].Length);
            }
            int secondIndex = GetPrefixDescriptionListResult(A_1);
            string secondText = A_1;
            if (secondIndex != -1)
            {
                secondText = A_1.Substring(this.prefix[secondIndex].Length);
            }

            // When the rest is equal, the whole strings are compared, so the order does not depend
            // on which of them came first.
            int ret = string.Compare(firstText, secondText, true);
            // If the rest is equal, compare the whole strings including the prefix.
            if (ret == 0)
            {
                if (firstIndex != -1 || secondIndex != -1)
                {
                    ret = string.Compare(A_0, A_1, true);
                }
            }
            return ret;
        }
    }

    // Applies multiple patterns
    internal class CompositePathMatcher : PathMatcher
    {
        private PathMatcher[] subPolicies;

        public CompositePathMatcher(params PathMatcher[] A_0)
        {
            // A null array becomes empty; the prefix is then empty and nothing matches.
            subPolicies = A_0 == null ? new PathMatcher[0] : A_0;
        }

        // Returns the prefix of the first pattern.
        public override string Prefix
        {
            get
            {
                if (this.subPolicies.Length != 0)
                    return this.subPolicies[0].Prefix;
                return string.Empty;
            }
        }

        // Applies every pattern's transform in turn.
        public override string Transform (string tx)
        {
            for (int i = 0; i < subPolicies.Length; i++)
            {
                // Transforms are chained, each one fed the result of the one before it.
                tx = subPolicies[i].Transform(tx);
            }
            return tx;
        }

        // Matches when any of the patterns matches.
        public override bool Matches(string tx)
        {
            for (int i = 0; i < subPolicies.Length; i++)
            {
                if (subPolicies[i].Matches(tx))
                {
                    return true;
                }
            }
            return false;
        }

        // Duplicate when any of the patterns says so
        public override bool IsDuplicate(string first, string second, out bool ret)
        {
            // When no pattern reports a duplicate, ret holds whatever the last pattern left in it,
            // and true when there are no patterns.
            ret = true;
            for (int i = 0; i < subPolicies.Length; i++)
            {
                if (subPolicies[i].IsDuplicate(first, second, out ret))
                {
                    return true;
                }
            }
            return false;
        }
    }

    // The filtered items together with the matcher that produced them
    internal class CompletionResult
    {
        private PathMatcher _policy;
        private IEnumerator<string> enumString;
        private bool isComplete;

        public CompletionResult(PathCompletion.PathMatcher matcher, IEnumerator<string> items, bool isCom)
        {
            this._policy = matcher;
            this.enumString = items;
            this.isComplete = isCom;
        }

        public PathCompletion.PathMatcher Matcher
        {
            get
            {
                return this._policy;
            }
        }

        public IEnumerator<string> Items
        {
            get
            {
                return enumString;
            }
        }

        public bool IsComplete2
        {
            get
            {
                return this.isComplete;
            }
        }
    }

    // Collects the filtered items of a source.
    internal class ResultCollector
    {
        /// <summary>
        /// Stops collecting after this many matches and reports the result as incomplete.
        /// </summary>
        private const int MAX_STRING_COUNT = 1000;
        private PathCompletion.CompletionSource _enum;

        public ResultCollector(PathCompletion.CompletionSource e)
        {
            this._enum = e;
        }

        /// <summary> Gets the filtered URLs and determines whether or not we should search future enumerators. </summary>
        /// <param name="A_0"> The display policy applied to the URLs </param>
        /// <returns> The enumerator that contains the filter list and indicator of backwards compatibility </returns>
        public CompletionResult Collect(PathMatcher A_0)
        {
            // The list of filtered items that pass this policy.
            List<string> filtered = new List<string>();

            // The indicator of backwards compatibility. This means that if we've filtered all NEW strings previously, 
            // we're safe and we don't have to search back. e.g if we've filtered out all the items that start with 'www' previously,
            // then we don't have to check back for new items that start with the existing string plus s, 'wwws'
            bool isComplete = true;

            // Reset comes before SetPrefix, so the prefix applies to the next enumeration.
            this._enum.Reset();
            this._enum.SetPrefix(A_0.Prefix);
            // Search each item in the string.
            while (this._enum.MoveNext())
            {
                // Check for a match of the display policy.
                if (A_0.Matches(this._enum.Current))
                {
                    // If it matches, then take on the display policy of this policy.
                    filtered.Add(A_0.Transform(this._enum.Current));
                    // If we've gone over, let's not go further.
                    if (filtered.Count >= MAX_STRING_COUNT)
                    {
                        // Also set the back-compatiblity indicator to false, since we've more
                        // new strings to look at in the future.
                        isComplete = false;
                        break;
                    }
                }
            }

            // Now that we've got the full list (up to MAX_STRING_COUNT), simplify it down by removing items that are not unique.
            // This is possible when the policy has caused two items with different raw strings to be the same string after the transform.
            for (int i = 1; i < filtered.Count; i++)
            {
                // Compare with the next item and determine if we should remove it.
                bool bRemovePrevious = false;
                if (A_0.IsDuplicate(filtered[i - 1], filtered[i], out bRemovePrevious))
                {
                    // If it says to remove the previous, then we'll remove the previous item and adjust the index.
                    if (bRemovePrevious)
                    {
                        // Stepping back before removing keeps i on the item that survives, so it
                        // is compared with the one that now follows.
                        i--;
                        filtered.RemoveAt(i);
                    }
                    else
                    {
                        // Otherwise, remove the current item.
                        filtered.RemoveAt(i);
                        // Subtract one, so that after the increment at the end of the loop, the counter is at the correct position.
                        i--;
                    }
                }
            }

            // Sorting brings duplicates together so the second pass can catch those that were not
            // adjacent before.
            if (A_0.Comparer != null)
            {
                PathCompletion.MergeSort<string>(filtered, A_0.Comparer);
            }

            for (int i = 1; i < filtered.Count; i++)
            {
                // Compare with the next item and determine if we should remove it.
                bool bRemovePrevious = false;
                if (A_0.IsDuplicate(filtered[i - 1], filtered[i], out bRemovePrevious))
                {
                    // If it says to remove the previous, then we'll remove the previous item and adjust the index.
                    if (bRemovePrevious)
                    {
                        i--;
                        filtered.RemoveAt(i);
                    }
                    else
                    {
                        // Otherwise, remove the current item.
                        filtered.RemoveAt(i);
                        // Subtract one, so that after the increment at the end of the loop, the counter is at the correct position.
                        i--;
                    }
                }
            }

            return new CompletionResult(A_0, filtered.GetEnumerator(), isComplete);
        }
    }



}
