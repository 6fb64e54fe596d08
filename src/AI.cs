/*
 * Line-of-sight testing and route finding over a node graph, both checked against the shared
 * TheGame.instance.buildings list. NoSegmentCollision draws segments from up to four points on the
 * first object to one target point on the second, and reports a block when any segment strictly
 * crosses a building box; det supplies the side-of-line sign for that test. findWay uses
 * NoSegmentCollision to attach the start and end objects to their nearest visible nodes, then runs
 * a breadth-first search. That search writes color, parent and distance into the Node objects
 * themselves, so each call overwrites the previous call's markings.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace garmenex
{
    public static partial class AI
    {
        /// <summary>
        /// Signed doubled area of triangle x, y, z: positive when z is on one side of the line
        /// through x and y, negative on the other, and zero when they are collinear or x equals y.
        /// Example: x=(0,0), y=(1,0), z=(0,1) gives 1, while z=(0,-1) gives -1.
        /// </summary>
        public static float det(Vector2 x, Vector2 y, Vector2 z)
        {
            return x.X * y.Y + y.X * z.Y + z.X * x.Y - z.X * y.Y - x.X * z.Y - y.X * x.Y;
        }
        /// <summary>
        /// Returns true when no segment from object1's test points to object2's target point
        /// properly crosses a building box. Every comparison is a strict &lt; 0, so segments that
        /// only touch a box's end points or run collinear with a box's diagonal do not count as
        /// blocked. For a Soldier it also sets canShootFeet, so read that flag only after this
        /// call.
        /// </summary>
        public static bool NoSegmentCollision(GameObject object1, GameObject object2)
        {
            Vector2 o1CollisionBoxLeftTop = Vector2.Zero;
            Vector2 o1CollisionBoxRightTop = Vector2.Zero;
            Vector2 o1CollisionBoxLeftBottom = Vector2.Zero;
            Vector2 o1CollisionBoxRightBottom = Vector2.Zero;
            // Generic objects test from all four corners of their own collision box, in world
            // space.
            if (!(object1 is Soldier) && !(object1 is Turret))
            {
                o1CollisionBoxLeftTop = (object1.position + object1.CollisionBoxLeftTop);
                o1CollisionBoxRightTop = (object1.position + new Vector2(object1.CollisionBoxRightBottom.X, object1.CollisionBoxLeftTop.Y));
                o1CollisionBoxLeftBottom = (object1.position+ new Vector2(object1.CollisionBoxLeftTop.X, object1.CollisionBoxRightBottom.Y));
                o1CollisionBoxRightBottom = (object1.position + object1.CollisionBoxRightBottom);
            }
            if (object1 is Soldier)
            {
                // A Soldier tests from a single point that is 54 down and either 70 or 30 across,
                // depending on which side object2 is on. For example, a Soldier at (100,100) with
                // object2 at X=200 tests from (170,154), and with equal X it tests from (130,154).
                // All four corner variables hold that same point, so the four checks below repeat
                // it.
                bool ifRight = object1.position.X < object2.position.X ;
                o1CollisionBoxLeftTop = (object1.position + new Vector2(ifRight ? 70 : 30, 54));
                o1CollisionBoxRightTop = (object1.position + new Vector2(ifRight? 70 : 30, 54) );
                o1CollisionBoxLeftBottom = (object1.position + new Vector2(ifRight? 70 : 30, 54));
                o1CollisionBoxRightBottom = (object1.position + new Vector2(ifRight ? 70 : 30, 54));
                ((Soldier)object1).canShootFeet = false;
            }
            if (object1 is Turret)
            {
                // A Turret likewise tests from a single point, offset (20,20) from its position.
                o1CollisionBoxLeftTop = (object1.position + new Vector2(20, 20));
                o1CollisionBoxRightTop = (object1.position + new Vector2(20, 20));
                o1CollisionBoxLeftBottom = (object1.position + new Vector2(20, 20));
                o1CollisionBoxRightBottom = (object1.position + new Vector2(20, 20));
            }
            Vector2 o2Position;
            // Soldier and Turret aim at the middle of object2's drawn area: the texture box center
            // for a Character and half its size otherwise. Everything else aims at the center of
            // object2's collision box.
            if (object1 is Soldier || object1 is Turret)
            {
                if (object2 is Character)
                {
                    o2Position = object2.position + ((Character)object2).GetTextureBoxCenter();
                }
                else
                {
                    o2Position = object2.position + object2.GetSize() * 0.5f;
                }
            }
            else
            {
                o2Position = object2.position + (object2.CollisionBoxLeftTop + object2.CollisionBoxRightBottom) * 0.5f;
            }
            foreach (GameObject o in TheGame.instance.buildings)
            {
                // Skips object1's own box, in case object1 is itself in the buildings list.
                if (object1 != o)
                {
                    Vector2 ocollisionboxlefttop = o.position + o.CollisionBoxLeftTop;
                    Vector2 ocollisionboxrightbottom = o.position + o.CollisionBoxRightBottom;
                    // A crossing needs the segment's ends strictly on opposite sides of the
                    // diagonal and the diagonal's ends strictly on opposite sides of the segment.
                    // A zero-sized box has coinciding diagonal ends, so det is 0 and that box
                    // never blocks.
                    if (det(o1CollisionBoxLeftTop, o2Position, ocollisionboxlefttop) * det(o1CollisionBoxLeftTop, o2Position, ocollisionboxrightbottom) < 0 &&
                        det(ocollisionboxlefttop, ocollisionboxrightbottom, o1CollisionBoxLeftTop) * det(ocollisionboxlefttop, ocollisionboxrightbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxRightTop, o2Position, ocollisionboxlefttop) * det(o1CollisionBoxRightTop, o2Position, ocollisionboxrightbottom) < 0 &&
                        det(ocollisionboxlefttop, ocollisionboxrightbottom, o1CollisionBoxRightTop) * det(ocollisionboxlefttop, ocollisionboxrightbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxLeftBottom, o2Position, ocollisionboxlefttop) * det(o1CollisionBoxLeftBottom, o2Position, ocollisionboxrightbottom) < 0 &&
                        det(ocollisionboxlefttop, ocollisionboxrightbottom, o1CollisionBoxLeftBottom) * det(ocollisionboxlefttop, ocollisionboxrightbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxRightBottom, o2Position, ocollisionboxlefttop) * det(o1CollisionBoxRightBottom, o2Position, ocollisionboxrightbottom) < 0 &&
                        det(ocollisionboxlefttop, ocollisionboxrightbottom, o1CollisionBoxRightBottom) * det(ocollisionboxlefttop, ocollisionboxrightbottom, o2Position) < 0)
                    {
                        return false;
                    }
                   
                    // The same four tests are run against the other diagonal, from upper-right to
                    // lower-left.
                    Vector2 ocollisionboxrighttop = o.position + new Vector2(o.CollisionBoxRightBottom.X, o.CollisionBoxLeftTop.Y);
                    Vector2 ocollisionboxleftbottom = o.position + new Vector2(o.CollisionBoxLeftTop.X, o.CollisionBoxRightBottom.Y);

                    if (det(o1CollisionBoxLeftTop, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxLeftTop, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxLeftTop) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxRightTop, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxRightTop, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxRightTop) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxLeftBottom, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxLeftBottom, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxLeftBottom) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxRightBottom, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxRightBottom, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxRightBottom) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    
                }
            }
            // Reached only when the diagonal pass found nothing, so canShootFeet becomes true here
            // and stays true even if this pass returns false. Despite their names, the two points
            // are each box's lower-left and lower-right corners, so this pass tests bottom edges,
            // with no self-skip.
            if (object1 is Soldier)
            {
                ((Soldier)object1).canShootFeet = true;
                foreach (GameObject o in TheGame.instance.buildings)
                {
                    Vector2 ocollisionboxrighttop = o.position + new Vector2(o.CollisionBoxLeftTop.X, o.CollisionBoxRightBottom.Y);
                    Vector2 ocollisionboxleftbottom = o.position + o.CollisionBoxRightBottom;

                    if (det(o1CollisionBoxLeftTop, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxLeftTop, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxLeftTop) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxRightTop, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxRightTop, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxRightTop) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxLeftBottom, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxLeftBottom, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxLeftBottom) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                    if (det(o1CollisionBoxRightBottom, o2Position, ocollisionboxrighttop) * det(o1CollisionBoxRightBottom, o2Position, ocollisionboxleftbottom) < 0 &&
                        det(ocollisionboxrighttop, ocollisionboxleftbottom, o1CollisionBoxRightBottom) * det(ocollisionboxrighttop, ocollisionboxleftbottom, o2Position) < 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns node positions from the node nearest start to the node nearest end. Each of
        /// those nodes is the closest one under 3000 with a clear NoSegmentCollision line, and the
        /// objects' own positions are not included. Color and parent are reset on every node first,
        /// so parents left from an earlier call cannot leak into the path.
        /// </summary>
        public static List<Vector2> findWay(List<Node> graph, GameObject start, GameObject end)
        {
            List<Vector2> way = new List<Vector2>();
            List<Node> line = new List<Node>();
            Node currentNode;
            Node startNode = null;
            Node endNode = null;
            // One GameObject is moved onto each node in turn so the node can be passed as object1;
            // it is neither a Soldier nor a Turret, so it takes the collision-box-corner branch.
            GameObject temp = new GameObject();
            float minDist1 = 3000;
            float minDist2 = 3000;
            foreach (Node n in graph)
            {
                n.color = 0;
                n.parent = null;

                temp.position = n.position;
                float tempDist1 = (n.position - (start.position + start.GetCollisionBoxCenter())).Length();
                if (tempDist1 < minDist1 && NoSegmentCollision(temp, start))
                {
                    minDist1 = tempDist1;
                    startNode = n;
                }

                float tempDist2 = (n.position - (end.position + end.GetCollisionBoxCenter())).Length();
                if (tempDist2 < minDist2 && NoSegmentCollision(temp, end))
                {
                    minDist2 = tempDist2;
                    endNode = n;
                }
            }
            // When no visible node is in range for one of the ends, the result is only start's
            // collision-box center, so callers get at least one point.
            if (startNode == null || endNode == null)
            {
                way.Add(start.position + start.GetCollisionBoxCenter());
                return way;
            }
            // Breadth-first search using the List as a FIFO queue, with color 0 meaning unseen, 1
            // queued and 2 expanded. It finds the fewest hops, not the shortest length; distance
            // records the length along the tree it builds but does not steer the search.
            startNode.color = 1;
            startNode.distance = 0;
            line.Add(startNode);
            while (line.Count != 0)
            {
                currentNode = line.First();
                line.RemoveAt(0);
                foreach (Node n in currentNode.neighbours)
                {
                    if (n.color == 0)
                    {
                        n.color = 1;
                        n.distance = currentNode.distance + (n.position - currentNode.position).Length();
                        n.parent = currentNode;
                        line.Add(n);
                    }
                }
                currentNode.color = 2;
            }
            // Follows parent links back from endNode, inserting each position at the front so the
            // list runs start to end. An unreached endNode still has the null parent from the
            // reset, so only its position is returned; the same happens when startNode equals
            // endNode.
            way.Add(endNode.position);
            endNode = endNode.parent;
            while (endNode != null)
            {
                way.Insert(0, endNode.position);
                endNode = endNode.parent;
            }
            return way;
        }
    }
}
