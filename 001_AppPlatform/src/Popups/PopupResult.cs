namespace App.Platform.Popups
{
    /// <summary>
    /// How a popup or alert was closed. The confirmation popup closes with Ok or Cancel and the
    /// plain alert with Accept or Reject, so the names callers test for share those values.
    /// </summary>
    public enum PopupResult
    {
        None,
        Ok,
        Cancel,
        Done,
        Default = None,
        Accept = Ok,
        OK = Ok,
        Yes = Ok,
        Positive = Ok,
        Right = Ok,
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
