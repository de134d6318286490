/*
 * A falling bonus pickup: each Update moves it down and tests its texture box against a 50 by 90
 * box at the player's position plus DrawOffset; on overlap it calls Setbonuss with its id and
 * 10000 and clears Alive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvsaVex
{
    public class bonusClass
    {
        public Vector2 Pos;
        private byte Id;
        private GameEngineClass Parent;
        public bool Alive = true;

        public bonusClass(Vector2 thepos, byte theid,GameEngineClass TheParent)
        {
            Pos = thepos;
            Id = theid;
            Parent = TheParent;
        }

        public void Update(float dt)
        {
            // Speed scales with dt, so a dt of 16.6 moves it 2 pixels down.
            Pos = Pos +(new Vector2(0, 2) * dt * (1/16.6f)); 
            if (new Rectangle((int)Pos.X, (int)Pos.Y, Parent.Texture_bonuss[Id].Width, Parent.Texture_bonuss[Id].Height).Intersects(new Rectangle((int)(Parent.PlayerOne._Pos.X +Parent.DrawOffset.X), (int)(Parent.PlayerOne._Pos.Y + Parent.DrawOffset.Y),50,90)))
            {
                Parent.PlayerOne.Setbonuss(Id,10000);
                Alive = false;
            }
        }

        public void Draw(ref SpriteBatch sb)
        {
            sb.Draw(Parent.Texture_bonuss[Id], Pos, Color.White);
        }
    }
}
