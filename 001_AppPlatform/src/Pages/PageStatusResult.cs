namespace App.Platform.Pages
{
    /// <summary>
    /// A page reports Done when it sets its result and None when left by back; Ok and Success are
    /// other names for Done.
    /// </summary>
    public enum PageStatusResult
    {
        None,
        Done,
        Ok = Done,
        Success = Done
    }
}
