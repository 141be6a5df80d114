/*
 * Adds identifier-based setters to the achievement collection. Each one finds the achievement with
 * Find and assigns or adds to its Value or Progress through that achievement's own properties.
 * Each returns false and changes nothing when Find returns null, and true otherwise.
 */
namespace Hive.GameCenter
{
    public class AchievementsCollection : GameCenterObjectsCollection<GcAchievement>
    {
        public AchievementsCollection()
        {
        }

        public bool SetValue(string identifier, int value)
        {
            GcAchievement achv = Find(identifier);
            if(achv == null)
                return false;

            achv.Value = value;
            return true;
        }

        public bool IncValue(string identifier, int deltaValue)
        {
            GcAchievement achv = Find(identifier);
            if(achv == null)
                return false;

            // Reads the current Value, then assigns the sum through the setter; for example, Value
            // 3 with deltaValue 2 assigns 5.
            achv.Value += deltaValue;
            return true;
        }

        public bool SetProgress(string identifier, float progress)
        {
            GcAchievement achv = Find(identifier);
            if(achv == null)
                return false;

            achv.Progress = progress;
            return true;
        }

        public bool IncProgress(string identifier, float deltaProgress)
        {
            GcAchievement achv = Find(identifier);
            if(achv == null)
                return false;

            achv.Progress += deltaProgress;
            return true;
        }
    }
}
