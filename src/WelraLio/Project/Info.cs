/*
 * Process-wide static state shared by the config, login and logging code; nothing here is
 * synchronized, and the three addresses keep their defaults unless config.xml supplies them.
 */
using System.Collections.Generic;

namespace WelraLio.Models
{
    public static class Info
    {
        public static List<BizClient> ClientsList { get; set; }
        public static bool IsOSInstance { get; set; }
        public static bool Cloud { get; set; }
        public static string AdditionalPathName { get; set; }
        /// <summary>
        /// Set by Config.ReadConfig; Logger builds every log path from it, so it should be set
        /// before anything is logged.
        /// </summary>
        public static string AdditionalPath { get; set; }
        public static bool AutoUpdate { get; set; }
        public static string ConfluencePage { get; set; }
        public static string ConfluenceLogin { get; set; }
        public static string ConfluencePass { get; set; }
        public static string PartnersLogin { get; set; }
        public static string PartnersPass { get; set; }
        public static int CountOfAuthTryes { get; set; }
        public static bool RemembedInputSettings { get; set; }
        public static BizClient ClientBizInfo { get; set; }
        public static IikoServerInfo iikoServerInfo { get; set; }
        public static string ConfluenceAddress { get; set; } = "https://confluence.dalvetix.info";
        public static string PartnersAddress { get; set; } = "https://partners.iiko.ru";
        public static string StatisticAddress { get; set; } = "https://stats.example";
    }
}
