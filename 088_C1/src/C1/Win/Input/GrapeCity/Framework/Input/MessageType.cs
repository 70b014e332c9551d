namespace C1.Win.Input.GrapeCity.Framework.Input
{
    /// <summary>
    /// Window message numbers that WindowWrapper compares with <see cref="System.Windows.Forms.Message.Msg"/>.
    /// </summary>
    internal static class MessageType
    {
        /// <summary>WM_NCDESTROY: the window's non-client area is destroyed, the last message a window gets.</summary>
        public const int NCDESTROY = 0x0082;
    }
}
