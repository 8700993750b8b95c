/*
 * Reads and writes Windows INI files through the kernel32 private-profile functions. Writes create
 * the target folder first. Reads use a fixed 255-slot buffer and give an empty value for a missing
 * key. The clearing helpers pass null arguments to the write call, and ClearAllSection also
 * truncates the file afterwards. Each method catches and logs its own exceptions, so a failure
 * shows up as a null result or a silent no-op rather than a throw.
 */
using milefen.Court.Client.Core;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace milefen.Court.Client.Service
{
    public static class INIFileHelp
    {
        #region 字段
        /// <summary>
        /// Declared without a CharSet, so strings are marshalled as ANSI.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(
         string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(
         string section, string key, string def,
          StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Overload that fills a raw byte buffer; IniReadValues uses it.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(
         string section, string key, string defVal,
          byte[] retVal, int size, string filePath);
        #endregion 字段
        #region 属性
        #endregion 属性
        #region 构造
        #endregion 构造
        #region 方法

        /// <summary>    
        /// 将指定的Key的值写入Ini文件
        /// </summary>    
        /// <param name="Section">所要写入的段落</param>    
        /// <param name="Key">所要写入的键值</param>    
        public static void IniWriteValue(string Section, string Key, string Value, string path)
        {
            try
            {
                // The folder is everything before the last backslash; a path with no backslash
                // makes LastIndexOf return -1, Remove throws, and the error is only logged.
                string dirPath = path.Remove(path.LastIndexOf(@"\"));//文件目录
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                WritePrivateProfileString(Section, Key, Value, path);
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "IniWriteValue error");
            }

        }    /// <summary>    
        /// 从Ini文件中，将指定的Key的值读出
        /// </summary>    
        /// <param name="Section">所要读取的段落</param>    
        /// <param name="Key">所要读取的键值</param>    
        /// <returns>string</returns>    
        public static string IniReadValue(string Section, string Key, string path)
        {
            try
            {
                // A capacity of 255 caps the value, so longer values come back truncated, and a
                // missing key yields the "" default rather than null.
                StringBuilder temp = new StringBuilder(255);
                int i = GetPrivateProfileString(Section, Key, "", temp, 255, path);
                return temp.ToString();
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "IniReadValue error");
                // Null comes back only when an exception occurred, which tells it apart from a
                // missing key.
                return null;
            }

        }    /// <summary>    
        /// 从Ini文件中，将指定的Key的值读出
        /// </summary>    
        /// <param name="Section">所要读取的段落</param>    
        /// <param name="Key">所要读取的键值</param>    
        /// <returns>byte[]</returns>    
        public static byte[] IniReadValues(string section, string key, string path)
        {
            try
            {
                byte[] temp = new byte[255];
                int i = GetPrivateProfileString(section, key, "", temp, 255, path);
                // The whole 255-byte buffer is returned however many bytes were written, and
                // unused bytes stay zero.
                return temp;
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "IniReadValues error");
                return null;
            }

        }
        /// <summary>    
        /// 清除INI文件中的所有内容 
        /// </summary>   
        public static void ClearAllSection(string path)
        {
            // Section=null,Key=null,Value=null,这三个参数如果全部为null,
            //只会刷新缓存,随后再清空文件内容
            IniWriteValue(null, null, null, path);
            try
            {
                // The file is kept but emptied; a file that does not exist is left missing.
                if (File.Exists(path))
                {
                    File.WriteAllText(path, string.Empty);
                }
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "ClearAllSection error");
            }
        }
        /// <summary>    
        /// 清除某个段落下的键值   
        /// </summary>   
        /// <param name="Section">INI文件的段落</param>
        public static void ClearSection(string Section, string path)
        {
            // IniWriteValue already catches its own errors, so this handler sees only what escapes
            // it.
            try
            {
                //Key=null,Value=null,这两个参数如果为null,
                //Section参数确定的段落就会被清除
                IniWriteValue(Section, null, null, path);
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "ClearSection error");
            }

        }
        #endregion 方法
        #region 事件
        #endregion 事件
    }

}
