/*
 * Loads the game's sound effects and music by name through the AudioManager2D base class and
 * chooses which songs play as background music. LoadAllContent registers each name in sounds under
 * the "Sounds/" folder and each name in songs under "Music/", using the bare name as the key that
 * PlaySound and EnqueueSong later receive. PlayBackgroundMusic remembers the last requested
 * preset, replaces the song queue with that preset's list, optionally shuffles it, loops it and
 * fades it in, while the None preset fades the current song out instead. The menu helpers each
 * play one fixed sound key.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using AudioSystem;
using System;

namespace BrickBreaker.Audio
{
    public class BrickBreakerAudioManager : AudioManager2D, IBrickBreakerAudioService, IAudio2DService
    {
        #region Defines

        /// <summary>
        /// Selects a song list for PlayBackgroundMusic; None means fade the music out rather than
        /// queue songs.
        /// </summary>
        public enum BackgroundMusicPreset
        {
            None,
            Menu,
            StandardGameplay,
            BonusGameplay,
        }

        #endregion

        #region Fields

        /// <summary>
        /// Each entry is both the key passed to PlaySound and the file name under "Sounds/", so a
        /// new effect needs its name added here before LoadAllContent can register it.
        /// </summary>
        private static readonly string[] sounds = new string[]
            {
                "colored_hit",
                "crack",
                "explosion",
                "indestructible_hit",
                "one_way_hit",
                "paddle_catch",
                "paddle_hit",
                "paddle_release",
                "shatter",
                "wall_hit",
                "game_over",
                "lose_ball",
                "level_complete",
                "paddle_catch_pickup",
                "paddle_shrink_pickup",
                "paddle_grow_pickup",
                "life_pickup",
                "death_pickup",
                "through_ball_pickup",
                "split_ball_pickup",
                "grow_ball_pickup",
                "shrink_ball_pickup",
                "speed_ball_pickup",
                "slow_ball_pickup",
                "fire_ball_pickup",
                "points_pickup",
                "trumpets",
                "firework",
                "timer",
                "nudge",
                "nudge_notify",
                "whoosh",
                "menu_move",
                "menu_accept",
                "menu_back",
                "menu_unavailable",
                "menu_page_turn"
            };

        /// <summary>
        /// Every name used in the three preset lists below also appears here, so LoadAllContent
        /// loads each song a preset can enqueue; a song added to a preset but not here is never
        /// loaded by this class.
        /// </summary>
        private static readonly string[] songs = new string[]
            {
                "ambient_moon",
                "echos",
                "stargazer",
                "walkoffame",
                "thefly"
            };

        private static readonly string[] menuSongs = new string[]
            {
                "ambient_moon",
            };

        private static readonly string[] standardGameplaySongs = new string[]
            {
                "echos",
                "stargazer",
                "walkoffame"
            };

        private static readonly string[] bonusGameplaySongs = new string[]
            {
                "thefly",
            };

        /// <summary>
        /// Set once both load loops finish, so later calls to LoadAllContent do nothing.
        /// </summary>
        private bool allContentLoaded;
        /// <summary>
        /// Last preset passed to PlayBackgroundMusic, compared on each call so an unchanged request
        /// is ignored.
        /// </summary>
        private BackgroundMusicPreset currentPreset;

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Sets all initial values.
        /// </summary>
        /// <param name="game">Game reference.</param>
        public BrickBreakerAudioManager(Game game) : base(game)
        {
            allContentLoaded = false;
            currentPreset = BackgroundMusicPreset.None;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads a single asset as a sound, unless it is already loaded.
        /// </summary>
        /// <param name="name">Name of the asset.</param>
        private void LoadAssetAsSound(string name)
        {
            // For example, the key "wall_hit" loads the asset "Sounds/wall_hit".
            LoadSound(name, "Sounds/" + name);
        }

        /// <summary>
        /// Loads a single asset as a song, unless it is already loaded.
        /// </summary>
        /// <param name="name">Name of the asset.</param>
        private void LoadAssetAsSong(string name)
        {
            LoadSong(name, "Music/" + name);
        }

        /// <summary>
        /// Loads all media content, unless it has already been loaded.
        /// </summary>
        public void LoadAllContent()
        {
            // The flag is set only after both loops, so if a load throws part way, the next call
            // starts again from the first sound.
            if (allContentLoaded == false)
            {
                foreach (string asset in sounds)
                    LoadAssetAsSound(asset);

                foreach (string asset in songs)
                    LoadAssetAsSong(asset);

                allContentLoaded = true;
            }
        }

        public void PlayBackgroundMusic(BackgroundMusicPreset type, float volume, bool shuffleQueue)
        {
            // Asking for the preset already playing returns at once, so the current song keeps
            // going and the new volume and shuffle arguments are ignored.
            if (currentPreset.Equals(type))
                return;
            currentPreset = type;

            switch (type)
            {
                // Reached only for a value outside the four declared presets.
                default:
                    throw new System.Exception("music preset");
                case BackgroundMusicPreset.None:
                    // Looping is turned off before the fade so the queue does not carry on once
                    // the song stops.
                    LoopQueue = false;
                    // Fades the current song toward volume 0 over .5 and then stops it.
                    FadeOutSong(.5f, 0, FadeOutType.LinearFadeOut_Stop);
                    break;
                case BackgroundMusicPreset.Menu:
                    // Clearing first keeps songs from the previous preset out of the new queue.
                    ClearQueuedSongs();
                    foreach (string s in menuSongs)
                        EnqueueSong(s);

                    // Shuffling runs after all songs are queued, so it reorders the whole preset
                    // list; with the single-song menu and bonus lists it has no effect on order.
                    if (shuffleQueue)
                        ShuffleQueue();

                    // Makes the queue repeat from its start after its last song.
                    LoopQueue = true;

                    if (currentPreset.Equals(BackgroundMusicPreset.None))
                        FadeOutSong(.5f, 0, FadeOutType.LinearFadeOut_Stop);
                    else    
                        FadeInSong(0, volume, FadeInType.LinearFadeIn_Begin);

                    break;
                // Three songs are queued here, so with shuffleQueue true the play order changes
                // between requests.
                case BackgroundMusicPreset.StandardGameplay:
                    ClearQueuedSongs();
                    foreach (string s in standardGameplaySongs)
                        EnqueueSong(s);

                    if (shuffleQueue)
                        ShuffleQueue();

                    LoopQueue = true;

                    if (currentPreset.Equals(BackgroundMusicPreset.None))
                        FadeOutSong(.5f, 0, FadeOutType.LinearFadeOut_Stop);
                    else
                        FadeInSong(0, volume, FadeInType.LinearFadeIn_Begin);

                    break;
                case BackgroundMusicPreset.BonusGameplay:
                    ClearQueuedSongs();
                    foreach (string s in bonusGameplaySongs)
                        EnqueueSong(s);

                    if (shuffleQueue)
                        ShuffleQueue();

                    LoopQueue = true;

                    if (currentPreset.Equals(BackgroundMusicPreset.None))
                        FadeOutSong(.5f, 0, FadeOutType.LinearFadeOut_Stop);
                    else
                        FadeInSong(0, volume, FadeInType.LinearFadeIn_Begin);

                    break;
            }
        }

        /// <summary>
        /// Plays a sound when menu selections are moved forward or backward.
        /// </summary>
        public void PlayMenuMoveSound()
        {
            // The key must match an entry in sounds, as with each menu helper below.
            PlaySound("menu_move");
        }

        /// <summary>
        /// Plays a sound when a menu selection is accepted.
        /// </summary>
        public void PlayMenuAcceptSound()
        {
            PlaySound("menu_accept");
        }

        /// <summary>
        /// Plays a sound when a menu is backed out of.
        /// </summary>
        public void PlayMenuBackSound()
        {
            PlaySound("menu_back");
        }

        /// <summary>
        /// Plays an error sound upon an unavailable action.
        /// </summary>
        public void PlayMenuUnavailableSound()
        {
            PlaySound("menu_unavailable");
        }

        /// <summary>
        /// Plays a sound when a multipage menu changes pages.
        /// </summary>
        public void PlayMenuPageTurnSound()
        {
            PlaySound("menu_page_turn");
        }

        #endregion
    }
}
