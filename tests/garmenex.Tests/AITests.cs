/*
 * Unit tests for AI's geometry and pathfinding: the orientation sign, segment intersection and its
 * helpers, line of sight against building boxes, shooters' eye points, and routes through the node
 * graph. Tests that need game state run inside Play.Run. They replace game.buildings or
 * game.level.wallList so only the boxes they place count.
 */
using System.Collections.Generic;
using garmenex;
using Microsoft.Xna.Framework;
using Xunit;

namespace garmenex.Tests
{
    public class AITests
    {
        [Fact]
        public void DetSignTellsTheSideAndZeroMeansCollinear()
        {
            // Expected results: turning from the x axis to the y axis gives +1, and the reverse
            // gives −1.
            Assert.Equal(1, AI.det(Vector2.Zero, Vector2.UnitX, Vector2.UnitY));
            Assert.Equal(-1, AI.det(Vector2.Zero, Vector2.UnitY, Vector2.UnitX));
            // (1, 1) and (3, 3) lie on one line through the origin, so 0.
            Assert.Equal(0, AI.det(Vector2.Zero, Vector2.One, new Vector2(3, 3)));
        }

        [Fact]
        public void SegmentsIntersectWhenTheyCrossOrTouchButNotWhenParallelOrApart()
        {
            // A proper crossing of two diagonals.
            Assert.True(AI.DoSegmentsIntersect(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0, 10), new Vector2(10, 0)));
            // A T-join, checked with the segments in both argument orders so neither role matters.
            Assert.True(AI.DoSegmentsIntersect(new Vector2(0, 5), new Vector2(10, 5), new Vector2(4, 0), new Vector2(4, 10)));
            Assert.True(AI.DoSegmentsIntersect(new Vector2(4, 0), new Vector2(4, 10), new Vector2(0, 5), new Vector2(10, 5)));
            // Sharing only the endpoint (10, 0) still counts as meeting.
            Assert.True(AI.DoSegmentsIntersect(new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 0), new Vector2(14, 8)));
            // The vertical piece begins at y 6, one unit off the horizontal line at y 5, so they
            // miss.
            Assert.False(AI.DoSegmentsIntersect(new Vector2(0, 5), new Vector2(10, 5), new Vector2(4, 6), new Vector2(4, 10)));
            Assert.False(AI.DoSegmentsIntersect(new Vector2(0, 0), new Vector2(10, 10), new Vector2(5, 0), new Vector2(10, 1)));
            Assert.False(AI.DoSegmentsIntersect(new Vector2(0, 0), new Vector2(10, 0), new Vector2(5, 5), new Vector2(15, 5)));
            // Parallel lines one unit apart never meet.
            Assert.False(AI.DoSegmentsIntersect(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0, 1), new Vector2(5, 6)));

            Assert.Equal(2, AI.calculateIntersectionX(1, 2, 3, 1));
            // Endpoints count as inside: 8 is accepted, 9 is not.
            Assert.True(AI.isIntersectionPointWithinSegment(5, 8, 2));
            Assert.True(AI.isIntersectionPointWithinSegment(8, 8, 2));
            Assert.False(AI.isIntersectionPointWithinSegment(9, 8, 2));
        }

        [Fact]
        public void BuildingDiagonalBlocksSightButACornerTouchAndTheOwnBoxDoNot()
        {
            Play.Run(game =>
            {
                // Cleared so only the placed box can block.
                game.buildings.Clear();
                GameObject box = Play.Box(100, 100, 200, 200);
                game.buildings.Add(box);
                // The line at y 150 runs from x 50 to 250, straight through the box's middle.
                Assert.False(AI.NoSegmentCollision(new GameObject { position = new Vector2(50, 150) }, new GameObject { position = new Vector2(250, 150) }));
                // This line, x + y = 200, meets the box only at its corner (100, 100), which does
                // not block.
                Assert.True(AI.NoSegmentCollision(new GameObject { position = new Vector2(50, 150) }, new GameObject { position = new Vector2(150, 50) }));
                // A line that starts from the box itself is not blocked by that box.
                Assert.True(AI.NoSegmentCollision(box, new GameObject { position = new Vector2(300, 300) }));
            });
        }

        [Fact]
        public void ShootersLookFromOneEyeAndSoldiersTellWhenOnlyTheFeetShow()
        {
            Play.Run(game =>
            {
                game.buildings.Clear();
                Zombie zombie = game.zombies[0];
                zombie.position = new Vector2(300, 100);
                Soldier soldier = new Soldier { position = new Vector2(100, 300) };
                // A post right of the soldier's left eye (130, 354), left of its right eye (170, 354).
                game.buildings.Add(Play.Box(140, 340, 160, 370));
                Assert.True(AI.NoSegmentCollision(soldier, zombie));
                // Only this box's bottom edge lies across the line to the target's centre.
                game.buildings.Add(Play.Box(300, 120, 400, 160));
                // The line is blocked at the target's centre, yet canShootFeet is expected true,
                // so the soldier may still fire.
                Assert.False(AI.NoSegmentCollision(soldier, zombie));
                Assert.True(soldier.canShootFeet);
                // This box at x 200–260, y 200–300 also cuts the view, and canShootFeet is
                // expected false.
                game.buildings.Add(Play.Box(200, 200, 260, 300));
                Assert.False(AI.NoSegmentCollision(soldier, zombie));
                Assert.False(soldier.canShootFeet);

                game.buildings.Clear();
                Turret turret = new Turret { position = new Vector2(100, 100) };
                // Blocks lines from the turret's corner, not from its eye at (120, 120).
                game.buildings.Add(Play.Box(95, 95, 115, 125));
                Assert.True(AI.NoSegmentCollision(turret, zombie));
            });
        }

        [Fact]
        public void ZombieRouteGoesAroundABuildingOrIsItsOwnCentre()
        {
            Play.Run(game =>
            {
                Zombie zombie = game.zombies[0];
                Soldier soldier = game.soldiers[0];
                // In the built level the first zombie cannot see the first soldier directly, so
                // the route must bend.
                Assert.False(AI.NoSegmentCollision(zombie, soldier));
                // Legs are checked from the zombie's collision-box centre, where the route begins.
                Vector2 from = zombie.position + zombie.GetCollisionBoxCenter();
                foreach (Vector2 point in AI.findWay(game.graph, zombie, soldier))
                {
                    Assert.True(AI.NoSegmentCollision(new GameObject { position = from }, new GameObject { position = point }));
                    from = point;
                }
                // The last waypoint must see the soldier itself.
                Assert.True(AI.NoSegmentCollision(new GameObject { position = from }, soldier));

                // With no nodes, the route is just the zombie's own centre.
                Assert.Equal(new List<Vector2> { zombie.position + zombie.GetCollisionBoxCenter() }, AI.findWay(new List<Node>(), zombie, soldier));
            });
        }

        static List<Node> Nodes()
        {
            // The tests name nodes by their index in this list; no neighbours are set.
            return new List<Node>
            {
                new Node { position = new Vector2(500, 500) },
                new Node { position = new Vector2(500, 280) },
                new Node { position = new Vector2(500, 340) },
                new Node { position = new Vector2(360, 300) },
            };
        }

        [Fact]
        public void GraphRoutesAroundAWallThatBlocksAndStraightPastOneThatDoesNot()
        {
            Play.Run(game =>
            {
                // A horizontal wall of length 200 from (400, 300), lying between node 1 at y 280
                // and the nodes below it.
                game.level.wallList = new List<Wall> { new Wall(true, 400, 300, 200) };
                // Node 1 at (500, 280) is nearer to (500, 305) by distance but lies across the
                // wall. So node 2 at (500, 340) is expected.
                Assert.Equal(2, AI.FindNearestPointID(Nodes(), new Vector2(500, 305)));
                // Pins the exact point list returned for start index 1 and end index 0 on these
                // nodes.
                Assert.Equal(new List<Vector2> { new Vector2(500, 280), new Vector2(500, 500), new Vector2(360, 300), new Vector2(500, 280) }, AI.FindShortestPath(1, 0, Nodes()));
                // findWay also accepts a Graph whose pointsCenters holds the nodes.
                Graph graph = new Graph { pointsCenters = Nodes() };
                GameObject searcher = new GameObject { position = new Vector2(500, 520) };
                GameObject target = new GameObject { position = new Vector2(500, 270) };
                List<Vector2> route = AI.findWay(graph, searcher, target);
                // The route starts at the node nearest the searcher and ends at the node nearest
                // the target.
                Assert.Equal(new Vector2(500, 500), route[0]);
                Assert.Equal(new Vector2(500, 280), route[route.Count - 1]);
                for (int i = 1; i < route.Count; i++)
                {
                    // The Vector2 overload checks each leg between consecutive route points.
                    Assert.True(AI.NoSegmentCollision(route[i - 1], route[i]));
                }

                game.level.wallList = new List<Wall> { new Wall(false, 700, 100, 400) };
                // A fresh node list for the second search.
                graph.pointsCenters = Nodes();
                // A vertical wall at x 700 is far from the line x 500, so the route is just the
                // two nearest nodes joined directly.
                Assert.Equal(new List<Vector2> { new Vector2(500, 500), new Vector2(500, 280) }, AI.findWay(graph, searcher, target));
            });
        }
    }
}
