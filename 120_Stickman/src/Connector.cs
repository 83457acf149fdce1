/*
 * Describes a stick figure as vertices joined by directed connectors that hold endpoint indices
 * into a vertex list. CombinedLists bundles both lists for XML serialization, which keeps only the
 * indices and the vertex positions.
 */
namespace Stickman
{
    using System.Collections.Generic;
    using System.Linq;
    using System; 
    using System.Xml.Serialization;

    [Serializable]
    public class Connector
    {
        // Reference nodes as From - To since direction matters.

        public int From; // index
        public int To; // index

        [XmlIgnore]
        public List<Vertex> SourceList;

        [XmlIgnore]
        public double Length; // Natural length of link

        /// <summary>
        /// Length is the distance between vertex vF and vertex vT, so vertices at (0,0) and (3,4)
        /// give 5.
        /// </summary>
        public Connector(int vF, int vT, List<Vertex> jlist)
        {
            From = vF;
            To = vT;
            SourceList = jlist;
            Length = Vector.Magnitude(Vector.Subtract(
                Vector.Create(jlist[vT].loc.X, jlist[vT].loc.Y),
                Vector.Create(jlist[vF].loc.X, jlist[vF].loc.Y)));
        }

        public Connector() { }
        public Connector(int from, int to)
        {
            From = from;
            To = to;
        }
    }

    [Serializable]
    public class CombinedLists
    {
        public List<Vertex> vtx { get; set; }
        public List<Connector> con { get; set; }

        public CombinedLists()
        {
        }
    }
}
