/*
 * Builds the single level by filling TheGame's shared lists. Buildings and walls come first, then
 * the player, three zombies, two patrolling soldiers, a civil and a turret, and last the
 * navigation graph. The graph step reads game.buildings, so every box must already be added.
 * Neighbours are linked only after all nodes exist.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    /// <summary>
    /// The one level. It puts everything into TheGame's lists and keeps its walls in wallList for
    /// AI's wall tests.
    /// </summary>
    public class Level
    {
        public List<Wall> wallList = new List<Wall>();

        public Level()
        {
            TheGame game = TheGame.instance;
            AddBuilding("Buildings/Building_02_01", 380, 200);
            AddBuilding("Buildings/Building_02_10", 760, 60);
            AddBuilding("Buildings/Building_02_22", 760, 420);
            AddBuilding("Buildings/TileEmpty", 40, 640);
            // A true first argument lays the wall along X, as RuleTests expect size 200 by 40 for
            // length 200. The first four frame the 1280 by 720 screen; the fifth stands inside it.
            foreach (Wall wall in new Wall[] { new Wall(true, 0, 0, 1280), new Wall(false, 0, 0, 720), new Wall(false, 1240, 0, 720), new Wall(true, 0, 680, 1280), new Wall(true, 520, 600, 160) })
            {
                wallList.Add(wall);
                game.buildings.Add(wall);
            }

            game.player = new Player();
            game.player.position = new Vector2(180, 300);
            game.characters.Add(game.player);
            for (int i = 0; i < 3; i++)
            {
                Zombie zombie = new Zombie("Civil", 1);
                zombie.position = new Vector2(100, 200 + 100 * i);
                zombie.movementSpeed = 100;
                zombie.movementSpeedMax = 100;
                game.characters.Add(zombie);
                game.zombies.Add(zombie);
            }
            AddSoldier(new Vector2(600, 240), new Vector2(600, 480));
            AddSoldier(new Vector2(980, 200), new Vector2(1100, 200), new Vector2(1100, 360), new Vector2(980, 360));
            Civil civil = new Civil();
            civil.position = new Vector2(1050, 520);
            game.characters.Add(civil);
            game.civils.Add(civil);
            Turret turret = new Turret();
            turret.position = new Vector2(1160, 60);
            turret.timeToShot = 90;
            game.turrets.Add(turret);

            // Nodes on an 80-pixel grid, 30 clear of every box; each sees its neighbours.
            for (int x = 80; x <= 1200; x += 80)
            {
                for (int y = 80; y <= 640; y += 80)
                {
                    // The comparisons are strict, so a point exactly 30 from a box edge is kept.
                    if (!game.buildings.Exists(o => x > o.position.X + o.CollisionBoxLeftTop.X - 30 && x < o.position.X + o.CollisionBoxRightBottom.X + 30 && y > o.position.Y + o.CollisionBoxLeftTop.Y - 30 && y < o.position.Y + o.CollisionBoxRightBottom.Y + 30))
                    {
                        game.graph.Add(new Node { position = new Vector2(x, y) });
                    }
                }
            }
            foreach (Node node in game.graph)
            {
                // Every pair gets a sight test; a node with nothing in view gets an empty list.
                node.neighbours = game.graph.FindAll(n => n != node && AI.NoSegmentCollision(new GameObject { position = node.position }, new GameObject { position = n.position }));
            }
        }

        void AddBuilding(string texturePath, float x, float y)
        {
            Building building = new Building();
            building.texturePath = texturePath;
            building.SetTexture(TheGame.instance.Content.Load<Texture2D>(texturePath));
            building.position = new Vector2(x, y);
            // Only this exact path marks a tile empty, which RuleTests show is drawn only in the
            // level editor.
            building.isEmpty = texturePath == "Buildings/TileEmpty";
            // Must come after texturePath is set, since RuleTests show the box is chosen from that
            // path.
            building.SetCollisionBox();
            TheGame.instance.buildings.Add(building);
        }

        void AddSoldier(params Vector2[] toVisit)
        {
            Soldier soldier = new Soldier();
            // The soldier starts on its first waypoint; at least one point must be passed or the
            // indexing throws.
            soldier.position = toVisit[0];
            // A copy, so the patrol list can change without touching the argument array.
            soldier.toVisitList = new List<Vector2>(toVisit);
            soldier.movementSpeed = 100;
            soldier.movementSpeedMax = 100;
            soldier.timeToShot = 60;
            TheGame.instance.characters.Add(soldier);
            TheGame.instance.soldiers.Add(soldier);
        }
    }
}
