using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BelreRo;

namespace EvsaVex
{
    /// <summary>
    /// The player: a 50x90 box on the board that collects each tile it stands on.
    /// </summary>
    public class PlayerClass
    {
        /// <summary>
        /// Pixels moved per 16.6 ms frame.
        /// </summary>
        const float Speed = 5;

        /// <summary>
        /// Position on the board; DrawOffset turns it into a screen position.
        /// </summary>
        public Vector2 _Pos;

        /// <summary>
        /// Milliseconds left of each bonus: 0 doubles the speed, 1 makes the enemies harmless.
        /// </summary>
        public float[] BonussTime = new float[2];

        GameEngineClass Parent;
        AnimatedTexture2D Sprite;

        public PlayerClass(GameEngineClass TheParent, ContentManager Content)
        {
            Parent = TheParent;
            Sprite = new AnimatedTexture2D(Content.Load<Texture2D>("imgs\\game\\player"), 4, 150);
        }

        public Rectangle Bounds
        {
            get { return new Rectangle((int)_Pos.X, (int)_Pos.Y, 50, 90); }
        }

        /// <summary>
        /// Back to the level's start, with the bonuses off.
        /// </summary>
        public void Reset()
        {
            _Pos = Parent.StartLoc;
            BonussTime[0] = 0;
            BonussTime[1] = 0;
        }

        public void Setbonuss(byte id, int time)
        {
            BonussTime[id] = time;
            Parent.Hander_Sound.EffectSystem.Bubble.Play();
            Parent.Hander_Profile.SetSRumble(0.5f, 300);
        }

        public void Update(float dt)
        {
            GamePadState pad = Parent.Pad1;
            Vector2 move = pad.ThumbSticks.Left * new Vector2(1, -1);
            if (Parent.kb.IsKeyDown(Keys.Left) || pad.IsButtonDown(Buttons.DPadLeft))
            {
                move.X = -1;
            }
            if (Parent.kb.IsKeyDown(Keys.Right) || pad.IsButtonDown(Buttons.DPadRight))
            {
                move.X = 1;
            }
            if (Parent.kb.IsKeyDown(Keys.Up) || pad.IsButtonDown(Buttons.DPadUp))
            {
                move.Y = -1;
            }
            if (Parent.kb.IsKeyDown(Keys.Down) || pad.IsButtonDown(Buttons.DPadDown))
            {
                move.Y = 1;
            }
            float speed = BonussTime[0] > 0 ? Speed * 2 : Speed;
            _Pos += move * speed * dt / 16.6f;
            // The box stays within the board.
            _Pos = Vector2.Clamp(_Pos, Vector2.Zero, new Vector2(Parent._Max_Tile_Hoz * GameEngineClass.TileSize - 50, Parent._Max_Tile_Ver * GameEngineClass.TileSize - 90));

            BonussTime[0] -= dt;
            BonussTime[1] -= dt;

            Point tile = Parent.TileOf(_Pos + new Vector2(25, 45));
            Parent._Tiles[tile.X, tile.Y]._Collected = true;
        }

        public void Draw(ref SpriteBatch sb)
        {
            Sprite.Draw(Parent.GloableTime, sb, _Pos + Parent.DrawOffset, Color.White);
        }
    }
}
