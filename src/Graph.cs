using System.Collections.Generic;

namespace garmenex
{
    /// <summary>
    /// Route nodes for AI.findWay(Graph, ...).
    /// </summary>
    public class Graph
    {
        public List<Node> pointsCenters = new List<Node>();
    }
}
