namespace App.Platform.Popups
{
    /// <summary>
    /// Pairs a popup with the result it closed with.
    /// </summary>
    public class PopupResult<TPopup>
    {
        public PopupResult Result { get; set; }
        public TPopup Popup { get; set; }
    }

}
