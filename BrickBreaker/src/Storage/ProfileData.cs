/*
 * Per-profile settings: unlocked level count, sound effect volume and music volume.
 */
namespace BrickBreaker.Storage
{
    public struct ProfileData
    {
        public int UnlockedLevelCount;
        public int SFXVolume;
        public int MusicVolume;

    }
}
