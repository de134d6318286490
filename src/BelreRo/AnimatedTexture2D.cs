using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BelreRo
{
    /// <summary>
    /// Stores a Texture2D which you can play a animation from.
    /// </summary>
    public class AnimatedTexture2D
    {
        /// <summary>
        /// Frame count is capped at 30; the frame width still uses the count given.
        /// </summary>
        const int maxframes = 30;

        /// <summary>
        /// The number of frames.
        /// </summary>
        int numberofframes;
        
        public int FrameWidth
        {
            get
            {
                return width;
            }
        }
        /// <summary>
        /// The Texture2D.
        /// </summary>
        public Texture2D sprite;

        /// <summary>
        /// The Width of the Texture2D.
        /// </summary>
        public int Width
        {
            get
            {
                return sprite.Width;
            }
        }
        
        /// <summary>
        /// The Height of the Texture2D.
        /// </summary>
        public int Height
        {
            get
            {
                return sprite.Height;
            }
        }

        public int getframe
        {
            get { return curframe; }
        }

        public float getdelay
        {
            get { return delay; }
        }

        /// <summary>
        /// The Width of each Frame.
        /// </summary>
        int width;

        /// <summary>
        /// Is the Animation Playing and Updateing. Set to true to animate.
        /// </summary>
        public bool animate=true;
        
        int curframe;

        double lasttime;

        float delay;

        /// <summary>
        /// Loads a new Texture2D to animate.
        /// </summary>       
        public AnimatedTexture2D(Texture2D loadtexture, int numofframes, float framedelay)
        {
          
            sprite = loadtexture;
            // Frames sit side by side in one row, so a 600-pixel sheet with 6 frames gives
            // 100-pixel frames.
            width = loadtexture.Width / numofframes;
            numberofframes = numofframes;

            if (numberofframes > maxframes)
            {
                numberofframes = maxframes;
            }
                     
            delay = framedelay;
        }
        
        public void Pause()
        {
            // Toggles the animation rather than only stopping it.
            animate = !animate;
        }
        
        public void ChangeDelay(float newdelay)
        {
            delay = newdelay;

            // Delays below 80 ms are raised to 80.
            if (delay < 80)
            {
                delay = 80;
            }
        }

        /// <summary>
        /// Sets the Frame to make the animation freeze on that frame.
        /// </summary>
        public void SetFrame(int theframenum)
        {
            curframe = theframenum;
            // Clamps the frame into 0 to numberofframes - 1.
            if (curframe >= numberofframes)
            {
                curframe = numberofframes - 1;
            }
            if (curframe < 0)
            {
                curframe = 0;
            }
        }

        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void Draw(GameTime time, SpriteBatch spritebatch, Vector2 pos, Color col)
        {
            if (animate)
            {
                // Steps at most one frame per call, so a long gap between draws does not skip
                // frames.
                if (lasttime + delay <= time.TotalGameTime.TotalMilliseconds)
                {
                    lasttime = time.TotalGameTime.TotalMilliseconds;
                    curframe++;
                    if (curframe >= numberofframes)
                    {


                        curframe = 0;
                    }
                }
            }

            spritebatch.Draw(sprite, new Rectangle(Convert.ToInt32(pos.X), Convert.ToInt32(pos.Y), width, sprite.Height), new Rectangle(curframe * width, 0, width, sprite.Height), col);
        }

        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>       
        public void DrawFrame(byte renderframe, ref SpriteBatch spritebatch, Vector2 pos, Color col)
        {
            
            // Draws the given frame without advancing the animation; renderframe is not range
            // checked.
            spritebatch.Draw(sprite, new Rectangle(Convert.ToInt32(pos.X), Convert.ToInt32(pos.Y), width, sprite.Height), new Rectangle(renderframe * width, 0, width, sprite.Height), col);
        }

        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void DrawFrame(byte renderframe, ref SpriteBatch spritebatch, Vector2 pos, Color col, Vector2 center, float rotation)
        {
           
            spritebatch.Draw(sprite, new Rectangle(Convert.ToInt32(pos.X), Convert.ToInt32(pos.Y), width, sprite.Height), new Rectangle(renderframe * width, 0, width, sprite.Height), col, rotation, center, SpriteEffects.None, 0);
          
        }

        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void DrawFrame(byte renderframe, ref SpriteBatch spritebatch, Vector2 pos, Color col, float scale)
        {
            

            spritebatch.Draw(sprite, pos,  new Rectangle(renderframe * width, 0, width, sprite.Height), col, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
          
            
        }

        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void Draw(GameTime time, SpriteBatch spritebatch, Vector2 pos, Color col, Vector2 Scale)
        {
            if (animate)
            {
                if (lasttime + delay <= time.TotalGameTime.TotalMilliseconds)
                {
                    lasttime = time.TotalGameTime.TotalMilliseconds;
                    curframe++;
                    if (curframe >= numberofframes)
                    {


                        curframe = 0;
                    }
                }
            }
            
            spritebatch.Draw(sprite, new Rectangle(Convert.ToInt32(pos.X), Convert.ToInt32(pos.Y), Convert.ToInt32(width * Scale.X), Convert.ToInt32(sprite.Height * Scale.Y)), new Rectangle(curframe * width, 0, width, sprite.Height), col);
        }

        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void Draw(GameTime time, SpriteBatch spritebatch, Rectangle pos, Color col)
        {
            if (animate)
            {
                if (lasttime + delay <= time.TotalGameTime.TotalMilliseconds)
                {
                    lasttime = time.TotalGameTime.TotalMilliseconds;
                    curframe++;
                    if (curframe >= numberofframes)
                    {


                        curframe = 0;
                    }
                }
            }

            spritebatch.Draw(sprite, pos, new Rectangle(curframe * width, 0, width, sprite.Height), col);

        }
        
        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void Draw(GameTime time, SpriteBatch spritebatch, Vector2 pos, Color col, Vector2 Scale, float rotation, SpriteEffects se)
        {
            if (animate)
            {
                if (lasttime + delay <= time.TotalGameTime.TotalMilliseconds)
                {
                    lasttime = time.TotalGameTime.TotalMilliseconds;
                    curframe++;
                    if (curframe >= numberofframes)
                    {


                        curframe = 0;
                    }
                }
            }
            
             // Position is scaled as well as size, and the origin is the middle of one frame.
             spritebatch.Draw(sprite, new Rectangle(Convert.ToInt32(pos.X *Scale.X), Convert.ToInt32(pos.Y * Scale.Y), Convert.ToInt32(width * Scale.X), Convert.ToInt32(sprite.Height * Scale.Y)), new Rectangle(curframe * width, 0, width, sprite.Height), col, rotation, new Vector2(sprite.Width /(2 * numberofframes), sprite.Height / 2), se, 0);
                
        }
                
        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void Draw(GameTime time, SpriteBatch spritebatch, Vector2 pos, Color col, float Scale, float rotation, SpriteEffects se)
        {
            if (animate)
            {
                if (lasttime + delay <= time.TotalGameTime.TotalMilliseconds)
                {
                    lasttime = time.TotalGameTime.TotalMilliseconds;
                    curframe++;
                    if (curframe >= numberofframes)
                    {


                        curframe = 0;
                    }
                }
            }

              // Same as the overload above with a single uniform scale.
              spritebatch.Draw(sprite, new Rectangle(Convert.ToInt32(pos.X * Scale), Convert.ToInt32(pos.Y * Scale), Convert.ToInt32(FrameWidth * Scale), Convert.ToInt32(sprite.Height * Scale)), new Rectangle(curframe * width, 0, width, sprite.Height), col, rotation, new Vector2(sprite.Width / (2 * numberofframes), sprite.Height / 2), se, 0);
          
        }  

        /// <summary>
        /// Draws and Updates the Texture2D as a animated Frame.
        /// </summary>
        public void Draw(GameTime time, SpriteBatch spritebatch, Vector2 pos, Color col, float Scale,Vector2 Pivot, float rotation, SpriteEffects se)
        {
            if (animate)
            {
                if (lasttime + delay <= time.TotalGameTime.TotalMilliseconds)
                {
                    lasttime = time.TotalGameTime.TotalMilliseconds;
                    curframe++;
                    if (curframe >= numberofframes)
                    {


                        curframe = 0;
                    }
                }
            }
            
               // The caller supplies the pivot, and the position is not scaled.
               spritebatch.Draw(sprite, pos, new Rectangle(curframe * width, 0, width, sprite.Height), col, rotation, Pivot, Scale, se, 0);
          
        }  
    }
}
