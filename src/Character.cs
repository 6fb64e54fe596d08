/*
 * Base class for every walking figure: it holds health, facing and movement flags, moves one step
 * per call while sliding along characters, buildings, turrets and the 1280x720 screen edge, and
 * draws the sprite, shadow and health bar. Each Update first lowers the heal delay, then
 * Regenerate adds health back and Bleed drops blood splats while the figure is wounded. Damage
 * takes one point and restarts the heal delay, and RiseAsZombie replaces a dead figure with a
 * zombie in TheGame's lists. Subclasses set the texture and hpBar and compute the direction they
 * pass to Move.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    public class Character : GameObject
    {
        /// <summary>
        /// Offsets from position of the visible sprite area; Move tests them against the screen
        /// edges and GetTextureBoxCenter averages them to (47.5, 47.5), the point shots aim at.
        /// </summary>
        public static readonly Vector2 TextureBoxLeftTop = new Vector2(30, 25);
        public static readonly Vector2 TextureBoxRightBottom = new Vector2(65, 70);
        public static readonly Vector2 CollisionBoxZombieLeftTop = new Vector2(48, 66);
        public static readonly Vector2 CollisionBoxZombieRightBottom = new Vector2(53, 74);
        public bool isIdle;
        public bool isMovingLeft;
        public bool isMovingRight;
        public bool isMoving;
        public bool isTurnedRight;
        public bool isTurnedLeft;
        /// <summary>
        /// Per-axis permission for the current Move call; Move resets both to true and any blocking
        /// test clears one, so a figure blocked in X can still slide in Y.
        /// </summary>
        public bool isAbleX = true, isAbleY = true;
        public bool isAimingInZombie;
        public Vector2 beforeMovePosition;
        public bool isDead;
        public bool wasHit;
        public int timeLeftBleeding;
        public int layer;
        /// <summary>
        /// Updates left before Regenerate may add a point; Update lowers it only while wounded,
        /// Damage sets it to 100 and Regenerate refills it by type.
        /// </summary>
        public int timeToHeal;
        public int hpLeft, hpMax;
        public HpBar hpBar;
        public float timeLeftToSpoil;

        /// <summary>
        /// Initial heal delay depends on the runtime type: 400 for a Zombie, 250 for a Player,
        /// otherwise 0.
        /// </summary>
        public Character()
        {
            if (this is Zombie)
            {
                timeToHeal = 400;
            }

            if (this is Player)
            {
                timeToHeal = 250;
            }
            CollisionBoxLeftTop = new Vector2(35, 62);
            CollisionBoxRightBottom = new Vector2(60, 78);
        }

        /// <summary>
        /// Runs only while wounded. A fresh hit rescales speed, drops a splat at the collision-box
        /// center and schedules the next one 30 updates later; after that a splat falls each time
        /// the timer reaches 0, and the timer restarts at 120. Rotation is a random whole value
        /// from 1 to 6.
        /// </summary>
        public void Bleed()
        {
            if (hpLeft < hpMax)
            {
                if (timeLeftToSpoil > 0)
                {
                    timeLeftToSpoil--;
                }
                if (timeLeftBleeding >= 0)
                {
                    timeLeftBleeding--;
                }

                if (wasHit)
                {
                    // Speed scales movementSpeedMax by remaining health, e.g. 6 of 8 hp turns 100
                    // into 75, however many hits came before. Regenerate recomputes it the same way.
                    movementSpeed = movementSpeedMax * hpLeft / hpMax;
                    
                    wasHit = false;
                    Blood blood = new Blood();
                    blood.position = position + GetCollisionBoxCenter();
                    blood.scale = 0.8f;
                    blood.rotation = TheGame.instance.random.Next(1, 7);
                    timeLeftToSpoil = 30;
                    TheGame.instance.blood.Add(blood);
                }
                // Inside the outer test only timeLeftToSpoil decides here.
                if (hpLeft <= hpMax && timeLeftToSpoil <= 0)
                {
                    Blood blood = new Blood();
                    blood.position = position + GetCollisionBoxCenter();
                    blood.scale = 0.8f;
                    blood.rotation = TheGame.instance.random.Next(1, 7);
                    timeLeftToSpoil = 120;
                    TheGame.instance.blood.Add(blood);
                }
            }
        }

        /// <summary>
        /// Strict axis-aligned overlap of this figure's collision box, placed at newPosition, with
        /// the other object's box at its current position; boxes that only touch at an edge do not
        /// count.
        /// </summary>
        public bool DoesCollideWithBuilding(Vector2 newPosition, GameObject iBuilding)
        {
            return newPosition.X + CollisionBoxRightBottom.X > iBuilding.position.X + iBuilding.CollisionBoxLeftTop.X &&
                   newPosition.X + CollisionBoxLeftTop.X < iBuilding.position.X + iBuilding.CollisionBoxRightBottom.X &&
                   newPosition.Y + CollisionBoxRightBottom.Y > iBuilding.position.Y + iBuilding.CollisionBoxLeftTop.Y &&
                   newPosition.Y + CollisionBoxLeftTop.Y < iBuilding.position.Y + iBuilding.CollisionBoxRightBottom.Y;
        }

        /// <summary>
        /// Same strict overlap test, but it reports no collision unless both figures have exactly
        /// equal movementSpeed.
        /// </summary>
        public bool DoesCollideWithCharacter(Vector2 newPosition, Character character)
        {
            return movementSpeed == character.movementSpeed && 
                (newPosition.X + CollisionBoxRightBottom.X > character.position.X + character.CollisionBoxLeftTop.X &&
                   newPosition.X + CollisionBoxLeftTop.X < character.position.X + character.CollisionBoxRightBottom.X &&
                   newPosition.Y + CollisionBoxRightBottom.Y > character.position.Y + character.CollisionBoxLeftTop.Y &&
                   newPosition.Y + CollisionBoxLeftTop.Y < character.position.Y + character.CollisionBoxRightBottom.Y);
        }

        /// <summary>
        /// Moves by direction times movementSpeed, testing X and Y separately so a blocked axis
        /// stops while the other still moves. Steering away from an overlapping character changes
        /// the direction used by every later test.
        /// </summary>
        public virtual void Move(Vector2 direction)
        {
            isAbleX = true;
            isAbleY = true;
            foreach (Character character in TheGame.instance.characters)
            {
                if (character != this)
                {

                    // Already overlapping: the unit direction plus the unit vector pointing away
                    // from the other figure is renormalized and given back its old length.
                    // Example: direction (2,0) with the other figure straight below gives
                    // (1,0)+(0,-1), about (0.71,-0.71), times 2 is (1.41,-1.41).
                    if (DoesCollideWithCharacter(position, character))
                    {
                        Vector2 newDirection = (position - character.position);
                        // These checks avoid normalizing a zero vector, for example when two
                        // figures share a position.
                        if (newDirection != Vector2.Zero)
                        {
                            newDirection.Normalize();
                        }

                        float directionLength = direction.Length();

                        if (direction != Vector2.Zero)
                        {
                            direction.Normalize();
                        }
                        direction = direction + newDirection;
                        if (direction != Vector2.Zero)
                        {
                            direction.Normalize();
                        }
                        direction = direction * directionLength;
                    }
                    else
                    {
                        Vector2 newPosition = position + new Vector2(direction.X * movementSpeed, 0);
                        if (DoesCollideWithCharacter(newPosition, character))
                        {
                            isAbleX = false;
                        }
                        newPosition = position + new Vector2(0, direction.Y * movementSpeed);
                        if (DoesCollideWithCharacter(newPosition, character))
                        {
                            isAbleY = false;
                        }
                    }
                }
            }

            // Buildings and turrets block per axis, using the direction as possibly bent by the
            // steering above.
            foreach (GameObject building in TheGame.instance.buildings)
            {
                Vector2 newPosition = position + new Vector2(direction.X * movementSpeed, 0);
                if (DoesCollideWithBuilding(newPosition, building))
                {
                    isAbleX = false;
                }
                newPosition = position + new Vector2(0, direction.Y * movementSpeed);
                if (DoesCollideWithBuilding(newPosition, building))
                {
                    isAbleY = false;
                }
            }
            foreach (Turret turret in TheGame.instance.turrets)
            {
                Vector2 newPosition = position + new Vector2(direction.X * movementSpeed, 0);
                if (DoesCollideWithBuilding(newPosition, turret))
                {
                    isAbleX = false;
                }
                newPosition = position + new Vector2(0, direction.Y * movementSpeed);
                if (DoesCollideWithBuilding(newPosition, turret))
                {
                    isAbleY = false;
                }
            }


            // Screen bounds use the texture box, so the whole sprite stays inside 1280x720;
            // touching an edge exactly also blocks.
            Vector2 newVector = position + direction * movementSpeed;

            if (newVector.X + TextureBoxLeftTop.X <= 0 || newVector.X + TextureBoxRightBottom.X >= 1280)
            {
                isAbleX = false;
            }
            if (newVector.Y + TextureBoxLeftTop.Y <= 0 || newVector.Y + TextureBoxRightBottom.Y >= 720)
            {
                isAbleY = false;
            }

            // These flags reflect the intended step, before the blocks apply, so a fully blocked
            // figure still counts as moving.
            if (newVector != position)
            {
                isMoving = true;
                isIdle = false;
            }
            if (newVector == position)
            {
                isIdle = true;
                isMoving = false;
            }

            // For non-zombies, positive X sets isMovingLeft and clears isTurnedRight, negative X
            // does the reverse only while hpLeft is above 0, and aiming keeps the facing; the
            // 0.001 margin ignores near-vertical steps.
            if (!(this is Zombie))
            {
                if (direction.X > 0.001f)
                {
                    isMovingLeft = true;
                    isMovingRight = false;
                    if (!isAimingInZombie)
                        isTurnedRight = false;
                }
                if (direction.X < -0.001f && hpLeft > 0)
                {
                    isMovingLeft = false;
                    isMovingRight = true;
                    if (!isAimingInZombie)
                        isTurnedRight = true;
                }
            }

            if (isAbleX)
            {
                position.X = newVector.X;
            }
            if (isAbleY)
            {
                position.Y = newVector.Y;
            }
        }

        /// <summary>
        /// Adds one point once the delay has run out, for a figure that is wounded but above 0 hp,
        /// then restarts the delay at 50 for zombies and players or 250 for civils and soldiers,
        /// and rescales speed. Example: a soldier damaged from 8 to 7 gets the point back about 100
        /// updates later, because Damage set the delay to 100.
        /// </summary>
        public void Regenerate()
        {
            if (timeToHeal <= 0 && hpLeft < hpMax && hpLeft > 0)
            {
                if (this is Zombie)
                {
                    timeToHeal = 50;
                    hpLeft += 1;
                }
                if (this is Player)
                {
                    timeToHeal = 50;
                    hpLeft += 1;
                }
                if (this is Civil)
                {
                    timeToHeal = 250;
                    hpLeft += 1;
                }            
                if (this is Soldier)
                {
                    timeToHeal = 250;
                    hpLeft += 1;
                }
                movementSpeed = movementSpeedMax * hpLeft / hpMax;
            }
        }

        /// <summary>
        /// hpLeft can drop below zero here, and callers in this code test &lt;= 0. wasHit is left
        /// unchanged, and Bleed's splat and speed change run only when it is true.
        /// </summary>
        public void Damage()
        {
            hpLeft--;
            timeToHeal = 100;
        }

        /// <summary>
        /// Swaps a dead enemy for a zombie of the given kind at the same spot, on the player's side.
        /// </summary>
        public void RiseAsZombie(string kind)
        {
            // Adding the zombie to both characters and zombies makes it collide with the others
            // and become a target for chooseZombieToShot; equal current and maximum speed keep its
            // speed at 100 while it is at full health.
            TheGame.instance.characters.Remove(this);
            Zombie zombie = new Zombie(kind, 1);
            zombie.position = position;
            zombie.movementSpeed = 100;
            zombie.movementSpeedMax = 100;
            TheGame.instance.characters.Add(zombie);
            TheGame.instance.zombies.Add(zombie);
            TheGame.instance.Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/infest").Play(TheGame.instance.SoundVolume, 0, 0);
        }

        /// <summary>
        /// Uses its own Begin/End pair. The sprite is drawn only in game or tutorial mode, at a
        /// position rounded to whole pixels, unflipped when isTurnedRight and mirrored otherwise.
        /// The shadow is drawn only above 0 hp, and hpBar.Draw runs after End in every mode.
        /// </summary>
        public override void Draw()
        {
            TheGame.instance.spriteBatch.Begin();

            if (TheGame.instance.isGame || TheGame.instance.isTutorial)
            {   
                Vector2 newPosition = new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));

                if (isTurnedRight)
                {
                    TheGame.instance.spriteBatch.Draw(texture, newPosition, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                }

                else
                {
                    TheGame.instance.spriteBatch.Draw(texture, newPosition, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.FlipHorizontally, 0f);
                }
                if (hpLeft > 0)
                {
                    TheGame.instance.spriteBatch.Draw(TheGame.instance.Content.Load<Texture2D>("Player/Character_Shadow"), new Vector2(GetCenter().X - 18, GetCenter().Y + 14), new Color(1, 1, 1, 0.5f));
                }
            }

            TheGame.instance.spriteBatch.End();

            hpBar.Draw();
        }

        /// <summary>
        /// The delay is lowered first so Regenerate can act in the same update it reaches 0;
        /// Regenerate and Bleed stop once isDead is set, while the health bar and base update still
        /// run.
        /// </summary>
        public override void Update(float time)
        {
            if (timeToHeal > 0 && hpLeft < hpMax)
            {
                timeToHeal--;
            }

            if (!isDead)
            {
                Regenerate();
                Bleed();
            }

            hpBar.Update(time);

            base.Update(time);
        }

        /// <summary>
        /// Bottom edge of the collision box in world Y, e.g. position.Y 100 gives 178.
        /// </summary>
        public override float GetDrawBaseHeight(){
            return position.Y + CollisionBoxRightBottom.Y;
        }

        public Vector2 GetTextureBoxCenter()
        {
            return (TextureBoxLeftTop + TextureBoxRightBottom) / 2;
        }
    }
}
