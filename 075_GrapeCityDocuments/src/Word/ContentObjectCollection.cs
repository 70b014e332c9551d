/*
 * Holds the content objects of one type found within a range and inserts new content into that
 * range. Each insert first turns an InsertLocation into a pair of adjacent markers
 * (ResolveInsertionMarkers), then works out which existing content the new object goes under,
 * possibly splitting it, before placing its markers. StaticInsert makes the change and throws on
 * failure. TryInsertMarkers makes the same parent choice and reports through a bool whether the
 * placement is allowed.
 */
using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{

    public class ContentObjectCollection<T> : ContentCollection<T> where T : ContentObject
    {
        /// <summary>
        /// Static fields of a generic class are separate for each closed T, so each collection type
        /// keeps its own map from runtime content type to insert method, created on first use.
        /// </summary>
        static Dictionary<System.Type, System.Reflection.MethodInfo> _staticInsertMap;
        static Dictionary<System.Type, System.Reflection.MethodInfo> _StaticInsertMap
        {
            get
            {
                if (_staticInsertMap == null)
                {
                    _staticInsertMap = new Dictionary<System.Type, System.Reflection.MethodInfo>();
                }
                return _staticInsertMap;
            }
        }

        /// <summary>
        /// When set, this factory supplies the enumeration source in place of the default range
        /// enumerator.
        /// </summary>
        internal Func<ContentSource<T>> rangeFactory;

        internal ContentObjectCollection(RangeBase range):base(range)
        {

        }

        internal ContentObjectCollection(RangeBase range,Func<ContentSource<T>> func):base(range)
        {
            rangeFactory = func;
        }

        internal override ContentSource<T> CreateCursor()
        {
            if(rangeFactory != null)
            {
                return rangeFactory();
            }
            else
            {
                return new RangeObjectEnumerator<T>(Range);
            }
        }

        internal virtual T Insert4(T content, InsertLocation location)
        {
            return Insert3(content, location, Range, true);
        }

        internal virtual T Insert3(T content, InsertLocation location, RangeBase targetRange, bool checkParent = true)
        {
            // Resolution failures are thrown here; StaticInsert then validates the parent unless
            // checkParent is false.
            if (!ResolveInsertionMarkers(content, location, out var left, out var right, targetRange, out var exception))
            {
                throw exception;
            }
            return StaticInsert(content, left, right, targetRange, checkParent);
        }

        internal virtual T Insert2(T content, Marker start, Marker end)
        {
            return StaticInsert(content, start, end, Range, true);
        }

        internal virtual bool TryInsert(T content, InsertLocation location, out Exception exception)
        {
            return TryInsert(content, location, Range, out exception, true);
        }

        internal virtual bool TryInsert(T content, InsertLocation location, RangeBase targetRange, out Exception exception, bool checkParent = true)
        {
            // A failed marker resolution is thrown rather than returned as false; only the
            // placement check in TryInsertMarkers reports through the return value.
            if (!ResolveInsertionMarkers(content, location, out var left, out var right, targetRange, out exception))
            {
                throw exception;
            }
            return TryInsertMarkers(content, left, right, targetRange, out exception, checkParent);
        }

        internal virtual bool TryInsert(T content, Marker start, Marker end, out Exception exception)
        {
            return TryInsertMarkers(content, start, end, Range, out exception, true);
        }

        internal void ResolveMarkers(ContentObject content, InsertLocation location, out Marker start, out Marker end)
        {
            if (!ResolveInsertionMarkers(content, location, out start, out end, Range, out var exception))
            {
                throw exception;
            }
        }

        /// <summary>
        /// Compares by reference and counts from zero in enumeration order; returns -1 when the
        /// item is not found.
        /// </summary>
        internal int IndexOf(T item)
        {
            int index = 0;
            using (IEnumerator<T> enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current == item) return index;
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Looks up the StaticInsert overload that takes a location, on the collection closed over
        /// the item's runtime type, so callers can insert without knowing that type at compile
        /// time.
        /// </summary>
        internal static System.Reflection.MethodInfo GetInsertMethod(ContentObject item)
        {
            var type = item.GetType();
            _StaticInsertMap.TryGetValue(type, out var methodInfo);
            if (methodInfo != null) return methodInfo;

            Type colType = typeof(ContentObjectCollection<>).MakeGenericType(new Type[] { type });
            methodInfo = colType.GetMethod(nameof(StaticInsert),
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static,
                null,
                new Type[]
                {
                    type,
                    typeof(InsertLocation),
                    typeof(RangeBase),
                    typeof(bool)
                },
                null);
            // A null lookup result is stored too, but TryGetValue treats null as missing, so that
            // type is looked up again on the next call.
            _StaticInsertMap[type] = methodInfo;
            return methodInfo;
        }

        internal static bool ResolveInsertionMarkers(ContentObject content, InsertLocation location, out Marker start, out Marker end, RangeBase range, out Exception exception)
        {
            start = null;
            end = null;
            exception = null;
            LinkedListNode<Marker> n1 = null, n2 = null;
            switch (location)
            {
                // Each location picks two neighbouring marker nodes that bound the gap: Before is
                // the gap ahead of the range start, Start the gap after it, End the gap ahead of
                // the range end, and After the gap after the end.
                case InsertLocation.Before:
                    n1 = range.Start.ListNode.Previous;
                    n2 = range.Start.ListNode;
                    break;
                case InsertLocation.Start:
                    n1 = range.Start.ListNode;
                    n2 = range.Start.ListNode.Next;
                    break;
                case InsertLocation.End:
                    n1 = range.End.ListNode.Previous;
                    n2 = range.End.ListNode;
                    break;
                case InsertLocation.After:
                    n1 = range.End.ListNode;
                    n2 = range.End.ListNode.Next;
                    break;
                default:
                    exception = new ArgumentOutOfRangeException(nameof(location));
                    return false;
            }

            // A missing neighbour, such as Before on the first marker in the list, is reported as
            // an invalid position.
            if (n1 == null || n2 == null)
            {
                exception = new InvalidInsertPositionException(LocalizedMessages.Message064);
                return false;
            }

            // When the left marker is the single marker of whole-only content, the pair moves one
            // node so the gap sits outside it: Before and End move back, After and Start move
            // forward.
            if (n1.Value.Type == MarkerType.Whole && n1.Value.Content != null
                && n1.Value.Content.IsWholeOnly)
            {
                // 如果目標在 Whole 上 => 在外擴版上 => 要移到真實邊界.
                switch (location)
                {
                    case InsertLocation.Before:
                    case InsertLocation.End:
                        n1 = n1.Previous;
                        n2 = n2.Previous;
                        break;
                    case InsertLocation.After:
                        n1 = n1.Next;
                        n2 = n2.Next;
                        break;
                    case InsertLocation.Start:
                        n1 = n1.Next;
                        n2 = n2.Next;
                        break;
                }
            }

            start = n1.Value;
            end = n2.Value;
            return true;
        }

        #region NEW PROGRAME
        internal static T StaticInsert(T content, InsertLocation location, RangeBase range, bool validateParent = true)
        {
            if (!ResolveInsertionMarkers(content, location, out var left, out var right, range, out var exception))
            {
                throw exception;
            }
            return StaticInsert(content, left, right, range, validateParent);
        }

        internal static T StaticInsert(T content, Marker left, Marker right, RangeBase range, bool validateParent = true)
        {
            // The owner is the content that range.subcontent finds for the gap between left and
            // right; null stands for top level.
            ContentObject owner = range.subcontent<ContentObject>(left, right, null, false);
            if (validateParent && !content.ValidateChild(owner, true, out var ex))
            {
                throw ex;
            }

            ContentObject pContent = null;
            ContentKind contentType = content.ContentKind;
            ContentKind ownerType = owner?.ContentKind ?? ContentKind.Undefined;
            // The parent to split is chosen by kind pair. An element mark inside an element mark,
            // or a section in a cell, needs no split. Same kinds split the owner itself, rows in a
            // section or cells in a row look up a T below the owner or its parent, and any other
            // case searches without a limit.
            if (contentType == ContentKind.ElementMark && ownerType  == ContentKind.ElementMark)
            {
                pContent = null;
            }
            else if (contentType == ownerType)
            {
                pContent = (ContentObject)(T)owner;
            }
            else if (contentType == ContentKind.Section2 && ownerType  == ContentKind.Cell2)
            {
                pContent = null;
            }
            else if (contentType == ContentKind.Row && ownerType  == ContentKind.Section2)
            {
                pContent = (ContentObject)range.subcontent<T>(left, right, owner, false);
            }
            else if (contentType == ContentKind.Cell2 && ownerType  == ContentKind.Row)
            {
                pContent = (ContentObject)range.subcontent<T>(left, right, owner.ParentContent, false);
            }
            else
            {
                pContent = (ContentObject)range.subcontent<T>(left, right, null, true);
            }

            if (pContent != null)
            {
                // When the split hands back pContent itself, the original gap is kept. Otherwise
                // the new content goes between pContent's end and the start of the returned
                // content, and it becomes their sibling.
                ContentObject cacheParentContent = range.splitRightInt(pContent, left, right);
                if (cacheParentContent == pContent)
                {
                    pContent = null;
                }
                else
                {
                    left = pContent.End;
                    right = cacheParentContent.Start;
                }
            }

            range.InsertContent(content, left, right, InsertLocation.Start);
            // After a split the new content takes pContent's parent. Otherwise its parent is
            // worked out again from where its markers now sit.
            content.ParentContent = pContent != null ? pContent.ParentContent
                    : range.subcontentByDoubleLinkedList<ContentObject>(content, null, false);
            return content;
        }

        /// <summary>
        /// Uses the same parent choice as StaticInsert but never calls InsertContent. It ends by
        /// asking the marker order whether content can be placed at the resulting left marker.
        /// </summary>
        internal static bool TryInsertMarkers(T content, Marker left, Marker right, RangeBase range, out Exception ex, bool checkParent = true)
        {
            ContentObject owner = range.subcontent<ContentObject>(left, right, null, false);
            if (checkParent && !content.ValidateChild(owner, true, out ex))
            {
                return false;
            }

            ContentObject pContent;
            ContentKind contentType = content.ContentKind;
            ContentKind ownerType = owner?.ContentKind ?? ContentKind.Undefined;
            if (contentType == ContentKind.ElementMark && ownerType  == ContentKind.ElementMark)
            {
                pContent = null;
            }
            else if (contentType == ownerType)
            {
                pContent = (ContentObject)(T)owner;
            }
            else if (contentType == ContentKind.Section2 && ownerType  == ContentKind.Cell2)
            {
                pContent = null;
            }
            else if (contentType == ContentKind.Row && ownerType  == ContentKind.Section2)
            {
                pContent = (ContentObject)range.subcontent<T>(left, right, owner, false);
            }
            else if (contentType == ContentKind.Cell2 && ownerType  == ContentKind.Row)
            {
                pContent = (ContentObject)range.subcontent<T>(left, right, owner.ParentContent, false);
            }
            else
            {
                pContent = (ContentObject)range.subcontent<T>(left, right, null, true);
            }

            if (pContent != null)
            {
                // A failed trim returns its exception. When it reports Partial, the check moves to
                // just after pContent's end marker.
                if (!range.tryTrimContent(pContent, left, right, out var removability, out ex))
                {
                    return false;
                }
                if (removability == ContentCategory.Partial)
                {
                    left = pContent.End;
                }
            }

            // At the very first marker of the order, the check is made before it; at any other
            // marker, after it.
            if (left == range.MarkerOrder.Start)
            {
                return range.MarkerOrder.CanPlacedBefore(left, out ex);
            }
            else
            {
                return range.MarkerOrder.CanPlacedAfter(left, out ex);
            }
        }
        #endregion

    }
}
