using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;

namespace QuavaRia
{
    // Token for EffectConfigDialog
    public class EffectPluginConfigToken : EffectConfigToken
    {

        //Declare variables. Should be accessible from EffectPlugin.cs
        public int FillCount
        {
            get;
            set;
        }
        public double Scale
        {
            get;
            set;
        }
        public double ShrinkMax
        {
            get;
            set;
        }
        public byte ReSeed
        {
            get;
            set;
        }
        public bool GetImage
        {
            get;
            set;
        }
        public bool Shadow
        {
            get;
            set;
        }
        public PointF ShadowPos
        {
            get;
            set;
        }
        public double ShadowLevel
        {
            get;
            set;
        }
        public double RotCenter
        {
            get;
            set;
        }
        public double RotRange
        {
            get;
            set;
        }
        public bool Constrain
        {
            get;
            set;
        }
        public string CBoardName
        {
            get;
            set;
        }
        public Size Sprite
        {
            get;
            set;
        }
        public int Sort
        {
            get;
            set;
        }


        public EffectPluginConfigToken(
            int fillcount,
            double scale,
            double shrinkmax,
            byte reseed,
            bool getimage,
            bool  shadow,
            PointF shadowpos,
            double shadowlevel,
            double rotcenter,
            double rotrange,
            bool constrain,
            string cboardname,
            Size sprite,
            int sort
        )
        {
            this.Constrain = constrain;
            this.FillCount= fillcount;
            this.GetImage= getimage;
            this.ReSeed= reseed;
            this.RotCenter= rotcenter;
            this.RotRange= rotrange;
            this.Scale= scale;
            this.Shadow= shadow;
            this.ShadowLevel= shadowlevel;
            this.ShadowPos= shadowpos;
            this.ShrinkMax= shrinkmax;
            this.CBoardName = cboardname;
            this.Sprite = sprite;
            this.Sort = sort;
        }

        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.Constrain = copyMe.Constrain;
            this.FillCount = copyMe.FillCount;
            this.GetImage = copyMe.GetImage;
            this.ReSeed = copyMe.ReSeed;
            this.RotCenter = copyMe.RotCenter;
            this.RotRange = copyMe.RotRange;
            this.Scale = copyMe.Scale;
            this.Shadow = copyMe.Shadow;
            this.ShadowLevel = copyMe.ShadowLevel;
            this.ShadowPos = copyMe.ShadowPos;
            this.ShrinkMax = copyMe.ShrinkMax;
            this.CBoardName = copyMe.CBoardName;
            this.Sprite = copyMe.Sprite;
            this.Sort = copyMe.Sort;
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}













namespace QuavaRia.Properties {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("QuavaRia.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static System.Drawing.Bitmap CustomFiller_sample {
            get {
                object obj = ResourceManager.GetObject("CustomFiller_sample", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap icon {
            get {
                object obj = ResourceManager.GetObject("icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
