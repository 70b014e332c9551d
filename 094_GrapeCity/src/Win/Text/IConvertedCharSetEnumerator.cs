/*
 * Follows the IEnumerator shape of Reset, MoveNext and Current, but yields character arrays.
 */
namespace GrapeCity.Win.Text
{
    internal interface IConvertedCharSetEnumerator
    {
        void Reset();

        char[] Current { get; }

        bool MoveNext();
    }
}
