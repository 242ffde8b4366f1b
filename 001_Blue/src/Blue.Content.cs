/*
 * A basic drawable that other game objects extend: it draws a region of a texture with position,
 * offset, tint, scale, rotation and flip, and its Update and Dispose hooks do nothing until a
 * subclass overrides them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Blue
{
    class Sprite
    {
        public Vector2 Position, DrawOffset;
        /// <summary>
        /// The initializer reads Engine.Spritesheet when the sprite is constructed, so a sprite
        /// created before LoadContent sets it holds null.
        /// </summary>
        public Texture2D Tex = Engine.Spritesheet;
        public Rectangle SourceRec;
        public Color Color = Color.White;
        public Vector2 Scale = Vector2.One;
        public SpriteEffects Effects;
        public Vector2 Origin;
        public float Rotation;

        public virtual void Update() { }

        public virtual void Draw(SpriteBatch sb)
        {
            var pos = Position + DrawOffset;
            // The cast truncates toward zero, which snaps drawing to whole pixels: 12.7 becomes 12
            // and -3.4 becomes -3.
            pos = new Vector2((int)pos.X, (int)pos.Y);
            
            sb.Draw(Tex, pos, SourceRec, Color, Rotation, Origin, Scale, Effects, 1f);
        }

        public virtual void Dispose() { }
    }
}
