/*
 * Plays background music cues from an XACT sound bank and holds the loaded UI sound effects.
 * setmode records the game's mode. Update is called each frame and reacts to a mode change, or to
 * the current cue ending, by stopping the old cue and picking the next track for that mode. It
 * then starts that track while the music category is held silent for eleven Update calls, after
 * which MusicVolume is restored.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace EvsaVex
{
    /// <summary>
    /// Control Game Sounds
    /// </summary>
    public class SoundSystem
    {
        const int NumberOfTracks = 3;

        public EffectsSystemClass EffectSystem;

        public AudioEngine engine;
        public SoundBank soundBank;
        public WaveBank waveBank;
       

        /// <summary>
        /// One cue per track name; a cue that has stopped is replaced from the sound bank before
        /// its slot is played again.
        /// </summary>
        public Cue[] Tracks;
        /// <summary>
        /// Last track chosen per mode: index 0 for menu, 1 for game, 2 for game2.
        /// </summary>
        byte[] lasttracks;

        string[] tracklist;

        /// <summary>
        /// Compared with LastMode on each Update; because LastMode starts empty, the first Update
        /// always takes the mode-change path.
        /// </summary>
        private string Mode = "Menu";

        Random NextTrack = new Random();

        private string LastMode = "";

        private AudioCategory MusicLevel;
        private bool _Reset_Volume = false;
        /// <summary>
        /// Counts Update calls since the music was silenced; the volume returns once it passes 10.
        /// </summary>
        private byte _Reset_Volume_Counter = 0;

        public byte currenttrack = 1;
        public int MusicVolume = 10;

        /// <summary>
        /// When false, setmode ignores new modes and Update only stops the playing cue.
        /// </summary>
        private bool play = true;

        /// <summary>
        /// A Class to control the backgound music and all game sound effects.
        /// </summary>
        /// <param name="Content">ContentManager</param>
        public SoundSystem(ContentManager Content, GameEngineClass theparent)
        {           
            EffectSystem = new EffectsSystemClass(Content, theparent);

            if (MusicVolume == 0)
            {
                play = false;
            }
            else
            {
                play = true;
            }

            Tracks = new Cue[NumberOfTracks];
            tracklist = new string[NumberOfTracks];
            lasttracks = new byte[4];

          // Loaded from file paths under Content rather than through the ContentManager, so these
          // paths must match the built XACT files.
          engine = new AudioEngine(@"Content\Audio\AudioEngin.xgs");
          soundBank = new SoundBank(engine, @"Content\Audio\Sound Bank.xsb");
          waveBank = new WaveBank(engine, @"Content\Audio\Wave Bank.xwb");
     
         tracklist[1] = "Future Cha Cha";
         tracklist[0] = "Chee Zee Beach";
         tracklist[2] = "Beach Party";
         

            for (int i = 0; i < NumberOfTracks; i++)
            {
                Tracks[i] = this.soundBank.GetCue(tracklist[i]);
            }

            for (int i = 0; i < lasttracks.Length; i++)
            {
                lasttracks[i] = 0;
            }

            MusicLevel = engine.GetCategory("Music");
            // The category takes 0 to 1, so MusicVolume 10 gives full volume and 5 gives half.
            MusicLevel.SetVolume(((float)MusicVolume/10));
            this.Mode = "menu";
        }

        /// <summary>
        /// Change to the next Music Track in the Music Selection.
        /// </summary>
        public void SkipTrack()
        {
            // Stopping the cue is enough: the next Update finds it stopped and starts the
            // following track for the current mode.
            Tracks[this.currenttrack].Stop(AudioStopOptions.Immediate);

           
        }

        /// <summary>
        /// Set the Game Sature to the Given Sature.
        /// </summary>
        /// <param name="inmode">Game Sature</param>        
        public void setmode(string inmode)
        {
            if (play)
            {
                this.Mode = inmode;
            }
        }
        
        /// <summary>
        /// Sets the Media Player Volume to the stored Music Volume.
        /// </summary>
        public void UpdateVolume()
        {
            MusicLevel.SetVolume(((float)MusicVolume / 10));
        }

        /// <summary>
        /// Sets the Media Player Volume to the Given Amount.
        /// </summary>
        /// <param name="volume">Volume Level between 1 & 10</param>
        public void SetVolume(int volume)
        {
            MusicLevel.SetVolume(((float)volume / 10));
        }
      
        /// <summary>
        /// Updates the Media PLayer.
        /// </summary>
        public void Update()
        {
            if (play)
            {
                if (_Reset_Volume)
                {
                    _Reset_Volume_Counter++;
                    // The counter first rises on the Update after silencing, so the volume comes
                    // back on the eleventh such call.
                    if (_Reset_Volume_Counter > 10)
                    {
                        SetVolume(MusicVolume);
                        _Reset_Volume = false;
                        _Reset_Volume_Counter = 0;
                    }
                }

                // A change made through setmode stops the current cue as authored and chooses a
                // track for the new mode.
                if (Mode != LastMode)
                {
                     SetVolume(0);
                     _Reset_Volume = true;
                    // The old cue is stopped and its slot refilled before currenttrack moves, so
                    // that track can be played again later.
                    Tracks[currenttrack].Stop(AudioStopOptions.AsAuthored);
                    Tracks[currenttrack] = this.soundBank.GetCue(tracklist[currenttrack]);
                    
                    // In menu mode the result is track 0 whatever lasttracks[0] holds.
                    if (Mode == "menu")
                    {
                        if (lasttracks[0] == 0)
                        {
                            currenttrack = 0;
                        }
                        else
                        {
                            currenttrack = 0;

                        }
                        lasttracks[0] = currenttrack;
                    }

                    // Game mode always ends on track 1.
                    if (Mode == "game")
                    {
                        if (lasttracks[1] == 1)
                        {
                            currenttrack = 1;

                        }
                        else if (lasttracks[1] == 1)
                        {
                            currenttrack = 1;
                        }
                        else
                        {
                            currenttrack = 1;

                        }
                        lasttracks[1] = currenttrack;
                    }
                    if (Mode == "game2")
                    {
                        // Alternates between tracks 1 and 2 on each entry; lasttracks starts at 0,
                        // so the first entry picks 1 and the next picks 2.
                        if (lasttracks[2] == 1)
                        {
                            currenttrack = 2;
                        }
                        else
                        {
                            currenttrack = 1;
                        }
                        lasttracks[2] = currenttrack;

                    }
                    if (Mode == "leveleditor")
                    {
                        // Steps to the next track on each entry, wrapping from 2 back to 0.
                        currenttrack++;
                        if (currenttrack >= NumberOfTracks)
                        {
                            currenttrack = 0;
                        }
                    }
                    if (Mode == "gallery")
                    {
                        // Gallery mode always starts on track 2.
                        currenttrack = 2;
                        if (currenttrack > 2)
                        {
                            currenttrack = 2;
                        }
                    }

                    Tracks[currenttrack].Play();
                }
                else // Keep Playing
                {
                    if (Tracks[currenttrack].IsStopped)
                    {
                        // The finished cue's slot is refilled before currenttrack changes, so
                        // every slot holds a playable cue when chosen.
                        Tracks[currenttrack] = this.soundBank.GetCue(tracklist[currenttrack]);
                        if (Mode == "menu")
                        {
                            if (currenttrack == 0)
                            {
                                currenttrack = 0;

                            }
                            else 
                            {
                                currenttrack = 0;
                            }

                            lasttracks[0] = currenttrack;
                        }

                        if (Mode == "game")
                        {
                            if (lasttracks[1] == 1)
                            {
                                currenttrack = 1;
                            }
                            else if (lasttracks[1] == 1)
                            {
                                currenttrack = 1;
                            }
                            else
                            {
                                currenttrack = 1;

                            }
                            lasttracks[1] = currenttrack;
                        }
                        if (Mode == "game2")
                        {
                            // Toggles between tracks 1 and 2 each time a track ends, so game2
                            // alternates them.
                            if (currenttrack == 1)
                            {
                                currenttrack = 2;
                            }
                            else
                            {
                                currenttrack = 1;
                            }
                            lasttracks[2] = currenttrack;

                        }

                        if (Mode == "gallery")
                        {
                            // Moves up by one but is held at 2, so gallery stays on track 2 once
                            // it gets there.
                            currenttrack++;
                            if (currenttrack > 2)
                            {
                                currenttrack = 2;
                            }
                        }
                        // Each new track starts silenced, with the same eleven-call delay before
                        // the volume returns.
                        SetVolume(0);
                        _Reset_Volume = true;
                        Tracks[currenttrack].Play();

                    }
                }

                // Recorded on every playing Update, so a mode change triggers the switch once.
                LastMode = Mode;
            }
            else
            {
                // With music off, any playing cue is stopped as authored on each call.
                if (Tracks[currenttrack].IsPlaying)
                {
                    Tracks[currenttrack].Stop(AudioStopOptions.AsAuthored);
                }
            }
        }

        /// <summary>
        /// Loads the UI sound effects once from content and keeps them for callers to play, along
        /// with the effect volume and a shared Random.
        /// </summary>
        public class EffectsSystemClass
        {
            GameEngineClass parent;

            public SoundEffect Ui_Move;
            public SoundEffect Ui_Error;
            public SoundEffect Bubble;
            public SoundEffect MenuForward;

            public SoundEffect EngineStarting;

            /// <summary>
            /// Game Sound Effects Volume -1 being no volume.
            /// </summary>
            public int EffectVolume = 8;
            public Random randomNumber = new Random();

            /// <summary>
            /// System to Play Game Effects
            /// </summary>
            /// <param name="Content">ContentManager</param>
            public EffectsSystemClass(ContentManager Content, GameEngineClass theparent)
            {
                parent = theparent;
                MenuForward = Content.Load<SoundEffect>(@"Audio\Effects\ui\ScrollE");
                Ui_Move = Content.Load<SoundEffect>(@"Audio\Effects\ui\UI_Misc17");
                Ui_Error = Content.Load<SoundEffect>(@"Audio\Effects\ui\UIerror4");
                Bubble = Content.Load<SoundEffect>(@"Audio\Effects\ui\bubble");
            }          
        }
    }
}
