/*
 * Declares the service that AudioManager2D implements, giving callers named loading of sounds and
 * songs, effect playback, and control of the song queue. Also declares the fade kinds that decide
 * how a song fade starts and ends.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace AudioSystem
{
    public interface IAudio2DService
    {
        float MusicVolume { get; set; }
        float SoundVolume { get; set; }
        bool LoopQueue { get; set; }
        void LoadSound(string name, string asset);
        void LoadSong(string name, string asset);
        void UnloadContent();
        void PlaySound(string name);
        void PlaySound(string name, float volume, float pitch, float pan, bool loop);
        void FadeOutAllSounds(float duration);
        void PauseAllSounds();
        void ResumeAllSounds();
        void FadeInSong(float duration, float targetVolume, FadeInType fadeInType);
        void FadeOutSong(float duration, float targetVolume, FadeOutType fadeOutType);
        void EnqueueSong(string name);
        void ClearQueuedSongs();
        void ShuffleQueue();
    }
    /// <summary>
    /// ContinuePlay raises a playing song, Resume resumes a paused one, and Begin starts the next
    /// queued song.
    /// </summary>
    public enum FadeInType { LinearFadeIn_ContinuePlay, LinearFadeIn_Resume, LinearFadeIn_Begin }
    /// <summary>
    /// Each kind names what happens when the fade ends: keep playing, pause, stop the queue, or go
    /// to the next queued track.
    /// </summary>
    public enum FadeOutType { LinearFadeOut_ContinuePlay, LinearFadeOut_Pause, LinearFadeOut_Stop, LinearFadeOut_PlayNextTrack }
}
