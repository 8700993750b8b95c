/*
 * Packs a folder's files into a zip archive with SharpZipLib, in two ways. ZipFiles writes only
 * the folder's top-level files at level 9 and names each entry by file name. ZipFile opens the
 * archive at level 6 and hands the folder to zip, which recurses into subfolders and names each
 * entry by its path relative to the root folder. Every entry is stamped with the current time, not
 * the file's own time.
 */
using milefen.Court.Client.Core;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;


namespace milefen.Court.Client.UploadLog
{
    public class CompressFiles
    {
        /// <summary>
        /// 压缩文件夹（不带文件夹）
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        /// <param name="zipFilePath">压缩后文件路径</param>
        public static void ZipFiles(string dirPath, string zipFilePath)
        {
            // Directory.GetFiles returns only the top level, so files in subfolders are left out
            // of the archive.
            string[] paths = Directory.GetFiles(dirPath);

            using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
            {
                //指定压缩质量0到9，9最高
                s.SetLevel(9);

                foreach (string path in paths)
                {
                    string entryName = Path.GetFileName(path);
                    ZipEntry entry = new ZipEntry(entryName);
                    entry.DateTime = DateTime.Now;

                    // PutNextEntry starts a new entry and must come before that file's bytes are
                    // written.
                    s.PutNextEntry(entry);

                    //打开要压缩的文件
                    using (FileStream fs = File.OpenRead(path))
                    {
                        // Each file is read whole into memory, so the buffer is as large as the
                        // file.
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        s.Write(buffer, 0, buffer.Length);
                    }
                }

                s.Finish();
                s.Close();
            }
        }
        /// <summary>
        /// 压缩文件夹（含子文件夹）
        /// </summary>
        /// <param name="strFile">要压缩的文件夹路径</param>
        /// <param name="strZip">压缩后文件路径</param>
        public static void ZipFile(string strFile, string strZip)
        {

            // A trailing separator is added so that zip can cut the root path off exactly; an
            // empty path throws IndexOutOfRangeException here.
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;
            ZipOutputStream s = new ZipOutputStream(File.Create(strZip));

            s.SetLevel(6);
            zip(strFile, s, strFile);
            s.Finish();
            s.Close();

        }
        public static void zip(string strFile, ZipOutputStream outstream, string staticFile)
        {


            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;
            Crc32 crc = new Crc32();
            string[] filenames = Directory.GetFileSystemEntries(strFile);

            foreach (string file in filenames)
            {

                if (Directory.Exists(file))//如果当前是文件夹，递归
                {
                    zip(file, outstream, staticFile);
                }

                else //如果是文件，开始压缩
                {
                    FileStream fs = File.OpenRead(file);

                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    // The entry name is the part after the root's trailing separator: with root
                    // C:\a\Log\ and file C:\a\Log\sub\x.txt, the cut gives sub\x.txt, which keeps
                    // the subfolder.
                    ZipEntry entry = new ZipEntry(file.Substring(staticFile.LastIndexOf(Path.DirectorySeparatorChar) + 1));

                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;

                    fs.Close();

                    // One Crc32 serves every file of this call, so it is reset before each file.
                    crc.Reset();
                    crc.Update(buffer);

                    entry.Crc = crc.Value;
                    outstream.PutNextEntry(entry);

                    outstream.Write(buffer, 0, buffer.Length);
                }

            }
        }
    }
}
