/*
 * Puts an FNC1 marker (240) in front of encodedData, turns ShowValue on, raises FixedWidth by one
 * when set, then runs the Code 128 encoding.
 */
namespace GrapeCity.Documents.DataMatrix
{
    internal class Gs1128Barcode : Code128Barcode
    {
        protected override void Validate()
        {
            ShowValue = true;
            var array = new byte[encodedData.Length + 1];
            array[0] = 240;
            for (int i = 0; i < encodedData.Length; i++)
            {
                array[i + 1] = encodedData[i];
            }
            encodedData = array;
            if (FixedWidth != -1)
            {
                FixedWidth++;
            }
            base.Validate();
        }
    }
}
