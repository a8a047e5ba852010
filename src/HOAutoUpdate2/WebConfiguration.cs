/*
 * Reads WebAPI\Web.config under the install folder and returns the connectionString of the first
 * connectionStrings add entry other than the Redis cache one. It returns an empty string when the
 * file, the entry or the attribute is missing.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Reads the settings of TORDARIX Web (WebAPI\Web.config in the install folder)
    /// </summary>
    public static class WebConfiguration
    {
        public static string GetWebConnectionString()
        {
            string configPath = Path.Combine(AppContext.InstallPath, "WebAPI", "Web.config");
            if (!File.Exists(configPath))
                return string.Empty;

            XAttribute connectionString = XDocument.Load(configPath).Descendants("connectionStrings").Descendants("add")
                .Where(o => (string)o.Attribute("name") != "Tordarix.Redis.Cache")
                .Select(o => o.Attribute("connectionString")).FirstOrDefault();
            return connectionString == null ? string.Empty : connectionString.Value;
        }
    }
}
