// ReSharper disable once CheckNamespace
namespace GrapeCity.Enterprise.Data.VisualBasicReplacement {

    /// <summary>
    /// Reproduces the classic Basic random sequence. The seed is static, so every call, from any
    /// caller, advances one shared sequence. It starts at 327680.
    /// </summary>
    public static class VBMath {
        //
        // Summary:
        //     Initializes the random-number generator.
        private static void Randomize() {
            var timer = GetTimer();

            int num = _rndSeed;
            int num2 = System.BitConverter.ToInt32(System.BitConverter.GetBytes(timer), 0);
            int num3 = ((num2 & 0xFFFF) ^ (num2 >> 16)) << 8;
            // Keeps the seed's low byte and mixes the two halves of the timer's bit pattern in
            // above it.
            _rndSeed = (num & ~0xFFFF00) | num3;
        }
        //
        // Summary:
        //     Initializes the random-number generator.
        //
        // Parameters:
        //   Number:
        //     A Double or any valid numeric expression.
        private static void Randomize(double number) {
            int num = _rndSeed;
            // Uses the high 32 bits of the double, whatever the byte order.
            int value = (System.BitConverter.IsLittleEndian ? System.BitConverter.ToInt32(System.BitConverter.GetBytes(number), 4) : System.BitConverter.ToInt32(System.BitConverter.GetBytes(number), 0));
            int num2 = ((value & 0xFFFF) ^ (value >> 16)) << 8;
            _rndSeed = (num & ~0xFFFF00) | num2;
        }

        private static float GetTimer() {
            //timer start from midnight
            var now = System.DateTime.Now;
            return (float)(checked((60 * now.Hour + now.Minute) * 60 + now.Second) + now.Millisecond / 1000.0);
        }

        //
        // Summary:
        //     Returns a random number.
        //
        // Returns:
        //     A Single containing a random number.
        public static float Rnd() {
            return Rnd(1f);
        }
        //
        // Summary:
        //     Returns a random number.
        //
        // Parameters:
        //   Number:
        //     A Single or any valid numeric expression.
        //
        // Returns:
        //     A Single containing a random number.
        public static float Rnd(float number) {
            int num = _rndSeed;
            // Zero leaves the seed unchanged, so the previous result repeats.
            if (number != 0.0) {
                if (number < 0.0) {
                    // Reseeds from the float's bit pattern, so the same negative argument always
                    // gives the same result.
                    long num2 = (long)(System.BitConverter.ToInt32(System.BitConverter.GetBytes(number), 0) & 0xFFFFFFFFu);
                    num = checked((int)((num2 + (num2 >> 24)) & 0xFFFFFF));
                }
                // This is a 24-bit linear congruential step. The product is computed in long, and
                // the mask keeps the checked cast in range. From 327680 the step gives 11837123,
                // so the first Rnd() returns about 0.70555.
                num = checked((int)((num * 1140671485L + 12820163) & 0xFFFFFF));
            }
            _rndSeed = num;
            // The seed is below 2^24, so the result lies in [0, 1).
            return (float)num / 1.6777216E+07f;
        }
        private static int _rndSeed = 327680;
    }
}
