/*
 * Tracks sound state by name: the current background music with a paused flag, and two sets of
 * effect names, one playing and one paused. The enum overloads convert with ToString, so enum and
 * string calls share the same keys. The on/off switches are read from BF_PlayerPrefs on every
 * call, defaulting to on. Turning a switch off pauses the BGM or empties both effect sets.
 * IsPlaying answers only from this state, checking the BGM before the effects.
 */
using System.Collections.Generic;

namespace BaseFrame
{
    /// <summary>
    /// Background music (one at a time, "now") and effects. The BGM and effect switches are kept
    /// in PlayerPrefs; a switched-off kind doesn't start, and switching it off stops what plays.
    /// </summary>
    public class BF_Sound : BF_Singleton<BF_Sound>
    {
        private const string KEY_BGM = "Sound_BGM";
        private const string KEY_EFFECT = "Sound_Effect";

        /// <summary>
        /// Null means no BGM is remembered; PlayNowBgm and SaveBGMOnOff(true) then leave the paused
        /// flag as it is.
        /// </summary>
        private string _nowBgm;
        private bool _isBgmPaused;
        private readonly HashSet<string> _playingEffects = new HashSet<string>();
        private readonly HashSet<string> _pausedEffects = new HashSet<string>();

        public bool LoadBGMOnOff()
        {
            return BF_PlayerPrefs.GetBool(KEY_BGM, true);
        }

        public bool LoadEffectOnOff()
        {
            return BF_PlayerPrefs.GetBool(KEY_EFFECT, true);
        }

        public void SaveBGMOnOff(bool isOn)
        {
            BF_PlayerPrefs.SetBool(KEY_BGM, isOn);
            BF_PlayerPrefs.Save();

            if (isOn)
            {
                // Unpause only when a BGM is remembered; with none there is nothing to resume.
                if (_nowBgm != null)
                    _isBgmPaused = false;
            }
            else
            {
                // Pausing rather than clearing keeps the BGM name, so switching music back on
                // resumes the same track.
                _isBgmPaused = true;
            }
        }

        public void SaveEffectOnOff(bool isOn)
        {
            BF_PlayerPrefs.SetBool(KEY_EFFECT, isOn);
            BF_PlayerPrefs.Save();

            if (isOn == false)
            {
                // Switching effects off drops every tracked effect instead of pausing it, so
                // switching them back on starts with none playing.
                _playingEffects.Clear();
                _pausedEffects.Clear();
            }
        }

        /// <summary>
        /// The BGM is remembered even while music is off, so switching music on plays it.
        /// </summary>
        public void PlayBgm(BF_Enum.eSound sound)
        {
            PlayBgm(sound.ToString());
        }

        public void PlayBgm(string sound)
        {
            _nowBgm = sound;
            // Example: with music off, PlayBgm stores the name but sets paused to true, so
            // IsPlaying reports false until SaveBGMOnOff(true) unpauses it.
            _isBgmPaused = LoadBGMOnOff() == false;
        }

        public void StopBgm(BF_Enum.eSound sound)
        {
            string name = sound.ToString();
            // Clears only when the given sound is the current BGM; stopping any other name leaves
            // the BGM untouched.
            if (_nowBgm == name)
                _nowBgm = null;
        }

        public void PlayNowBgm()
        {
            // Resuming checks the saved switch, so this cannot unpause music the player switched
            // off.
            if (_nowBgm != null && LoadBGMOnOff())
                _isBgmPaused = false;
        }

        public void PauseNowBgm()
        {
            _isBgmPaused = true;
        }

        public void StopNowBgm()
        {
            _nowBgm = null;
            _isBgmPaused = false;
        }

        /// <summary>
        /// Silences the music but keeps it as the BGM for PlayNowBgm.
        /// </summary>
        public void JustStopNowBgm()
        {
            _isBgmPaused = true;
        }

        public void PlayEffect(BF_Enum.eSound sound)
        {
            PlayEffect(sound.ToString());
        }

        public void PlayEffect(string sound)
        {
            if (LoadEffectOnOff() == false)
                return;

            // Taking the name out of the paused set keeps a sound from sitting in both sets; Add
            // ignores a name already playing.
            _pausedEffects.Remove(sound);
            _playingEffects.Add(sound);
        }

        public void PlayUiButtonSound()
        {
            PlayEffect(BF_Enum.eSound.FX_BT_Main);
        }

        public void PauseEffect(BF_Enum.eSound sound)
        {
            // HashSet.Remove returns false when the name is not playing, so only a playing effect
            // can become paused.
            if (_playingEffects.Remove(sound.ToString()))
                _pausedEffects.Add(sound.ToString());
        }

        public void StopEffect(BF_Enum.eSound sound)
        {
            _playingEffects.Remove(sound.ToString());
            _pausedEffects.Remove(sound.ToString());
        }

        public void StopEverything()
        {
            _playingEffects.Clear();
            _pausedEffects.Clear();
            _nowBgm = null;
            _isBgmPaused = false;
        }

        public bool IsPlaying(BF_Enum.eSound sound)
        {
            string name = sound.ToString();
            // A name that is the current BGM is answered from the paused flag alone, even if the
            // same name is also in the effect set.
            if (_nowBgm == name)
                return _isBgmPaused == false;
            return _playingEffects.Contains(name);
        }
    }
}
