// Stand-in for Xamarians.CropImage (the device's crop screen): the user accepts the picture as it
// is, so the crop hands back a copy of the whole file.
using System.IO;
using System.Threading.Tasks;

namespace Xamarians.CropImage
{
    public enum CropRatioType
    {
        Square,
        Profile
    }

    public class CropResult
    {
        public string FilePath { get; set; }
    }

    public class CropImageService
    {
        public static CropImageService Instance { get; } = new CropImageService();

        public Task<CropResult> CropImage(string filePath, CropRatioType ratioType)
        {
            string croppedPath = Path.Combine(Path.GetTempPath(), $"crop_{Path.GetRandomFileName()}{Path.GetExtension(filePath)}");
            File.Copy(filePath, croppedPath);
            return Task.FromResult(new CropResult { FilePath = croppedPath });
        }
    }
}
