namespace Polar
{
    /// <summary>The part's resources (Resource.resx): the effect's menu image.</summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Polar.Resource", typeof(Resource).Assembly));

        internal static global::System.Drawing.Bitmap Polar => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Polar");
    }
}
