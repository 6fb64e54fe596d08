using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    /// <summary>
    /// Fixed gun, 40 by 40, that looks and fires from its centre. It never moves, and its box
    /// blocks characters like a building's.
    /// </summary>
    public class Turret : ShootingObject
    {
        Texture2D exclamationMark = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/!!");

        public Turret()
        {
            hpLeft = 10;
            hpMax = 10;
            texture = TheGame.instance.Content.Load<Texture2D>("Turret/Turret_01");
            CollisionBoxLeftTop = Vector2.Zero;
            CollisionBoxRightBottom = GetSize();
            hpBar = new HpBar(this);
        }

        public override void Draw()
        {
            base.Draw();
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.Draw(exclamationMark, GetCenter() - new Vector2(12, 66), Color.White * exclamationMarkAlpha);
            TheGame.instance.spriteBatch.End();
        }
    }
}
