/*
 * Rule-level unit tests that call single Character, Building, Wall, shooter and zombie methods
 * directly, many inside Play.Run for a loaded game. They pin exact numbers: collision boxes, wall
 * sizes, heal delays, bleed speed steps, target choice, patrol order, defend distance and command
 * priority. Level objects are reused where their built state matters, then moved or cleared so
 * only the arranged objects count.
 */
using System.Collections.Generic;
using System.Linq;
using garmenex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace garmenex.Tests
{
    public class RuleTests
    {
        [Fact]
        public void BuildingBoxComesFromItsExactSpritePath()
        {
            // No Play.Run is needed: SetCollisionBox works from the path string alone.
            Building building = new Building { texturePath = "Buildings/Building_02_08" };
            building.SetCollisionBox();
            Assert.Equal(new Vector2(18, 64), building.CollisionBoxLeftTop);
            Assert.Equal(new Vector2(144, 236), building.CollisionBoxRightBottom);
            // A path with this prefix gets a box of its own.
            building.texturePath = "Buildings/Destr_Building_02_08";
            building.SetCollisionBox();
            Assert.Equal(new Vector2(14, 64), building.CollisionBoxLeftTop);
            Assert.Equal(new Vector2(140, 230), building.CollisionBoxRightBottom);
            // Letter case matters: this path is expected to leave the right-bottom corner at (140,
            // 230), the value set just before.
            building.texturePath = "Buildings/building_02_01";
            building.SetCollisionBox();
            Assert.Equal(new Vector2(140, 230), building.CollisionBoxRightBottom);
        }

        [Fact]
        public void EmptyTileIsDrawnOnlyInTheEditor()
        {
            Play.Run(game =>
            {
                Building tile = new Building { texturePath = "Buildings/TileEmpty", isEmpty = true };
                tile.SetTexture(game.Content.Load<Texture2D>(tile.texturePath));
                // Draws the tile alone into a cleared, transparent 40 by 40 target and counts the
                // pixels with any alpha.
                int Drawn()
                {
                    using (RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 40, 40))
                    {
                        game.GraphicsDevice.SetRenderTarget(target);
                        game.GraphicsDevice.Clear(Color.Transparent);
                        tile.Draw();
                        // Unset before reading back, so later draws go to the screen again.
                        game.GraphicsDevice.SetRenderTarget(null);
                        Color[] pixels = new Color[40 * 40];
                        target.GetData(pixels);
                        return pixels.Count(p => p.A > 0);
                    }
                }
                // An isEmpty tile outside the editor draws nothing.
                Assert.Equal(0, Drawn());
                game.isLevelEditor = true;
                // 1600 = 40 × 40, so in the editor the tile covers the whole target.
                Assert.Equal(1600, Drawn());
                game.isLevelEditor = false;
                tile.isEmpty = false;
                // A non-empty tile draws everywhere, editor or not.
                Assert.Equal(1600, Drawn());
            });
        }

        [Fact]
        public void WallSizeRoundsItsLengthToTilesAndItsBoxDependsOnItsPlace()
        {
            Play.Run(game =>
            {
                Wall border = new Wall(true, 0, 300, 200);
                // Horizontal: the length runs along X and the thickness is 40.
                Assert.Equal(new Vector2(200, 40), border.GetSize());
                // This wall at x 0 gets a box reaching 6 left of its origin.
                Assert.Equal(new Vector2(-6, 8), border.CollisionBoxLeftTop);
                Assert.Equal(new Vector2(164, 40), border.CollisionBoxRightBottom);
                Wall inner = new Wall(false, 300, 300, 210);
                // 210 is rounded up to whole 40-unit tiles: 6 × 40 = 240.
                Assert.Equal(new Vector2(40, 240), inner.GetSize());
                Assert.Equal(new Vector2(42, 240), inner.CollisionBoxRightBottom);
                // Zero length still gives one 40 by 40 tile.
                Assert.Equal(new Vector2(40, 40), new Wall(true, 300, 300, 0).GetSize());
            });
        }

        [Fact]
        public void BoxesCollideOnlyWhenOverlappingAndCharactersOnlyAtEqualSpeed()
        {
            // No Play.Run is needed: these collisions use only positions, boxes and speeds.
            Character character = new Character { movementSpeed = 100 };
            GameObject building = Play.Box(0, 0, 100, 100);
            // At x −60 the character's box just reaches the building; touching is not a collision,
            // but one unit nearer is.
            Assert.False(character.DoesCollideWithBuilding(new Vector2(-60, 0), building));
            Assert.True(character.DoesCollideWithBuilding(new Vector2(-59, 0), building));
            Assert.False(character.DoesCollideWithBuilding(new Vector2(65, 0), building));
            Character other = new Character { movementSpeed = 100, position = new Vector2(10, 0) };
            // Overlapping characters block each other only at equal speeds; at 80 against 100 they
            // pass.
            Assert.True(character.DoesCollideWithCharacter(Vector2.Zero, other));
            other.movementSpeed = 80;
            Assert.False(character.DoesCollideWithCharacter(Vector2.Zero, other));
        }

        [Fact]
        public void MoveSlidesAlongTheFreeAxisAndStopsAtTheScreenEdge()
        {
            Play.Run(game =>
            {
                Player player = game.player;
                game.buildings.Clear();
                // A full-height box at x 300–400 blocks any rightward move from x 240.
                game.buildings.Add(Play.Box(300, 0, 400, 720));
                player.position = new Vector2(240, 300);
                player.Move(new Vector2(1, 1) * Play.Frame);
                // X is refused while Y still moves by 2.5, so the axes are tried separately and
                // the player slides.
                Assert.Equal(240, player.position.X);
                Assert.Equal(302.5f, player.position.Y, 3);
                player.position = new Vector2(-29, 300);
                // At x −29 a further move left is refused while Y still moves.
                player.Move(new Vector2(-1, 1) * Play.Frame);
                Assert.Equal(-29, player.position.X);
                Assert.Equal(302.5f, player.position.Y, 3);
            });
        }

        [Fact]
        public void HealingWaitsForTheTimerWhoseNextDelayGoesByType()
        {
            Play.Run(game =>
            {
                // Each entry pairs a character with its delay after a heal: 50 for zombie and
                // player, 250 for civil and soldier.
                foreach ((Character character, int delay) in new (Character, int)[] { (game.zombies[0], 50), (game.player, 50), (game.civils[0], 250), (game.soldiers[0], 250) })
                {
                    character.hpLeft = character.hpMax - 2;
                    // Any positive timer holds healing back.
                    character.timeToHeal = 1;
                    character.Regenerate();
                    Assert.Equal(character.hpMax - 2, character.hpLeft);
                    character.timeToHeal = 0;
                    character.Regenerate();
                    Assert.Equal(character.hpMax - 1, character.hpLeft);
                    Assert.Equal(delay, character.timeToHeal);
                    // Speed scales with health; with a maximum of 100 and hpMax 5, 4 hp gives 80.
                    Assert.Equal(character.movementSpeedMax * (character.hpMax - 1) / character.hpMax, character.movementSpeed);
                }
                Zombie dying = game.zombies[1];
                // A character at 0 hp never heals back.
                dying.hpLeft = 0;
                dying.timeToHeal = 0;
                dying.Regenerate();
                Assert.Equal(0, dying.hpLeft);
                dying.hpLeft = 3;
                // Damage takes one hit point and sets timeToHeal to 100, longer than any heal
                // delay.
                dying.Damage();
                Assert.Equal(2, dying.hpLeft);
                Assert.Equal(100, dying.timeToHeal);
            });
        }

        [Fact]
        public void BleedingDropsASplatAndSlowsOnAHitThenAfter30Updates()
        {
            Play.Run(game =>
            {
                Zombie zombie = game.zombies[0];
                zombie.hpLeft = 4;
                // wasHit makes this call drop a splat and cut the speed at once.
                zombie.wasHit = true;
                zombie.Bleed();
                Assert.Equal(80, zombie.movementSpeed);
                Assert.Single(game.blood);
                // Without a new hit these 29 calls add no splat; the 30th call does.
                for (int i = 0; i < 29; i++)
                {
                    zombie.Bleed();
                }
                Assert.Single(game.blood);
                zombie.Bleed();
                Assert.Equal(2, game.blood.Count);
                Assert.Equal(80, zombie.movementSpeed);
                zombie.hpLeft = 3;
                zombie.wasHit = true;
                zombie.Bleed();
                // At 3 of 5 hp the speed is 60.
                Assert.Equal(60, zombie.movementSpeed);
            });
        }

        [Fact]
        public void ShootersTakeATargetUnderHalfTheClosestWithinRangeAndStopAimingPast800()
        {
            Play.Run(game =>
            {
                game.buildings.Clear();
                // Moved far from the soldier so only the zombies are near it.
                game.player.position = new Vector2(100, 600);
                Soldier soldier = game.soldiers[0];
                Zombie[] zombies = game.zombies.ToArray();
                zombies[0].position = soldier.position + new Vector2(200, 0);
                zombies[1].position = soldier.position + new Vector2(120, 0);
                zombies[2].position = soldier.position + new Vector2(90, 0);
                // With zombies at 90, 120 and 200, the closest one, at 90, is taken.
                soldier.chooseZombieToShot();
                Assert.Same(zombies[2], soldier.zombieToAttack);
                game.zombies.Remove(zombies[2]);
                soldier.chooseZombieToShot();
                // With 120 and 200 left, the one at 200 is expected.
                Assert.Same(zombies[0], soldier.zombieToAttack);
                game.zombies.Remove(zombies[1]);
                zombies[0].position = soldier.position + new Vector2(310, 0);
                soldier.chooseZombieToShot();
                // A lone zombie at 310 is out of the soldier's range, so there is no target.
                Assert.Null(soldier.zombieToAttack);

                Turret turret = game.turrets[0];
                zombies[0].position = turret.position - new Vector2(900, 0);
                // The turret keeps a target at 900 without aiming at it; at 500 it aims.
                turret.chooseZombieToShot();
                Assert.Same(zombies[0], turret.zombieToAttack);
                Assert.False(turret.isAimingInZombie);
                zombies[0].position = turret.position - new Vector2(500, 0);
                turret.chooseZombieToShot();
                Assert.True(turret.isAimingInZombie);
            });
        }

        [Fact]
        public void SoldierPatrolWrapsToItsFirstWaypointAndFacesItsWayOrItsTarget()
        {
            Play.Run(game =>
            {
                Soldier soldier = new Soldier { position = new Vector2(100, 100) };
                soldier.toVisitList = new List<Vector2> { new Vector2(100, 100), new Vector2(200, 100) };
                // The first call finds the soldier already on waypoint 0 and returns zero; the
                // next heads for waypoint 1.
                Assert.Equal(Vector2.Zero, soldier.SetDirection(1));
                Assert.Equal(new Vector2(1, 0), soldier.SetDirection(1));
                // isTurnedRight is expected false while heading towards +X.
                Assert.False(soldier.isTurnedRight);
                soldier.position = new Vector2(200, 100);
                Assert.Equal(Vector2.Zero, soldier.SetDirection(1));
                // After waypoint 1 the patrol wraps back to waypoint 0, heading −X.
                Assert.Equal(new Vector2(-1, 0), soldier.SetDirection(1));
                Assert.True(soldier.isTurnedRight);
                soldier.zombieToAttack = game.player;
                game.player.position = new Vector2(300, 100);
                // With a target set, the soldier stands still and turns toward it, which gives
                // false for a target on its +X side.
                Assert.Equal(Vector2.Zero, soldier.SetDirection(1));
                Assert.False(soldier.isTurnedRight);
            });
        }

        [Fact]
        public void DefendingZombieStopsWithin25OfThePlayer()
        {
            Play.Run(game =>
            {
                Zombie zombie = game.zombies[0];
                game.player.ifDefendCommand = true;
                zombie.SetDirection(Play.Frame);
                zombie.position = game.player.position + new Vector2(0, 24);
                // 24 from the player is inside the stop distance of 25; 26 is outside it.
                Assert.Equal(Vector2.Zero, zombie.SetDirection(Play.Frame));
                zombie.position = game.player.position + new Vector2(0, 26);
                Assert.NotEqual(Vector2.Zero, zombie.SetDirection(Play.Frame));
            });
        }

        static List<Node> Linked(params Vector2[] positions)
        {
            List<Node> nodes = positions.Select(p => new Node { position = p }).ToList();
            // Every node sees every other, so a route depends only on the positions given.
            nodes.ForEach(n => n.neighbours = nodes.Where(o => o != n).ToList());
            return nodes;
        }

        [Fact]
        public void ZombieRebuildsItsRouteOnlyWhenStuck()
        {
            Play.Run(game =>
            {
                game.buildings.Clear();
                // The box stands between the zombie and the soldier on their shared y 130.
                game.buildings.Add(Play.Box(200, 100, 300, 300));
                Zombie zombie = new Zombie("Civil", 1) { position = new Vector2(102.5f, 130) };
                Soldier soldier = new Soldier { position = new Vector2(302.5f, 130) };
                game.graph = Linked(new Vector2(150, 50), new Vector2(350, 50));
                // Only nodes above the box exist, so the route leads upward.
                Assert.True(zombie.FindMovement(soldier, Play.Frame).Y < 0);
                game.graph = Linked(new Vector2(150, 350), new Vector2(350, 350));
                // The zombie has not moved but isMoving is false, so it is not stuck. It keeps the
                // old upward route even though the graph now offers only nodes below.
                zombie.beforeMovePosition = zombie.position;
                Assert.True(zombie.FindMovement(soldier, Play.Frame).Y < 0);
                zombie.isMoving = true;
                // Moving yet not displaced counts as stuck, so the route is rebuilt through the
                // lower nodes.
                Assert.True(zombie.FindMovement(soldier, Play.Frame).Y > 0);
            });
        }

        [Fact]
        public void PlayerCommandsPreferStopThenDefendAndStrikeOnlyWithin50()
        {
            Play.Run(game =>
            {
                Player player = game.player;
                // Defend wins over attack when both keys are held.
                game.keyboardState = new KeyboardState(Keys.A, Keys.D);
                player.Update(Play.Frame);
                Assert.True(player.ifDefendCommand);
                Assert.False(player.ifAttackCommand);
                // Stop wins over defend.
                game.keyboardState = new KeyboardState(Keys.A, Keys.D, Keys.S);
                player.Update(Play.Frame);
                Assert.True(player.ifStopCommand);
                Assert.False(player.ifDefendCommand);

                game.keyboardState = new KeyboardState();
                Soldier soldier = game.soldiers[0];
                // 51 must leave the soldier untouched, so its hp is still full for the 49 case.
                foreach (float distance in new[] { 51f, 49f })
                {
                    player.position = soldier.position + new Vector2(distance, 0);
                    // Twenty rounds of aiming and striking give the 49 case time to land a hit.
                    for (int i = 0; i < 20; i++)
                    {
                        player.SetDirection(Play.Frame);
                        player.Attack();
                    }
                    Assert.Equal(distance < 50, soldier.hpLeft < soldier.hpMax);
                }
            });
        }
    }
}
