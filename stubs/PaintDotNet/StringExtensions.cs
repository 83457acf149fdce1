// Stand-in for the host API: string helpers the parts call.
namespace PaintDotNet
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }
    }
}
