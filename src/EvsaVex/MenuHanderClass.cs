using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BelreRo;

namespace EvsaVex
{
    /// <summary>
    /// A list of menu items, one TextAnimation each, with a selection that the keys, the D-pad and
    /// the stick move and that A or Enter chooses.
    /// </summary>
    public class MenuHanderClass
    {
        public delegate void ButtonPressed(string name);

        public delegate void MenuCleared();

        /// <summary>
        /// Raised with the chosen item's name in lower case.
        /// </summary>
        public event ButtonPressed OnButtonPressed;

        /// <summary>
        /// Raised when the items given to Clear_Buttons are gone.
        /// </summary>
        public event MenuCleared ClearedMenu;

        public List<TextAnimation> TextAni = new List<TextAnimation>();

        public AnimationEngine AniEngine = new AnimationEngine();

        public int Current_Option = 0;

        /// <summary>
        /// Items added without a position stack this far apart under the first one.
        /// </summary>
        const float ItemSpacing = 60;

        GameEngineClass Parent;
        Vector2 FirstPos;
        SpriteFont Font;

        bool Clearing = false;
        /// <summary>
        /// How many items at the front of TextAni go when ClearTime runs out.
        /// </summary>
        int ClearCount = 0;
        float ClearTime = 0;

        public MenuHanderClass(GameEngineClass theparent, Vector2 position)
        {
            Parent = theparent;
            FirstPos = position;
        }

        public void LoadContent(ContentManager Content)
        {
            Font = Content.Load<SpriteFont>("fonts\\kootenaylarge");
        }

        public void Add_Menu_Item(string name)
        {
            Add_Menu_Item(name, FirstPos + new Vector2(0, ItemSpacing * (TextAni.Count - ClearCount)));
        }

        /// <summary>
        /// New items start at scale 0. While old items are clearing, OnMenuCleared grows them;
        /// otherwise they grow in over one second at once.
        /// </summary>
        public void Add_Menu_Item(string name, Vector2 position)
        {
            TextAnimation item = new TextAnimation(Font, name, position);
            for (int i = 0; i < item._Text_Animation.Length; i++)
            {
                item._Text_Animation[i].Scale = 0;
            }
            if (!Clearing)
            {
                AniEngine.Add(new BelreRo.Modifyers.ModifyerScale(item, 1, 0, 1000, ModifyerEffects.None));
            }
            TextAni.Add(item);
        }

        public void Clear()
        {
            TextAni.Clear();
            AniEngine.ClearAllMods();
            Clearing = false;
            ClearCount = 0;
            Current_Option = 0;
        }

        /// <summary>
        /// The items there now go after ms milliseconds; the first item added after them is then
        /// selected and ClearedMenu is raised.
        /// </summary>
        public void Clear_Buttons(int ms)
        {
            Clearing = true;
            ClearCount = TextAni.Count;
            ClearTime = ms;
        }

        public void Update(KeyboardState kb, KeyboardState lastkb, float dt)
        {
            AniEngine.Update(dt);

            if (Clearing)
            {
                ClearTime -= dt;
                if (ClearTime <= 0)
                {
                    TextAni.RemoveRange(0, ClearCount);
                    Clearing = false;
                    ClearCount = 0;
                    Current_Option = 0;
                    if (ClearedMenu != null)
                    {
                        ClearedMenu();
                    }
                }
                // The items going away take no input.
                return;
            }

            if (TextAni.Count == 0)
            {
                return;
            }

            System.Func<Keys, Buttons, bool> pressed = (key, button) => (kb.IsKeyDown(key) && lastkb.IsKeyUp(key)) || Parent.Pressed(button);

            int move = 0;
            if (pressed(Keys.Up, Buttons.DPadUp) || pressed(Keys.Left, Buttons.DPadLeft) || Parent.Pressed(Buttons.LeftThumbstickUp) || Parent.Pressed(Buttons.LeftThumbstickLeft))
            {
                move = -1;
            }
            else if (pressed(Keys.Down, Buttons.DPadDown) || pressed(Keys.Right, Buttons.DPadRight) || Parent.Pressed(Buttons.LeftThumbstickDown) || Parent.Pressed(Buttons.LeftThumbstickRight))
            {
                move = 1;
            }
            if (move != 0)
            {
                // The selection wraps from the last item to the first and back.
                Current_Option = (Current_Option + move + TextAni.Count) % TextAni.Count;
                Parent.Hander_Sound.EffectSystem.Ui_Move.Play();
            }

            if (pressed(Keys.Enter, Buttons.A))
            {
                Parent.Hander_Sound.EffectSystem.MenuForward.Play();
                if (OnButtonPressed != null)
                {
                    OnButtonPressed(TextAni[Current_Option]._Text.ToLower());
                }
            }
        }

        /// <summary>
        /// Draws each item character by character from its animation units; the selected item is
        /// yellow.
        /// </summary>
        public void Draw(ref SpriteBatch sb)
        {
            for (int look = 0; look < TextAni.Count; look++)
            {
                TextAnimation item = TextAni[look];
                for (int i = 0; i < item._Text_Animation.Length; i++)
                {
                    TextAnimation.TextAnimationUnit unit = item._Text_Animation[i];
                    Color colour = look == Current_Option ? Color.Yellow : unit.Colour;
                    sb.DrawString(item.Font, item._Text[i].ToString(), item._Pos + unit._Pos_Off_Set, colour, unit._Rot, unit.center, unit.Scale, SpriteEffects.None, 0);
                }
            }
        }
    }
}
