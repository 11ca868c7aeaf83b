using BrickBreakerSharedTypes;

namespace BrickBreaker.Levels
{
    /// <summary>
    /// Service that provides access to level descriptions from which
    /// new levels are constructed.
    /// </summary>
    public interface ILevelDataService
    {
        #region Methods

        /// <summary>
        /// Loads all level data prior to creating any level.
        /// </summary>
        void LoadAllLevelData();

        /// <summary>
        /// Provides access to a previously loaded level description.
        /// </summary>
        /// <param name="id">unique identifier of the required level</param>
        /// <returns>reference to the corresponding LevelDescription object</returns>
        LevelDescription GetLevelData(string id);

        #endregion
    }
}
