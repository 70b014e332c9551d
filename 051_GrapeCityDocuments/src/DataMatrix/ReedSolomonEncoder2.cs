/*
 * Computes Reed–Solomon parity over a binary Galois field. The calls have a fixed order:
 * InitGaloisField builds the log and antilog tables, BuildGenerator uses them to form the
 * generator polynomial, and Encode divides the data by that polynomial. Encode leaves the parity
 * symbols in Remainder, where GetRemainderAt reads them. The three steps share the tables and the
 * generator, so changing the field or the degree means redoing the later steps.
 */
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
    internal class ReedSolomonEncoder2
    {
        private int fieldSize;
        private int generatorDegree;
        private int[] logTable;
        private int[] expTable;
        private int[] generator;

        public int[] Remainder;

        public int GetRemainderAt(int index)
        {
            return this.Remainder[index];
        }

        /// <summary>
        /// primitive is the field polynomial including its top bit; 19 gives highBit 16, bits 4 and
        /// fieldSize 15. expTable[j] holds α^j and logTable is its inverse. logTable[0] is never
        /// set, so callers must skip zero operands.
        /// </summary>
        public void InitGaloisField(int primitive)
        {
            int bits;
            int highBit = 1;
            bits = 0;
            for (; highBit <= primitive; highBit <<= 1)
            {
                bits++;
            }

            highBit >>= 1;
            bits--;

            fieldSize = (1 << bits) - 1;
            logTable = new int[fieldSize + 1];
            expTable = new int[fieldSize];
            int value = 1;
            for (int j = 0; j < fieldSize; j++)
            {
                expTable[j] = value;
                logTable[value] = j;
                value <<= 1;
                if ((value & highBit) != 0)
                {
                    value ^= primitive;
                }
            }
        }

        /// <summary>
        /// Multiplies out (x + α^r) for r = firstRoot … firstRoot+degree-1, with generator[k] as
        /// the coefficient of x^k. generator[degree] stays 1, and zero coefficients are skipped
        /// because they have no logarithm.
        /// </summary>
        public void BuildGenerator(int degree, int firstRoot)
        {
            this.generator = new int[degree + 1];
            generatorDegree = degree;
            this.generator[0] = 1;
            for (int i = 1; i <= degree; i++)
            {
                this.generator[i] = 1;
                for (int n = i - 1; n > 0; n--)
                {
                    if (this.generator[n] != 0)
                    {
                        this.generator[n] = expTable[(logTable[this.generator[n]] + firstRoot) % fieldSize];
                    }

                    this.generator[n] ^= this.generator[n - 1];
                }

                this.generator[0] = expTable[(logTable[this.generator[0]] + firstRoot) % fieldSize];

                firstRoot++;
            }
        }

        /// <summary>
        /// Works as a shift-register division with Remainder[degree-1] as the highest term. Each
        /// data symbol XORed with that term gives the feedback, which is multiplied into every
        /// generator coefficient. Remainder is reallocated on each call, and data values must not
        /// exceed fieldSize so they can index logTable.
        /// </summary>
        public void Encode(int count, int[] data)
        {
            this.Remainder = new int[generatorDegree];
            int i = 0;
            for (; i < generatorDegree; i++)
            {
                this.Remainder[i] = 0;
            }

            i = 0;
            for (; i < count; i++)
            {
                int k;
                int feedback = this.Remainder[generatorDegree - 1] ^ data[i];
                for (k = generatorDegree - 1; k > 0; k--)
                {
                    this.Remainder[k] = (feedback != 0 && this.generator[k] != 0) ? this.Remainder[k - 1] ^ expTable[(logTable[feedback] + logTable[this.generator[k]]) % fieldSize] : this.Remainder[k - 1];

                }

                this.Remainder[0] = (feedback != 0 && this.generator[0] != 0) ? expTable[(logTable[feedback] + logTable[this.generator[0]]) % fieldSize] : 0;

            }
        }
    }
}
