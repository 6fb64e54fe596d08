/*
 * A player-controlled character that steers with the gamepad and arrow keys, strikes the nearest
 * soldier or civil on a cooldown, and issues group commands to the zombies. Each Update first
 * applies or lifts god mode and then advances the animation. It then reads the A, D and S keys, or
 * the A, X and B buttons, into three exclusive command flags that each zombie reads in its own
 * SetDirection. Movement and attack run only while hit points remain; after that only the death
 * animation advances, ending in removal from the character list and the defeat flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace garmenex
{
    public class Player : Character
    {
        /// <summary>
        /// These initializers load content through TheGame.instance, so a Player can only be
        /// created once the game instance and its content manager exist.
        /// </summary>
        SoundEffect dieSound = TheGame.instance.Content.Load<SoundEffect>("Sounds/die");
        Texture2D normalTexture = TheGame.instance.Content.Load<Texture2D>("Player/Idle/PLAYER_Idle_00");
        public bool isGodModeOn;
        public bool ifAttackCommand;
        public bool ifStopCommand;
        public bool ifDefendCommand;

        int timeTexture = 2;
        public int textureNumber = 1;
        public int actualTexture;
        private int timeToDie;
        /// <summary>
        /// A blank Character keeps this non-null before SetDirection picks a target. A new target
        /// is taken only within 3500 units; otherwise the previous one stays.
        /// </summary>
        public Character objectToAttack = new Character();
        bool ifCloseEnoughToAttack;
        /// <summary>
        /// Counts Attack calls. Starting at 10, the first strike comes on the eleventh call made
        /// while soldiers or civils exist.
        /// </summary>
        private int timeLeftToAttack = 10;
        private int timeToGodModeChange;
        private bool isAbleToGodModeChange;

        public Player()
        {
            SetTexture(normalTexture);
            hpLeft = 5;
            hpMax = 5;
            hpBar = new HpBar(this);
            movementSpeed = 150f;
            movementSpeedMax = 150f;
        }

        /// <summary>
        /// Allows one strike per 7 calls: a hit resets the counter to 7 and the same call lowers it
        /// to 6, so it reaches 0 again on the seventh call after. The counter stops falling at -5,
        /// so after a long stretch without a close target the next strike is immediate.
        /// </summary>
        public void Attack()
        {
            if (TheGame.instance.soldiers.Count > 0 || TheGame.instance.civils.Count > 0)
            {
                if (ifCloseEnoughToAttack == true && timeLeftToAttack <= 0 && hpLeft > 0)
                {
                    objectToAttack.hpLeft--;
                    timeLeftToAttack = 7;
                }
                if (timeLeftToAttack > -5)
                {
                    timeLeftToAttack--;
                }
            }
        }

        /// <summary>
        /// Returns a unit direction scaled by gameTime, or zero when nothing is pressed. Because
        /// the sum is normalized, a half-tilted stick ends up at full length, and so do the
        /// gameTime-sized keyboard steps. For example, Right alone gives (gameTime, 0), which
        /// normalizes to (1, 0) and is returned as (gameTime, 0).
        /// </summary>
        public Vector2 SetDirection(float gameTime)
        {

            Vector2 movementDirection = Vector2.Zero;
            float objectDistance = 3500;
            foreach (Soldier soldier in TheGame.instance.soldiers)
            {
                Vector2 objectDistanceVector = this.position - soldier.position;
                if (objectDistanceVector.Length() < objectDistance)
                {
                    objectDistance = (this.position - soldier.position).Length();
                    objectToAttack = soldier;
                }
            }

            // Civils are scanned after soldiers against the same running minimum, so a civil
            // replaces a soldier only when it is strictly closer.
            foreach (Civil civil in TheGame.instance.civils)
            {
                Vector2 objectDistanceVector = this.position - civil.position;
                if (objectDistanceVector.Length() < objectDistance)
                {
                    objectDistance = (this.position - civil.position).Length();
                    objectToAttack = civil;
                }
            }


            movementDirection += TheGame.instance.gamePadState.ThumbSticks.Left;
            if (TheGame.instance.gamePadState.DPad.Left == ButtonState.Pressed)
            {
                movementDirection += new Vector2(-1, 0);
            }
            if (TheGame.instance.gamePadState.DPad.Right == ButtonState.Pressed)
            {
                movementDirection += new Vector2(1, 0);
            }
            if (TheGame.instance.gamePadState.DPad.Up == ButtonState.Pressed)
            {
                movementDirection += new Vector2(0, 1);
            }
            if (TheGame.instance.gamePadState.DPad.Down == ButtonState.Pressed)
            {
                movementDirection += new Vector2(0, -1);
            }
            movementDirection.Y = -movementDirection.Y; // y-axis is reversed on screen
            // This is set unconditionally here; the zero-vector check further down clears it when
            // no input was given.
            isMoving = true;
            if (movementDirection.X >= 0)
            {
                isMovingRight = true;
                isMovingLeft = false;
            }
            else
            {
                isMovingLeft = true;
                isMovingRight = false;
            }

            ifCloseEnoughToAttack = false;
            if (objectDistance < 50)
            {
                ifCloseEnoughToAttack = true;
            }

            // Keyboard input is added after the flip above, so it is already in screen
            // coordinates, where Down increases Y.
            if (TheGame.instance.keyboardState.IsKeyDown(Keys.Down))
            {
                movementDirection.Y += gameTime;
                isMoving = true;
            }
            if (TheGame.instance.keyboardState.IsKeyDown(Keys.Up))
            {
                movementDirection.Y -= gameTime;
                isMoving = true;
            }
            if (TheGame.instance.keyboardState.IsKeyDown(Keys.Left))
            {
                isMovingLeft = true;
                isMovingRight = false;
                isMoving = true;
                movementDirection.X -= gameTime;
            }
            if (TheGame.instance.keyboardState.IsKeyDown(Keys.Right))
            {
                isMovingLeft = false;
                isMovingRight = true;
                isMoving = true;
                movementDirection.X += gameTime;
            }


            if (movementDirection == Vector2.Zero)
            {
                isMovingLeft = false;
                isMovingRight = false;
                isMoving = false;
            }

            if (movementDirection != Vector2.Zero)
            {
                movementDirection.Normalize();
            }

            return movementDirection * gameTime;
        }

        /// <summary>
        /// Shows a new frame every second call, counted by timeTexture. Idle frames wrap after 00
        /// to 15 and move frames after 00 to 20, and both share the actualTexture counter.
        /// </summary>
        void ChooseTexture()
        {
            timeTexture--;
            if (isIdle == true && hpLeft > 0)
            {
                if (actualTexture >= 16)
                {
                    actualTexture = 0;
                }
                if (timeTexture <= 0)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Player/Idle/PLAYER_Idle_" + string.Format("{0:00}", actualTexture++));
                    if (actualTexture == 16)
                    {
                        actualTexture = 0;
                    }
                    timeTexture = 2;
                }
            }

            if (isMoving == true && hpLeft > 0)
            {
                if (actualTexture >= 21)
                {
                    actualTexture = 0;
                }
                if (timeTexture <= 0)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Player/Move/PLAYER_Move_" + string.Format("{0:00}", actualTexture++));
                    timeTexture = 2;
                }
            }

            // On death, timeToDie rises by two per call while it is at most 32 (once at the
            // increment and once inside the load), so calls 1 to 16 show dead frames 00 to 15.
            // After that it rises by one per call and reaches 120 on the 104th death call, when
            // the player leaves the character list and the defeat end menu is flagged.
            if(this.hpLeft <= 0)
            {
                TheGame.instance.player.isDead = true;
                // The death sound plays only on the first death call, while timeToDie is still 0.
                if(timeToDie == 0)
                {
                    dieSound.Play(TheGame.instance.SoundVolume, 0f, 0f);
                }
                timeToDie++;
                if (timeToDie <= 32)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Player/Dead/PLAYER_Dead_" + string.Format("{0:00}", timeToDie++ / 2));
                }
                if(timeToDie >= 120)
                {
                    TheGame.instance.characters.Remove(this);
                    TheGame.instance.isEndMenu = true;
                    TheGame.instance.isDefeat = true;
                }
            }
        }

        public override void Draw()
        {
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.End();
            base.Draw();
        }

        /// <summary>
        /// God mode refills hit points and sets speed to 300 on every update. Without it, the cap
        /// returns to 150 and any higher speed is cut down to it.
        /// </summary>
        public override void Update(float time)
        {
            
            if (isGodModeOn == true)
            {
                this.hpLeft = hpMax;
                movementSpeed = 300f;
                movementSpeedMax = 300f;
            }
            else
            {
                movementSpeedMax = 150f;
                if(movementSpeed > movementSpeedMax)
                {
                    movementSpeed = movementSpeedMax;
                }
            }


            ChooseTexture();

            // Once dead, speed drops to zero and vibration stops. The block below is skipped, so
            // Move, Attack and base.Update no longer run and only ChooseTexture keeps going.
            if (this.hpLeft <= 0)
            {
                movementSpeed = 0;
                GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
            }
            if (hpLeft > 0)
            {
                // Commands are accepted only while zombies exist and isAbleToPress allows it. Keys
                // are checked in the order attack, defend, stop, so holding several leaves the
                // later one set. A flag stays set across updates until another command replaces
                // it.
                if (TheGame.instance.zombies.Count > 0)
                {
                    if (TheGame.instance.keyboardState.IsKeyDown(Keys.A) || TheGame.instance.gamePadState.IsButtonDown(Buttons.A))
                    {
                        if (TheGame.instance.isAbleToPress == true)
                        {
                            ifAttackCommand = true;
                            ifDefendCommand = false;
                            ifStopCommand = false;
                        }
                    }
                    if (TheGame.instance.keyboardState.IsKeyDown(Keys.D) || TheGame.instance.gamePadState.IsButtonDown(Buttons.X))
                    {
                        if (TheGame.instance.isAbleToPress == true)
                        {
                            ifAttackCommand = false;
                            ifDefendCommand = true;
                            ifStopCommand = false;
                        }
                    }
                    if ((TheGame.instance.keyboardState.IsKeyDown(Keys.S) || TheGame.instance.gamePadState.IsButtonDown(Buttons.B)) && TheGame.instance.isAbleToPress == true)
                    {
                        ifAttackCommand = false;
                        ifDefendCommand = false;
                        ifStopCommand = true;
                    }
                }
                else
                {
                    this.ifAttackCommand = false;
                    this.ifDefendCommand = false;
                    this.ifStopCommand = false;
                }
                // Move uses the direction computed in this update, and Attack then uses the range
                // flag that SetDirection just set.
                Move(SetDirection(time));
                Attack();
                base.Update(time);
            }
        }
    }
}
