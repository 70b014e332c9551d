using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Exposes a reference to the value of a TextBox at the current point of processing in the report.
	/// </summary>
	public sealed class ReportItems
	{
		/// <summary>
		/// Returns ReportItem objects which expose a reference to the specified report item.
		/// </summary>
		public ReportItem[] this[string reportItemName]
		{
			get
			{
				// Without page information there is nothing to search, so every lookup yields an
				// empty array rather than null.
				if (_pageInfo != null)
				{
					// With no layout area, or one inside a page header, footer or fixed page
					// range, names resolve against the whole current page instead of walking the
					// layout tree.
					if (_layoutArea == null)
						return GetPageItems(reportItemName);

					if (InPageSection(_layoutArea))
						return GetPageItems(reportItemName);

					var textBox = FindTextBox(_layoutArea, reportItemName, GetTextBoxes);

					// Visible text boxes win; cells in hidden table columns are searched only when
					// no visible match exists anywhere up the ancestor chain.
					if (textBox == null)
						textBox = FindTextBox(_layoutArea, reportItemName, GetHiddenTextBoxes);

					if (textBox == null)
						return EmptyItems;

					return new[] {new ReportItem(textBox.Name, textBox.Value)};
				}

				return EmptyItems;
			}
		}

		private static ITextBox FindTextBox(ILayoutArea area, string name, Func<ILayoutArea, IEnumerable<ITextBox>> action)
		{
			// Walks outward from the current area to the root, so the nearest enclosing scope's
			// text box is returned before an outer one with the same name.
			do
			{
				var result = area.Children?.SelectMany(action).FirstOrDefault(t => t.Name == name);

				if (result != null)
					return result;

				area = area.Parent;
			} while (area != null);

			return null;
		}

		internal ReportItems(IPageInformationService pageInfo, ILayoutArea layoutArea)
		{
			_pageInfo = pageInfo;
			_layoutArea = layoutArea;
		}
		private readonly IPageInformationService _pageInfo;
		private readonly ILayoutArea _layoutArea;
		private static readonly ReportItem[] EmptyItems = new ReportItem[0];

		private ReportItem[] GetPageItems(string reportItemName)
		{
			var info = _pageInfo.GetReportItemsOnCurrentPage(reportItemName);
			if (info.ValueIsValid)
			{
				// A valid result that is not a sequence is treated as empty; only ITextBox
				// elements become report items.
				var items = (info.Value as System.Collections.IEnumerable) ?? new object[] {};
				return items.OfType<ITextBox>().Select(t => new ReportItem(t.Name, t.Value)).ToArray();
			}
			else
				return EmptyItems;
		}

		private static IEnumerable<ITextBox> GetTextBoxes(ILayoutArea area)
		{
			if (area.ReportItem is ITextBox)
				return new[] { area.ReportItem as ITextBox };

			// A grid cell holds its text box in its content, not as its own report item.
			if (area is GridCell3 && (area as GridCell3).Content.ReportItem is ITextBox)
				return new[] { (area as GridCell3).Content.ReportItem as ITextBox };

			// Rectangles are containers, so their children are searched recursively; other item
			// types contribute nothing.
			if (area.ReportItem is IRectangle && area.Children != null)
				return area.Children.SelectMany(GetTextBoxes);

			return Enumerable.Empty<ITextBox>();
		}

		private static IEnumerable<ITextBox> GetHiddenTextBoxes(ILayoutArea area)
		{
			// The table is looked for two levels up, and only tables with at least one hidden
			// column are scanned.
			if (area.Parent?.Parent != null)
			{
				var ancestorTable = area.Parent.Parent.ContentRange.Owner as ITable;
				if (ancestorTable != null && ancestorTable.Columns.Any(c => c.Hidden))
				{
					var ancestorRows = ancestorTable.Details.SelectMany(d => d.Rows).OfType<ITableRow>()
						.Concat(ancestorTable.Header.OfType<ITableRow>())
						.Concat(ancestorTable.Footer.OfType<ITableRow>())
						.Where(d => ((TableRowRenderer)d).DataScope.Id == ((IDataScopeInternal)area.ReportItem).Id);
					var hiddenTextBoxes = ancestorRows.SelectMany(o => o.GetCellsFromHiddenColumns()).SelectMany(o => o.ReportItems).OfType<ITextBox>();
					return hiddenTextBoxes;
				}
			}

			return Enumerable.Empty<ITextBox>();
		}

		private static bool InPageSection(ILayoutArea area)
		{
			while(area != null)
			{
				if (area is ILayoutSection)
					return true;

				if (area.ContentRange is IFixedPageLayoutRange)
					return true;

				// Rectangles are climbed through; any other non-section item ends the search with
				// false.
				if (area.ReportItem is IRectangle)
					area = area.Parent;
				else
					break;
			}

			return false;
		}
    }
    /// <summary>
    /// Provides properties and methods for working with user information.
    /// </summary>
    [Serializable]
	public sealed class User
    {
        private string _userID;
        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public User()
		{
		    // The public constructor takes its language from the current thread culture at
		    // construction time, not when Language is read.
		    Language = CultureInfo.CurrentCulture.Name;
		}

        internal User(string id, string lang)
        {
            _userID = id;
            Language = lang;
        }

        internal static string GetUserID()
        {
            string domainName = string.Empty;
            ExecuteWithAssert(new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERDOMAIN"), asserted =>
            {
                if (asserted)
                {
                    domainName = Environment.UserDomainName;
                }
            });
            string userName = string.Empty;
            ExecuteWithAssert(new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME"), asserted =>
            {
                if (asserted)
                {
                    userName = Environment.UserName;
                }
            });
            return domainName + @"\" + userName;
        }

        /// <summary>
        ///  Provides functionality that allows the security check to be skipped.
        /// </summary>
        [SecuritySafeCritical]
        public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
        {
            if (permission == null)
                throw new ArgumentNullException("permission");
            if (action == null)
                throw new ArgumentNullException("action");

            bool revert = false;
            bool assertFailed = false;
            try
            {
                // The flags record progress: revert means an assert is active and must be undone,
                // assertFailed means the exception came from the callback rather than from Assert.
                permission.Assert();
                revert = true;
                assertFailed = true;
                // A SecurityException thrown by the callback itself also lands in the handler
                // below, so the callback can run a second time with false.
                action(true);
            }
            catch (SecurityException)
            {
                action(false);
                return;
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException from Assert (for example an assert already active on
                // the frame) is treated as a denied permission; the same exception from the
                // callback is rethrown.
                if (assertFailed)
                    throw;
                action(false);
                return;
            }
            finally
            {
                if (revert)
                    CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Gets or sets CurrentUser string in the format of CurrentDomain\CurrentUser.
        /// </summary>
        /// <example>
        /// The following Visual Basic example shows the syntax for getting User ID at runtime.
        /// <code>
        /// =User!UserID 
        /// </code>
        /// </example> 
        [DataMember]
        public string UserID
		{
			// An empty or null ID is resolved lazily and cached on first read; setting an empty
			// string makes the next read resolve from the environment again.
			get { return _userID = string.IsNullOrEmpty(_userID) ? GetUserID() : _userID; }
			set { _userID = value; }
		}

        /// <summary>
        /// Gets or sets user language as specified by RFC3066. User language is created from the Culture Locale at Runtime.
        /// </summary>
        /// <example>
        /// The following Visual Basic expression for a text box displays the language of the runtime environment.
        /// <code>
        /// ="User Language = " &amp; User!Language
        /// </code>
        /// </example> 
        [DataMember]
        public string Language { get; set; }

        /// <summary>
        /// Gets references to User object properties.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns>The value of the <see cref="User"/> object's property, or null.</returns>
        public string this[string name]
        {
            get
            {
                // Name matching ignores case; any other name yields null rather than an exception.
                if (string.Equals(name, "UserID", StringComparison.OrdinalIgnoreCase))
                {
                    return UserID;
                }

                if (string.Equals(name, "Language", StringComparison.OrdinalIgnoreCase))
                {
                    return Language;
                }

                return null;
            }
        }
	}
}
