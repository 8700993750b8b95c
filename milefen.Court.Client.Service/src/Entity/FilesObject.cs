/*
 * Holds the result of an upload parse: status, case id, failed file names and the documents that
 * parsed. TryParse reads a JObject with failed and success keys, while TryParsePages reads a plain
 * array of documents. Both build each entry through the CaseDocments constructor and return false
 * at the first failure. Neither parser sets Status or CaseInfoId.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 上传文件对象
    /// </summary>
    public class FilesObject
    {
        /// <summary>
        /// 解析状态
        /// </summary>
        public string Status
        { get; set; }


        /// <summary>
        /// 案件信息Id
        /// </summary>
        public string CaseInfoId
        { get; set; }

        /// <summary>
        /// 解析失败文件名
        /// </summary>
        public string FailedFiles
        { get; set; }

        /// <summary>
        /// 成功解析的案件对象列表
        /// </summary>
        public List<CaseDocments> CaseDomentList
        { get; set; }


        public FilesObject()
        {
            // The list starts empty so the parsers can add to it without a null check.
            CaseDomentList = new List<CaseDocments>();
        }

        /// <summary>
        /// 将json对象转换为文件对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="filesObject"></param>
        /// <returns></returns>
        public static bool TryParse(JObject obj, out FilesObject filesObject)
        {
            // filesObject is assigned before the try, so on false the caller still gets an object
            // whose list may already hold the documents parsed before the failure.
            filesObject = new FilesObject();
            try
            {
                // The indexer returns null for a missing key, and calling Value<string>() on that
                // null throws; a foreach over a missing success key also throws. Either case ends
                // in false.
                filesObject.FailedFiles = obj["failed"].Value<string>();
                foreach (JToken caseToken in obj["success"])
                {
                    CaseDocments caseDocment = new CaseDocments(caseToken);
                    filesObject.CaseDomentList.Add(caseDocment);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Works like TryParse but on a plain JArray of documents, so FailedFiles stays null; an
        /// empty array returns true with no documents.
        /// </summary>
        public static bool TryParsePages(JArray obj, out FilesObject filesObject)
        {
            filesObject = new FilesObject();
            try
            {
                foreach (JToken caseToken in obj)
                {
                    CaseDocments caseDocment = new CaseDocments(caseToken);
                    filesObject.CaseDomentList.Add(caseDocment);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 案件信息
    /// </summary>
    public class CaseDocments
    {
        /// <summary>
        /// All six keys must be present, because a missing one yields a null token and Value then
        /// throws. jzid is kept as a string here, unlike the int Jzid in CaseMessage, and wjxh is
        /// stored as fileId.
        /// </summary>
        public CaseDocments(JToken jToken)
        {
            id = jToken["id"].Value<int>();
            jzid = jToken["jzid"].Value<string>();
            name = jToken["name"].Value<string>();
            parentId = jToken["parentId"].Value<int>();
            eleType = jToken["eleType"].Value<string>();
            fileId = jToken["wjxh"].Value<string>(); 
        }

        public string fileId
        {
            get;
            set;
        }

        /// <summary>
        /// Id
        /// </summary>
        public int id
        { get; set; }

        /// <summary>
        ///jzid
        /// </summary>
        public string jzid
        { get; set; }

        /// <summary>
        /// 元素种类（txt,pdf,docx）
        /// </summary>
        public string eleType
        { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string name
        { get; set; }

        /// <summary>
        /// 父Id
        /// </summary>
        public int parentId
        { get; set; }


    }
}
