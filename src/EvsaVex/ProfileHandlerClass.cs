/*
 * Tracks whether a gamer profile is signed in on the chosen controller, and drives controller
 * vibration. Update waits until a second of game time has passed, then ages the rumble timers
 * through CheckRumbe. It then compares the current sign-in state with the last one it saw, raising
 * SignedIn or SignedOut on a change and opening the sign-in guide while nobody is signed in. The
 * rumble setters and CheckRumbe share per-motor amounts, timers and lock flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace EvsaVex
{
    public class ProfileHandlerClass
    {
        /// <summary>
        /// How Much Rumble on Controller.
        /// </summary>
        public float RumbleLevel = 10;

        public bool HaveControler = false;

        public PlayerIndex Controler;

        /// <summary>
        /// Set when a sign-in prompt is due; Update shows the guide while it is still set, and
        /// SignPlayerIn sets it.
        /// </summary>
        bool SignInRequest = false;

      

        public delegate void SignOut();

        public delegate void SignIn();

        public SignOut SignedOut;

        public SignIn SignedIn;

        Game1 parent;


        /// <summary>
        /// The sign-in state Update last reported, compared against IsSigedIn to detect sign-in and
        /// sign-out.
        /// </summary>
        bool havesignedin;

        float Rumble_Large_Amount = 0;
        float Rumble_Small_Amount = 0;

        /// <summary>
        /// When false, new amounts for that motor are ignored until CheckRumbe finds its timer has
        /// run out or the controller disconnected; both start false, so calls made before the first
        /// CheckRumbe only set the flag.
        /// </summary>
        private bool Rubmle_Large_Overidable = false;
        private bool Rubmle_Small_Overidable = false;

        public float Rumble_Large_Time = 0;
        public float Rumble_Small_Time = 0;

        /// <summary>
        /// Set after the sign-in guide is shown, so the first check after it closes skips one
        /// prompt before showing it again.
        /// </summary>
        bool TrySignedIn = false;

        public ProfileHandlerClass(Game1 theparent)
        {
            parent = theparent;
        }

        /// <summary>
        /// Sets the Rumble amount on the Large Motor of the Controller.
        /// </summary>
        /// <param name="amount">0 to 1</param>
        /// <param name="time">Time in Miliseconds</param>
        public void SetLRumble(float amount, float time)
        {                      
            if (Rubmle_Large_Overidable)
            {
                // Scaled by RumbleLevel / 10, so amount 0.8 with RumbleLevel 5 gives 0.4. Both
                // motors are sent on each call, so the small motor keeps its current level.
                Rumble_Large_Amount = (amount * (RumbleLevel / 10));
                Rumble_Large_Time = time;
                GamePad.SetVibration(Controler, Rumble_Large_Amount, Rumble_Small_Amount);
            }
            Rubmle_Large_Overidable = true;
        }
        
        public void SetLRumble(float amount, float time, bool Overridabe)
        {

            if (Rubmle_Large_Overidable)
            {
                Rumble_Large_Amount = (amount * (RumbleLevel / 10));
                Rumble_Large_Time = time;
                GamePad.SetVibration(Controler, Rumble_Large_Amount, Rumble_Small_Amount);
            }
            // Passing false holds this amount until its time runs out, and later calls for this
            // motor are ignored meanwhile.
            Rubmle_Large_Overidable = Overridabe;

        }
        
        /// <summary>
        /// Sets the Rumble Amount on the Small Motor of the Controller.
        /// </summary>
        /// <param name="amount">0 to 1</param>
        /// <param name="time">Time in Miliseconds</param>
        public void SetSRumble(float amount, float time)
        {

            if (Rubmle_Small_Overidable)
            {
                Rumble_Small_Amount = (amount * (RumbleLevel / 10));
                Rumble_Small_Time = time;
                GamePad.SetVibration(Controler, Rumble_Large_Amount, Rumble_Small_Amount);
            }
            Rubmle_Small_Overidable = true;

        }

        public void SetSRumble(float amount, float time, bool Overridabe)
        {
            if (Rubmle_Small_Overidable)
            {
                Rumble_Small_Amount = (amount * (RumbleLevel / 10));
                Rumble_Small_Time = time;
                GamePad.SetVibration(Controler, Rumble_Large_Amount, Rumble_Small_Amount);
            }
            Rubmle_Small_Overidable = Overridabe;
        }
      
        /// <summary>
        /// Returns if theres a Sigined in Profile.
        /// </summary>
        public bool IsSigedIn
        {
            get
            {
                
                if (Gamer.SignedInGamers.Count > 0)
                {
                    // True only when the gamer slot for Controler is filled and has a gamertag;
                    // other signed-in gamers do not count.
                    if (Gamer.SignedInGamers[Controler] == null || Gamer.SignedInGamers[Controler].Gamertag == null)
                    {                      
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {                   
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns if the Player dosn;t have a Profile Signed in then Prompts the player to make one.
        /// </summary>
        public void SignPlayerIn()
        {           
            SignInRequest = true;
          
            return;
        
        }

        /// <summary>
        /// Updates the Profile Handler.
        /// </summary>
        /// <param name="time">GameTime.</param>
        public void Update(ref GameTime time)
        {

            // Nothing runs during the first second of game time, rumble timers included.
            if (time.TotalGameTime.TotalMilliseconds > 1000)
            {

                CheckRumbe(ref time);

                if (Guide.IsVisible == false)
                {
                    // Game Visible
                    if (IsSigedIn == false)
                    {
                        // Re-armed on every frame while nobody is signed in, so the prompt keeps
                        // returning.
                        SignInRequest = true;

                        if (havesignedin)
                        {
                            // SignedOut and SignedIn are called without a null check, so both must
                            // be assigned before Update sees a change.
                            SignedOut();
                            SignInRequest = false;                           
                            havesignedin = false;
                            TrySignedIn = false;
                        }
                        // After a prompt closes with nobody signed in, this frame skips showing
                        // it; the next frame shows it again.
                        if (TrySignedIn == true)
                        {
                            TrySignedIn = false;
                            SignInRequest = false;
                        }
                       
                        if (this.SignInRequest == true)
                        {
                            // One sign-in pane, not limited to online profiles.
                            Guide.ShowSignIn(1, false);                           
                            SignInRequest = false;
                            TrySignedIn = true;
                        }
                    }

                    if (havesignedin == false)
                    {
                        // With the guide hidden, a profile that is already signed in is reported
                        // only once a request is pending, as after SignPlayerIn.
                        if (SignInRequest == true && IsSigedIn == true)
                        {
                            havesignedin = true;
                            SignedIn();
                            SignInRequest = false;
                            TrySignedIn = false;
                        }
                    }
                }
                else
                {
                    // to show profile or login screen.
                    if (IsSigedIn == false && havesignedin == true)
                    {
                        // While the guide is open, sign-in changes made in it are reported here
                        // directly, without waiting for a request.
                        SignedOut();
                        SignInRequest = false;                        
                        havesignedin = false;
                        TrySignedIn = false;
                    }
                    if (havesignedin == false)
                    {
                        if (IsSigedIn == true)
                        {
                            havesignedin = true;
                            SignedIn();
                            SignInRequest = false;
                        }
                    }                
                }
            }
        }

        public void CheckRumbe(ref GameTime time)
           {
                if (GamePad.GetState(Controler).IsConnected == false)
                {
                    Rumble_Large_Time = 0;
                    Rumble_Large_Amount = 0;
                    Rumble_Small_Amount = 0;
                    Rumble_Small_Time = 0;

                    Rubmle_Large_Overidable = true;
                    Rubmle_Small_Overidable = true;
                }
                // Timers count down by each frame's elapsed milliseconds; SetLRumble(1, 300) at
                // about 16.7 ms per frame stops after 18 frames.
                Rumble_Small_Time -= (float)time.ElapsedGameTime.TotalMilliseconds;
                Rumble_Large_Time -= (float)time.ElapsedGameTime.TotalMilliseconds;

                if (Rumble_Large_Time < 0)
                {
                    Rumble_Large_Amount = 0;
                    // Sent again on every call while the timer stays negative, which keeps that
                    // motor off and unlocked.
                    GamePad.SetVibration(Controler, Rumble_Large_Amount, Rumble_Small_Amount);
                    Rubmle_Large_Overidable = true;
                }
                if (Rumble_Small_Time < 0)
                {
                    Rumble_Small_Amount = 0;
                    GamePad.SetVibration(Controler, Rumble_Large_Amount, Rumble_Small_Amount);
                    Rubmle_Small_Overidable = true;
                }
            }    
    }
}
