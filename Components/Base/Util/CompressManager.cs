/*
 * Turns a string into gzip-compressed UTF-8 bytes encoded as Base64, and back again. Decompress
 * expects exactly the Base64 text that Compress produces. Any failure, such as null input or text
 * that is not valid Base64 or gzip, is logged and yields an empty string rather than an exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using NLog;

namespace Components.Base.Util
{
    public static class CompressManager
    {
        static Logger logger = LogManager.GetLogger("Components.Base.Util.CompressManager");

        public static String Compress (String input)
        {
            String output = string.Empty;
            try
            {
                var inputBytes = Encoding.UTF8.GetBytes(input);
                using (var outputStream = new MemoryStream())
                {
                    // The gzip stream is disposed before ToArray is called, so its final block and
                    // footer are flushed into outputStream.
                    using (var gZipStream = new GZipStream(outputStream, CompressionMode.Compress))
                        gZipStream.Write(inputBytes, 0, inputBytes.Length);
                    output = Convert.ToBase64String(outputStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Unable to compress data: [{0}]", ex.Message), ex);
            }
            return output;
        }

        public static String Decompress (String input)
        {
            String output = string.Empty;
            try
            {
                var inputBytes = Convert.FromBase64String(input);
                using (var inputStream = new MemoryStream(inputBytes))
                {
                    using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                        using (var streamReader = new StreamReader(gZipStream))
                            output = streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Unable to decompress data: [{0}]", ex.Message), ex);
            }
            return output;
        }
    }
}
