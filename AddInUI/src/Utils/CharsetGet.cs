using System.IO;
using System.Text;

namespace AddInUI.Utils
{
    public static class CharsetGet
    {
        /// <summary>The encoding of a text file: UTF-8 when its bytes are valid UTF-8, else GBK (the Chinese ANSI code page).</summary>
        public static Encoding currentCharset(string path)
        {
            try
            {
                new UTF8Encoding(false, true).GetString(File.ReadAllBytes(path));
                return Encoding.UTF8;
            }
            catch (DecoderFallbackException)
            {
                return Encoding.GetEncoding("GBK");
            }
        }
    }
}
