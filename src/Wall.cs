/*
 * A straight run of wall tiles spaced every 40 pixels along X or Y, covered by one collision box.
 * The constructor loads the texture before computing the box, because GetSize reads both texture
 * and howLong. Draw opens and closes its own SpriteBatch, so it cannot be called inside another
 * Begin/End pair.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    public class Wall : GameObject
    {
        public bool ifX;
        public float length;
        public float act;
        public int howLong;
        public bool ifCheckBox;
        public Wall(bool ifX, float x, float y, float length)
        {
            this.ifX = ifX;
            position.X = x;
            position.Y = y;
            this.length = length;
            // howLong ends up as the offset of the last tile, the largest multiple of 40 below
            // length. For example, length 100 runs i = 0, 40, 80 and gives 80, while length 0 or
            // less leaves it at 0.
            for (int i=0; i < length; i += 40)
            {
                howLong = i;
            }
            // Walls placed at the coordinates 0, 1240 or 680 get the shadowed tile and a right
            // edge 36 short of the run's size; all other walls get the plain tile and a right edge
            // 2 past it.
            if (x == 0 || y == 0 || x == 1240 || y == 680)
            {
                this.texture = TheGame.instance.Content.Load<Texture2D>("Buildings/Tile_Wall_01");
                CollisionBoxRightBottom = GetSize() - new Vector2(18, 0) * 2;
            }
            else
            {
                this.texture = TheGame.instance.Content.Load<Texture2D>("Buildings/Tile_Wall_NoShadow_01");
                CollisionBoxRightBottom = GetSize() + new Vector2(2, 0);
                    
            }

            CollisionBoxLeftTop = new Vector2(-3, 4) * 2;
        }
        public override void Draw()
        {
            TheGame.instance.spriteBatch.Begin(SpriteSortMode.FrontToBack,
                    BlendState.AlphaBlend,
                    SamplerState.PointClamp,
                    DepthStencilState.Default,
                    RasterizerState.CullCounterClockwise);

            if (TheGame.instance.isGame || TheGame.instance.isTutorial)
            {
                if (this.ifCheckBox == true)
                {
                    TheGame.instance.spriteBatch.Draw(TheGame.instance.Content.Load<Texture2D>("Buildings/Tile_Wall_01"), position, null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                }
                if (this.ifX == true)
                {
                    for (int i = 0; i < length; i += 40)
                    {
                        TheGame.instance.spriteBatch.Draw(texture, position + new Vector2(i, 0), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    for (int i = 0; i < length; i += 40)
                    {
                        TheGame.instance.spriteBatch.Draw(texture, position + new Vector2(0, i), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    }
                }
            }
            TheGame.instance.spriteBatch.End();
        }
        /// <summary>
        /// Size of the whole run: one tile plus howLong along the wall's axis, so a horizontal wall
        /// of length 100 is texture.Width + 80 wide.
        /// </summary>
        public override Vector2 GetSize()
        {
            float x; float y;
            if (ifX)
            {
                x = texture.Width + this.howLong;
                y = texture.Height;
            }
            else
            {
                x = texture.Width ;
                y = texture.Height + this.howLong;
            }
            return new Vector2(x, y);
        }
        
    }
}
