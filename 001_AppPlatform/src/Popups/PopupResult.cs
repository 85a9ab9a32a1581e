namespace App.Platform.Popups
{
    /// <summary>
    /// How a popup or alert was closed. The confirmation popup closes with Ok or Cancel, the plain
    /// alert with Accept or Reject and the other popups with Done, Finish or Continue; callers test
    /// a confirmation for any of the names of going on, so those share one value.
    /// </summary>
    public enum PopupResult
    {
        None,
        Ok,
        Cancel,
        Default = None,
        Accept = Ok,
        OK = Ok,
        Yes = Ok,
        Positive = Ok,
        Right = Ok,
        Done = Ok,
        Reject = Cancel,
        Finish = Done,
        Continue = Done,
    }

    /// <summary>
    /// Pairs a popup with the result it closed with.
    /// </summary>
    public class PopupResult<TPopup>
    {
        public PopupResult Result { get; set; }
        public TPopup Popup { get; set; }
    }

}
