using System;
using System.Collections.Generic;

namespace BelreRo
{
    /// <summary>
    /// How a modifyer moves between its start and end values.
    /// </summary>
    public enum ModifyerEffects
    {
        /// <summary>
        /// Linearly.
        /// </summary>
        None
    }

    /// <summary>
    /// Runs modifyers on text animations; a finished modifyer is dropped.
    /// </summary>
    public class AnimationEngine
    {
        List<Modifyers.ModifyerScale> Mods = new List<Modifyers.ModifyerScale>();

        public void Add(Modifyers.ModifyerScale mod)
        {
            Mods.Add(mod);
        }

        public void ClearAllMods()
        {
            Mods.Clear();
        }

        /// <summary>
        /// Updates every modifyer by dt milliseconds.
        /// </summary>
        public void Update(float dt)
        {
            foreach (Modifyers.ModifyerScale mod in Mods)
            {
                mod.Update(dt);
            }
            Mods.RemoveAll(mod => mod.Finished);
        }
    }
}

namespace BelreRo.Modifyers
{
    /// <summary>
    /// After delay milliseconds, takes the Scale of each unit of the target to scale over time
    /// milliseconds.
    /// </summary>
    public class ModifyerScale
    {
        TextAnimation Target;
        float Scale;
        float Delay;
        float Time;
        float Elapsed;
        float[] StartScales;

        public bool Finished;

        public ModifyerScale(TextAnimation target, float scale, float delay, float time, ModifyerEffects effect)
        {
            Target = target;
            Scale = scale;
            Delay = delay;
            Time = time;
        }

        public void Update(float dt)
        {
            Elapsed += dt;
            if (Elapsed < Delay)
            {
                return;
            }
            // The units start from the scale they have when the delay is over.
            if (StartScales == null)
            {
                StartScales = new float[Target._Text_Animation.Length];
                for (int i = 0; i < StartScales.Length; i++)
                {
                    StartScales[i] = Target._Text_Animation[i].Scale;
                }
            }
            float done = Math.Min((Elapsed - Delay) / Time, 1);
            for (int i = 0; i < StartScales.Length; i++)
            {
                Target._Text_Animation[i].Scale = StartScales[i] + (Scale - StartScales[i]) * done;
            }
            Finished = done >= 1;
        }
    }
}
