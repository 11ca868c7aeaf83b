/*
 * Drives the game's audio service through the shared GameHarness and reads the results from
 * MonoGame's MediaPlayer, which is static and shared by the whole process, and from the service's
 * private sound slots. The one test calls the service and then advances game time with Run, so the
 * service's per-frame update can change songs and volumes. It works in order: music presets, each
 * kind of fade, then a burst of sounds.
 */
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using AudioSystem;
using BrickBreaker.Audio;
using Xunit;

namespace BrickBreaker.Tests
{
    public class AudioTests
    {
        public static SoundEffectInstance[] PlayingSounds(IAudio2DService audio)
        {
            // Reads the private playingSounds array by reflection; null entries are empty slots,
            // so what is left are the instances the service still holds. LevelTests uses it too.
            return GameHarness.Private<SoundEffectInstance[]>(audio, "playingSounds").Where(s => s != null).ToArray();
        }

        [Fact]
        public void PresetsSwitchSongsFadesReachTheirVolumesAndSoundsFreeTheirSlots()
        {
            using (GameHarness h = new GameHarness())
            {
                h.WaitForPreload();
                IBrickBreakerAudioService audio = (IBrickBreakerAudioService)h.Game.Services.GetService(typeof(IBrickBreakerAudioService));

                audio.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.Menu, 0.8f, true);
                h.Run(0.1);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Contains("ambient_moon", MediaPlayer.Queue.ActiveSong.Name);
                Assert.Equal(0.8f, MediaPlayer.Volume, 3);

                audio.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.BonusGameplay, 0.8f, true);
                h.Run(0.1);
                Assert.Contains("thefly", MediaPlayer.Queue.ActiveSong.Name);

                audio.FadeOutSong(1.0f, 0.2f, FadeOutType.LinearFadeOut_ContinuePlay);
                h.Run(0.5);
                // The fade runs from 0.8 to 0.2 over 1 s. Halfway, after 0.5 s, a linear fade
                // gives 0.8 + (0.2 − 0.8) × 0.5 = 0.5, and the range allows for whole frame steps.
                // After 1.1 s in all it has ended at its target.
                Assert.InRange(MediaPlayer.Volume, 0.45f, 0.55f);
                h.Run(0.6);
                Assert.Equal(0.2f, MediaPlayer.Volume, 3);

                // A fade to the next track starts it as the fade ends; a song begun after a fade
                // that paused the last one moves the queue on when its time is up.
                audio.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.StandardGameplay, 0.8f, false);
                audio.FadeOutSong(0.2f, 0f, FadeOutType.LinearFadeOut_PlayNextTrack);
                h.Run(0.3);
                Assert.Contains("stargazer", MediaPlayer.Queue.ActiveSong.Name);
                audio.FadeOutSong(0.1f, 0f, FadeOutType.LinearFadeOut_Pause);
                h.Run(0.2);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                audio.FadeInSong(0, 0.8f, FadeInType.LinearFadeIn_Begin);
                h.Run(0.1);
                Assert.Contains("walkoffame", MediaPlayer.Queue.ActiveSong.Name);
                // Runs past the song's own length in 0.1 s steps, so the song ends and the queue
                // moves on.
                h.Run(MediaPlayer.Queue.ActiveSong.Duration.TotalSeconds + 0.2, 0.1);
                Assert.Contains("echos", MediaPlayer.Queue.ActiveSong.Name);

                audio.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.None, 0.8f, false);
                h.Run(0.6);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);

                for (int i = 0; i < 25; i++)
                    audio.PlaySound("menu_move");
                // Of 25 requests the test expects only 20 to be held at once; RunUntil then gives
                // real time as well until every slot is empty again.
                Assert.Equal(20, PlayingSounds(audio).Length);
                h.RunUntil(() => PlayingSounds(audio).Length == 0);
            }
        }
    }
}
