/*
 * A soldier walks a looping waypoint route, stops to face and shoot the target ShootingObject
 * picked, and animates by loading numbered idle, move or attack frames by name every second
 * update. Each Update chooses a frame and steps toward the current waypoint. At 0 hp it scores
 * 250, leaves the soldiers list and is replaced by a zombie. Draw adds the warning mark above the
 * sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    public class Soldier : ShootingObject
    {
        /// <summary>
        /// Waypoints in the same space as position; the list needs at least one entry while the
        /// soldier is alive, because SetDirection indexes it.
        /// </summary>
        public List<Vector2> toVisitList;
        int currentToGo;
        /// <summary>
        /// ChooseTexture loads a frame at 0 or below and resets this to 2, and Update lowers it
        /// once per call, so frames change every second update.
        /// </summary>
        private int timeTexture = 2;
        /// <summary>
        /// Shared by the idle and move loops, so switching between them continues from the current
        /// number.
        /// </summary>
        public int actualTexture;
        public int actualShootTexture = 3;
        public int textureNumber = 1;
        Texture2D exclamationMark = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/!!");
        Color exclamationMarkColor = Color.White;

        public Soldier()
        {
            hpLeft = 8;
            hpMax = 8;
            // Loads idle frame 00 and leaves actualTexture at 1; hpBar is built after hpMax is
            // set.
            texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier"+textureNumber+"/Idle/Soldier0" + textureNumber + "_Idle_" + (String.Format("{0:00}", actualTexture++)));
            hpBar = new HpBar(this);
        }

        /// <summary>
        /// Returns a unit step toward the current waypoint scaled by gameTime, and Move then
        /// multiplies it by movementSpeed; e.g. time 0.016 with speed 100 moves 1.6 units. Within 2
        /// units the route index advances, wrapping to 0, and that update gives no step. A chosen
        /// target overrides this: the soldier stands still and faces it.
        /// </summary>
        public Vector2 SetDirection(float gameTime)
        {
            Vector2 direction = Vector2.Zero;
            if (!isDead)
            {
                direction = toVisitList[currentToGo] - position;
                if (direction.Length() < 2)
                {
                    if (currentToGo != toVisitList.Count - 1)
                    {
                        currentToGo++;
                    }
                    else
                    {
                        currentToGo = 0;
                    }
                    direction = Vector2.Zero;
                }
                if (direction.X < -0.01f)
                {
                    isTurnedRight = true;
                }
                if (direction.X > 0.01f)
                {
                    isTurnedRight = false;
                }
                if (direction != Vector2.Zero)
                {
                    direction.Normalize();
                }
            }
            if (zombieToAttack != null)
            {
                direction = Vector2.Zero;
                if (zombieToAttack.position.X > position.X)
                {
                    isTurnedRight = false;
                }
                if (zombieToAttack.position.X < position.X)
                {
                    isTurnedRight = true;
                }
            }
            return direction * gameTime;
        }

        /// <summary>
        /// Loops attack frames 00-07, idle frames 00-15 and move frames 00-20, wrapping before
        /// loading so the number stays in range; each load resets timeTexture, so one call loads at
        /// most one frame.
        /// </summary>
        void ChooseTexture()
        {
            if (isShooting)
            {
                if (actualShootTexture >= 8)
                {
                    actualShootTexture = 0;
                }
                if (timeTexture <= 0)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/Attack/Soldier0" + textureNumber + "_Attack_" + (String.Format("{0:00}", actualShootTexture++)));
                    timeTexture = 2;
                }
            }

            if (isIdle)
            {
                if (actualTexture >= 16)
                {
                    actualTexture = 0;
                }
                if (timeTexture <= 0)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/Idle/Soldier0" + textureNumber + "_Idle_" + (String.Format("{0:00}", actualTexture++)));
                    timeTexture = 2;
                }
            }

            if (isMoving)
            {
                if (actualTexture >= 21)
                {
                    actualTexture = 0;
                }
                if (timeTexture <= 0)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/Move/Soldier0" + textureNumber + "_Move_" + (String.Format("{0:00}", actualTexture++)));
                    timeTexture = 2;
                }
            }
        }

        /// <summary>
        /// Frames follow the previous update's state flags, and then the step sets new ones. At 0
        /// hp or below the soldier is scored and swapped for a zombie, and base.Update still runs
        /// for this call.
        /// </summary>
        public override void Update(float time)
        {
            if(!isDead)
            {
                ChooseTexture();
            }
            timeTexture--;

            Move(SetDirection(time));
            if (hpLeft <= 0)
            {
                TheGame.instance.levelScore += 250;
                TheGame.instance.soldiers.Remove(this);
                RiseAsZombie("Soldier");
            }

            base.Update(time);
        }

        /// <summary>
        /// The warning mark is drawn in a separate batch after the body and health bar, offset
        /// (12,66) up-left of the center and scaled by exclamationMarkAlpha, so at 0 it is
        /// invisible.
        /// </summary>
        public override void Draw()
        {
            base.Draw();

            TheGame.instance.spriteBatch.Begin();

            TheGame.instance.spriteBatch.Draw(exclamationMark, this.GetCenter() - new Vector2(12, 66), null, exclamationMarkColor * exclamationMarkAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

            TheGame.instance.spriteBatch.End();
        }
    }
}
