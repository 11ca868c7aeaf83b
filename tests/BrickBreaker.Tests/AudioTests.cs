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
                Assert.InRange(MediaPlayer.Volume, 0.45f, 0.55f);
                h.Run(0.6);
                Assert.Equal(0.2f, MediaPlayer.Volume, 3);

                audio.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.None, 0.8f, false);
                h.Run(0.6);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);

                for (int i = 0; i < 25; i++)
                    audio.PlaySound("menu_move");
                Assert.Equal(20, PlayingSounds(audio).Length);
                h.RunUntil(() => PlayingSounds(audio).Length == 0);
            }
        }
    }
}
