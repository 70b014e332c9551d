/// <summary>
/// Hashes a string by XOR-then-multiply over each UTF-16 char; null gives zero, empty gives the
/// seed.
/// </summary>
internal static class FnvStringHasher
{
    internal static uint ComputeStringHash(string s)
    {
        var num = default(uint);
        if (s != null)
        {
            num = 2166136261u;
            for (var i = 0; i < s.Length; i++) num = (s[i] ^ num) * 16777619u;
        }

        return num;
    }
}
