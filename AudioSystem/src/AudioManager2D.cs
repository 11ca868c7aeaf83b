/*
 * Plays sound effects and queued songs for an XNA game as a game component updated once per frame.
 * Loaded assets are kept by name. PlaySound puts each effect instance into one of twenty slots,
 * and a fade for a slot sits at the same index of a parallel array. Songs go through a queue that
 * MediaPlayer plays one at a time. Update counts down the current song's time left and starts the
 * next queued song when it runs out, applies a pending song fade and its end action, and restarts
 * music when the game regains control of the media player. FadeEffect supplies the interpolated
 * volume for both kinds of fade.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace AudioSystem
{
    public class AudioManager2D : GameComponent, IAudio2DService
    {
        /// <summary>
        /// Sizes both slot arrays. A PlaySound call made while every slot is in use plays nothing.
        /// </summary>
        const int MAX_PLAYING_SOUNDS = 20;

        private ContentManager content;
        Dictionary<string, SoundEffect> sounds;
        Dictionary<string, Song> songs;
        /// <summary>
        /// playingSounds and fadingSounds are indexed together: fadingSounds[i], when set, fades
        /// playingSounds[i]. Only Update frees a slot, after its instance reports Stopped.
        /// </summary>
        SoundEffectInstance[] playingSounds;
        FadeEffect[] fadingSounds;

        /// <summary>
        /// Cleared only when a Begin fade in starts a queued song, and set by a LinearFadeOut_Stop
        /// fade. While it is true, Update neither counts down nor advances the queue.
        /// </summary>
        private bool musicStopped;
        private bool musicPaused;
        /// <summary>
        /// Starts at the song's Duration and drops by elapsed game time while music is neither
        /// stopped nor paused. At zero, the next queued song may start.
        /// </summary>
        private TimeSpan currentSongTimeleft;
        /// <summary>
        /// Set whenever a queued song starts, so that its end leads to the next one. A stop fade
        /// clears it, and so does a song ending with the queue empty.
        /// </summary>
        private bool playNextQueuedSong;
        public float MusicVolume
        {
            get { return MediaPlayer.Volume; }
            set { MediaPlayer.Volume = value; }
        }
        public float SoundVolume
        {
            get { return SoundEffect.MasterVolume; }
            set { SoundEffect.MasterVolume = value; }
        }
        /// <summary>
        /// Only one song fade runs at a time, and starting another replaces it.
        /// </summary>
        FadeEffect songFadeEffect;

        bool loopQueue;
        public bool LoopQueue
        {
            get { return loopQueue; }
            set { loopQueue = value; }
        }
        Queue<Song> queue;
        private static Random rng = new Random();
        public MediaState MusicPlayState
        {
            get { return MediaPlayer.State; }
        }

        /// <summary>
        /// Holds MediaPlayer.GameHasControl as of the last Update, so that a change from false to
        /// true can be detected.
        /// </summary>
        private bool gameHadControl;

        public AudioManager2D(Game game)
            : base(game)
        {
            content = new ContentManager(game.Services, game.Content.RootDirectory);
            sounds = new Dictionary<string, SoundEffect>();
            songs = new Dictionary<string, Song>();
            playingSounds = new SoundEffectInstance[MAX_PLAYING_SOUNDS];
            fadingSounds = new FadeEffect[MAX_PLAYING_SOUNDS];

            musicStopped = true;
            musicPaused = false;
            currentSongTimeleft = TimeSpan.Zero;
            playNextQueuedSong = false;
            songFadeEffect = null;
            queue = new Queue<Song>();
            gameHadControl = MediaPlayer.GameHasControl;
            loopQueue = false;
            // Effects start at full master volume and music at zero, so a song is heard only after
            // a fade in or after MusicVolume is set.
            SoundEffect.MasterVolume = 1;
            MediaPlayer.Volume = 0;
        }

        public void LoadSound(string name, string asset)
        {
            if (sounds.ContainsKey(name))
                throw new InvalidOperationException("The sound name " + name +
                    " is already in use.  Loading failed");
            sounds.Add(name, content.Load<SoundEffect>(asset));
        }

        public void LoadSong(string name, string asset)
        {
            if (songs.ContainsKey(name))
                throw new Exception("The song name '" + name + "' is already in use.  Load failed!");

            songs.Add(name, content.Load<Song>(asset));
        }

        public void UnloadContent()
        {
            // Unloading disposes every loaded asset, so the names and the queued songs go with
            // them, and the same names can be loaded again.
            content.Unload();
            sounds.Clear();
            songs.Clear();
            queue.Clear();
        }

        public void PlaySound(string name)
        {
            PlaySound(name, 1.0f, 0.0f, 0.0f, false);
        }

        /// <summary>
        /// Each call creates a new instance, so the same sound can play in several slots at once.
        /// An unknown name throws; when no slot is free the sound is dropped without error.
        /// </summary>
        public void PlaySound(
            string name, float volume, float pitch, float pan, bool loop)
        {
            SoundEffect sound;
            if (!sounds.TryGetValue(name, out sound))
                throw new Exception("The sound '" + name + "' is not loaded.  Play failed!");
            int availableSound = GetAvailableSoundIndex();
            if (availableSound > -1)
            {
                playingSounds[availableSound] = sound.CreateInstance();
                playingSounds[availableSound].Volume = volume;
                playingSounds[availableSound].Pitch = pitch;
                playingSounds[availableSound].Pan = pan;
                playingSounds[availableSound].IsLooped = loop;
                playingSounds[availableSound].Play();
            }
        }

        /// <summary>
        /// Returns the first free slot or -1. A sound that has just stopped keeps its slot until
        /// the next Update frees it.
        /// </summary>
        private int GetAvailableSoundIndex()
        {
            for (int i = 0; i < MAX_PLAYING_SOUNDS; i++)
            {
                if (playingSounds[i] == null)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Gives each occupied slot a fade from its current volume to zero over the given seconds,
        /// replacing any fade it had. Update stops the instance when the fade ends, and the slot is
        /// freed once the instance reports Stopped.
        /// </summary>
        public void FadeOutAllSounds(
            float duration)
        {
            for (int i = 0; i < MAX_PLAYING_SOUNDS; i++)
            {
                if (playingSounds[i] != null)
                    fadingSounds[i] = new FadeEffect(playingSounds[i].Volume, 0f,
                        TimeSpan.FromSeconds(duration), FadeOutType.LinearFadeOut_Stop);
            }
        }

        /// <summary>
        /// Only playing instances are paused, so ResumeAllSounds later touches just these. Paused
        /// instances keep their slots.
        /// </summary>
        public void PauseAllSounds()
        {
            for (int i = 0; i < playingSounds.Length; i++)
            {
                if( playingSounds[i] != null && playingSounds[i].State == SoundState.Playing )
                    playingSounds[i].Pause();
            }
        }

        public void ResumeAllSounds()
        {
            for (int i = 0; i < playingSounds.Length; i++)
            {
                if (playingSounds[i] != null && playingSounds[i].State == SoundState.Paused)
                    playingSounds[i].Resume();
            }
        }

        /// <summary>
        /// Every kind fades from the current MediaPlayer volume to targetVolume. Begin needs a
        /// non-empty queue, ContinuePlay needs a playing song, and Resume needs a paused one; in
        /// any other state the call does nothing.
        /// </summary>
        public void FadeInSong(float duration, float targetVolume, FadeInType fadeInType)
        {
            switch (fadeInType)
            {
                case FadeInType.LinearFadeIn_Begin:
                    if (queue.Count > 0)
                    {
                        musicStopped = false;
                        // A new song is not paused, even after a fade out that paused the last one.
                        musicPaused = false;
                        PlayNextQueuedTrack();
                        songFadeEffect = new FadeEffect(
                            MediaPlayer.Volume, targetVolume,
                            TimeSpan.FromSeconds(duration), fadeInType);
                    }
                    break;
                case FadeInType.LinearFadeIn_ContinuePlay:
                    if (MediaPlayer.State == MediaState.Playing)
                        songFadeEffect = new FadeEffect(
                            MediaPlayer.Volume, targetVolume,
                            TimeSpan.FromSeconds(duration), fadeInType);
                    break;
                case FadeInType.LinearFadeIn_Resume:
                    if (MediaPlayer.State == MediaState.Paused)
                    {
                        musicPaused = false;
                        MediaPlayer.Resume();
                        songFadeEffect = new FadeEffect(
                            MediaPlayer.Volume, targetVolume,
                            TimeSpan.FromSeconds(duration), fadeInType);
                    }
                    break;
                default:
                    throw new Exception("fade in type");
            }
        }

        /// <summary>
        /// Has effect only while a song plays. targetVolume need not be zero, and the end action
        /// named by fadeOutType runs in Update once the fade completes.
        /// </summary>
        public void FadeOutSong(float duration, float targetVolume, FadeOutType fadeOutType)
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                songFadeEffect = new FadeEffect(
                    MediaPlayer.Volume, targetVolume,
                    TimeSpan.FromSeconds(duration), fadeOutType);
            }
        }

        public void EnqueueSong(string name)
        {
            Song song;
            if (!songs.TryGetValue(name, out song))
                throw new Exception("The song '" + name + "' is not loaded.  Enqueue failed!");
            queue.Enqueue(song);
        }

        public void ClearQueuedSongs()
        {
            queue.Clear();
        }

        /// <summary>
        /// Draws each song from a copy at a random index without replacement. For example, with [A,
        /// B, C], drawing 1 takes B, then drawing 0 from [A, C] takes A, leaving C, so the queue
        /// becomes B, A, C.
        /// </summary>
        public void ShuffleQueue()
        {
            List<Song> list = new List<Song>(queue.ToArray());
            queue = new Queue<Song>();
            while (list.Count > 0)
            {
                int index = rng.Next(list.Count);
                queue.Enqueue(list[index]);
                list.RemoveAt(index);
            }
        }

        public override void Update(GameTime gameTime)
        {
            int i;
            for (i = 0; i < MAX_PLAYING_SOUNDS; i++)
            {
                // Advances each fade whose instance is still going. A finished fade stops its
                // instance; otherwise the volume follows the fade. A fade whose slot is empty or
                // stopped is dropped.
                if (fadingSounds[i] != null)
                {
                    if (playingSounds[i] != null && playingSounds[i].State != SoundState.Stopped)
                    {
                        if (fadingSounds[i].Update(gameTime))
                        {
                            fadingSounds[i] = null;
                            playingSounds[i].Stop();
                        }
                        else
                            playingSounds[i].Volume = fadingSounds[i].Volume;
                    }
                    else
                        fadingSounds[i] = null;
                }
            }

            // Disposes and frees the slot of every stopped instance, both the ones stopped above
            // and non-looping sounds that ended on their own.
            for (i = 0; i < MAX_PLAYING_SOUNDS; i++)
            {
                if (playingSounds[i] != null && playingSounds[i].State == SoundState.Stopped)
                {
                    playingSounds[i].Dispose();
                    playingSounds[i] = null;
                }
            }

            // While the song fade runs, MediaPlayer volume follows it. On completion a fade out
            // runs its end action, then the final volume is set. Example: a 2 s fade from 0.8 to 0
            // gives 0.4 after 1 s.
            if (songFadeEffect != null)
            {
                if (songFadeEffect.Update(gameTime))
                {
                    // A fade in has no FadeOutType, so it just ends at its target volume.
                    if (songFadeEffect.FadeOutType != null)
                        switch (songFadeEffect.FadeOutType)
                        {
                            case FadeOutType.LinearFadeOut_ContinuePlay:
                                break;
                            case FadeOutType.LinearFadeOut_Pause:
                                // Setting musicPaused also freezes the time-left countdown.
                                musicPaused = true;
                                MediaPlayer.Pause();
                                break;
                            case FadeOutType.LinearFadeOut_PlayNextTrack:
                                // The next song starts now, not when the stopped one would have
                                // ended.
                                currentSongTimeleft = TimeSpan.Zero;
                                playNextQueuedSong = true;
                                MediaPlayer.Stop();
                                break;
                            case FadeOutType.LinearFadeOut_Stop:
                                // No further song starts until a Begin fade in.
                                musicStopped = true;
                                playNextQueuedSong = false;
                                MediaPlayer.Stop();
                                break;
                            default:
                                throw new Exception("fade out type");
                        }
                    MediaPlayer.Volume = songFadeEffect.Volume;
                    songFadeEffect = null;
                }
                else
                    MediaPlayer.Volume = songFadeEffect.Volume;
            }

            // Example: a 180 s song at 60 frames per second loses about 16.7 ms a frame, so it
            // reaches zero after roughly 10,800 frames.
            if (!musicStopped && !musicPaused && currentSongTimeleft > TimeSpan.Zero)
                currentSongTimeleft -= gameTime.ElapsedGameTime;
            // With loopQueue set, each played song goes back into the queue, so the queue does not
            // empty. Otherwise an empty queue clears the flag and nothing more starts.
            if (!musicStopped && currentSongTimeleft <= TimeSpan.Zero)
            {
                if (playNextQueuedSong)
                    PlayNextQueuedTrack();
                if (queue.Count <= 0)
                    playNextQueuedSong = false;
            }

            // When control returns from outside music, playback restarts with the next queued song
            // rather than the interrupted one, and is paused again if it had been paused.
            bool gameHasControl = MediaPlayer.GameHasControl;
            if (!gameHadControl)
                if (gameHasControl)
                {
                    if (!musicStopped)
                        PlayNextQueuedTrack();
                    if (musicPaused)
                        MediaPlayer.Pause();
                }
            gameHadControl = gameHasControl;
        }

        /// <summary>
        /// Does nothing on an empty queue. With loopQueue, [A, B] plays A, B, A, B and so on.
        /// </summary>
        private void PlayNextQueuedTrack()
        {
            if (queue.Count > 0)
            {
                Song song = queue.Dequeue();
                currentSongTimeleft = song.Duration;
                if (loopQueue)
                    queue.Enqueue(song);
                playNextQueuedSong = true;
                MediaPlayer.Play(song); //NOTE: can only play one song because MediaPlayer can only play one song.
            }
        }
    }

    /// <summary>
    /// A linear volume ramp advanced by Update. Each constructor sets exactly one of the two fade
    /// types, which tells the manager whether an end action follows.
    /// </summary>
    internal class FadeEffect
    {
        float sourceVolume;
        float targetVolume;
        TimeSpan time;
        TimeSpan duration;
        FadeInType? fadeInType;
        FadeOutType? fadeOutType;

        public FadeInType? FadeInType
        {
            get { return fadeInType; }
        }

        public FadeOutType? FadeOutType
        {
            get { return fadeOutType; }
        }

        /// <summary>
        /// Interpolates by the elapsed fraction of the duration, and a zero duration gives
        /// targetVolume at once. Example: 0.2 to 1.0 over 4 s gives 0.2 + 0.8 × 0.25 = 0.4 after 1
        /// s.
        /// </summary>
        public float Volume
        {
            get
            {
                return MathHelper.Lerp(
                    sourceVolume, targetVolume,
                    duration == TimeSpan.Zero ? 1.0f :
                        (float)time.Ticks / duration.Ticks);
            }
        }

        private FadeEffect(
            float sourceVolume, float targetVolume, TimeSpan duration,
            FadeInType? fadeInType, FadeOutType? fadeOutType)
        {
            this.sourceVolume = sourceVolume;
            this.targetVolume = targetVolume;
            this.time = TimeSpan.Zero;
            this.duration = duration;
            this.fadeInType = fadeInType;
            this.fadeOutType = fadeOutType;
        }
        public FadeEffect(
            float sourceVolume, float targetVolume, TimeSpan duration, FadeInType fadeInType)
            : this(sourceVolume, targetVolume, duration, fadeInType, null)
        {
        }

        public FadeEffect(
            float sourceVolume, float targetVolume, TimeSpan duration, FadeOutType fadeOutType)
            : this(sourceVolume, targetVolume, duration, null, fadeOutType)
        {
        }

        /// <summary>
        /// Clamps time at duration so Volume never passes targetVolume. Returns true once the fade
        /// is complete, which with a zero duration is the first call.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            time += gameTime.ElapsedGameTime;
            if (time >= duration)
            {
                time = duration;
                return true;
            }
            else return false;
        }
    }
}
