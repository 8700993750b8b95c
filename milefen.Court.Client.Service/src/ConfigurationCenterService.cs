/*
 * Talks over HTTP to a configuration center for one project. The constructor fixes the base URL
 * and project name and reads the status upload address from app settings. Each query method builds
 * a path from these values, issues a GET through HttpHelper, reads the body as UTF-8 text with
 * ReadFromRespone and parses it as JSON. UploadUpdateStatus instead POSTs the given object
 * serialized as JSON. A body that is not the expected JSON shape makes parsing throw to the
 * caller.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 查询配置中心相关信息
    /// </summary>
    public class ConfigurationCenterService
    {
        private string url;
        /// <summary>
        /// 项目名称
        /// </summary>
        private string projectName;
        private string environment;
        private string uploadUpdateStatusUrl;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ConfigurationCenterService(string url, string projectName)
        {
            this.url = url;
            this.projectName = projectName;
            environment = System.Configuration.ConfigurationManager.AppSettings["Environment"];
            uploadUpdateStatusUrl = System.Configuration.ConfigurationManager.AppSettings["UploadUpdateStatusUrl"];
            // Falls back to "default" when the Environment setting is missing or empty.
            environment = string.IsNullOrEmpty(environment) ? "default" : environment;
        }

        //上报更新状态到配置中平台
        public JObject UploadUpdateStatus(object data)
        {
            HttpWebResponse httpResponse = HttpHelper.CreatePostHttpResponse2(uploadUpdateStatusUrl, Newtonsoft.Json.JsonConvert.SerializeObject(data), null, null);
            string result = ReadFromRespone(httpResponse);
            // The response must be a JSON object; an array or plain text makes Parse throw.
            return JObject.Parse(result);
        }

        /// <summary>
        /// 查询版本配置信息
        /// </summary>
        /// <returns></returns>
        public JArray VersionList()
        {
            // The base URL is joined with no separator added, so it must end with "/": a base
            // ending in "/" and project "p" give a path ending "app/p/profile".
            string content = string.Format("{0}app/{1}/profile", url, projectName);
            HttpWebResponse httpResponse = HttpHelper.CreateGetHttpResponse2(content, null);
            string result = ReadFromRespone(httpResponse);
            return JArray.Parse(result);
        }
        /// <summary>
        /// 查询某个版本信息信息
        /// </summary>
        /// <returns></returns>
        public JObject UpdateInfo(string version)
        {
            // The version string is inserted as given, with no escaping, as the last path segment.
            string content = string.Format("{0}ver/{1}/{2}", url, projectName, version);
            HttpWebResponse httpResponse = HttpHelper.CreateGetHttpResponse2(content, null);
            string result = ReadFromRespone(httpResponse);
            return JObject.Parse(result);
        }

        /// <summary>
        /// 查询某个版本配置信息
        /// </summary>
        /// <returns></returns>
        public JObject ConfigurationInfo(string version)
        {
            string content = string.Format("{0}cfg/{1}/{2}", url, projectName, version);
            HttpWebResponse httpResponse = HttpHelper.CreateGetHttpResponse2(content, null);
            string result = ReadFromRespone(httpResponse);
            return JObject.Parse(result);
        }

        /// <summary>
        /// 读出返回信息
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static string ReadFromRespone(HttpWebResponse response)
        {
            // The response stream and the reader are both disposed once the whole body has been
            // read into one string.
            using (Stream stream = response.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))  //2个参数
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }

}
