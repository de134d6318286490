using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EvsaVex
{
    /// <summary>
    /// Shows one message box, a title and its lines, over everything for a few seconds or until A
    /// or Enter.
    /// </summary>
    public class MessageHandlerClass
    {
        /// <summary>
        /// How long a message stays, in milliseconds.
        /// </summary>
        const float ShowTime = 3000;

        GameEngineClass Parent;
        Texture2D Box;
        public string Title;
        public string[] Lines;
        float TimeLeft = 0;

        public MessageHandlerClass(GameEngineClass theparent)
        {
            Parent = theparent;
        }

        public void LoadContent(ContentManager Content)
        {
            Box = Content.Load<Texture2D>("imgs\\gui\\msgbox");
        }

        public void NewMsg(string title, params string[] lines)
        {
            Title = title;
            Lines = lines;
            TimeLeft = ShowTime;
            Parent.Hander_Sound.EffectSystem.Ui_Error.Play();
        }

        /// <summary>
        /// Returns whether a message was up this frame; while one is, the screens below it take no
        /// input.
        /// </summary>
        public bool Update(float dt)
        {
            if (TimeLeft <= 0)
            {
                return false;
            }
            TimeLeft -= dt;
            if (Parent.Pressed(Keys.Enter) || Parent.Pressed(Buttons.A))
            {
                TimeLeft = 0;
            }
            return true;
        }

        public void Draw(ref SpriteBatch sb)
        {
            if (TimeLeft <= 0)
            {
                return;
            }
            Vector2 pos = new Vector2(320, 250);
            sb.Draw(Box, pos, Color.White);
            sb.DrawString(Parent.Hander_Font.DebugFontLarge, Title, pos + new Vector2(20, 15), Color.Yellow);
            for (int i = 0; i < Lines.Length; i++)
            {
                sb.DrawString(Parent.Hander_Font.DebugFontLarge, Lines[i], pos + new Vector2(20, 80 + 45 * i), Color.White);
            }
        }
    }
}
