/*
 * Represents the action of a rendered report item as one of four immutable IAction variants: no
 * action, a bookmark link, a hyperlink, or a drillthrough. Each variant fills only the member that
 * matches its ActionType. It returns an empty string for the other link and null for Drillthrough,
 * so callers can switch on ActionType and read just that member.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

using System;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class NoAction : IAction
    {
        public NoAction() { }

        /// <summary>
        /// NoAction holds no state, so this one shared object can stand for every item that has no
        /// action.
        /// </summary>
        public static readonly IAction Instance = new NoAction();

        public string BookmarkLink
        {
            get { return string.Empty; }
        }

        public string HyperLink
        {
            get { return string.Empty; }
        }

        public IDrillthrough Drillthrough
        {
            get { return null; }
        }

        public ActionType ActionType
        {
            get { return ActionType.None; }
        }
    }

    internal sealed class BookmarkLinkAction : IAction
    {
        /// <summary>
        /// The link is stored exactly as given, including null or empty; nothing is validated here.
        /// </summary>
        public BookmarkLinkAction(string link)
        {
            BookmarkLink = link;
        }

        public string BookmarkLink
        {
            get; private set;
        }

        public string HyperLink
        {
            get { return string.Empty; }
        }

        public IDrillthrough Drillthrough
        {
            get { return null; }
        }

        public ActionType ActionType
        {
            get { return ActionType.BookmarkLink; }
        }
    }

    internal sealed class HyperLinkAction : IAction
    {
        public HyperLinkAction(string link)
        {
            HyperLink = link;
        }

        public string BookmarkLink
        {
            get { return string.Empty; }
        }

        public string HyperLink
        {
            get; private set;
        }

        public IDrillthrough Drillthrough
        {
            get { return null; }
        }

        public ActionType ActionType
        {
            get { return ActionType.HyperLink; }
        }
    }

    internal sealed class DrillthroughAction : IAction
    {
        public DrillthroughAction(IDrillthrough drillthrough)
        {
            // Null is rejected because ActionType always reports Drillthrough, and a caller
            // trusting that would otherwise read a null Drillthrough.
            if(drillthrough == null) throw new ArgumentNullException("drillthrough");
            Drillthrough = drillthrough;
        }

        public string BookmarkLink
        {
            get { return string.Empty; }
        }

        public string HyperLink
        {
            get { return string.Empty; }
        }

        public IDrillthrough Drillthrough
        {
            get; private set;
        }

        public ActionType ActionType
        {
            get { return ActionType.Drillthrough; }
        }
    }
}
