/*
 * Holds the serializable data for one level: a row-stagger flag, the bricks, the ball and paddle
 * powerup entries, and a fixed 20 by 26 field size.
 */
using System;
using System.Collections.Generic;

namespace BrickBreakerSharedTypes
{
    [Serializable]
    public class LevelDescription
    {
        public bool StaggerRows;

        public List<BrickDescription> BrickDescriptions;

        public List<BallPowerupDescription> BallPowerupDescriptions;
        public List<PaddlePowerupDescription> PaddlePowerupDescriptions;

        public const int FIELD_X_DIM = 20;
        public const int FIELD_Y_DIM = 26;
    }
}
