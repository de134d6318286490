using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace EvsaVex
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        
        public GraphicsDeviceManager graphics;

        public GameEngineClass Engine;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            
            // Requests a 1280 by 720 back buffer.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            // The gamer services component must be registered before Guide or Gamer.SignedInGamers
            // are used by the engine.
            this.Components.Add(new GamerServicesComponent(this));
        }
        
        protected override void Initialize()
        {
            // The engine is built here rather than in the constructor, so it exists before
            // base.Initialize triggers LoadContent.
            Engine = new GameEngineClass(this);

            base.Initialize();
        }
        
        protected override void LoadContent()
        {
         
            Engine.LoadContent(Content);
           
        }
        
        protected override void UnloadContent()
        {
        }
        
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
                   
           // The engine runs every frame, including the frame on which Back was pressed, because
           // Exit only takes effect after this call.
           Engine.Update(gameTime);
             
            base.Update(gameTime);
        }
        
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clearing first gives the engine a fresh frame to draw over.
            GraphicsDevice.Clear(Color.CornflowerBlue);

            Engine.Draw(ref gameTime);
            
            base.Draw(gameTime);
          }
    }
}
