namespace Member.Base.Pages.Workouts
{
    // Optional footer view under the workout categories list, registered by an app.
    public interface IEscapeWorkoutCategoriesPageFooter
    {
    }
}
