/*
 * Maps a case element between its JSON form and a CaseMessage. TryParse(JObject) reads ids, names,
 * media urls and page pictures, and fills gaps with fallbacks: the name key, the dossierPics list,
 * the element's own Id, or the literal "testtest". The TryParse(CaseMessage) overload writes a
 * subset of these fields back into a new JObject. Neither overload throws: each returns false on
 * failure, and its out value is a newly created object that may be only partly filled.
 * FileNameShort derives a short display name from FileName.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.IO;
using System;
using System.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 案件对象
    /// </summary>
    public class CaseMessage
    {
        /// <summary>
        /// The page list starts empty so both TryParse overloads can add to it and count it without
        /// a null check; ZipFileList is not set here and stays null.
        /// </summary>
        public CaseMessage()
        {
            TsPdfPicsList = new List<TsPdfPic>();
        }

        /// <summary>
        /// 将json对象转换为案件对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="ca"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out CaseMessage ca)
        {
            // The out object is created before the try, so a caller that gets false still holds a
            // non-null CaseMessage, possibly partly filled.
            ca = new CaseMessage();
            try
            {
                // Value<T>(key) returns 0 or null for a missing key, so absent ids become 0 here;
                // a value that cannot be converted throws and the parse returns false.
                ca.Id = json.Value<int>("id");
                ca.EleType = json.Value<string>("eleType");
                ca.ParentId = json.Value<int>("parentId");
                ca.Jzid = json.Value<int>("jzid");
                ca.FileName = json.Value<string>("fileName");
                ca.FileId = json.Value<string>("wjxh"); 
                // Each tsPdfPics entry becomes a TsPdfPic, and the list is then rebuilt ordered by
                // pageNum, so the order of pages in the JSON does not matter.
                if (json["tsPdfPics"] != null && json["tsPdfPics"].HasValues)
                {
                    foreach (JToken tspdfPicsToken in json["tsPdfPics"])
                    {
                        TsPdfPic tsPdfPic = new TsPdfPic(tspdfPicsToken);
                        ca.TsPdfPicsList.Add(tsPdfPic);
                    }

                    ca.TsPdfPicsList = ca.TsPdfPicsList.OrderBy(a => a.pageNum).ToList();
                }

                // A present key copies its value even when that value is null; only an absent key
                // stores the literal "testtest". The mp4Url and fileUrl steps below follow the
                // same rule.
                if(json["wavUrl"] != null)
                    ca.WavUrl = json.Value<string>("wavUrl");
                else
                    ca.WavUrl = "testtest";

                if(json["mp4Url"] != null)
                    ca.Mp4Url = json.Value<string>("mp4Url");
                else
                    ca.Mp4Url = "testtest";

                if(json["fileUrl"] != null)
                    ca.VideoUrl = json.Value<string>("fileUrl");
                else
                    ca.VideoUrl = "testtest";

                // Falls back to the name key only when fileName was absent or empty.
                if (string.IsNullOrEmpty(ca.FileName))
                {
                    ca.FileName = json.Value<string>("name");
                }

                // dossierPics is read only when tsPdfPics produced no pages, so tsPdfPics wins
                // when both are sent.
                if (ca.TsPdfPicsList.Count == 0 && json["dossierPics"] != null && json["dossierPics"].HasValues)
                {
                    foreach (JToken tspdfPicsToken in json["dossierPics"])
                    {
                        TsPdfPic tsPdfPic = new TsPdfPic(tspdfPicsToken);
                        ca.TsPdfPicsList.Add(tsPdfPic);
                    }

                    ca.TsPdfPicsList = ca.TsPdfPicsList.OrderBy(a => a.pageNum).ToList();
                }

                // A zero Jzid, which includes a missing jzid key, takes the element's own Id; for
                // example id 57 with no jzid gives Jzid 57.
                if (ca.Jzid == 0)
                {
                    ca.Jzid = ca.Id;
                }

                // Runs after the fileUrl step, so url overrides it: fileUrl "a" and url "b" give
                // VideoUrl "b".
                if (json["url"] != null)
                    ca.VideoUrl = json.Value<string>("url");

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 将案件对象转换为json对象
        /// </summary>
        /// <param name="ca"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(CaseMessage ca, out JObject json)
        {
            // Writes id, eleType, parentId, jzid, fileName, wjxh, tsPdfPics and the three url
            // keys; Type, FileImage, ZipFileList and the url key read by the parser are not
            // written.
            json = new JObject();
            try
            {
                json.Add("id", ca.Id);
                json.Add("eleType", ca.EleType);
                json.Add("parentId", ca.ParentId);
                json.Add("jzid", ca.Jzid);
                json.Add("fileName", ca.FileName);
                json.Add("wjxh", ca.FileId);
                // The tsPdfPics array is left out when there are no pages; a null list throws
                // inside the try and the method returns false.
                if (ca.TsPdfPicsList.Count != 0)
                {
                    JArray TsPdfPicArray = new JArray();
                    foreach (TsPdfPic tsPdfPic in ca.TsPdfPicsList)
                    {
                        JObject tspdfPicJson = new JObject();
                        tspdfPicJson.Add("jzid", tsPdfPic.jzid);
                        tspdfPicJson.Add("picName", tsPdfPic.picName);
                        tspdfPicJson.Add("picUrl", tsPdfPic.picUrl);
                        // pageNum is written as CurrentPageNum minus one, so a picture whose
                        // CurrentPageNum is 3 is written with pageNum 2.
                        tspdfPicJson.Add("pageNum", tsPdfPic.CurrentPageNum - 1);
                        tspdfPicJson.Add("id", tsPdfPic.id);
                        tspdfPicJson.Add("mc", tsPdfPic.mc);

                        TsPdfPicArray.Add(tspdfPicJson);
                    }
                    json.Add("tsPdfPics", TsPdfPicArray);
                }
                // A null or empty url is written as the literal "testtest", the same value the
                // parser stores for an absent key.
                if (!string.IsNullOrEmpty(ca.WavUrl))
                    json.Add("wavUrl", ca.WavUrl);
                else
                    json.Add("wavUrl", "testtest");

                if (!string.IsNullOrEmpty(ca.Mp4Url))
                    json.Add("mp4Url", ca.Mp4Url);
                else
                    json.Add("mp4Url", "testtest");

                if (!string.IsNullOrEmpty(ca.VideoUrl))
                    json.Add("fileUrl", ca.VideoUrl);
                else
                    json.Add("fileUrl", "testtest");

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 文件Id
        /// </summary>
        public string FileId
        { get; set; }

        /// <summary>
        /// jzId
        /// </summary>
        public int Jzid
        { get; set; }

        /// <summary>
        ///文件类型 
        /// </summary>
        public int Type
        { get; set; }

        /// <summary>
        /// 音频音频地址
        /// </summary>
        public string WavUrl
        { get; set; }

        /// <summary>
        /// 视频地址
        /// </summary>
        public string Mp4Url
        { get; set; }

        /// <summary>
        /// 大图模式视频地址
        /// </summary>
        public string VideoUrl
        { get; set; }

        /// <summary>
        /// 小图模式文件名
        /// </summary>
        public string FileName
        { get; set; }

        /// <summary>
        /// 小图模式文件图标
        /// </summary>
        public int FileImage
        { get; set; }

        /// <summary>
        /// 大图模式文槽所属文件名称
        /// </summary>
        public string FileNameShort
        {
            // A null FileName yields 格式不支持. A name longer than 14 characters keeps its first 9
            // characters plus "...", so a 20-character name becomes 12 characters. Names of 14 or
            // fewer characters are returned unchanged.
            get
            {
                string FileN = string.Empty;
                if (this.FileName == null)
                {
                    FileN = "格式不支持";
                    return FileN;
                }
                if (this.FileName.Length > 14)
                {
                    String ext = Path.GetExtension(this.FileName);
                    FileN = this.FileName.Substring(0, 9);
                    FileN += "...";
                }
                else
                {
                    FileN = this.FileName;
                }
                return FileN;
            }
        }

        /// <summary>
        /// 压缩文件夹中的文件
        /// </summary>
        public List<String> ZipFileList
        { get; set; }

        /// <summary>
        /// 装转化的图片（.bmp）的List
        /// </summary>
        public List<TsPdfPic> TsPdfPicsList
        { get; set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public int ParentId
        { get; set; }

        /// <summary>
        /// 元素种类（pdf，docx）
        /// </summary>
        public string EleType
        { get; set; }

        /// <summary>
        /// 案件元素对象id
        /// </summary>
        public int Id
        { get; set; }
    }
}
