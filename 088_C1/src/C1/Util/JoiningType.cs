namespace C1.Util
{
    internal enum JoiningType: byte
    {
        /// <summary>
        /// Letters match the Unicode Joining_Type short names. U is Non_Joining and is the last
        /// value, 5.
        /// </summary>
        C, // Join_Causing
        D, // Dual_Joining
        L, // Left_Joining
        R, // Right_Joining
        T, // Transparent
        U, // Non_Joining
    }
}
