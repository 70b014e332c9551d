/*
 * Adds or removes one array element by copying into a new array one slot longer or shorter, and
 * leaves the input array unchanged.
 */
namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal static class ArrayExtensions
    {
        public static T[] RemoveItemAt<T>(this T[] array, int index)
        {
            T[] destinationArray = new T[array.Length - 1];
            if (index > 0)
            {
                System.Array.Copy(array, 0, destinationArray, 0, index);
            }
            if (index < (array.Length - 1))
            {
                // This copies the tail one slot to the left. For length 5 and index 1, elements 2
                // to 4 land in slots 1 to 3.
                System.Array.Copy(array, index + 1, destinationArray, index, (array.Length - index) - 1);
            }
            return destinationArray;
        }

        public static T[] AddItem<T>(this T[] array, T item)
        {
            T[] destinationArray = new T[array.Length + 1];
            System.Array.Copy(array, destinationArray, array.Length);
            destinationArray[array.Length] = item;
            return destinationArray;
        }
    }
}
