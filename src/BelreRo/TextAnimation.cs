/*
 * Splits a string into one unit per character, each holding its centre's offset from a start
 * position and its own rotation, scale and colour, so letters can be transformed separately; all
 * measuring happens once in the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelreRo
{
    /// <summary>
    /// Coverts Text to per-character animation units.
    /// </summary>
    public class TextAnimation
    {
        public struct TextAnimationUnit
        {
            char _T;
            public Vector2 _Pos_Off_Set;
            public float _Rot;
            public Vector2 center;
            public float Scale;
            public Color Colour;

            public TextAnimationUnit(char text, Vector2 offset, Vector2 cent)
            {
                _T = text;
                _Pos_Off_Set = offset;
                _Rot = 0;
                center = cent;
                Scale = 1;
                Colour = Color.White;
            }
        }
       public string _Text;
       public SpriteFont Font;
       public Vector2 _Pos;

       public TextAnimationUnit[] _Text_Animation;

        public TextAnimation(SpriteFont GameFont, string text, Vector2 StartPos)
        {
            
            _Pos = StartPos;
            _Text = text;
             Font = GameFont;
           

            _Text_Animation = new TextAnimationUnit[text.Length];

            for (int i = 0; i < text.Length; i++)
            {
                // Offset X is the width of the preceding characters plus half this one's size,
                // which marks its centre: with A 10 and B 12 wide and both 20 high, "AB" gives B
                // an offset of (16, 10) and a center of (6, 10).
                _Text_Animation[i] = new TextAnimationUnit(text[i], new Vector2(Font.MeasureString(text.Substring(0, i)).X, 0) + (Font.MeasureString(text[i].ToString()) / 2), Font.MeasureString(text[i].ToString()) / 2);
            }
        }
    }
}
