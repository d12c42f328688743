// Stand-in for Plugin.Media (the device camera and gallery). The camera reports itself
// unavailable; the gallery hands back the file that LORLALIA_GALLERY_PHOTO names, and null (the
// user backed out) when it is unset.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult<MediaFile>(null);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            string path = Environment.GetEnvironmentVariable("LORLALIA_GALLERY_PHOTO");
            MediaFile file = string.IsNullOrEmpty(path) ? null : new MediaFile(path, () => File.OpenRead(path));
            return Task.FromResult(file);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public PhotoSize PhotoSize { get; set; }
    }

    public class PickMediaOptions
    {
    }

    public class MediaFile : IDisposable
    {
        private Func<Stream> _streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            _streamGetter = streamGetter;
        }

        public string Path { get; }

        /// <summary>
        /// A disposed file hands back no stream.
        /// </summary>
        public Stream GetStream() => _streamGetter != null ? _streamGetter() : throw new ObjectDisposedException(nameof(MediaFile));

        public void Dispose()
        {
            _streamGetter = null;
        }
    }
}
