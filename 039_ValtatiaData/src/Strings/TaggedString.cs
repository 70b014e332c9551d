using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;


namespace Valtatia.Data.Strings
{
	/// <summary>
	/// Template filler keyed by name. Dictionary keys may contain dots, so a key like "Order.Total"
	/// is matched whole before any property walk.
	/// </summary>
	public class TaggedString : Dictionary<string, object>
	{

		string _taggedString;
		string _result;
		
		public string Result
		{
			get
			{
				return _result;
			}
		}

		public TaggedString()
		{
			_taggedString = string.Empty;
			_result = string.Empty;
		}

		public TaggedString(string taggedString)
		{
			_taggedString = string.Empty;
			_result = string.Empty;
			if(taggedString == null)
			{
				throw new ArgumentNullException("taggedString");
			}

			_taggedString = taggedString;
		}
		
		public void AddAll(object dataSource)
		{
			if(dataSource == null)
			{
				throw new ArgumentNullException("dataSource");
			}
			

			var propList = dataSource.GetType().GetProperties();

			for (int i = 0; i < propList.Length; i++)
			{
				var prop = propList[i];
    			// Indexers are skipped because GetValue without index arguments would throw for
    			// them.
    			if (prop.GetIndexParameters().Length == 0) 
				{
        			// Indexer assignment, so a field or property with the same name as an existing
        			// key overwrites it. Fields are read after properties and win on a clash.
        			this[prop.Name] = prop.GetValue(dataSource);
    			}
			}

			var fieldList = dataSource.GetType().GetFields();
			for (int i = 0; i < fieldList.Length; i++)
			{
				var field = fieldList[i];
   				this[field.Name] = field.GetValue(dataSource);
			}
		}
		
        private abstract class Segment
	    {
			string _Content;
			public string Content
			{
				get
				{
					return _Content;
				}
				set
				{
					_Content = value;
				}
			}

			protected Segment(string contentValue)
		    {
				this.Content = contentValue;
			}
	    }

        [System.Diagnostics.DebuggerDisplay("Text:{Content}")]
        class StringSegment : Segment
		{
			public StringSegment(string stringValue) : base(stringValue)
			{
			}
		}
        		
        [System.Diagnostics.DebuggerDisplay("Tag:{Content}")]
		class TagSegment : Segment
		{
			string _TagName;
			public string TagName
			{
				get
				{
					return _TagName;
				}
				set
				{
					_TagName = value;
				}
			}

		    public TagSegment(string tagNameValue, string contentValue) : base(contentValue)
		    {
				this.TagName = tagNameValue;
			}
		}
		//get all matches via regex
		private static readonly Regex _tagExtract = new Regex(@"{([a-zA-Z0-9_.]+)}");


public string ResolveTags(string taggedString = null)
{
    List<Segment> parsedString;
            
    // Parse tag string into segments
    if (!string.IsNullOrEmpty(taggedString))
    {
        parsedString = ParseTaggedString(taggedString);
    }
    else
    {
        parsedString = ParseTaggedString(this._taggedString);
    }

    // Resolve dependent data source for tags
    foreach (var segment in parsedString)
    {
        var tagSegment = segment as TagSegment;
        if (tagSegment != null)
        {
            if (!string.IsNullOrEmpty(tagSegment.TagName))
            {
                TryResolveTag(tagSegment);
            }
        }
    }

    // Build string from resolved segments
    _result = string.Join(string.Empty, parsedString.Select(s => s.Content));

    return _result;
}
	
		private static List<Segment> ParseTaggedString(string taggedStringValue)
		{
			//get all matches via regex
			int tagEndIndex = 0;
			List<Segment> parsedString = new List<Segment>();

			// for each match
			foreach (Match tagMatch in _tagExtract.Matches(taggedStringValue))
			{
				// test for segment of static string before
				if (tagMatch.Groups[0].Index > tagEndIndex)
				{
					// from last end till index is static string so create and append segment
					parsedString.Add(new StringSegment(taggedStringValue.Substring(tagEndIndex, tagMatch.Index - tagEndIndex)));
					tagEndIndex = tagMatch.Index;					
				}
				
				// create and append tag segment
				// Group[0] is the entire regex match.  so [start index] + [length] gives end index
				parsedString.Add(new TagSegment(tagMatch.Groups[1].Value, tagMatch.Groups[0].Value));
				// Text between matches becomes a plain segment, so literal text, including
				// unmatched braces, passes through unchanged.
				tagEndIndex = tagMatch.Index + tagMatch.Length;
			}
			if (tagEndIndex < taggedStringValue.Length)
			{
				// last group, add it
				parsedString.Add(new StringSegment(taggedStringValue.Substring(tagEndIndex)));
			}

			return parsedString;
		}
		
		bool TryResolveTag(TagSegment tag)
		{
            // Split keeps empty parts, so "a..b" or ".a" yields an empty segment that can only
            // match a dictionary key that itself contains empty parts.
            var tagPath = new LinkedList<string>(tag.TagName.Split('.'));

            var tagKeyFirst = tagPath.First.Value;
 			
			object dataSource = null;
				
			if(TryGetDataSource(tagPath, ref dataSource))
			{
				if(tagPath.Count > 0)
				{
					// recurse nested data sources
					return TryResolveTagRecurse(dataSource, tagPath, tag);
				}
				
				// tag path is just data source
				if(dataSource != null)
				{
					// resolved to string value
					tag.Content = dataSource.ToString();

					// resolved
					return true;
				}

				return false;
			}
			return false;
		}
		
		bool TryResolveTagRecurse(object dataSource, LinkedList<string> tagPath, TagSegment tag)
		{
			var tagKeyFirst = tagPath.First.Value;
						
			// can we get a nested data source from the current datasource with tagKeyFirst key?
			var dsNestedPropertyInfo = dataSource?.GetType().GetProperty(tagKeyFirst);
			
			if(dsNestedPropertyInfo != null)
			{
				dataSource = dsNestedPropertyInfo.GetValue(dataSource);

				// A null in the middle or at the end of the path leaves the placeholder text
				// unchanged rather than emitting an empty string.
				if (dataSource != null)
				{
					// resolve is possible so remove tag key from tagPath
					tagPath.RemoveFirst();

					if (tagPath.Count > 0)
					{
						// recurse nested data sources
						return TryResolveTagRecurse(dataSource, tagPath, tag);
					}

					if (dataSource != null)
					{
						// resolved to string value
						tag.Content = dataSource.ToString();

						// resolved
						return true;
					}

					return false;
				}

				return false;
			}

			return false;
		}

		bool TryGetDataSource(LinkedList<string> tagPath, ref object dataSource)
		{			
			var testPath = new LinkedList<string>(tagPath);
			// Tries the longest dotted prefix first, then drops the last part each round, so a
			// longer key wins over a shorter one.
			while(testPath.Count > 0)
			{
				var tagKey = string.Join(".", testPath);
				if(this.TryGetValue(tagKey, out dataSource))
				{
					// key matches for two or more tag 
					// paths so take longest chain
					for (int i = testPath.Count - 1; i >= 0; i--)
					{
						tagPath.RemoveFirst(); // always removing first item
					}
					
					// success
					return true;
				}
				testPath.RemoveLast();
			}
			
			// fail
			dataSource = null;
			return false;
		}

        #region Object Override

        /// <summary>
        /// Empty until ResolveTags has run.
        /// </summary>
        public override string ToString()
        {
            return _result;
        }
        #endregion

    }
}
