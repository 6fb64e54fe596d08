/*
 * Scenario tests that start a real game through Play.Run and advance it with Play.Steps,
 * optionally holding keys. They then check the shared lists, scores, timers and window title that
 * TheGame keeps. The setups rely on Level's placements, such as the player at (180, 300), and on
 * the key bindings: A attacks, D defends, S stops and Enter restarts.
 */
using System.Linq;
using garmenex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace garmenex.Tests
{
    /// <summary>
    /// One test for each thing the game does, played through TheGame.UpdateLevel as the game
    /// loop calls it.
    /// </summary>
    public class GameplayTests
    {
        [Fact]
        public void StartBuildsTheLevelAndDrawsIt()
        {
            Play.Run(game =>
            {
                Assert.True(game.isGame);
                Assert.Contains(game.player, game.characters);
                // The counts follow Level: three zombies at the start, two AddSoldier calls, one
                // civil, one turret and five walls.
                Assert.True(game.zombies.Count >= 3);
                Assert.Equal(2, game.soldiers.Count);
                Assert.Single(game.civils);
                Assert.Single(game.turrets);
                Assert.Equal(5, game.level.wallList.Count);
                // Covers the four AddBuilding calls.
                Assert.True(game.buildings.OfType<Building>().Count() >= 4);
                Assert.NotEmpty(game.graph);
                Assert.Equal(new Point(1280, 720), new Point(game.GraphicsDevice.PresentationParameters.BackBufferWidth, game.GraphicsDevice.PresentationParameters.BackBufferHeight));
                // Runs one whole update and draw of the built level.
                game.RunOneFrame();
            });
        }

        [Fact]
        public void RightKeyMovesThePlayerUntilABuildingBlocks()
        {
            Play.Run(game =>
            {
                // The first non-empty building is the one Level adds first, at (380, 200), to the
                // right of the player at y 300.
                GameObject building = game.buildings.First(o => o is Building b && !b.isEmpty);
                Play.Steps(game, 240, Keys.Right);
                // The gap from the player's right box edge to the building's left box edge must
                // lie between 0 and 150 * Play.Frame. That means touching or one step short, never
                // overlapping.
                Assert.InRange(building.position.X + building.CollisionBoxLeftTop.X - game.player.position.X - game.player.CollisionBoxRightBottom.X, 0, 150 * Play.Frame);
                // Y stays at 300, so holding Right never drifts the player vertically.
                Assert.Equal(300, game.player.position.Y);
            });
        }

        [Fact]
        public void PlayerStrikesASoldierInReach()
        {
            Play.Run(game =>
            {
                Soldier soldier = game.soldiers[0];
                // Placed 30 to the right, inside the 50 strike reach that RuleTests check.
                game.player.position = soldier.position + new Vector2(30, 0);
                // The first hit is healed at once, as a soldier's heal timer starts run out.
                Play.Steps(game, 19);
                Assert.Equal(soldier.hpMax - 1, soldier.hpLeft);
            });
        }

        [Fact]
        public void ZombiesAttackAroundABuildingDefendAndStop()
        {
            Play.Run(game =>
            {
                Zombie zombie = game.zombies[0];
                // Enough hp to outlive the soldier's shots on the way.
                zombie.hpMax = zombie.hpLeft = 100;
                Play.Steps(game, 1, Keys.A);
                int steps = 0;
                // Waits up to 900 frames for the zombie to pick a soldier and close within 35 of
                // it. steps++ is evaluated only while that condition is false.
                while (!(zombie.objectToAttack is Soldier soldier && (zombie.position - soldier.position).Length() < 35) && steps++ < 900)
                {
                    Play.Steps(game, 1);
                }
                Assert.True(steps < 900);
                // The zombie started at x 100; passing x 524 shows it went round the buildings
                // rather than stalling.
                Assert.True(zombie.position.X > 524);
                Character target = zombie.objectToAttack;
                Play.Steps(game, 20);
                // Twenty frames in contact must cost the target hit points.
                Assert.True(target.hpLeft < target.hpMax);

                Play.Steps(game, 1, Keys.D);
                Play.Steps(game, 600);
                // Defend brings the zombie back within 60 of the player.
                Assert.True((zombie.position - game.player.position).Length() < 60);

                Play.Steps(game, 1, Keys.S);
                Vector2 stopped = zombie.position;
                // The player moves 200 away, yet the stopped zombie must not follow.
                game.player.position += new Vector2(0, 200);
                Play.Steps(game, 60);
                Assert.Equal(stopped, zombie.position);
            });
        }

        [Fact]
        public void SoldierWarnsThenShootsAZombieInSight()
        {
            Play.Run(game =>
            {
                Soldier soldier = game.soldiers[0];
                Zombie zombie = game.zombies[0];
                // Placed 160 below the patrol start, inside the soldier's range; RuleTests show a
                // target at 310 is dropped.
                zombie.position = soldier.position + new Vector2(20, 160);
                Play.Steps(game, 9);
                // After 9 frames the warning mark is fully shown but nothing has been fired; the
                // shot comes on frame 10.
                Assert.Equal(1, soldier.exclamationMarkAlpha);
                Assert.Empty(game.bullets);
                Play.Steps(game, 1);
                Assert.Same(soldier, Assert.Single(game.bullets).source);
                Play.Steps(game, 15);
                // Within 15 more frames the bullet reaches its aim point and removes itself.
                Assert.Empty(game.bullets);
                // One hit takes 5 hp to 4, and speed scales as 100 · 4 / 5 = 80.
                Assert.Equal(4, zombie.hpLeft);
                Assert.NotEmpty(game.blood);
                Assert.Equal(80, zombie.movementSpeed);
            });
        }

        [Fact]
        public void TurretShootsThePlayerAcrossTheScreen()
        {
            Play.Run(game =>
            {
                Turret turret = game.turrets[0];
                game.player.position = new Vector2(1000, 620);
                // More than 300 away, past the range where RuleTests show a soldier drops a
                // target, yet the turret still fires.
                Assert.True((turret.position - game.player.position).Length() > 300);
                Play.Steps(game, 10);
                Assert.Contains(game.bullets, b => b.source == turret);
                Play.Steps(game, 60);
                Assert.True(game.player.hpLeft < game.player.hpMax);
            });
        }

        [Fact]
        public void ZombieShotDeadStaysAsACorpse()
        {
            Play.Run(game =>
            {
                Zombie zombie = game.zombies[0];
                zombie.position = game.soldiers[0].position + new Vector2(20, 160);
                // One hit will kill it.
                zombie.hpLeft = 1;
                Play.Steps(game, 60);
                Assert.True(zombie.isDead);
                // A dead zombie leaves zombies and characters but is kept in deadObjects.
                Assert.DoesNotContain(zombie, game.zombies);
                Assert.DoesNotContain(zombie, game.characters);
                Assert.Contains(zombie, game.deadObjects);
                // Its death counts once in zombiesLost.
                Assert.Equal(1, game.zombiesLost);
            });
        }

        [Fact]
        public void WoundsHealAndBleed()
        {
            Play.Run(game =>
            {
                Zombie zombie = game.zombies[0];
                zombie.hpLeft = 3;
                // Long enough to heal from 3 back to the full 5, after which speed returns to its
                // 100 maximum; the wound bleeds meanwhile.
                Play.Steps(game, 460);
                Assert.Equal(5, zombie.hpLeft);
                Assert.Equal(100, zombie.movementSpeed);
                Assert.NotEmpty(game.blood);
            });
        }

        [Fact]
        public void CivilStruckDownRisesAsAZombie()
        {
            Play.Run(game =>
            {
                Civil civil = game.civils[0];
                // hp 0 alone triggers the change on the next frame; no Damage call is needed.
                civil.hpLeft = 0;
                Play.Steps(game, 1);
                Assert.Empty(game.civils);
                Assert.DoesNotContain(civil, game.characters);
                // The risen zombie is appended, so it is last in zombies.
                Zombie risen = game.zombies.Last();
                Assert.Equal(civil.position, risen.position);
                Assert.Contains(risen, game.characters);
                Assert.Equal(100, risen.movementSpeed);
                // Turning the civil adds 100 to levelScore.
                Assert.Equal(100, game.levelScore);
            });
        }

        [Fact]
        public void PlayerDeathEndsInDefeat()
        {
            Play.Run(game =>
            {
                game.player.hpLeft = 0;
                // The end menu appears on the 104th frame after death, not before.
                Play.Steps(game, 103);
                Assert.False(game.isEndMenu);
                Play.Steps(game, 1);
                Assert.True(game.isEndMenu);
                Assert.True(game.isDefeat);
                Play.Steps(game, 1);
                // The title changes one frame after the end menu opens.
                Assert.StartsWith("Defeat", game.Window.Title);
            });
        }

        [Fact]
        public void LastEnemyDeathEndsInVictory()
        {
            Play.Run(game =>
            {
                // With the soldiers down the civil still remains, so the level goes on.
                game.soldiers.ForEach(s => s.hpLeft = 0);
                Play.Steps(game, 1);
                Assert.False(game.isEndMenu);
                game.civils[0].hpLeft = 0;
                Play.Steps(game, 1);
                Assert.True(game.isEndMenu);
                Assert.False(game.isDefeat);
                // The last zombie is the risen civil; after victory it must not move.
                Vector2 frozen = game.zombies.Last().position;
                Play.Steps(game, 30);
                Assert.Equal(frozen, game.zombies.Last().position);
                // 600 is the score for the two soldiers and the civil, with no zombie lost.
                Assert.StartsWith("Victory  score 600  zombies lost 0", game.Window.Title);
            });
        }

        [Fact]
        public void EnterAfterTheEndStartsAFreshLevel()
        {
            Play.Run(game =>
            {
                Player old = game.player;
                // Forces the end state directly, with nonzero scores, to check that Enter clears
                // them.
                game.isEndMenu = true;
                game.levelScore = 350;
                game.zombiesLost = 2;
                Play.Steps(game, 1, Keys.Enter);
                Assert.False(game.isEndMenu);
                Assert.NotSame(old, game.player);
                Assert.Equal(0, game.levelScore);
                Assert.Equal(0, game.zombiesLost);
                // Two soldiers, not four, so the old level's lists were emptied before the new one
                // was built.
                Assert.Equal(2, game.soldiers.Count);
            });
        }

        [Fact]
        public void CommandHeldAcrossTheStartWaitsForRelease()
        {
            Play.Run(game =>
            {
                // A second start while the game is already running, as happens after Enter.
                game.StartLevel();
                Play.Steps(game, 5, Keys.A);
                // A key held since the start does not count as a command.
                Assert.False(game.player.ifAttackCommand);
                Play.Steps(game, 1);
                // After one frame with no keys, a new press of A sets the attack command.
                Play.Steps(game, 1, Keys.A);
                Assert.True(game.player.ifAttackCommand);
            });
        }
    }
}
