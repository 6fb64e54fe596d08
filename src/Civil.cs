using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    /// <summary>
    /// Townsperson who stands where the level puts it and rises as a zombie on death.
    /// </summary>
    public class Civil : Character
    {
        public Civil()
        {
            hpLeft = 3;
            hpMax = 3;
            texture = TheGame.instance.Content.Load<Texture2D>("Civil/Civil1/Idle/Civil01_Idle_00");
            hpBar = new HpBar(this);
        }

        public override void Update(float time)
        {
            // Death gives 100 points and swaps the civil for a zombie at the same spot.
            if (hpLeft <= 0)
            {
                TheGame.instance.levelScore += 100;
                TheGame.instance.civils.Remove(this);
                RiseAsZombie("Civil");
            }

            base.Update(time);
        }
    }
}
