// Stand-in for ICSharpCode.AvalonEdit.Utils.FileReader: opens a text stream in the encoding its byte order mark names.
using System.IO;
using System.Text;

namespace ICSharpCode.AvalonEdit.Utils
{
    public static class FileReader
    {
        /// <summary>A stream without a byte order mark is read in defaultEncoding.</summary>
        public static StreamReader OpenStream(Stream stream, Encoding defaultEncoding)
        {
            return new StreamReader(stream, defaultEncoding, true);
        }
    }
}
