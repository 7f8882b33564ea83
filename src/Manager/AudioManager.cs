/*
 * Plays named sound effects. Each public method passes a fixed clip name to Play, which loads
 * Resources "Sounds/SFX/" plus that name and hands the clip to AudioSystem.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Audio;

namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// The game's sound effects, played through AudioSystem.PlaySFX from "Sounds/SFX/".
    /// </summary>
    public class AudioManager
    {
        private static readonly AudioManager mInstance = new AudioManager();

        public static AudioManager Instance { get { return mInstance; } }

        public void PlayClick() { Play("click"); }

        public void PlayError() { Play("error"); }

        public void PlayLevelUp() { Play("levelup"); }

        public void PlayStWin() { Play("st_win"); }

        public void PlayStLose() { Play("st_lose"); }

        public void PlayDie() { Play("die"); }

        public void PlayMDie() { Play("m_die"); }

        private void Play(string name)
        {
            // A missing or non-audio asset makes the as-cast return null, and that null is passed
            // to PlaySFX unchanged.
            AudioSystem.Instance.PlaySFX(Resources.Load("Sounds/SFX/" + name) as AudioClip);
        }
    }
}
