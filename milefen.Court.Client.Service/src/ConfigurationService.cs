/*
 * Holds the client's court identity and service addresses as process-wide static settings. Three
 * loaders fill them: LoadFormAppconfig reads app.config, LoadFormRegistry assigns fixed defaults
 * plus two app settings, and LoadFormRegistry2 reads the current user's registry. SaveToRegistry
 * or SaveToRegistry2 can then write the values back to the registry. Check and Check2 report
 * whether any required value is still missing. Topic names are derived from CourtId on every read,
 * so they follow any reassignment of CourtId.
 */
using milefen.Court.Client.Core;
using Newtonsoft.Json.Linq;
using System;

namespace milefen.Court.Client.Service
{
    public static class ConfigurationService
    {
        public static string AppId { get; set; }
        public static string CourtId { get; set; }
        public static string CourtCode { get; set; }
        public static string CourtName { get; set; }
        public static string ControlCenterURL { get; set; }
        public static string MQHost { get; set; }
        public static string ConfigurationCenterURL { get; set; }
        /// <summary>
        /// Computed on each read from CourtId: "Init0001" gives "Init0001Plugin", "Init0001PS" and
        /// "Init0001Note", and a null CourtId leaves only the suffix.
        /// </summary>
        public static string PluginTopic { get { return CourtId + "Plugin"; } }
        public static string ScreenTopic { get { return CourtId + "PS"; } }
        public static string ScreenTopicNew { get { return CourtId + "Note"; } }
        public static string Monitorswitch { get { return "monitorswitch"; } }
        public static string E_RecordUrl { get; set; }
        /// <summary>
        /// These defaults hold only until a loader runs; LoadFormAppconfig replaces them with the
        /// app setting even when that setting is absent.
        /// </summary>
        public static string WordPagesHtml { get; set; } = "false";
        public static string WebSocket { get; set; } = "ws://127.0.0.1:10002/";
        /// <summary>
        /// 是否已经使用override初始化法庭了，首次启动应用加载时要做判断，如果使用了需要避免启动已经分React启动WPF导致重复问题
        /// </summary>
        public static bool IsInitCourtId { get; set; } = false;
        /// <summary>
        /// 是否启动了子线程
        /// </summary>
        public static bool IsChildProcess { get; set; } = false;
        /// <summary>
        /// Created once when the class is first used, and shared by all callers.
        /// </summary>
        public static ScreenConfigService ScreenConfigService = new ScreenConfigService();

        //NEW 从配置文件取值
        public static void LoadFormAppconfig()
        {
            // AppSettings returns null for a missing key, so every property here is overwritten,
            // possibly with null, and Check then reports the gap.
            AppId = System.Configuration.ConfigurationManager.AppSettings["AppId"];
            CourtId = System.Configuration.ConfigurationManager.AppSettings["CourtId"];
            CourtCode = System.Configuration.ConfigurationManager.AppSettings["CourtCode"];
            CourtName = System.Configuration.ConfigurationManager.AppSettings["CourtName"];
            ControlCenterURL = System.Configuration.ConfigurationManager.AppSettings["URL"];
            MQHost = System.Configuration.ConfigurationManager.AppSettings["MQHost"];
            ConfigurationCenterURL = System.Configuration.ConfigurationManager.AppSettings["ConfigurationCenterURL"];
            WordPagesHtml = System.Configuration.ConfigurationManager.AppSettings["WordPaging"];
            WebSocket = System.Configuration.ConfigurationManager.AppSettings["WebSocket"]; 
        }

        /// <summary>
        /// Machine-wide hive used only by SaveToRegistry; LoadFormRegistry2 and SaveToRegistry2 use
        /// the current user's hive under the same path.
        /// </summary>
        static Microsoft.Win32.RegistryKey root = Microsoft.Win32.Registry.LocalMachine;
        static string registryPath = @"SOFTWARE\Milefen\Icourt";
        public static void LoadFormRegistry(bool isWordAddIn = false)
        {
            // Assigns fixed identity values without reading the registry; only
            // ConfigurationCenterURL, from the CfgcURL setting, and WebSocket come from
            // app.config.
            AppId = "court200";
            CourtId = "Init0001";
            CourtName = "线上法庭";
            CourtCode = "220";
            ConfigurationCenterURL = System.Configuration.ConfigurationManager.AppSettings["CfgcURL"];
            WordPagesHtml = "false";
            WebSocket = System.Configuration.ConfigurationManager.AppSettings["WebSocket"];
        }

        /// <summary>
        /// [usedby:安装程序]从注册表加载相关信息
        /// </summary>
        public static void LoadFormRegistry2()
        {
            // Each value is replaced only when its registry entry exists, so values already set,
            // for example by another loader, survive entries that are missing.
            Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.CurrentUser;
            if (RegistryHelper.IsRegistryExist(rkey, registryPath, "AppId"))
                AppId = RegistryHelper.GetRegistryData(rkey, registryPath, "AppId");
            // CourtId is read before CourtName so that the fallback name built below can include
            // it.
            if (RegistryHelper.IsRegistryExist(rkey, registryPath, "CourtId"))
                CourtId = RegistryHelper.GetRegistryData(rkey, registryPath, "CourtId");
            if (RegistryHelper.IsRegistryExist(rkey, registryPath, "CourtCode"))
                CourtCode = RegistryHelper.GetRegistryData(rkey, registryPath, "CourtCode");
            //默认法庭名为第n号法庭
            if (RegistryHelper.IsRegistryExist(rkey, registryPath, "CourtName"))
                CourtName = RegistryHelper.GetRegistryData(rkey, registryPath, "CourtName");
            else
                CourtName = string.Format("第{0}法庭", CourtId);
            if (RegistryHelper.IsRegistryExist(rkey, registryPath, "ConfigurationCenterURL"))
                ConfigurationCenterURL = RegistryHelper.GetRegistryData(rkey, registryPath, "ConfigurationCenterURL");
            if (RegistryHelper.IsRegistryExist(rkey, registryPath, "WordPagesHtml"))
                WordPagesHtml = RegistryHelper.GetRegistryData(rkey, registryPath, "WordPagesHtml");
            if (RegistryHelper.IsRegistryExist(rkey, registryPath, "WebSocket"))
                WebSocket = RegistryHelper.GetRegistryData(rkey, registryPath, "WebSocket");
        }

        public static void SaveToRegistry()
        {
            // Writes to the local machine hive without catching errors, so a failure such as
            // denied access reaches the caller.
            RegistryHelper.SetRegistryData(root, registryPath, "AppId", AppId);
            RegistryHelper.SetRegistryData(root, registryPath, "CourtId", CourtId);
            RegistryHelper.SetRegistryData(root, registryPath, "CourtCode", CourtCode);
            RegistryHelper.SetRegistryData(root, registryPath, "CourtName", CourtName);
            RegistryHelper.SetRegistryData(root, registryPath, "ConfigurationCenterURL", ConfigurationCenterURL);
            RegistryHelper.SetRegistryData(root, registryPath, "WordPagesHtml", WordPagesHtml);
            RegistryHelper.SetRegistryData(root, registryPath, "WebSocket", WebSocket);
        }

        /// <summary>
        /// [usedby:安装程序]将信息录到注册表
        /// </summary>
        public static void SaveToRegistry2()
        {
            // Errors are logged and swallowed, so callers cannot tell whether the values were
            // stored.
            try
            {
                Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.CurrentUser;
                RegistryHelper.SetRegistryData(rkey, registryPath, "AppId", AppId);
                RegistryHelper.SetRegistryData(rkey, registryPath, "CourtId", CourtId);
                RegistryHelper.SetRegistryData(rkey, registryPath, "CourtCode", CourtCode);
                RegistryHelper.SetRegistryData(rkey, registryPath, "CourtName", CourtName);
                RegistryHelper.SetRegistryData(rkey, registryPath, "ConfigurationCenterURL", ConfigurationCenterURL);
                RegistryHelper.SetRegistryData(rkey, registryPath, "WordPagesHtml", WordPagesHtml);
                RegistryHelper.SetRegistryData(rkey, registryPath, "WebSocket", WebSocket);
            }
            catch (Exception ex)
            {

                LogManager.SystemLogger.Error(ex);
            }
        }


        /// <summary>
        /// 检查配置文件参数是否正确
        /// </summary>
        public static bool Check()
        {
            // Returns true when any of the five required values is null or empty, so true means
            // the configuration is incomplete.
            if (string.IsNullOrEmpty(AppId)
                || string.IsNullOrEmpty(CourtId)
                || string.IsNullOrEmpty(CourtCode)
                || string.IsNullOrEmpty(ConfigurationCenterURL)
                || string.IsNullOrEmpty(CourtName))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 检查配置文件参数是否正确,重载,用于第二种启动方式的获取参数(针对父法庭是否能获取到所有的数据配置!!),如果缺少将“存客户端主动补全”信息
        /// </summary>
        public static bool Check2()
        {
            // AppId alone is given a default before the check, so a missing AppId never makes
            // Check2 return true.
            if (string.IsNullOrEmpty(AppId))
                AppId = "court200";
            if (string.IsNullOrEmpty(CourtId)
                || string.IsNullOrEmpty(CourtCode)
                || string.IsNullOrEmpty(ConfigurationCenterURL)
                || string.IsNullOrEmpty(CourtName))
                return true;
            else
                return false;
        }

    }
}
