using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    /// <summary>
    /// Base of everything in the level. Both collision box corners are offsets from position.
    /// </summary>
    public class GameObject
    {
        public Vector2 position;
        public Texture2D texture;
        public string texturePath;
        public Vector2 CollisionBoxLeftTop;
        public Vector2 CollisionBoxRightBottom;
        public float rotation;
        public float scale = 1;
        public float movementSpeed;
        public float movementSpeedMax;
        /// <summary>
        /// Number of updates since the object was made.
        /// </summary>
        public int timeDisplayed;

        public Vector2 GetCollisionBoxCenter()
        {
            return (CollisionBoxLeftTop + CollisionBoxRightBottom) / 2;
        }

        public Vector2 GetCenter()
        {
            return position + GetSize() / 2;
        }

        public void SetTexture(Texture2D texture)
        {
            this.texture = texture;
        }

        public virtual Vector2 GetSize()
        {
            return new Vector2(texture.Width, texture.Height);
        }

        public virtual void Update(float time)
        {
            timeDisplayed++;
        }

        public virtual void Draw()
        {
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.Draw(texture, position, null, Color.White, rotation, Vector2.Zero, scale, SpriteEffects.None, 0f);
            TheGame.instance.spriteBatch.End();
        }

        /// <summary>
        /// The bottom of the sprite; the level draws lower bases later, in front.
        /// </summary>
        public virtual float GetDrawBaseHeight()
        {
            return position.Y + GetSize().Y;
        }
    }
}
