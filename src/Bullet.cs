/*
 * Moves a shot in a straight line from its firing point to its aim point. On arrival it wounds at
 * most one living zombie or player, other than the shooter, whose texture box contains that point,
 * then removes itself from TheGame's bullet list. Update must run each frame with the elapsed
 * time.
 */
using Microsoft.Xna.Framework;

namespace garmenex
{
    /// <summary>
    /// Flies straight from whenShootPosition to toShootPosition and wounds the living zombie or
    /// player whose texture box holds that point, never its source.
    /// </summary>
    public class Bullet : GameObject
    {
        /// <summary>
        /// The shooter; a character equal to this is skipped in the hit test, so a bullet never
        /// wounds its own source.
        /// </summary>
        public ShootingObject source;
        public Vector2 toShootPosition;
        public Vector2 whenShootPosition;

        public Bullet(Vector2 position)
        {
            this.position = position;
            // Units per second; at a time of 1/60 a bullet covers 15 per Update.
            movementSpeed = 900;
        }

        public override void Update(float time)
        {
            Vector2 way = toShootPosition - whenShootPosition;
            // Steps on while this frame's move still ends short of the aim point. A zero-length
            // way fails this test, so it never reaches Normalize.
            if ((position - whenShootPosition).Length() + movementSpeed * time < way.Length())
            {
                position += Vector2.Normalize(way) * movementSpeed * time;
                base.Update(time);
                return;
            }
            // Snapping to the aim point means hits are tested at exactly toShootPosition, not
            // along the path.
            position = toShootPosition;
            foreach (Character character in TheGame.instance.characters)
            {
                Vector2 leftTop = character.position + Character.TextureBoxLeftTop;
                Vector2 rightBottom = character.position + Character.TextureBoxRightBottom;
                if ((character is Zombie || character is Player) && character != source && !character.isDead &&
                    position.X >= leftTop.X && position.X <= rightBottom.X && position.Y >= leftTop.Y && position.Y <= rightBottom.Y)
                {
                    character.Damage();
                    character.wasHit = true;
                    if (character.hpLeft <= 0)
                    {
                        character.isDead = true;
                    }
                    // Stops at the first match, so overlapping characters take only one wound per
                    // bullet.
                    break;
                }
            }
            TheGame.instance.bullets.Remove(this);
        }
    }
}
