namespace ControlExtensions
{
    /// <summary>
    /// Window message numbers sent to native controls.
    /// </summary>
    public static class WM
    {
        public static class Interface
        {
            public const int EM_SETMARGINS = 0x00D3;
            public const int EM_GETMARGINS = 0x00D4;
        }
    }

    /// <summary>
    /// Edit-control margin flags for EM_SETMARGINS.
    /// </summary>
    public static class EC
    {
        public const int EC_LEFTMARGIN = 0x0001;
        public const int EC_RIGHTMARGIN = 0x0002;
    }
}
