namespace App.Platform.Media.Music
{
    public interface ISongsPicker
    {
    }
}
