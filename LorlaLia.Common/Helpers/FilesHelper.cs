using System.IO;

namespace LorlaLia.Common.Helpers
{
    public class FilesHelper
    {
        /// <summary>
        /// Copies the whole stream into a byte array, e.g. a photo before it is uploaded.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
