/*
 * Picks a photo or video, or takes a photo, each returning a Xamarin.Essentials FileResult
 * asynchronously.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace App.Platform.Services
{
    public interface IMediaManager
    {
        Task<FileResult> PickPhotoAsync();

        Task<FileResult> TakePhotoAsync();

        Task<FileResult> PickVideoAsync();
    }
}
