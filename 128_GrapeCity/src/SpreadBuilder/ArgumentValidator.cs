using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// A helper class providing methods to validate arguments.
    /// </summary>
    internal class ArgumentValidator
    {
        /// <summary>
        /// Overload for short values that takes a caller-supplied message. Zero passes; only values
        /// below zero throw.
        /// </summary>
        public static void EnsurePostive(short argumentValue, string argumentName, string extendedMessage)
        {
            if (argumentValue < 0)
                throw new System.ArgumentOutOfRangeException(argumentName, argumentValue, extendedMessage);
        }

        /// <summary>
        /// Ensures the specified argument is positive and throws <see cref="ArgumentOutOfRangeException"/>
        /// in case it is not the case.
        /// </summary>
        /// <param name="argumentValue">The short number that should be positive.</param>
        /// <param name="argumentName">The optional argument name.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// thrown when <paramref name="argumentValue"/> is not zero or positive.
        /// </exception>
        public static void EnsurePostive(short argumentValue, string argumentName)
        {
            // Same check as the overload above, using the shared resource message for negative
            // arguments.
            if (argumentValue < 0)
                throw new System.ArgumentOutOfRangeException(argumentName, argumentValue, Resources.ARGUMENTOUTOFRANGECANNOTBENEGATIVE);
        }

        /// <summary>
        /// Ensures the specified argument is positive and throws <see cref="ArgumentOutOfRangeException"/>
        /// in case it is not the case.
        /// </summary>
        /// <param name="argumentValue">The number that should be positive.</param>
        /// <param name="argumentName">The optional argument name.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// thrown when <paramref name="argumentValue"/> is not zero or positive.
        /// </exception>
        public static void EnsurePostive(int argumentValue, string argumentName)
        {
            // Int variant of the same check. Zero is accepted.
            if (argumentValue < 0)
                throw new System.ArgumentOutOfRangeException(argumentName, argumentValue, Resources.ARGUMENTOUTOFRANGECANNOTBENEGATIVE);
        }

        /// <summary>
        /// Ensures the specified argument is positive and throws <see cref="ArgumentOutOfRangeException"/>
        /// in case it is not the case.
        /// </summary>
        /// <param name="argumentValue">The long number that should be positive.</param>
        /// <param name="argumentName">The optional argument name.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// thrown when <paramref name="argumentValue"/> is not zero or positive.
        /// </exception>
        public static void EnsurePostive(long argumentValue, string argumentName)
        {
            // Long variant of the same check. Zero is accepted.
            if (argumentValue < 0)
                throw new System.ArgumentOutOfRangeException(argumentName, argumentValue, Resources.ARGUMENTOUTOFRANGECANNOTBENEGATIVE);
        }
    }
}
