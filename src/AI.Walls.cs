using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace garmenex
{
    /// <summary>
    /// Geometry and route-finding helpers that characters use to get around walls. The sight tests
    /// read the walls from TheGame.instance.level.
    /// </summary>
    public static partial class AI
    {
        public static bool DoSegmentsIntersect(Vector2 v1, Vector2 v2, Vector2 u1, Vector2 u2)
        {
            Vector2 edgeVector = new Vector2(v2.X - v1.X, v2.Y - v1.Y); //wektor z v1 do v2
            Vector2 normalVector = new Vector2(edgeVector.Y, -edgeVector.X); //normal vector of v

            Vector2 edgeVectoru = new Vector2(u2.X - u1.X, u2.Y - u1.Y); //wektor z u1 do u2
            Vector2 normalVectoru = new Vector2(edgeVectoru.Y, -edgeVectoru.X);

            bool areLinesParallel = false;
            bool vSegEnclosesUSeg = false;
            bool uSegEnclosesVSeg = false;
            //CASE 1
            //1. find if two straights are not parallel
            if (normalVector.X * normalVectoru.Y != normalVector.Y * normalVectoru.X) // only then make deeper analysis
            {
            }
            else
            {
                areLinesParallel = true;
            }

            if (!areLinesParallel)
            {
                //2. and if are not parallel, find if (v1,v2) encloses (u1,u2) or vice versa ((u1,u2) encloses (v1,v2))
                // ! - might be impossible in case they are parallel
                if (((u1.X - v1.X) * (u2.X - v1.X) <= 0) || ((u1.X - v2.X) * (u2.X - v2.X) <= 0))
                {
                    vSegEnclosesUSeg = true;
                }
                if (((v1.X - u1.X) * (v2.X - u1.X) <= 0) || ((v1.X - u2.X) * (v2.X - u2.X) <= 0))
                {
                    uSegEnclosesVSeg = true;
                }
                //if they dont intersect
                if (!(vSegEnclosesUSeg || uSegEnclosesVSeg))
                {
                    return false;
                }
            }
            //CASE 2 // also might be case 4
            //3. finding straights' a and b
            if (!areLinesParallel) //if they are parallel +there is no intersections
            {
                // finding a and b (wyznaczanie a i b)
                double vb = -(v1.X * (v2.Y - v1.Y) / (v2.X - v1.X) - v1.Y);
                double va = (v2.Y - v1.Y) / (v2.X - v1.X);
                double ub = -(u1.X * (u2.Y - u1.Y) / (u2.X - u1.X) - u1.Y);
                double ua = (u2.Y - u1.Y) / (u2.X - u1.X);

                // 4. finding intersection point
                Vector2 intersectionPoint; // punkt przeciecia 
                double intersectionX;
                double intersectionY;

                if (double.IsInfinity(va))
                {
                    intersectionX = v1.X;
                    intersectionY = ua * v1.X + ub;
                    intersectionPoint = new Vector2((float)intersectionX, (float)intersectionY);
                }
                else if (double.IsInfinity(ua))
                {
                    intersectionX = u1.X;
                    intersectionY = va * u1.X + vb;
                    intersectionPoint = new Vector2((float)intersectionX, (float)intersectionY);
                }
                else
                {
                    intersectionPoint = new Vector2((float)calculateIntersectionX(vb, va, ub, ua), 0f);
                    intersectionPoint.Y = (float)(ua * intersectionPoint.X + ub);
                }
                //5. finding if intersecionPoint is inside both segments
                if (isIntersectionPointWithinSegment(intersectionPoint.X, u1.X, u2.X) && isIntersectionPointWithinSegment(intersectionPoint.X, v1.X, v2.X) && isIntersectionPointWithinSegment(intersectionPoint.Y, u1.Y, u2.Y) && isIntersectionPointWithinSegment(intersectionPoint.Y, v1.Y, v2.Y))
                {
                    return true; 
                }
                else
                {
                    return false;
                }

            } else return false; // in case there is no intersection
        }

        /// <summary>
        /// Two lines y = va*x + vb and y = ua*x + ub meet where va*x + vb = ua*x + ub, so x = (vb -
        /// ub) / (ua - va). For example, y = 2x + 1 and y = x + 3 give x = (1 - 3) / (1 - 2) = 2.
        /// Equal slopes divide by zero, which in double gives infinity or NaN rather than an
        /// exception.
        /// </summary>
        public static double calculateIntersectionX(double vb, double va, double ub, double ua)
        {
            return ((vb - ub) / (ua - va));
        }

        /// <summary>
        /// A product of at most zero means the value lies between the two ends, inclusive, in
        /// either order. For example, 5 against 8 and 2 gives (8-5)*(2-5) = -9, so true. A value
        /// equal to an end gives 0, also true.
        /// </summary>
        public static bool isIntersectionPointWithinSegment(double coordinate, double segmentStart, double segmentEnd)
        {

            if ((segmentStart - coordinate) * (segmentEnd - coordinate) <= 0)
            {
                return true; 
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// The search starts at the node nearest the target's box centre and ends at the node
        /// nearest the searcher's raw position.
        /// </summary>
        public static List<Vector2> findWay(Graph graph, GameObject searcher, GameObject target)
        {
            List<Vector2> shortestPath = AI.FindShortestPath(AI.FindNearestPointID((graph.pointsCenters), target.position + target.GetCollisionBoxCenter()), AI.FindNearestPointID((graph.pointsCenters), searcher.position), (graph.pointsCenters));
            // FindShortestPath always puts the target-side node first and returns at least two
            // entries. Dropping the first one leaves the list starting on the searcher's side.
            shortestPath.RemoveAt(0);
            return shortestPath;
        }

		/// <summary>
		/// Starts from node 0 and switches only to a closer node that has a clear line to the
		/// position. If no node qualifies, the result is 0. An empty list also returns 0, and
		/// indexing that list later throws.
		/// </summary>
		public static int FindNearestPointID(List<Node> nodes, Vector2 position) {

			//iterator
			int nearestPointID = 0;

			for(int i = 0; i < nodes.Count; i++) {

				//if found new min objectDistance
				if (AI.NoSegmentCollision(nodes[i].position, position) && (position - nodes[i].position).Length() < (position - nodes[nearestPointID].position).Length()) 
				{
					nearestPointID = i;
				}
			}
			return nearestPointID;
		}

		

		/// <summary>
		/// Searches outward from iEnd, so each node's parent points one step back toward iEnd.
		/// Walking the parents from iStart then traces a route to iEnd. The value 3000 must match
		/// the default of Node.distance, because it marks a node that has never been queued.
		/// </summary>
		public static List<Vector2> FindShortestPath(int iEnd, int iStart, List<Node> nodes) {

            //push_back - adding an element to the end

            List<Vector2> shortestPath = new List<Vector2>();
            shortestPath.Add(nodes[iEnd].position);


            //adding neighbours to every node that it can see
			foreach (Node node in nodes) 
			{
				for(int i = 0; i < nodes.Count; i++)
				{
                    if (NoSegmentCollision(nodes[i].position, node.position) && (node.position != nodes[i].position) )
					// dont know why but if there is no second coniditon
					//program occasionally throws IndexofOutRangeException when list gets clear because of target's death
					{
                        node.neighbours.Add(nodes[i]);
					}
				}
			}

            List<Node> temporaryList = new List<Node>();

            temporaryList.Add(nodes[iEnd]);
            nodes[iEnd].distance = 0;
            
            while (temporaryList.Count > 0)
            {
				//finding node that is going to have neighbours evaulated
				//owing to it being in singular format, we'll pick up first available order
                Node current = temporaryList.First();
                temporaryList.Remove(current);

                //find neighbours
                foreach (Node neighbour in current.neighbours) 
				{
					//defining distance to neighbour
                    float newDistance = current.distance + (current.position - neighbour.position).Length();

					//add to the queue only if he's cheaper than current (we can add only empty distance nodes as they're placed last in the temporary) 
					if (neighbour.distance > newDistance)
					{
						// A node still at 3000 has never been queued, so there is nothing to
						// remove. Any other node is removed before being added again, so it
						// appears in the queue only once.
						if (neighbour.distance != 3000)
						{
							temporaryList.Remove(neighbour);
						}
						neighbour.distance = newDistance;
						neighbour.parent = current;
						temporaryList.Add(neighbour);
					}
                }
            }


            // The walk adds each node from the start up to and including the first one that can
            // see the end node, then appends the end node. For example, start S whose parent A
            // sees end E gives [E, S, A, E], and a start that sees E itself gives [E, S, E].
            Node next = nodes[iStart];
            while(next != nodes[iEnd])
            {
                if (AI.NoSegmentCollision(next.position, nodes[iEnd].position))
                {
                    //write it down in the whole path
                    shortestPath.Add(next.position);
                    break;
                }
                shortestPath.Add(next.position);
                next = next.parent;
            }
            shortestPath.Add(nodes[iEnd].position);


            return shortestPath;
		}

        /// <summary>
        /// The wall test for a single pair of points: false when a wall of the level lies across them.
        /// </summary>
        public static bool NoSegmentCollision(Vector2 o1, Vector2 o2)
        {
            //each point must see the other, so the character "sees" that spot and can get there directly
                foreach (Wall wall in TheGame.instance.level.wallList)
				{
		            Vector2 wallStart = wall.position;
                    Vector2 wallEnd = wall.position + (wall.ifX ? new Vector2(wall.length, 0) : new Vector2(0, wall.length));
                    Matrix rotationMatrix = Matrix.CreateRotationZ(-wall.rotation);
                    wallEnd = wallStart + Vector2.Transform(wallEnd - wallStart, rotationMatrix);
                    if (AI.DoSegmentsIntersect(wallStart, wallEnd, o1, o2))
                    {
                        return false; //intersect - there is a wall between them
                    }
				}

            return true; // wall didnt intersect any point of object between two point of second object - one can see another
        }

    }

}
