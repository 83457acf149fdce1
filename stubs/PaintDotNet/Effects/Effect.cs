// Stand-in for the host's Effect base class: name, icon, submenu, flags, environment and the render call.
using System;
using System.Drawing;

namespace PaintDotNet.Effects
{
    public abstract class Effect : IDisposable
    {
        private EffectEnvironmentParameters environmentParameters = EffectEnvironmentParameters.DefaultParameters;

        protected Effect(string name, Image image) : this(name, image, null, EffectFlags.None) { }
        protected Effect(string name, Image image, string subMenuName) : this(name, image, subMenuName, EffectFlags.None) { }
        protected Effect(string name, Image image, EffectFlags flags) : this(name, image, null, flags) { }
        protected Effect(string name, Image image, bool isConfigurable) : this(name, image, null, isConfigurable ? EffectFlags.Configurable : EffectFlags.None) { }
        protected Effect(string name, Image image, string subMenuName, bool isConfigurable) : this(name, image, subMenuName, isConfigurable ? EffectFlags.Configurable : EffectFlags.None) { }
        protected Effect(string name, Image image, string subMenuName, EffectOptions options) : this(name, image, subMenuName, options?.Flags ?? EffectFlags.None) { }

        protected Effect(string name, Image image, string subMenuName, EffectFlags flags)
        {
            Name = name;
            Image = image;
            SubMenuName = subMenuName;
            EffectFlags = flags;
        }

        public string Name { get; }
        public Image Image { get; }
        public string SubMenuName { get; }
        public EffectFlags EffectFlags { get; }
        public EffectCategory Category
        {
            get
            {
                object[] a = GetType().GetCustomAttributes(typeof(EffectCategoryAttribute), true);
                return a.Length > 0 ? ((EffectCategoryAttribute)a[0]).Category : EffectCategory.Effect;
            }
        }

        public bool CheckForEffectFlags(EffectFlags flags) => (EffectFlags & flags) == flags;

        public EffectEnvironmentParameters EnvironmentParameters
        {
            get => environmentParameters;
            set => environmentParameters = value ?? EffectEnvironmentParameters.DefaultParameters;
        }

        /// <summary>The host's services (shell, palettes ...).</summary>
        public IServiceProvider Services { get; set; } = HostServices.Instance;

        /// <summary>Set by the host to stop a render that is under way.</summary>
        public bool IsCancelRequested { get; set; }

        /// <summary>The effect asks the host to stop the render under way (its later band calls see IsCancelRequested; the host clears it when the next render starts).</summary>
        protected void SignalCancelRequest() { IsCancelRequested = true; }

        public virtual EffectConfigDialog CreateConfigDialog() => null;

        public void SetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }

        protected virtual void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs) { }

        public abstract void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length);

        public void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, PdnRegion roi)
        {
            Rectangle[] rois = roi.GetRegionScansInt();
            Render(parameters, dstArgs, srcArgs, rois, 0, rois.Length);
        }

        public void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois)
        {
            Render(parameters, dstArgs, srcArgs, rois, 0, rois.Length);
        }

        public void Dispose() { OnDispose(true); GC.SuppressFinalize(this); }
        protected virtual void OnDispose(bool disposing) { }
    }
}
