/*
 * One point of the pathfinding graph; distance 3000 means not yet reached, and parent points back
 * toward the search's end node.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace garmenex
{
    public class Node
    {

        public Vector2 position;
        public float number;
        public int color;
        public Node parent;
        public List<Node> neighbours = new List<Node>();
        public float distance = 3000;

        public Node()
        {
        }
    }
}
