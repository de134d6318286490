using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BelreRo;

namespace EvsaVex
{
    /// <summary>
    /// An enemy: a 50x50 box that moves over the board and turns back at its edges. Id 1 goes
    /// across, 2 up and down, 3 on the diagonal. Touching the player sends the player back to the
    /// start.
    /// </summary>
    public class EnimyClass
    {
        /// <summary>
        /// Pixels moved per 16.6 ms frame.
        /// </summary>
        const float Speed = 3;

        public byte _Id;
        public Vector2 _Pos;
        Vector2 Vel;

        GameEngineClass Parent;
        AnimatedTexture2D Sprite;

        public EnimyClass(GameEngineClass TheParent, byte theid, ContentManager Content)
        {
            Parent = TheParent;
            _Id = theid;
            Sprite = new AnimatedTexture2D(Content.Load<Texture2D>("imgs\\game\\enemy" + theid), 4, 150);
        }

        public Rectangle Bounds
        {
            get { return new Rectangle((int)_Pos.X, (int)_Pos.Y, 50, 50); }
        }

        public void Reset(ref Vector2 start)
        {
            _Pos = start;
            Vel = new Vector2(_Id == 2 ? 0 : Speed, _Id == 1 ? 0 : Speed);
        }

        public void Update(float dt)
        {
            _Pos += Vel * dt / 16.6f;
            Vector2 max = new Vector2(Parent._Max_Tile_Hoz * GameEngineClass.TileSize - 50, Parent._Max_Tile_Ver * GameEngineClass.TileSize - 50);
            if (_Pos.X < 0 || _Pos.X > max.X)
            {
                Vel.X = -Vel.X;
            }
            if (_Pos.Y < 0 || _Pos.Y > max.Y)
            {
                Vel.Y = -Vel.Y;
            }
            _Pos = Vector2.Clamp(_Pos, Vector2.Zero, max);

            // While the player has bonus 1 the enemies are harmless.
            if (Parent.PlayerOne.BonussTime[1] <= 0 && Bounds.Intersects(Parent.PlayerOne.Bounds))
            {
                Parent.PlayerOne.Reset();
                Parent.Hander_Profile.SetLRumble(1, 500);
            }
        }

        public void Draw(ref SpriteBatch sb)
        {
            Color colour = Parent.PlayerOne.BonussTime[1] > 0 ? Color.White * 0.4f : Color.White;
            Sprite.Draw(Parent.GloableTime, sb, _Pos + Parent.DrawOffset, colour);
        }
    }
}
