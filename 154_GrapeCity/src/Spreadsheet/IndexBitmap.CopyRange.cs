namespace GrapeCity.Spreadsheet
{
    public sealed partial class IndexBitmap
    {
        private partial struct Container2
        {
            /// <summary>
            /// Makes container hold the set offsets of sourceOffset..sourceOffset+length-1 of this
            /// container, moved to start at targetOffset, and nothing else.
            /// </summary>
            internal void CopyTo(ref Container2 container, ushort sourceOffset, ushort targetOffset, int length)
            {
                container.ToEmptyMode();
                if (this.Mode == ModeEmpty || length <= 0)
                    return;
                int runStart = -1;
                for (int i = 0; i <= length; i++)
                {
                    bool set = i < length && this.Contains((ushort)(sourceOffset + i));
                    if (set && runStart < 0)
                    {
                        runStart = i;
                    }
                    else if (!set && runStart >= 0)
                    {
                        container.Fill((ushort)(targetOffset + runStart), (ushort)(targetOffset + i - 1));
                        runStart = -1;
                    }
                }
            }

            private bool Contains(ushort offset)
            {
                switch (this.Mode)
                {
                    case ModeFilled:
                        return true;
                    case ModeBitmap:
                        return this.ContainsUncompressedBitmap(offset);
                    case ModeIndexes:
                        return this.ContainsUncompressedIndexes(offset);
                }
                return false;
            }
        }
    }
}
