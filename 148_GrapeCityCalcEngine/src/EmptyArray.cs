/*
 * Supplies array utilities: cloning, filling, index sequences, sorting index arrays by key arrays,
 * and merging, intersecting and overlap tests on ascending int arrays. The sorted-set methods walk
 * both inputs with two cursors, so each input must already be sorted ascending. Most of them take
 * an explicit length, so only a prefix of a larger buffer is read. Several return the shared
 * zero-length array from EmptyArray<T>, or one of the input arrays itself, rather than a fresh
 * copy. Some results are longer than their meaningful length. The DynamicArray<int> overloads
 * unpack the inner array and size and delegate to the int[] versions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class EmptyArray<T>
    {
        /// <summary>
        /// There is one zero-length array per element type, shared by every caller, so the methods
        /// below return it for empty results without allocating.
        /// </summary>
        public static readonly T[] Instance = new T[0];
    }

    /// <summary>
    /// 本类提供一些方便操作数组的方法。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class ArrayHelper
    {
        /// <summary>
        /// 对数组[0, length)进行排序，并返回排序后的元素在原数组中的索引。
        /// </summary>
        /// <typeparam name="TValue">数组中元素的类型。</typeparam>
        /// <param name="values">被排序的数组。</param>
        /// <param name="length">要进行排序的数组的长度。</param>
        /// <param name="ascending"><c>true</c>表示按升序对数组元素排列，否则按降序排列。</param>
        /// <param name="isNaNAtEnd">浮点数比较时，是否将NaN放到数组最后。</param>
        /// <returns>返回排序后的元素在原数组中的索引。</returns>
        public static int[] GetSortedIndexes<TValue>(TValue[] values, int length, bool ascending, bool isNaNAtEnd = false)
            where TValue : struct, System.IComparable<TValue>
        {
            // Sorting starts from the identity permutation 0..length-1 and only these indexes are
            // reordered, so values is never modified. For values {3, 1, 2} ascending, the result
            // is {1, 2, 0}.
            var indexes = Generate(length);
            // double gets its own comparer so NaN placement follows isNaNAtEnd. The cast through
            // object is valid only because TValue is double in this branch. Other types ignore
            // isNaNAtEnd.
            if (typeof(TValue) == typeof(double))
            {
                Array.Sort(indexes, new IndirectDoubleComparer(((double[])(object)values), ascending, isNaNAtEnd));
            }
            else
            {
                // Array.Sort is not stable, so indexes whose values compare equal may come out in
                // any relative order.
                IComparer<int> comparer = (!ascending) ? new IndirectDescendingComparer<TValue>(values) : new IndirectAscendingComparer<TValue>(values);
                Array.Sort(indexes, comparer);
            }
            return indexes;
        }

        /// <summary>
        /// 克隆数组的部分元素。
        /// </summary>
        /// <typeparam name="T">数组中元素的类型。</typeparam>
        /// <param name="source">要克隆的数组。</param>
        /// <param name="length">要克隆的元素的个数。</param>
        /// <returns>源数组的前length个元素的克隆。</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static T[] Clone<T>(T[] source, int length)
        {
            // Copying starts at position 0. Array.Copy throws if length exceeds source.Length, and
            // a length of 0 yields a new empty array rather than the shared instance.
            var ret=new T[length];
            Array.Copy(source,0,ret,0,length);
            return ret;
        }

        /// <summary>
        /// Sets a range of elements in an array to a specified value.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the array.</typeparam>
        /// <param name="array">The array whose elements need to be set.</param>
        /// <param name="value">The value to set the elements to.</param>
        /// <param name="startIndex">The zero-based starting index of the range of elements to set.</param>
        /// <param name="count">The number of elements to set.</param>
        public static void Fill<T>(T[] array, T value, int startIndex, int count)
        {
            // end is startIndex + count, so a count of zero or less writes nothing. An index past
            // the array end throws IndexOutOfRangeException after the earlier slots have already
            // been written.
            for (int i = startIndex, end = startIndex + count; i < end; i++)
                array[i] = value;
        }

        /// <summary>
        /// Every element is reset to its default value: zero, false or null.
        /// </summary>
        internal static void Clear(Array array)
        {
            Array.Clear(array, 0, array.Length);
        }

        /// <summary>
        /// 克隆源数组中从start开始的长度为length的一段为新数组，并返回新数组。
        /// </summary>
        /// <typeparam name="T">数组中元素的类型。</typeparam>
        /// <param name="source">要克隆的数组。</param>
        /// <param name="index">克隆的开始位置。</param>
        /// <param name="length">要克隆的数组段的长度。</param>
        /// <returns>返回克隆的新数组。</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static T[] Clone<T>(T[] source, int index, int length)
        {
            // Copies source[index .. index+length-1] into a new array starting at 0. For {5, 6, 7,
            // 8} with index 1 and length 2, the result is {6, 7}.
            var ret = new T[length];
            Array.Copy(source, index, ret, 0, length);
            return ret;
        }

        /// <summary>
        /// 克隆一个数组。
        /// </summary>
        /// <typeparam name="T">数组中元素的类型。</typeparam>
        /// <param name="source">要被克隆的数组。</param>
        /// <returns>克隆后的数组。</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static T[] Clone<T>(T[] source)
        {
            // A null input comes back as null instead of throwing.
            if (source == null)
                return null;
            var len = source.Length;
            // An empty input returns the shared EmptyArray instance, so every clone of an empty
            // array is the same reference.
            if (len == 0)
                return EmptyArray<T>.Instance;
            var ret=new T[len];
            Array.Copy(source,0,ret,0,len);
            return ret;
        }

        /// <summary>
        /// 克隆一个数组，并转换数组中的类型。
        /// </summary>
        /// <typeparam name="T1">源数组的元素类型。</typeparam>
        /// <typeparam name="T2">数组中元素的类型。</typeparam>
        /// <param name="source">要被克隆的数组。</param>
        /// <returns>克隆后的数组。</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static T2[] Clone<T1, T2>(T1[] source) where T2 : T1
        {
            // As in the one-type overload, null passes through and an empty input returns the
            // shared empty T2 array.
            if (source == null)
                return null;
            var len = source.Length;
            if (len == 0)
                return EmptyArray<T2>.Instance;
            var ret = new T2[len];
            // Array.Copy converts each T1 element to T2. It succeeds only when every element
            // actually is a T2, otherwise it throws.
            Array.Copy(source, 0, ret, 0, len);
            return ret;
        }

        /// <summary>
        /// 将两个有序数组合并，去掉重复数字，返回合并后的有序数组及其长度。
        /// </summary>
        /// <param name="array1">第一个有序数组。</param>
        /// <param name="length">第一个有序数组中的元素个数。</param>
        /// <param name="array2">第二个有序数组。</param>
        /// <param name="length2">第二个有序数组中的元素个数。</param>
        /// <param name="resultLength">合并后的有序数组的长度。</param>
        /// <returns>合并后的有序数组。</returns>
        internal static int[] DistinctSorted(int[] array1, int length, int[] array2, int length2, out int resultLength)
        {
            // The buffer is sized for the case where no value is shared and is never trimmed, so
            // only the first resultLength entries are meaningful.
            var arrayLength = length + length2;
            var newArray = new int[arrayLength];
            var counter = 0;
            var counter2 = 0;
            resultLength = 0;
            // The smaller head is copied and its cursor advanced. Equal heads are written once and
            // both cursors move, so a value present in both arrays appears once, while repeats
            // inside one array are kept. {1,3,5} and {3,4} give {1,3,4,5} with resultLength 4.
            while (counter < length && counter2 < length2)
            {
                if (array1[counter] < array2[counter2])
                {
                    newArray[resultLength++] = array1[counter++];
                }
                else if (array1[counter] == array2[counter2])
                {
                    newArray[resultLength++] = array1[counter++];
                    counter2++;
                }
                else
                {
                    newArray[resultLength++] = array2[counter2++];
                }
            }
            // At most one input still has a tail. It is sorted and not below anything already
            // written, so it is block-copied and counted.
            if (counter < length)
            {
                var length3 = length - counter;
                Array.Copy(array1, counter, newArray, resultLength, length3);
                resultLength += length3;
            }
            else if (counter2 < length2)
            {
                var length3 = length2 - counter2;
                Array.Copy(array2, counter2, newArray, resultLength, length3);
                resultLength = resultLength + length3;
            }
            return newArray;
        }

        /// <summary>
        /// 求两个有序数组的交集。
        /// </summary>
        /// <param name="array1">第一个数组。</param>
        /// <param name="array2">第二个数组。</param>
        /// <returns>交集。</returns>
        internal static DynamicArray<int> Intersect(DynamicArray<int> array1, DynamicArray<int> array2)
        {
            // A null inner array means no restriction, so the other operand is returned as the
            // same object.
            if (array1._innerArray == null) return array2;
            if (array2._innerArray == null) return array1;

            // The int[] result can be longer than intersectedLength or be an input's own array, so
            // it is wrapped together with intersectedLength rather than its Length.
            var intersectedArray = Intersect(array1._innerArray, array1._size, array2._innerArray, array2._size, out int intersectedLength);
            return new DynamicArray<int>(intersectedArray, intersectedLength);
        }

        /// <summary>
        /// 求两个有序数组的交集。
        /// </summary>
        /// <param name="array1">第一个数组。</param>
        /// <param name="length1">第一个数组起作用的长度。</param>
        /// <param name="array2">第二个数组。</param>
        /// <param name="length2">第二个数组起作用的长度。</param>
        /// <param name="intersectedLength">返回交集的长度。</param>
        /// <returns>交集。</returns>
        [System.Security.SecuritySafeCritical]
        internal static unsafe int[] Intersect(int[] array1, int length1, int[] array2, int length2, out int intersectedLength)
        {
            // A null array or a length of -1 means unrestricted, so the other array and its length
            // are returned as they are.
            if (array1 == null || length1 == -1)
            {
                intersectedLength = length2;
                return array2;
            }
            if (array2 == null || length2 == -1)
            {
                intersectedLength = length1;
                return array1;
            }

            // Cases follow the effective lengths. If either length is 0 the result is the shared
            // empty array. If one side has a single element, it is checked by equality or binary
            // search. Only when both sides have two or more elements does the two-cursor walk run.
            switch (length2)
            {
                default:
                    switch (length1)
                    {
                        default:
                            // If one range lies wholly above the other, for example {1,2} against
                            // {5,9}, no value can be shared and the walk is skipped.
                            if (array1[0] > array2[length2 - 1] || array2[0] > array1[length1 - 1])
                            {
                                intersectedLength = 0;
                                return EmptyArray<int>.Instance;
                            }
                            // The output starts as the shared empty array. It grows to 4 on the
                            // first match and doubles each time it fills, so its Length can exceed
                            // intersectedLength.
                            int[] newArray = EmptyArray<int>.Instance;
                            int newArraySize = 0;
                            intersectedLength = 0;
                            // Both arrays are pinned so raw pointers can step through them. s and
                            // d cover only the first length1 and length2 elements.
                            fixed (int* src = array1)
                            {
                                var src_end = src + length1;
                                fixed (int* dst = array2)
                                {
                                    if (dst[0] > src[length1 - 1] || src[0] > dst[length2 - 1])
                                    {
                                        intersectedLength = 0;
                                        return EmptyArray<int>.Instance;
                                    }

                                    var dst_end = dst + length2;
                                    var s = src;
                                    var d = dst;
                                    // The cursor on the smaller value advances, and on a match the
                                    // value is appended and both advance. {1,3,5,7} and {3,4,7}
                                    // yield 3 and 7, with intersectedLength 2, in a buffer of
                                    // Length 4.
                                    while (s != src_end && d != dst_end)
                                    {
                                        if (*s < *d)
                                        {
                                            s++;
                                        }
                                        else if (*s == *d)
                                        {
                                            if (newArraySize == intersectedLength)
                                            {
                                                Array.Resize(ref newArray, newArraySize != 0 ? newArraySize = newArraySize << 1 : newArraySize = 4);
                                            }
                                            newArray[intersectedLength++] = *s;
                                            s++; d++;
                                        }
                                        else
                                        {//*s>*d
                                            d++;
                                        }
                                    }//while
                                }
                            }
                            return newArray;
                        case 1:
                            // array1 holds one candidate. The range check against array2's ends
                            // rejects it cheaply before Array.BinarySearch over array2's first
                            // length2 elements.
                            var oneValue = array1[0];
                            if (oneValue < array2[0] || oneValue > array2[length2 - 1] || Array.BinarySearch(array2, 0, length2, oneValue) < 0)
                            {
                                intersectedLength = 0;
                                return EmptyArray<int>.Instance;
                            }
                            intersectedLength = 1;
                            // array1 itself is returned, and only its first element is the
                            // intersection, whatever its Length.
                            return array1;
                        case 0: intersectedLength = 0; return EmptyArray<int>.Instance;
                    }
                // array2 holds one value. It is compared directly with a single array1 element or
                // binary-searched in array1, and on success array2 itself is returned with
                // intersectedLength 1.
                case 1:
                    switch (length1)
                    {
                        case 1:
                            int intersectedValue = array2[0];
                            if (intersectedValue != array1[0])
                            {
                                intersectedLength = 0;
                                return EmptyArray<int>.Instance;
                            }
                            break;
                        case 0: intersectedLength = 0; return EmptyArray<int>.Instance;
                        default:
                            intersectedValue = array2[0];
                            if (intersectedValue >= array1[0] && intersectedValue <= array1[length1 - 1] && Array.BinarySearch(array1, 0, length1, intersectedValue) >= 0)
                                break;
                            intersectedLength = 0; 
                            return EmptyArray<int>.Instance;

                    }
                    intersectedLength = 1;
                    return array2;
                case 0:
                    intersectedLength = 0;
                    return EmptyArray<int>.Instance;
            }
        }

        internal static bool IsIntersected(DynamicArray<int> array1, DynamicArray<int> array2)
        {
            // The inner arrays and sizes are passed through, so a null inner array on either side
            // makes the answer true.
            return IsIntersected(array1._innerArray, array1._size, array2._innerArray, array2._size);
        }

        [System.Security.SecuritySafeCritical]
        internal static unsafe bool IsIntersected(int[] source, int sourceLength, int[] target, int targetLength)
        {
            // A null array means unrestricted, which overlaps anything, so true is returned even
            // when the other array is empty.
            if (source == null || target == null)
                return true;

            fixed (int* src = source)
            {
                var src_end = src + sourceLength;
                fixed (int* dst = target)
                {
                    var dst_end = dst + targetLength;
                    var s = src;
                    var d = dst;
                    // This is the same walk as Intersect but stops at the first equal pair, and
                    // when *s is larger only d moves. {2,6} and {3,6} return true at 6.
                    while (s != src_end && d != dst_end)
                    {
                        if (*s < *d)
                        {
                            s++;
                        }
                        else
                        {
                            if (*s == *d) return true;
                            d++;
                        }
                    }//while
                }
            }
            return false;
        }

        [System.Security.SecuritySafeCritical]
        internal static int[] IntersectSortedUnique(int[] source, int[] target, out int intersectedLength)
        {
            // The full Length of both arrays is used. Both must be non-null here, because Length
            // is read before Intersect can test for null.
            return Intersect(source, source.Length, target, target.Length, out intersectedLength);
        }


        /// <summary>
        /// 将两个有序数组合并，去掉重复数字，返回合并后的有序数组
        /// </summary>
        /// <param name="arr1">第一个有序数组</param>
        /// <param name="length1">第一个数组中元素的个数。</param>
        /// <param name="arr2">第二个有序数组</param>
        /// <param name="length2">第二个数组中元素的个数。</param>
        /// <returns>排序合并后的数组。</returns>
        internal static int[] MergeAsUniqueValues(int[] arr1, int length1, int[] arr2, int length2)
        {
            // When arr1 is empty, arr2 is cut to length2 by Array.Resize (a new array) if it is
            // longer. It is returned unchanged when it already fits or when length2 is 0.
            if (length1 == 0)
            {
                if (length2 != 0 && length2 != arr2.Length)
                {
                    Array.Resize(ref arr2, length2);
                }
                return arr2;
            }
            // When arr2 is empty, arr1 is returned untrimmed, so its Length may exceed length1.
            if (length2 == 0)
                return arr1;

            var param1Len = length1 + length2;
            // Duplicates are dropped while merging, and the returned array is trimmed at the end so
            // its Length gives the number of distinct values.
            var retArr = new int[param1Len];

            var counter1 = 0;
            var counter2 = 0;
            var counter3 = 0;
            // Equal heads are written once with both cursors advancing. {1,2,4} and {2,3} merge to
            // {1,2,3,4}.
            while (counter1 < length1 && counter2 < length2)
            {
                if (arr1[counter1] < arr2[counter2])
                {
                    retArr[counter3++] = arr1[counter1++];
                }
                else if (arr1[counter1] == arr2[counter2])
                {
                    retArr[counter3++] = arr1[counter1];
                    counter1++; counter2++;
                }
                else
                {
                    retArr[counter3++] = arr2[counter2++];
                }
            }
            if (counter1 < length1)
            {
                Array.Copy(arr1, counter1, retArr, counter3, length1 - counter1);
            }
            else if (counter2 < length2)
            {
                Array.Copy(arr2, counter2, retArr, counter3, length2 - counter2);
            }
            // counter3 counts values written in the loop, and the two differences count the copied
            // tail, at least one of them being 0. The array is therefore cut to the exact merged
            // count, 3 + 1 + 0 = 4 in the example above.
            Array.Resize(ref retArr, counter3 + (length1 - counter1) + (length2 - counter2));
            return retArr;
        }


        /// <summary>
        /// 将两个有序数组合并，去掉重复数字，返回合并后的有序数组
        /// </summary>
        /// <param name="arr1">第一个有序数组</param>
        /// <param name="arr2">第二个有序数组</param>
        /// <returns>排序合并后的数组。</returns>
        internal static DynamicArray<int> MergeUniqueValues(DynamicArray<int> arr1, DynamicArray<int> arr2)
        {
            // Both DynamicArray operands are unpacked into array and size, and the merged int[] is
            // wrapped in a new DynamicArray.
            return new DynamicArray<int>(MergeUniqueValues(arr1._innerArray,arr1._size,arr2._innerArray,arr2._size));
        }

        /// <summary>
        /// Ties are not collapsed here. With equal heads, arr1's element is written first and
        /// arr2's follows later, so {1,2} and {2,3} give {1,2,2,3}. When both lengths are nonzero,
        /// the result has exactly length1 + length2 entries.
        /// </summary>
        internal static int[] MergeUniqueValues(int[] arr1, int length1, int[] arr2, int length2)
        {
            if (length1 == 0)
            {
                if (length2 != 0 && length2 != arr2.Length)
                {
                    Array.Resize(ref arr2, length2);
                }
                // A null arr2 reaching this return comes back as the shared empty array instead of
                // null.
                return arr2??EmptyArray<int>.Instance;
            }
            if (length2 == 0)
            {
                // arr1 is cut to length1 when it is longer, so the returned Length equals the
                // element count on this path.
                if (length1 != 0 && length1 != arr1.Length)
                {
                    Array.Resize(ref arr1, length1);
                }
                return arr1;
            }

            var param1Len = length1 + length2;
            var retArr = new int[param1Len];

            var counter1 = 0;
            var counter2 = 0;
            var counter3 = 0;
            while (counter1 < length1 && counter2 < length2)
            {
                if (arr1[counter1] <= arr2[counter2])
                {
                    retArr[counter3++] = arr1[counter1++];
                }
                else
                {
                    retArr[counter3++] = arr2[counter2++];
                }
            }
            if (counter1 < length1)
            {
                Array.Copy(arr1, counter1, retArr, counter3, length1 - counter1);
            }
            else if (counter2 < length2)
            {
                Array.Copy(arr2, counter2, retArr, counter3, length2 - counter2);
            }
            return retArr;
        }


        /// <summary>
        /// 排序方法，按keys数组的元素给array的元素排序。
        /// </summary>
        /// <param name="array">要排序的数组。</param>
        /// <param name="keys">排序的参考数组。</param>
        public static void Sort(int[] array, double[] keys)
        {
            // array holds indexes into keys and is reordered by keys ascending. NaN keys go first
            // because the comparer defaults to ascending with NaN not at the end.
            Array.Sort(array, new IndirectDoubleComparer(keys));
        }

        /// <summary>
        /// 排序方法，按keys数组的元素给array的元素排序。
        /// </summary>
        /// <param name="array">要排序的数组。</param>
        /// <param name="keys">排序的参考数组。</param>
        public static void Sort(int[] array, int[] keys)
        {
            // Indexes are ordered ascending by their int keys, using the sign of the key
            // difference.
            Array.Sort(array, new Comparer(keys));
        }

        internal static void Sort(int[] array, double[] keys, int length)
        {
            var comparer = new IndirectDoubleComparer(keys);
            // Only the first length indexes are sorted, and the rest of array is left in place.
            Array.Sort(array, 0, length, comparer);
        }

        /// <summary>
        /// 生成长度为length的递增序列。
        /// </summary>
        internal static int[] Generate(int length)
        {
            // A zero length returns the shared empty array. A length of 3 gives {0, 1, 2}.
            if (length == 0)
                return EmptyArray<int>.Instance;
            var arr = new int[length];
            ArrayHelper.Generate(arr, length);
            return arr;
        }

        /// <summary>
        /// 生成start-end之间的递增序列。
        /// </summary>
        internal static int[] Generate(int start, int end)
        {
            // Both ends are inclusive, so len is end - start + 1. Generate(3, 5) gives {3, 4, 5},
            // and an end equal to start - 1 gives an empty array.
            var len = end - start + 1;
            var arr = new int[len];
            ArrayHelper.Generate(arr, len, start);
            return arr;
        }

        /// <summary>
        /// 在数组中生成长度为length的递增序列。
        /// </summary>
        internal static void Generate(int[] indexes, int length, int startIndex = 0)
        {
            // Only the first length slots are written, each as i + startIndex, and any later slots
            // keep their old values.
            for (int i = 0; i < length; i++)
            {
                indexes[i] = i + startIndex;
            }
        }

        /// <summary>
        /// 获取数组扩容后的长度。
        /// </summary>
        internal static int GrowSize(int minSize, int maxSize, int currentArraySize)
        {
            // At most 4 elements returns max(minSize, 4), so minSize 10 with current 3 gives 10.
            // If current is no larger than minSize, it is doubled and then kept between minSize
            // and maxSize, so current 8 with minSize 10 and maxSize 100 gives 16.
            if (currentArraySize <= 4) return Math.Max(minSize, 4);
            else if (currentArraySize <= minSize) return Math.Min(maxSize, Math.Max(minSize, currentArraySize<<1));

            // A size above minSize is halved while the half still reaches minSize, so it can
            // shrink: current 64 with minSize 10 gives 16. maxSize is not applied on this path.
            while (currentArraySize>>1 >= minSize)
            {
                currentArraySize >>= 1;
            }
            return currentArraySize;
        }

        /// <summary>
        /// 求两个数组的并集，不会对重复数据进行处理。
        /// </summary>
        /// <typeparam name="T">数组中元素的类型。</typeparam>
        /// <param name="array1">第一个数组。</param>
        /// <param name="array2">第二个数组。</param>
        /// <returns>两个数组的并集。</returns>
        internal static T[] Union<T>(T[] array1, T[] array2)
        {
            // A null side returns the other array itself, not a copy. Otherwise a new array holds
            // array1 followed by array2 with order and duplicates kept, so {1,2} and {2} give
            // {1,2,2}.
            if (array1 == null) return array2;
            if (array2 == null) return array1;
            var len1 = array1.Length;
            var len2 = array2.Length;
            var array3 = new T[len1 + len2];
            Array.Copy(array1, array3, len1);
            Array.Copy(array2, 0, array3, len1, len2);
            return array3;
        }

        internal static int BinarySearch<T, T2>(T[] array, T2 value, int index, int length)
        {
            var size = array.Length;
            // An empty array or a zero length returns -1 at once. Otherwise the search covers
            // array[index .. index+length-1], which must be sorted ascending.
            if (size == 0 || length == 0) return -1;

            var left = index;
            var right = index + length - 1;
            while (left <= right)
            {
                var mid = (right + left) >> 1;
                // Each element is cast to IComparable<T2>, so T must implement it or the cast
                // throws InvalidCastException. The comparison is element against value.
                var compRet = ((IComparable<T2>)array[mid]).CompareTo(value);
                if (compRet == 0)
                    return mid;
                if (compRet > 0)
                    right = mid - 1;
                else
                    left = mid + 1;
            }
            // A miss returns the bitwise complement of the insertion point, as Array.BinarySearch
            // does. Searching 4 in {1,3,5} ends with left 2 and returns -3.
            return ~left;
        }

        /// <summary>
        /// 按keys数组中对应位置的值比较索引。
        /// </summary>
        private sealed class Comparer : IComparer<int>
        {
            /// <summary>
            /// keys is indexed by the values being sorted, so every entry of the sorted array must
            /// be a valid position in keys.
            /// </summary>
            private int[] _keys;

            public Comparer(int[] keys)
            {
                _keys = keys;
            }

            int IComparer<int>.Compare(int idx1, int idx2)
            {
                // The sign of the difference orders indexes by key ascending. With keys {30, 10},
                // comparing index 0 with index 1 gives 20, so index 1 sorts first.
                return _keys[idx1] - _keys[idx2];
            }
        }
    }
}
