/*
 * Declares the game's audio contract. On top of the general 2D sound service, it adds bulk content
 * loading, background music started from a preset with a volume and a shuffle flag, and one call
 * per menu sound cue.
 */
using Microsoft.Xna.Framework.Storage;

using AudioSystem;


namespace BrickBreaker.Audio
{
    /// <summary>
    /// Service that lets game related objects play sound effects and music.
    /// </summary>
    public interface IBrickBreakerAudioService : IAudio2DService
    {

        #region Methods

        void LoadAllContent();

        void PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset type, float volume, bool shuffleQueue);
        
        #region UI sound effect methods

        void PlayMenuMoveSound();
        void PlayMenuAcceptSound();
        void PlayMenuBackSound();
        void PlayMenuUnavailableSound();
        void PlayMenuPageTurnSound();

        #endregion

        #endregion

    }

}
