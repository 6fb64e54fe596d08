using Microsoft.Xna.Framework.Graphics;

namespace garmenex
{
    /// <summary>
    /// Splat left by a bleeding character; it stays where it fell.
    /// </summary>
    public class Blood : GameObject
    {
        public Blood()
        {
            texture = TheGame.instance.Content.Load<Texture2D>("blood");
        }
    }
}
