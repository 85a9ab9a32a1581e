namespace Member.OblaTix
{
    /// <summary>
    /// Tag category ids of the club's workout tags (they must match the server's tag categories).
    /// </summary>
    public static class WorkoutRequest
    {
        public enum Tags : long
        {
            OblaTixPersonalTraining = 3,
            OblaTixSmallGroupTraining = 4,
            OblaTixExperience = 5
        }
    }

    public enum TS1WorkoutCategoriesEnum : long
    {
        ClassType = 2
    }

    /// <summary>
    /// Titles of the workout filters.
    /// </summary>
    public static class TextResource
    {
        public const string Classes = "Classes";
        public const string Duration = "Duration";
        public const string Trainers = "Trainers";
        public const string Equipment = "Equipment";
    }
}
