namespace TextDistortionEffect.Utility
{
    /// <summary>
    /// Enumerations the shapes take in with "using static"; the shapes here use none of them.
    /// </summary>
    public static class Enums
    {
    }
}

namespace OptionBasedLibrary
{
    // Named by "using" in some shapes; they use nothing from it.
}
