/*
 * Adds targeting and firing to Character for soldiers and turrets. Every Update picks a target in
 * range with chooseZombieToShot. Once the reload counter is at zero and the player is alive, it
 * shows an exclamation mark for 10 updates before Shoot spawns a bullet. Shoot also restarts the
 * reload and a 16-update shooting pose, which Update uses to clear isMoving and isIdle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    public class ShootingObject : Character
    {
        /// <summary>
        /// Reload time in updates; timeToShotTemp is the running counter, lowered by one per update
        /// while positive, and firing is considered only when it is exactly 0.
        /// </summary>
        public float timeToShot;
        public float timeToShotTemp;
        public bool isShooting;
        public bool targetFeet;
        public bool canShootFeet;
        public Character zombieToAttack;
        public Vector2 closestZombiePosition;
        public float timeLeftShootingAnimation = 16;
        public float closest = 4000;
        public Microsoft.Xna.Framework.Audio.SoundEffect reloadSound = TheGame.instance.Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/reload");
        public bool wasZombieChosen;
        public float exclamationMarkAlpha;
        /// <summary>
        /// Counts down the warning updates before a shot; exclamationMarkAlpha is 1 only during
        /// that first warning.
        /// </summary>
        public float timeExclamationMarkShown = 10;
        public bool isAbleToShowExclamationMark = true;

        /// <summary>
        /// Requires zombieToAttack to be set. It aims at the target's texture-box center, or at its
        /// collision-box center when targetFeet is set. Turrets fire from 22 units along the aim
        /// line beyond an eye at (20,20), and soldiers from a muzzle at y 56, with x 30 when turned
        /// right and 70 otherwise. Other types keep the bullet created at (0,0).
        /// </summary>
        public void Shoot()
        {
            Bullet bullet = new Bullet(new Vector2(0,0));
            TheGame.instance.Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/shoot_3").Play(TheGame.instance.SoundVolume, 0, 0);

            Vector2 zombiePosition = zombieToAttack.position + zombieToAttack.GetTextureBoxCenter();
            if (targetFeet)
            {
                zombiePosition = zombieToAttack.position + zombieToAttack.GetCollisionBoxCenter();
            }
            

            if (this is Turret)
            {
                Vector2 eyeOffset = new Vector2(20, 20);
                Vector2 eye = position + eyeOffset;
                Vector2 direction = zombiePosition - eye;
                direction.Normalize();
                // Example: a target straight right of the eye gives direction (1,0) and a bullet
                // at eye + (22,0).
                bullet = new Bullet(eye + direction * 22);
            }
            if (this is Soldier)
            {
                Vector2 muzzleOffset = new Vector2(isTurnedRight ? 30 : 70, 56);
                bullet = new Bullet(position + muzzleOffset);
            }


            bullet.source = this;
            bullet.SetTexture(TheGame.instance.Content.Load<Texture2D>("bullet"));
            bullet.toShootPosition = zombiePosition;
            bullet.whenShootPosition = bullet.position;
            TheGame.instance.bullets.Add(bullet);
            timeToShotTemp = timeToShot;
            timeLeftShootingAnimation = 16;
        }

        /// <summary>
        /// Sight range is 300 for soldiers and unlimited for turrets; any other type keeps 0 and
        /// never gets a target. A live zombie or the player that is seen, or reachable by feet
        /// shots, replaces the pick only when closer than half the current closest. Example:
        /// zombies at 200 then 120 keep the first, since 120 is not under 100, but one at 90 wins.
        /// </summary>
        public void chooseZombieToShot()
        {
            zombieToAttack = null;
            float maxDistance = 0f;

            if (this is Soldier)
            {
                // zasięg widzenia
                maxDistance = 300f;
            }
            if (this is Turret)
            {
                // zasięg widzenia
                maxDistance = float.PositiveInfinity;
            }

            bool isLooking;

            closest = float.PositiveInfinity;

            foreach (Zombie zombie in TheGame.instance.zombies)
            {
                if (!zombie.isDead)
                {
                    float distance = (position - zombie.position).Length();
                    isLooking = AI.NoSegmentCollision(this, zombie);

                    if (isLooking || canShootFeet)
                    {
                        if (distance < maxDistance && distance < closest/2)
                        {
                            zombieToAttack = zombie;
                            closest = distance;
                            targetFeet = !isLooking;
                        }
                    }
                }

                // The player is tested inside the loop once per zombie, under the same
                // half-distance rule.
                isLooking = AI.NoSegmentCollision(this, TheGame.instance.player);

                if (isLooking || canShootFeet)
                {
                    if ((position - TheGame.instance.player.position).Length() < maxDistance)
                    {
                        if ((position - TheGame.instance.player.position).Length() < closest/2)
                        {
                            zombieToAttack = TheGame.instance.player;
                            closest = (position - TheGame.instance.player.position).Length();
                            targetFeet = !isLooking;
                        }
                    }
                }
            }

            // With no zombies the loop never runs, so the player is tested once here against an
            // infinite closest.
            if (TheGame.instance.zombies.Count == 0)
            {
                isLooking = AI.NoSegmentCollision(this, TheGame.instance.player);

                if (isLooking || canShootFeet)
                {
                    if ((position - TheGame.instance.player.position).Length() < maxDistance)
                    {
                        if ((position - TheGame.instance.player.position).Length() < closest / 2)
                        {
                            zombieToAttack = TheGame.instance.player;
                            targetFeet = !isLooking;
                        }
                    }
                }
            }
            if (!wasZombieChosen)
            {
                wasZombieChosen = true;
                isAimingInZombie = true;
                closest = 3500;
            }

            if (zombieToAttack != null)
            {
                bool lookingAtZombie = AI.NoSegmentCollision(this, zombieToAttack);

                // Aiming is dropped when the target is hidden and feet shots are off, farther than
                // 800, or at exactly 0 hp; the next call sets it again.
                if (!lookingAtZombie && !canShootFeet || (position - zombieToAttack.position).Length() > 800 || zombieToAttack.hpLeft == 0)
                {
                    wasZombieChosen = false;
                    isAimingInZombie = false;
                }
            }

        }

        /// <summary>
        /// Target choice runs first so the checks below see the current pick. While a live,
        /// reachable target exists the warning counter falls and the shot fires at 0. Because the
        /// counter is not reset after a shot, later shots at a still-valid target follow every
        /// timeToShot updates with the mark hidden. Losing the target restores the 10-update
        /// warning.
        /// </summary>
        public override void Update(float time)
        {
            chooseZombieToShot();
            timeLeftShootingAnimation--;

            if (timeToShotTemp == 0f && !TheGame.instance.player.isDead)
            {
                bool showedExclamationMarks = false;
                if (zombieToAttack != null)
                {
                    if (AI.NoSegmentCollision(this, zombieToAttack) || canShootFeet)
                    {
                        if (zombieToAttack.hpLeft > 0){
                            timeExclamationMarkShown--;

                            if(isAbleToShowExclamationMark){
                                exclamationMarkAlpha = 1;
                            }
                            else
                            {
                                exclamationMarkAlpha = 0;
                            }

                            if(timeExclamationMarkShown <= 0)
                            {
                                Shoot();
                                isAbleToShowExclamationMark = false;
                                // Shoot already set this; the decrement below runs in this same
                                // update, so the next shot comes timeToShot updates later.
                                timeToShotTemp = timeToShot;
                            }
                        }
                        else
                        {
                            showedExclamationMarks = true;
                        }
                    }
                    else
                    {
                        showedExclamationMarks = true;
                    }
                }
                else
                {
                    showedExclamationMarks = true;
                }
                if(showedExclamationMarks)
                {
                    timeExclamationMarkShown = 10;
                    exclamationMarkAlpha = 0;
                    isAbleToShowExclamationMark = true;
                }
            }
            if (timeToShotTemp > 0f)
            {
                timeToShotTemp--;
            }
            // The pose needs timeDisplayed above 20. Clearing isMoving and isIdle after Move set
            // them makes Soldier's ChooseTexture pick attack frames on the next update.
            if (timeLeftShootingAnimation > 0 && timeDisplayed > 20)
            {
                isShooting = true;
                isMoving = false;
                isIdle = false;
            }
            else
            {
                isShooting = false;
            }
            
            base.Update(time);      
        }
    }
}
