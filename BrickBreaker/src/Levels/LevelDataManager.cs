using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BrickBreakerSharedTypes;

namespace BrickBreaker.Levels
{
    /// <summary>
    /// Reads the level descriptions from the Levels folder under the content root, one XML file
    /// per level ID, as XmlSerializer writes a LevelDescription.
    /// </summary>
    public class LevelDataManager : ILevelDataService
    {
        #region Fields

        private string rootDirectory;
        private Dictionary<string, LevelDescription> levels;

        #endregion

        #region Initialization

        /// <param name="rootDirectory">The content root that holds the Levels folder.</param>
        public LevelDataManager(string rootDirectory)
        {
            this.rootDirectory = rootDirectory;
            levels = new Dictionary<string, LevelDescription>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads every standard and bonus level; a missing or malformed file throws.
        /// </summary>
        public void LoadAllLevelData()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LevelDescription));
            List<string> ids = new List<string>(BrickBreakerGame.StandardLevelIDs);
            ids.AddRange(BrickBreakerGame.BonusLevelIDs);

            foreach (string id in ids)
            {
                using (FileStream file = File.OpenRead(Path.Combine(rootDirectory, "Levels", id + ".xml")))
                {
                    levels[id] = (LevelDescription)serializer.Deserialize(file);
                }
            }
        }

        /// <summary>
        /// Returns a level read by LoadAllLevelData; an unknown ID throws.
        /// </summary>
        public LevelDescription GetLevelData(string id)
        {
            return levels[id];
        }

        #endregion
    }
}
