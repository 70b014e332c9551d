using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Globalization;
using Microsoft.Win32;

[SuppressUnmanagedCodeSecurity]
partial class UrlAutoComplete
{
	#region Enum

	/// <summary>
	/// Bit flags passed to the COM options interface as a plain int by ComStringSource.SetOptions,
	/// and combined with OR by CompositeCompletion.GetOptions.
	/// </summary>
	[Flags]
	internal enum AutoCompleteOptions : int
	{
		None				= 0x00000000,
		Append              = 0x00000001,
		Suggest             = 0x00000002,
		Dropdown            = 0x00000004,
		Prefix              = 0x00000008,
		FileSystemOnly      = 0x00000010,
		ShowDirectories     = 0x00000020,
	}
	#endregion

	#region Interface

	/// <summary>
	/// With InterfaceIsIUnknown the declared methods map to vtable slots in order, so the members
	/// of these ComImport interfaces must keep their order and signatures or calls land on the
	/// wrong native method.
	/// </summary>
	[ComImport,
	Guid("77A130B0-94FD-11D0-A544-00C04FD7d062"),
	TypeLibType(TypeLibTypeFlags.FLicensed),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	private interface IAutoCompleteExpandable
	{
		void Expand(string cmd);
	}

	[ComImport,
	Guid("470141a0-5186-11d2-bbb6-0060977b464c"),
	TypeLibType(TypeLibTypeFlags.FLicensed),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	private interface IAutoCompleteOptions
	{
		/// <summary>
		/// A failing HRESULT surfaces as an exception through interop, which the ComStringSource
		/// callers catch and ignore.
		/// </summary>
		int GetOptions();
		void SetOptions(int dwFlag);
	}

	#endregion

	#region Partner

	/// <summary>
	/// Common shape of every completion source: a string enumerator plus the Expand and option
	/// calls that CandidateBuilder and CreateSourceList make; Dispose does nothing by default.
	/// </summary>
	internal abstract class CompletionSource : IEnumerator<string>
	{
		public abstract string Current { get; }
		public abstract bool MoveNext();
		public abstract void Reset();
		public abstract void Expand(string pwszExpand);
		public abstract AutoCompleteOptions GetOptions();
		public abstract void SetOptions(AutoCompleteOptions dwFlag);

		#region IEnumerator implemments

		object IEnumerator.Current
		{
			get { return this.Current; }
		}

		public virtual void Dispose()
		{
		}

		#endregion
	}

	/// <summary>
	/// Adapts a COM object through runtime casts: enumeration works only when it implements
	/// IEnumString, and Expand or the option calls only when it implements the matching interface;
	/// otherwise they do nothing or report None.
	/// </summary>
	internal class ComStringSource : CompletionSource
	{
		private object enumerator;
		/// <summary>
		/// Cap on fetched strings; MoveNext reports the end once fetchCount exceeds it.
		/// </summary>
		private const int maxElements = 1000;
		private int fetchCount = 0;

		private string element = string.Empty;

		public ComStringSource(object comObj)
		{
			this.enumerator = comObj;
		}

		public override string Current
		{
			get { return this.element; }
		}

		public override bool MoveNext()
		{
			if (!(this.enumerator is IEnumString))
				return false;

			if (this.fetchCount > maxElements)
				return false;

			string[] strs = new string[1];
			// Next writes the number of fetched strings into this unmanaged int, which is freed on
			// both return paths below.
			IntPtr ptrFetched = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Int32)));

			// A non-zero result ends the enumeration only when nothing was fetched or the fetched
			// string is empty; Current then reads as empty.
			if ((this.enumerator as IEnumString).Next(1, strs, ptrFetched) != 0)
			{
				if (Marshal.ReadInt32(ptrFetched) == 0 || strs[0].Length == 0)
				{
					this.element = string.Empty;
					Marshal.FreeHGlobal(ptrFetched);
					return false;
				}
			}
			Marshal.FreeHGlobal(ptrFetched);

			this.element = strs[0];
			this.fetchCount++;
			return true;
		}

		/// <summary>
		/// Rewinds the COM enumerator and the fetch counter together so the cap applies per pass;
		/// objects without IEnumString are left as they are.
		/// </summary>
		public override void Reset()
		{
			if (this.enumerator is IEnumString)
			{
				(this.enumerator as IEnumString).Reset();
				this.element = string.Empty;
				this.fetchCount = 0;
			}
		}

		public override void Expand(string pwszExpand)
		{
			if (this.enumerator is IAutoCompleteExpandable)
			{
				try
				{
					(this.enumerator as IAutoCompleteExpandable).Expand(pwszExpand);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Returns None both when options are unsupported and when the call throws, so callers
		/// cannot tell these cases from no flags being set.
		/// </summary>
		public override AutoCompleteOptions GetOptions()
		{
			if (this.enumerator is IAutoCompleteOptions)
			{
				try
				{
					return (AutoCompleteOptions)((this.enumerator as IAutoCompleteOptions).GetOptions());
				}
				catch
				{
					// do nothing
				}
			}
			return AutoCompleteOptions.None;
		}

		public override void SetOptions(AutoCompleteOptions dwFlag)
		{
			if (this.enumerator is IAutoCompleteOptions)
			{
				try
				{
					(this.enumerator as IAutoCompleteOptions).SetOptions((int)dwFlag);
				}
				catch
				{
					// do nothing
				}
			}
		}
	}

	/// <summary>
	/// Wraps the object built by HistoryAcl; TypedUrlHistory reads it once in full at construction.
	/// </summary>
	internal class HistoryCompletion : ComStringSource
	{
		public HistoryCompletion() : base(new HistoryAcl())
		{
		}
	}

	internal class MruCompletion : ComStringSource
	{
		public MruCompletion() : base(new MruAcl())
		{
		}
	}

	internal class FileSystemCompletion : ComStringSource
	{
		public FileSystemCompletion() : base(new FileSystemAcl())
		{
		}

		/// <summary>
		/// Keeps the text up to and including the last backslash so the COM object is given a
		/// folder, e.g. "D:\Data\rep" becomes "D:\Data\"; null or text without a backslash becomes
		/// an empty string.
		/// </summary>
		public override void Expand(string pwszExpand)
		{
			if (pwszExpand == null)
				pwszExpand = string.Empty;

			int back = pwszExpand.LastIndexOfAny(new char[] { '\\' });
			if (back != -1)
			{
				// "C:\Program"
				// "\\webserver\Doc"

				base.Expand(pwszExpand.Substring(0, back + 1));
				return;
			}
			base.Expand(string.Empty);
		}
	}

	/// <summary>
	/// Chains several sources into one enumeration in array order, moving to the next group once
	/// the current one is exhausted.
	/// </summary>
	internal class CompositeCompletion : CompletionSource
	{
		private CompletionSource[] groups;
		/// <summary>
		/// -1 before the first MoveNext; equal to groups.Length once every group is exhausted,
		/// where Current returns null.
		/// </summary>
		private int groupIndex = -1;

		public CompositeCompletion(CompletionSource[] groups)
		{
			this.groups = groups;
		}

		public override string Current
		{
			get
			{
				if (0 <= this.groupIndex && this.groupIndex < this.groups.Length)
				{
					return this.groups[this.groupIndex].Current;
				}
				return null;
			}
		}

		/// <summary>
		/// Trace with two groups: the first call moves groupIndex from -1 to 0 and asks group 0 for
		/// an item; later calls keep asking group 0 until it returns false, then step to 1 and ask
		/// group 1; once group 1 also fails, groupIndex reaches 2 and the result is false.
		/// </summary>
		public override bool MoveNext()
		{
			// Find first group which is not empty.
			for (; this.groupIndex == -1 || (this.groupIndex < this.groups.Length && !this.groups[this.groupIndex].MoveNext()); this.groupIndex++)
				;

			return this.groupIndex < this.groups.Length;
		}

		/// <summary>
		/// Walks groupIndex back down to -1, resetting each group it passed through; groups never
		/// reached are left untouched.
		/// </summary>
		public override void Reset()
		{
			for (; this.groupIndex != -1; this.groupIndex--)
			{
				if (this.groupIndex < this.groups.Length)
					this.groups[this.groupIndex].Reset();
			}
		}

		public override void Expand(string pwszExpand)
		{
			for (int i = 0; i < this.groups.Length; i++)
				this.groups[i].Expand(pwszExpand);
		}

		/// <summary>
		/// The union of every group's flags.
		/// </summary>
		public override AutoCompleteOptions GetOptions()
		{
			AutoCompleteOptions ret = AutoCompleteOptions.None;
			for (int i = 0; i < this.groups.Length; i++)
				ret |= this.groups[i].GetOptions();
			return ret;
		}

		public override void SetOptions(AutoCompleteOptions dwFlag)
		{
			for (int i = 0; i < this.groups.Length; i++)
				this.groups[i].SetOptions(dwFlag);
		}
	}

	/// <summary>
	/// Wraps a caller's non-generic enumerator and turns each item into a string with ToString,
	/// keeping null as null; Expand and the option calls do nothing.
	/// </summary>
	internal class EnumeratorCompletion : CompletionSource
	{
		private IEnumerator enumerator;

		public EnumeratorCompletion(IEnumerator enumerator)
		{
			this.enumerator = enumerator;
		}

		public override string Current
		{
			get
			{
				object ret = this.enumerator.Current;
				if (ret == null)
					return null;
				return ret.ToString();
			}
		}

		public override bool MoveNext()
		{
			return this.enumerator.MoveNext();
		}

		public override void Reset()
		{
			this.enumerator.Reset();
		}

		public override void Expand(string pwszExpand)
		{
		}

		public override AutoCompleteOptions GetOptions()
		{
			return AutoCompleteOptions.None;
		}

		public override void SetOptions(AutoCompleteOptions dwFlag)
		{
		}
	}

	/// <summary>
	/// Snapshot of the current user's registry taken at construction, with run-box entries first
	/// and typed URLs after; later registry changes are seen only by a new instance.
	/// </summary>
	internal class RunDialogHistory : CompletionSource
	{
		private System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
		private int index = -1;

		public RunDialogHistory()
		{
			RegistryKey current = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentUser, string.Empty);

			RegistryKey runMRUKey = current.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU");
			System.Collections.Generic.List<string> exRunItems = new System.Collections.Generic.List<string>();
			if (runMRUKey != null)
			{
				// MRUList is a string whose characters are value names in list order, and each
				// entry is read under its one-character name.
				object runMRU = runMRUKey.GetValue("MRUList");
				if (runMRU is string)
				{
					for (int i = 0; i < (runMRU as string).Length; i++)
					{
						string item = runMRUKey.GetValue((runMRU as string)[i].ToString(), null) as string;

						// extract file/dir from expression(eg. "\"C:\\Program Files\\Sample.exe\" /All", "C:\\WINDOWS\1")
						int backslash = item.LastIndexOf('\\');
						// Cuts the entry at its last backslash, so "C:\WINDOWS\1" keeps
						// "C:\WINDOWS"; an entry without a backslash stays whole, and empty
						// results are skipped.
						if (backslash != -1)
							item = item.Substring(0, backslash);

						if (!string.IsNullOrEmpty(item))
							exRunItems.Add(item);
					}
				}
				runMRUKey.Close();
			}

			RegistryKey urlMRUKey = current.OpenSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs");
			System.Collections.Generic.List<string> urlMRUItems = new System.Collections.Generic.List<string>();
			if (urlMRUKey != null)
			{
				// Values are read as url1 up to urlN, where N is the key's value count, so names
				// outside that run are not read.
				for (int i = 1; i <= urlMRUKey.ValueCount; i++)
				{
					string item = urlMRUKey.GetValue(string.Format("url{0}", i), null) as string;
					if (!string.IsNullOrEmpty(item))
						urlMRUItems.Add(item);
				}

				urlMRUKey.Close();
			}

			current.Close();

			this.items.AddRange(exRunItems);
			this.items.AddRange(urlMRUItems);
		}

		public override AutoCompleteOptions GetOptions()
		{
			return AutoCompleteOptions.None;
		}

		public override void SetOptions(AutoCompleteOptions dwFlag)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override void Expand(string pwszExpand)
		{
			// nothing to do
		}

		/// <summary>
		/// Valid only after MoveNext has returned true; at index -1 or past the end the list
		/// indexer throws.
		/// </summary>
		public override string Current
		{
			get { return this.items[this.index]; }
		}

		public override void Reset()
		{
			this.index = -1;
		}

		public override bool MoveNext()
		{
			this.index++;
			return this.index < this.items.Count;
		}
	}

	/// <summary>
	/// Copies every string from a HistoryCompletion into a list at construction and then enumerates
	/// that list, so Reset does not query the COM object again.
	/// </summary>
	internal class TypedUrlHistory : CompletionSource
	{
		private System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
		private int index = -1;

		public TypedUrlHistory()
		{
			HistoryCompletion ids = new HistoryCompletion();
			ids.Reset();
			while (ids.MoveNext())
				this.items.Add(ids.Current);
		}

		public override AutoCompleteOptions GetOptions()
		{
			return AutoCompleteOptions.None;
		}

		public override void SetOptions(AutoCompleteOptions dwFlag)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override void Expand(string pwszExpand)
		{
			// nothing to do
		}

		public override string Current
		{
			get { return this.items[this.index]; }
		}

		public override void Reset()
		{
			this.index = -1;
		}

		public override bool MoveNext()
		{
			this.index++;
			return this.index < this.items.Count;
		}
	}

	/// <summary>
	/// Adds sources in a fixed order: run history, typed URLs, the file-system source, the custom
	/// enumerator, then the list-items enumerator. FileSystem wins over FileSystemDirectories when
	/// both are set, and each enumerator is used only when it is non-null and its flag is set. No
	/// source yields null, a single source is returned as is, and several are wrapped in a
	/// CompositeCompletion.
	/// </summary>
	public static CompletionSource CreateSourceList(AutoCompleteSource autoCompletionSource,
		System.Collections.IEnumerator historyEnumerator, System.Collections.IEnumerator fileSystemDir)
	{
		System.Collections.ArrayList sourceList = new System.Collections.ArrayList();

		if ((autoCompletionSource & AutoCompleteSource.RecentlyUsedList) != 0)
		{
			sourceList.Add(new RunDialogHistory());
		}

		if ((autoCompletionSource & AutoCompleteSource.HistoryList) != 0)
		{
			sourceList.Add(new TypedUrlHistory());
		}

		if ((autoCompletionSource & AutoCompleteSource.FileSystem) != 0)
		{
			FileSystemCompletion filesource = new FileSystemCompletion();
			// FileSystemOnly here and ShowDirectories in the branch below; SetOptions goes to the
			// COM object, and its failures are ignored.
			filesource.SetOptions(AutoCompleteOptions.FileSystemOnly);
			sourceList.Add(filesource);
		}
		else if ((autoCompletionSource & AutoCompleteSource.FileSystemDirectories) != 0)
		{
			FileSystemCompletion filesource = new FileSystemCompletion();
			filesource.SetOptions(AutoCompleteOptions.ShowDirectories);
			sourceList.Add(filesource);
		}

		if ((historyEnumerator != null) && ((autoCompletionSource & AutoCompleteSource.CustomSource) != 0))
		{
			sourceList.Add(new EnumeratorCompletion(historyEnumerator));
		}

		if ((fileSystemDir != null) && ((autoCompletionSource & AutoCompleteSource.ListItems) != 0))
		{
			sourceList.Add(new EnumeratorCompletion(fileSystemDir));
		}

		if (sourceList.Count == 0)
			return null;

		if (sourceList.Count == 1)
			return sourceList[0] as CompletionSource;

		return new CompositeCompletion(sourceList.ToArray(typeof(CompletionSource)) as CompletionSource[]);
	}
	#endregion

	#region Candidate

	/// <summary>
	/// Decides which candidates match and how they are cleaned, deduplicated and ordered; the base
	/// accepts and keeps everything, reports no duplicates and has no comparer, so Build skips
	/// sorting.
	/// </summary>
	internal abstract class SearchSelector
	{
		public virtual string Filter(string candidate)
		{
			return candidate;
		}

		public virtual bool Select(string candidate)
		{
			return true;
		}

		public abstract string SearchingString { get; }

		/// <summary>
		/// When this returns true, setting l_is_primary to true makes Build remove l and keep r,
		/// while false removes r.
		/// </summary>
		public virtual bool IsDuplicate(string l, string r, out bool l_is_primary)
		{
			l_is_primary = false;
			return false;
		}

		public virtual IComparer<string> Comparer
		{
			get { return null; }
		}
	}

	internal class CaseInsensitiveComparer : IComparer<string>
	{
		#region IComparer Members

		public int Compare(string x, string y)
		{
			return string.Compare(x, y, true);
		}

		#endregion
	}

	/// <summary>
	/// Leaf selector: a candidate matches when it starts with the search text, ignoring case in the
	/// current culture, and two strings are duplicates when they are equal ignoring case, with the
	/// later one kept. Null search text becomes empty, which matches every non-null candidate.
	/// </summary>
	internal class PrefixSelector : SearchSelector
	{
		private string searchingString;

		public PrefixSelector(string searchingString)
		{
			this.searchingString = (searchingString != null) ? searchingString : string.Empty;
		}

		public override string SearchingString
		{
			get
			{
				return this.searchingString;
			}
		}

		public override bool Select(string candidate)
		{
			if (candidate == null)
				return false;

			return candidate.StartsWith(this.SearchingString, StringComparison.CurrentCultureIgnoreCase);
		}

		public override bool IsDuplicate(string l, string r, out bool l_is_primary)
		{
			l_is_primary = true;
			return string.Compare(l, r, true) == 0;
		}

		public override IComparer<string> Comparer
		{
			get { return new CaseInsensitiveComparer(); }
		}
	}

	/// <summary>
	/// Forwards every member to the wrapped selector, so subclasses override only what they change.
	/// </summary>
	internal class SelectorWrapper : SearchSelector
	{
		private SearchSelector candidate;

		public SelectorWrapper(SearchSelector candidate)
		{
			this.candidate = candidate;
		}

		public override string SearchingString
		{
			get
			{
				return this.candidate.SearchingString;
			}
		}

		public override string Filter(string candidate)
		{
			return this.candidate.Filter(candidate);
		}

		public override bool Select(string candidate)
		{
			return this.candidate.Select(candidate);
		}

		public override bool IsDuplicate(string l, string r, out bool l_is_primary)
		{
			return this.candidate.IsDuplicate(l, r, out l_is_primary);
		}

		public override IComparer<string> Comparer
		{
			get { return this.candidate.Comparer; }
		}
	}

	/// <summary>
	/// Lets prefixed candidates match: a candidate that starts with one of the prefixes is tested
	/// both without and with it. The suffixes and the optional flag affect only IsDuplicate.
	/// </summary>
	internal class AffixSelector : SelectorWrapper
	{
		private string[] prefixes;
		private string[] suffixes;
		private int prefixIndex;
		private string searchingString;
		private bool optional;

		public AffixSelector(string[] prefixes, SearchSelector candidate)
			: this(prefixes, true, null, candidate)
		{
		}

		public AffixSelector(string[] prefixes, bool optional, string[] suffixes, SearchSelector candidate)
			: base(candidate)
		{
			this.prefixes = (prefixes != null) ? prefixes : new string[] { };
			this.suffixes = (suffixes != null) ? suffixes : new string[] { };
			this.optional = optional;

			// Calculate this.prefixIndex and this.searchingString
			int newPrefixIndex = this.GetPrefixIndex(SearchingString);
			this.prefixIndex = newPrefixIndex;
			this.searchingString = (this.prefixIndex != -1) ? SearchingString.Substring(this.prefixes[newPrefixIndex].Length) : SearchingString;
		}

		/// <summary>
		/// The first prefix that matches case-insensitively in array order wins, so a longer prefix
		/// that begins with a shorter one must come first to be found.
		/// </summary>
		private int GetPrefixIndex(string candidate)
		{
			if (candidate == null)
				return -1;

			for (int i = 0; i < this.prefixes.Length; i++)
			{
				if (candidate.StartsWith(this.prefixes[i], StringComparison.CurrentCultureIgnoreCase))
					return i;
			}
			return -1;
		}

		public override bool Select(string candidate)
		{
			int prefixIndex = this.GetPrefixIndex(candidate);
			if (prefixIndex != -1)
			{
				string noPrefixCandidate = candidate.Substring(this.prefixes[prefixIndex].Length);
				if (base.Select(noPrefixCandidate))
					return true;
			}

			return base.Select(candidate);
		}

		/// <summary>
		/// With optional set, both strings are compared without their prefixes, and when they match
		/// and either had a prefix the longer one is kept. Otherwise, when suffixes are given, the
		/// longer string is a duplicate if it equals the shorter one plus a suffix and the shorter
		/// one has a prefix index other than -1, which needs optional since the indexes stay -1
		/// otherwise; the string carrying the suffix is kept.
		/// </summary>
		public override bool IsDuplicate(string l, string r, out bool l_is_primary)
		{
			int l_prefixindex = (this.optional ? GetPrefixIndex(l) : -1);
			int r_prefixindex = (this.optional ? GetPrefixIndex(r) : -1);

			if (base.IsDuplicate(
				(l_prefixindex == -1) ? l : l.Substring(this.prefixes[l_prefixindex].Length),
				(r_prefixindex == -1) ? r : r.Substring(this.prefixes[r_prefixindex].Length),
				out l_is_primary))
			{
				if (this.optional)
				{
					if (l_prefixindex != -1 || r_prefixindex != -1)
					{
						l_is_primary = r.Length >= l.Length;
					}
				}
				return true;
			}

			if (this.suffixes.Length == 0)
				return false;

			if (l.Length < r.Length)
			{
				if (l_prefixindex == -1)
					return false;

				if (!r.StartsWith(l, StringComparison.CurrentCultureIgnoreCase))
					return false;

				string r_suffix = r.Substring(l.Length);
				for (int i = 0; i < this.suffixes.Length; i++)
				{
					if (string.Compare(this.suffixes[i], r_suffix, true) == 0)
					{
						l_is_primary = true;
						return true;
					}
				}
			}
			else
			{
				if (r_prefixindex == -1)
					return false;

				if (!l.StartsWith(r, StringComparison.CurrentCultureIgnoreCase))
					return false;

				string l_suffix = l.Substring(r.Length);
				for (int i = 0; i < this.suffixes.Length; i++)
				{
					if (string.Compare(this.suffixes[i], l_suffix, true) == 0)
					{
						l_is_primary = false;
						return true;
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Adds an ordering that ignores scheme prefixes, so a bare address and its prefixed forms sort
	/// side by side, where Build's second duplicate pass can see them.
	/// </summary>
	internal class SchemeSelector : SelectorWrapper, IComparer<string>
	{
		private string[] prefixes;

		public SchemeSelector(string[] prefixes, SearchSelector candidate)
			: base(candidate)
		{
			this.prefixes = (prefixes != null) ? prefixes : new string[] { };
		}

		private int GetPrefixIndex(string candidate)
		{
			if (candidate == null)
				return -1;

			for (int i = 0; i < this.prefixes.Length; i++)
			{
				if (candidate.StartsWith(this.prefixes[i], StringComparison.CurrentCultureIgnoreCase))
					return i;
			}
			return -1;
		}

		public override IComparer<string> Comparer
		{
			get { return this; }
		}

		int IComparer<string>.Compare(string l, string r)
		{
			int l_prefixindex = GetPrefixIndex(l);
			string l_noprefix = l;
			if (-1 != l_prefixindex)
				l_noprefix = l.Substring(this.prefixes[l_prefixindex].Length);

			int r_prefixindex = GetPrefixIndex(r);
			string r_noprefix = r;
			if (-1 != r_prefixindex)
				r_noprefix = r.Substring(this.prefixes[r_prefixindex].Length);

			int ret = string.Compare(l_noprefix, r_noprefix, true);
			if (ret == 0)
			{
				if (l_prefixindex != -1 || r_prefixindex != -1)
				{
					ret = string.Compare(l, r, true);
				}
			}
			return ret;
		}
	}

	/// <summary>
	/// Search text comes from the first group, or is empty when there are none; Filter runs every
	/// group in turn, a candidate is selected when any group selects it, and the first group
	/// reporting a duplicate decides which entry survives.
	/// </summary>
	internal class CompositeSelector : SearchSelector
	{
		private SearchSelector[] groups;

		public CompositeSelector(params SearchSelector[] groups)
		{
			this.groups = (groups != null) ? groups : new SearchSelector[] { };
		}

		public override string SearchingString
		{
			get
			{
				if (this.groups.Length == 0)
					return string.Empty;
				return this.groups[0].SearchingString;
			}
		}

		public override string Filter(string candidate)
		{
			for (int i = 0; i < this.groups.Length; i++)
				candidate = this.groups[i].Filter(candidate);
			return candidate;
		}

		public override bool Select(string candidate)
		{
			for (int i = 0; i < this.groups.Length; i++)
			{
				if (this.groups[i].Select(candidate))
					return true;
			}
			return false;
		}

		public override bool IsDuplicate(string l, string r, out bool l_is_primary)
		{
			l_is_primary = true;
			for (int i = 0; i < this.groups.Length; i++)
			{
				if (this.groups[i].IsDuplicate(l, r, out l_is_primary))
					return true;
			}
			return false;
		}
	}

	#endregion

	#region Cook

	/// <summary>
	/// Output of Build: the selector used, an enumerator over the final list, and IsAll, which is
	/// false when collecting stopped at the cap.
	/// </summary>
	internal class CompletionResult
	{
		private UrlAutoComplete.SearchSelector selector;
		private IEnumerator<string> candidates;
		private bool all;

		public CompletionResult(UrlAutoComplete.SearchSelector selector, IEnumerator<string> candidates, bool all)
		{
			this.selector = selector;
			this.candidates = candidates;
			this.all = all;
		}

		public UrlAutoComplete.SearchSelector Selector
		{
			get
			{
				return this.selector;
			}
		}

		public IEnumerator<string> Candidates
		{
			get
			{
				return this.candidates;
			}
		}

		public bool IsAll
		{
			get
			{
				return this.all;
			}
		}
	}

	internal class CandidateBuilder
	{
		/// <summary>
		/// Build stops collecting after this many selected candidates and reports IsAll as false.
		/// </summary>
		private const int maxCandidates = 1000;

		private CompletionSource candidateEnumerator;

		public CandidateBuilder(CompletionSource candidateEnumerator)
		{
			this.candidateEnumerator = candidateEnumerator;
		}

		/// <summary>
		/// Rewinds the source and calls Expand with the search text before enumerating, so
		/// folder-based sources list the folder being typed. Selected candidates pass through
		/// Filter; then neighbours are deduplicated, the list is stable-sorted when the selector
		/// has a comparer, and neighbours are deduplicated again, since sorting can bring new
		/// duplicates together.
		/// </summary>
		public CompletionResult Build(UrlAutoComplete.SearchSelector selector)
		{
			List<string> ret = new List<string>();
			bool all = true;
			this.candidateEnumerator.Reset();
			this.candidateEnumerator.Expand(selector.SearchingString);
			while (this.candidateEnumerator.MoveNext())
			{
				if (selector.Select(this.candidateEnumerator.Current))
				{
					ret.Add(selector.Filter(this.candidateEnumerator.Current));
					if (ret.Count >= maxCandidates)
					{
						all = false;
						break;
					}
				}
			}

			// Collect duplicated data
			for (int i = 1; i < ret.Count; i++)
			{
				bool l_is_primary;
				// Both branches remove one entry and leave i so that the next check compares the
				// survivor with the entry after it: for [a, b, c] with a and b duplicates,
				// removing a gives [b, c] and next compares b with c, while removing b gives [a,
				// c] and next compares a with c.
				if (selector.IsDuplicate(ret[i - 1], ret[i], out l_is_primary))
				{
					if (l_is_primary)
					{
						i--;
						ret.RemoveAt(i);
					}
					else
					{
						ret.RemoveAt(i);
						i--;
					}
				}
			}

			// Sort data
			if (selector.Comparer != null)
				UrlAutoComplete.MergeSort<string>(ret, selector.Comparer);

			// Collect duplicated data
			for (int i = 1; i < ret.Count; i++)
			{
				// Same removal rule as the first pass, now applied in sorted order.
				bool l_is_primary;
				if (selector.IsDuplicate(ret[i - 1], ret[i], out l_is_primary))
				{
					if (l_is_primary)
					{
						i--;
						ret.RemoveAt(i);
					}
					else
					{
						ret.RemoveAt(i);
						i--;
					}
				}
			}

			return new CompletionResult(selector, ret.GetEnumerator(), all);
		}
	}

	#endregion

	#region Sort

	/// <summary>
	/// Sorts the whole list in place; an empty or single-item list is left as it is, since right is
	/// then not above left.
	/// </summary>
	private static void MergeSort<T>(List<T> collection, IComparer<T> comparer)
	{
		MergeSort<T>(collection, comparer, 0, collection.Count - 1);
	}

	private static void MergeSort<T>(List<T> collection, IComparer<T> comparer, int left, int right)
	{
		if (left < right)
		{
			// The left half takes the extra item on odd lengths, e.g. left 0 and right 4 give mid
			// 2, halves [0..2] and [3..4].
			int mid = (left + right) >> 1;
			MergeSort<T>(collection, comparer, left, mid);
			MergeSort<T>(collection, comparer, mid + 1, right);
			MergeSort_Merge<T>(collection, comparer, left, mid, right);
		}
	}

	private static void MergeSort_Merge<T>(List<T> collection, IComparer<T> comparer, int left, int mid, int right)
	{
		int nleft = mid - left + 1;
		int nright = right - mid;
		T[] lefts = new T[nleft];
		T[] rights = new T[nright];
		collection.CopyTo(left, lefts, 0, nleft);
		collection.CopyTo(mid + 1, rights, 0, nright);

		int cl = 0;
		int cr = 0;
		int cd = left;

		while (cl < nleft && cr < nright)
		{
			// Taking the left item on ties keeps equal items in their original order, which makes
			// the sort stable.
			if (comparer.Compare(lefts[cl], rights[cr]) <= 0)
				collection[cd++] = lefts[cl++];
			else
				collection[cd++] = rights[cr++];
		}
		while (cl < nleft)
			collection[cd++] = lefts[cl++];
		while (cr < nright)
			collection[cd++] = rights[cr++];
	}
	#endregion

	#region Cook

	public static string GetAppendedString(CompletionResult cookedCandidate)
	{
		if (cookedCandidate.Selector.SearchingString.EndsWith("\\") || cookedCandidate.Selector.SearchingString.EndsWith("/"))
			return string.Empty;

		string appendStr = string.Empty;
		// Rewound before and after reading, so the caller gets the enumerator back at its start.
		cookedCandidate.Candidates.Reset();
		if (cookedCandidate.Candidates.MoveNext())
		{
			string candidate = cookedCandidate.Candidates.Current;
			string searchingString = cookedCandidate.Selector.SearchingString;
			int index = CultureInfo.CurrentCulture.CompareInfo.IndexOf(candidate, searchingString, CompareOptions.IgnoreCase);
			if (index != -1)
			{
				int searchStartIndex = index + searchingString.Length;
				int pivot = candidate.IndexOfAny(new char[] { '\\', '/' }, searchStartIndex);
				if (pivot == -1)
				{
					appendStr = candidate.Substring(searchStartIndex);
				}
				else
				{
					// Extends over repeated separators, so "//" or "\\" is appended whole instead
					// of stopping after the first character.
					while (pivot + 1 < candidate.Length && candidate[pivot] == candidate[pivot + 1])
						pivot++;
					appendStr = candidate.Substring(searchStartIndex, pivot - searchStartIndex + 1);
				}
			}
		}
		cookedCandidate.Candidates.Reset();

		return appendStr;
	}

	public static bool IsComplete(string pwszSearch, List<string> pwszCandidate)
	{
		if (pwszCandidate.Count != 1)
			return false;

		if (string.Compare(pwszSearch, pwszCandidate[0], true) == 0)
			return true;

		string[] wellknown_prefixes = { @"www.", @"file:///", @"http://www.", @"http://", @"https://" };
		for (int i = 0; i < wellknown_prefixes.Length; i++)
		{
			if (string.Compare(wellknown_prefixes[i] + pwszSearch, pwszCandidate[0], true) == 0)
				return true;
		}
		return false;
	}

	public static SearchSelector CreateCandidateSelector(string pwszSearch)
	{
		return new SchemeSelector(new[] { @"www.", @"file:///", @"http://www.", @"http://", @"https://" },
		   new CompositeSelector(new AffixSelector(new string[] { @"http://", @"https://" }, new AffixSelector(new[] { @"www." }, false, new[] { @"/" }, new PrefixSelector(pwszSearch))),
				 new AffixSelector(new string[] { @"file:///" }, true, new[] { @"/" }, new PrefixSelector(pwszSearch))));
	}

	#endregion
}
