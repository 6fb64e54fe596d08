/*
 * A zombie that follows the player's group commands. In attack mode it heads for the nearest
 * soldier or civil and strikes when close; in defend mode it walks to the player and halts within
 * 25 units; with neither mode it stands still. FindMovement aims straight at a target when each
 * can see the other. Otherwise it follows waypoints from AI.findWay, skipping ahead when the next
 * one comes into view and replanning when the target changes or the zombie gets stuck. Update ties
 * these together and plays the death animation before moving the zombie into the dead list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace garmenex
{
    public class Zombie : Character
    {
        bool isMovingToAttack;
        bool isMovingToPlayer;
        /// <summary>
        /// The target the current toVisitList was planned for. Setting it to null forces a new plan
        /// on the next call that cannot see its target.
        /// </summary>
        GameObject objectWayFoundTo;
        private int timeTexture;
        public int textureNumber; //which numbered sprite set of its kind it wears
        private int actualTexture;
        private int timeToDie;
        SoundEffect dieSound = TheGame.instance.Content.Load<SoundEffect>("Sounds/die");
        public Character objectToAttack;
        bool isCloseEnoughToAttack;
        /// <summary>
        /// Starts at 0, so the first strike can land on the first call made in range.
        /// </summary>
        private int timeLeftToAttack;

        private string zombieKind;
        /// <summary>
        /// Accumulates gameTime while the second waypoint is visible. A fresh plan sets it to 10,
        /// so the first visible lookahead skips at once instead of waiting for 0.5.
        /// </summary>
        float timeNextPointIsVisible;
        /// <summary>
        /// Update counts this down from 10 while isAbleToRotate is false, so facing is re-chosen
        /// once every 10 updates.
        /// </summary>
        float timeLeftToRotate = 10f;
        bool isAbleToRotate = true;
        Color toVisitColor;

        List<Vector2> toVisitList = new List<Vector2>();

        public Zombie(string kind, int number)
        {
            textureNumber = number;
            zombieKind = kind;
            hpLeft = 5;
            hpMax = 5;
            hpBar = new HpBar(this); 
                
            // The 0 before the number pads it to two digits, so number 3 loads the idle frame
            // whose name ends in _Zombie_03_Idle_01.
            texture = TheGame.instance.Content.Load<Texture2D>($"{zombieKind}/{zombieKind}{textureNumber}/Zombie_Idle/{zombieKind}_Zombie_0{textureNumber}_Idle_01");

            toVisitColor = new Color(TheGame.instance.random.Next(0, 255), TheGame.instance.random.Next(0, 255), TheGame.instance.random.Next(0, 255));
        }

        /// <summary>
        /// Uses the same nearest-target scan as the player, but with a 35-unit strike range. The
        /// range flag is only ever set here, and SetDirection clears it first, so outside attack
        /// mode it stays false.
        /// </summary>
        public Vector2 ToAttackMove(float gameTime)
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

            foreach (Civil civil in TheGame.instance.civils)
            {
                Vector2 objectDistanceVector = this.position - civil.position;
                if (objectDistanceVector.Length() < objectDistance)
                {
                    objectDistance = (this.position - civil.position).Length();
                    objectToAttack = civil;
                }
            }
            movementDirection = FindMovement(objectToAttack, gameTime);
            if (objectDistance < 35)
            {
                isCloseEnoughToAttack = true;
            }


            return movementDirection;
        }

        public Vector2 ToPlayerMove(float gameTime)
        {
            return FindMovement(TheGame.instance.player, gameTime);
        }

        /// <summary>
        /// Returns an unnormalized vector from the zombie's collision-box center to the target's
        /// center or to the current waypoint; SetDirection normalizes it.
        /// </summary>
        public Vector2 FindMovement(GameObject target, float gameTime)
        {
            Vector2 movementDirection;
            //if target sees the zombie and vice versa
            if (AI.NoSegmentCollision(this, target) && AI.NoSegmentCollision(target, this))
            {
                movementDirection = target.position + target.GetCollisionBoxCenter() - (position + GetCollisionBoxCenter());
                objectWayFoundTo = null;
                timeNextPointIsVisible = 10f;
            } else {
                // Replans when the path was made for another target, or when the last Move shifted
                // the zombie less than 0.1 units while it was marked as moving. Update stores
                // beforeMovePosition around Move for this check.
                if (this.objectWayFoundTo != target || ( (this.position - this.beforeMovePosition).Length() < 0.1f && this.isMoving)) //if its first visit or it got stuck
                {
                    // findWay drops the first entry of FindShortestPath's result, which is the end
                    // node, so the list starts at the node nearest the zombie; for example, a
                    // result of [E, S, A, E] becomes [S, A, E].
                    this.toVisitList = AI.findWay(TheGame.instance.graph, this, target);
                    this.objectWayFoundTo = target;
                    this.timeNextPointIsVisible = 10f;
                }

                // Lookahead: once the second waypoint has been visible both ways for more than 0.5
                // of accumulated gameTime, the first waypoint is dropped, so the zombie cuts the
                // corner instead of touching it.
                if (toVisitList.Count >= 2)
                {
                    GameObject toVisitNext = new GameObject();
                    toVisitNext.position = toVisitList[1];
                    toVisitNext.CollisionBoxLeftTop = this.CollisionBoxLeftTop - GetCollisionBoxCenter();
                    toVisitNext.CollisionBoxRightBottom = this.CollisionBoxRightBottom - GetCollisionBoxCenter();
                    if (AI.NoSegmentCollision(this, toVisitNext) && AI.NoSegmentCollision(toVisitNext, this))
                    {
                        this.timeNextPointIsVisible += gameTime;
                        if (timeNextPointIsVisible > 0.5f)
                        {
                            toVisitList.RemoveAt(0);
                            this.timeNextPointIsVisible = 0;
                        }
                    }
                }


                // A waypoint counts as reached when it is within 3 units of the collision-box
                // center.
                if ((this.position + GetCollisionBoxCenter() - toVisitList.First()).Length() < 3f)
                {
                    toVisitList.RemoveAt(0);
                    this.timeNextPointIsVisible = 0;
                }
                if (toVisitList.Count != 0)
                    movementDirection = toVisitList.First() - (this.position + GetCollisionBoxCenter());
                else
                {
                    // An emptied list clears objectWayFoundTo, so the next call that cannot see
                    // the target replans before First is used again.
                    this.objectWayFoundTo = null;
                    return Vector2.Zero;
                }
            }
            return movementDirection;
        }
        /// <summary>
        /// Movement comes from the mode chosen on an earlier call, and the player's command flags
        /// are read afterwards, so a new command takes effect one update later. Stop also clears
        /// objectWayFoundTo, so the next attack or defend order starts a fresh path.
        /// </summary>
        public Vector2 SetDirection(float gameTime)
        {
            Vector2 movementDirection = Vector2.Zero;
            //inputs
            isCloseEnoughToAttack = false;
            if (isDead == false)
            {
                if (TheGame.instance.soldiers.Count > 0 || TheGame.instance.civils.Count > 0)
                {
                    if (isMovingToAttack == true)
                    {
                        movementDirection = ToAttackMove(gameTime);
                    }
                    if (isMovingToPlayer == true)
                    {
                        if ((position - TheGame.instance.player.position).Length() > 25)
                        {
                            movementDirection = ToPlayerMove(gameTime);
                        }
                        else
                        {
                            movementDirection = Vector2.Zero;
                        }
                    }

                    if (TheGame.instance.player.ifAttackCommand == true)
                    {
                        this.isMovingToAttack = true;
                        this.isMovingToPlayer = false;
                    }
                    if (TheGame.instance.player.ifDefendCommand == true)
                    {
                        this.isMovingToAttack = false;
                        this.isMovingToPlayer = true;
                    }
                    if (TheGame.instance.player.ifStopCommand == true)
                    {
                        this.isMovingToPlayer = false;
                        this.isMovingToAttack = false;
                        this.objectWayFoundTo = null;
                    }
                }
            }

            //normalization
            if (movementDirection != Vector2.Zero)
            {
                movementDirection.Normalize();
            }
            //movement direction
            if (isCloseEnoughToAttack == true)
            {
                // Within strike range the zombie slows to 0.6 of its step; for example, a gameTime
                // of 0.02 gives a step of 0.012.
                movementDirection *= 0.6f;
            }
            if(isAbleToRotate)
            {
                if (movementDirection.X < 0)
                {
                    isTurnedRight = true;
                    isAbleToRotate = false;
                }
                else
                {
                    isTurnedRight = false;
                    isAbleToRotate = false;
                }
            }
            

            return movementDirection * gameTime;
        }
		
        /// <summary>
        /// A hit resets the counter to 10 and the same call lowers it to 9, so strikes come at most
        /// once every 10 calls while in range. The counter runs only while soldiers or civils exist
        /// and the zombie has hit points.
        /// </summary>
        public void Attack() {
            if (TheGame.instance.soldiers.Count > 0 || TheGame.instance.civils.Count > 0)
            {
                if (this.hpLeft > 0)
                {
                    if (isCloseEnoughToAttack == true && timeLeftToAttack <= 0)
                    {
                        objectToAttack.hpLeft--;
                        timeLeftToAttack = 10;
                    }
                    timeLeftToAttack--;
                }
            }

        }

        
        /// <summary>
        /// Idle frames run 00 to 14 and move frames 00 to 19 on a shared counter, with a new frame
        /// every second call. Death frames play only while hpLeft is exactly 0. timeToDie rises by
        /// two per call, so calls 1 to 16 show frames 00 to 15, and the 16th call, which reaches
        /// 32, removes the zombie from the character list.
        /// </summary>
        void ChooseTexture()
        {
            timeTexture--;
            if (hpLeft > 0)
            {
                if (isIdle)
                {
                    if (actualTexture >= 15) //numOfFrames
                    {
                        actualTexture = 0;
                    }
                    if (timeTexture <= 0)
                    {
                        texture = TheGame.instance.Content.Load<Texture2D>($"{zombieKind}/{zombieKind}{textureNumber}/Zombie_Idle/{zombieKind}_Zombie_0{textureNumber}_Idle_{string.Format("{0:00}", actualTexture++)}");
                        timeTexture = 2; // framesTillChange
                    }
                }
                if (isMoving)
                {
                    if (actualTexture >= 20) //numOfFrames
                    {
                        actualTexture = 0;
                    }
                    if (timeTexture <= 0)
                    {
                        texture = TheGame.instance.Content.Load<Texture2D>($"{zombieKind}/{zombieKind}{textureNumber}/Zombie_Move/{zombieKind}_Zombie_0{textureNumber}_Move2_{string.Format("{0:00}", actualTexture++)}");
                        timeTexture = 2; // framesTillChange
                    }
                }
            }
            if (hpLeft == 0)
            {
                if(timeToDie == 0)
                {
                    dieSound.Play(TheGame.instance.SoundVolume, 0f, 0f);
                }
                timeToDie++;
                texture = TheGame.instance.Content.Load<Texture2D>($"{zombieKind}/{zombieKind}{textureNumber}/Zombie_Dead/{zombieKind}_Zombie_0{textureNumber}_Dead_{string.Format("{0:00}", timeToDie++ / 2)}"); //numOfFrames
                if (timeToDie >= 32)
                {
                    TheGame.instance.characters.Remove(this);
                }
            }
        }

        public override void Update(float time)
        {

            ChooseTexture();

            
			//zombie cannot stand still in a place, has to rotate itself
			//it has 'timeLeftToRotate' timeout which blocks the redundant switches between states
			if(!isAbleToRotate)
			{
                timeLeftToRotate--;
				if (timeLeftToRotate <= 0)
				{
                    isAbleToRotate = true;
                    timeLeftToRotate = 10;
				}
			}


			//checking if lives
			if (isDead == true && timeToDie >= 32)
			{
                TheGame.instance.zombies.Remove(this);
                TheGame.instance.characters.Remove(this);
                TheGame.instance.deadObjects.Add(this);
                TheGame.instance.zombiesLost++;
            }
            if (isDead == false)
			{
                // Attack runs before SetDirection, so it uses the range flag and target from the
                // previous update.
                Attack();

                // The position before Move is saved so FindMovement can tell whether the zombie
                // got stuck.
                Vector2 beforePosition = this.position;
                Move(SetDirection(time));
                this.beforeMovePosition = beforePosition;
            }

			base.Update(time);
        }

        public override void Draw()
        {
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.End();
            base.Draw();
        }
    }
}
