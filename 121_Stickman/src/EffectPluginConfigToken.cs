/*
 * Holds the Stickman effect's settings as a Paint.NET config token: display flags, opacity, line
 * thickness, and joint and bone lists for the figure and its ghost. The public constructor sets
 * the defaults, and Clone goes through the protected copy constructor, which copies every field.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System.Collections.Generic;

namespace Stickman
{
    public class EffectPluginConfigToken: PaintDotNet.Effects.EffectConfigToken
    {
        //Default Settings

        public bool t_showGrid;
        public bool t_showLayer;
        public bool t_showBoth;
        public int t_opacityValue;
        public bool t_showGhost;
        public float t_lineThickness;
        public List<Vertex> t_JointList;
        public List<Connector> t_BoneList;
        public List<Vertex> t_GhostJoints;
        public List<Connector> t_GhostBones;

        /// <summary>
        /// Defaults are grid off, layer on, both off, ghost on, opacity 100 and thickness 3.0; all
        /// four lists start empty rather than null.
        /// </summary>
        public EffectPluginConfigToken()
        {
            this.t_showGrid = false;
            this.t_showLayer = true;
            this.t_showBoth = false;
            this.t_opacityValue = 100;
            this.t_showGhost = true;
            this.t_lineThickness = 3.0f;
            this.t_JointList = new List<Vertex>();
            this.t_BoneList = new List<Connector>();
            this.t_GhostJoints = new List<Vertex>();
            this.t_GhostBones = new List<Connector>();
        }
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.t_showGrid = copyMe.t_showGrid;
            this.t_showLayer = copyMe.t_showLayer;
            this.t_showBoth = copyMe.t_showBoth;
            this.t_opacityValue = copyMe.t_opacityValue;
            this.t_showGhost = copyMe.t_showGhost;
            this.t_lineThickness = copyMe.t_lineThickness;
            // The four lists are copied, so a clone and copyMe each hold their own lists;
            // adding or removing a joint or bone through either does not show in the other.
            this.t_BoneList = new List<Connector>(copyMe.t_BoneList);
            this.t_JointList = new List<Vertex>(copyMe.t_JointList);
            this.t_GhostJoints = new List<Vertex>(copyMe.t_GhostJoints);
            this.t_GhostBones = new List<Connector>(copyMe.t_GhostBones);
        }

        public override object Clone()
        {
            // Callers get back an object and cast it to EffectPluginConfigToken to read the
            // settings.
            return new EffectPluginConfigToken(this);
        }
    }
}
