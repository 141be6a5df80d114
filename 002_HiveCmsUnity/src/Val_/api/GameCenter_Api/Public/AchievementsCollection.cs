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

            achv.Value += deltaValue;
            return true;
        }

        public bool SetProgress(string identifier, float progerss)
        {
            GcAchievement achv = Find(identifier);
            if(achv == null)
                return false;

            achv.Progress = progerss;
            return true;
        }

        public bool IncProgress(string identifier, float deltaProgerss)
        {
            GcAchievement achv = Find(identifier);
            if(achv == null)
                return false;

            achv.Progress += deltaProgerss;
            return true;
        }
    }
}
