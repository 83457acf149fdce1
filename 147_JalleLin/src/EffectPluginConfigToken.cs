/*
 * Carries the dialog's drag fractions, minimum warp size and one-shot request flags to the effect;
 * Clone goes through the protected copy constructor, so host copies keep every property.
 */
using PaintDotNet; 
using PaintDotNet.Effects;
using System.Runtime.Serialization.Formatters;

namespace JalleLin
{
    public class EffectPluginConfigToken
        : EffectConfigToken 
    {     
        /// <summary>
        /// Set when Reset is pressed; tells OnSetRenderInfo to restore the original snapshot.
        /// </summary>
        public bool CancelUI
        {
            get;
            set;
        }

        public bool FineTune
        {
            get;
            set;
        }
               
        public double MinWarp
        {
            get;
            set;
        }
           
        public bool Save
        {
            get; 
            set;
        }
        
        /// <summary>
        /// True after a left-button drag; makes OnSetRenderInfo run the warp.
        /// </summary>
        public bool LMouse
        {
            get;
            set;
        }
        
        /// <summary>
        /// Warp holds the drag end and PreWarp the drag start, both as fractions of the preview
        /// size.
        /// </summary>
        public Pair<double, double> Warp
        {
            get;
            set;
        }
       
        public Pair<double, double> PreWarp
        {
            get;
            set;
        }
       
        /// <summary>
        /// setundo is accepted but not stored, and FineTune stays false.
        /// </summary>
        public EffectPluginConfigToken(Pair<double, double> warp, Pair<double, double> prewarp, double minWarp, 
            bool save,  bool lmouse, bool cancelui, bool setundo)
        {
            this.Warp = warp;
            this.PreWarp = prewarp;
            this.MinWarp = minWarp;            
            this.Save = save;
            this.LMouse = lmouse;
            this.CancelUI = cancelui;            
        }
    
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.FineTune = copyMe.FineTune;
            this.MinWarp = copyMe.MinWarp ;
            this.Warp = copyMe.Warp;
            this.PreWarp = copyMe.PreWarp;    
            this.Save = copyMe.Save;
            this.LMouse = copyMe.LMouse;
            this.CancelUI = copyMe.CancelUI;     
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
        
    }
    
}
