/*
 * Draws a health bar above one character. Each Update moves the bar to a fixed offset from the
 * character's center and copies its current and maximum hit points. Draw scales the bar texture to
 * the remaining share, but only while the game or tutorial runs. Soldiers and civils get one bar
 * texture; every other character gets the second one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    public class HpBar : GameObject
    {
        int hpMax;
        int hpLeft;
        Character character;
        Texture2D textureBase;
        Texture2D textureBar;
        bool isAbleToDraw;

        public HpBar(Character character)
        {
            this.character = character;
            textureBase = TheGame.instance.Content.Load<Texture2D>("Interface/HealthBar/HealthBar_Base");
            if (character is Soldier || character is Civil)
            {
                textureBar = TheGame.instance.Content.Load<Texture2D>("Interface/HealthBar/HealthBar_Bar");
            }
            else
            {
                textureBar = TheGame.instance.Content.Load<Texture2D>("Interface/HealthBar/HealthBar_BarFriendly");
            }
            hpMax = character.hpMax;
            hpLeft = character.hpLeft;
        }

        public override void Update(float time)
        {
            // This is measured before the bar is moved below, so it compares the bar's position
            // from the previous update with the character's position.
            if ((this.position - character.position).Length() > 50)
            {
                isAbleToDraw = false;
            }
            else
            {
                isAbleToDraw = true;
            }
            this.position.X = character.GetCenter().X - 22;
            this.position.Y = character.GetCenter().Y - 34;
            this.hpMax = character.hpMax;
            this.hpLeft = character.hpLeft;

            base.Update(time);
        }

        public override void Draw()
        {
            TheGame.instance.spriteBatch.Begin();
            if (TheGame.instance.isGame || TheGame.instance.isTutorial)
            {
                if (character.hpLeft > 0 && isAbleToDraw)
                {
                    TheGame.instance.spriteBatch.Draw(textureBase, this.position, Color.White);
                    // Horizontal scale that makes the bar 40 pixels wide at full health. With
                    // hpMax 5, hpLeft 3 and a 20-pixel texture, 1/5*3/20*40 = 1.2, which draws 24
                    // pixels.
                    float widthOfBarDisplayed = 1.0f / hpMax * hpLeft / textureBar.Width * 40;
                    TheGame.instance.spriteBatch.Draw(textureBar, new Vector2(this.position.X + 2, this.position.Y + 2), null, Color.White, 0, Vector2.Zero, new Vector2(widthOfBarDisplayed, 1), SpriteEffects.None, 0);
                }
            }
            TheGame.instance.spriteBatch.End();
        }
    }
}
