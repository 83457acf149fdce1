/*
 * Holds a joint's position plus editing flags. XmlSerializer writes only the position, so after
 * loading, every flag is false.
 */
namespace Stickman
{
    using System.Drawing;
    using System; 
    using System.Xml.Serialization;

    [Serializable]
    public class Vertex
    {
        // xy Position of the Node
        public PointF loc;

        [XmlIgnore]
        public bool IsActive;

        [XmlIgnore]
        public bool IsDirty;

        [XmlIgnore]
        public bool IsPinned;
        
        [XmlIgnore]
        public bool IsSelected;

        public Vertex(PointF xy)
        {
            this.loc = xy;
            this.IsDirty = false;
            this.IsActive = false;
            this.IsPinned = false;
            this.IsSelected = false;
        }

        /// <summary>
        /// XmlSerializer needs this constructor, and loc starts at (0,0).
        /// </summary>
        public Vertex() { }
    }
}
