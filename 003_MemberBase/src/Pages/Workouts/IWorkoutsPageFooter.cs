namespace Member.Base.Pages.Workouts
{
    // Optional footer view under the workouts list, registered by an app.
    public interface IWorkoutsPageFooter
    {
    }
}
