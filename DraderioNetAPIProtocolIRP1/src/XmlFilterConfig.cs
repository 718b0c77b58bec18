/*
 * Supplies the duplicate-filter settings that Reader.Connect applies, read from FilterConfig.xml
 * in the application base directory. Each property reloads the file into the shared static
 * document and parses one attribute of the root FilterConfig element, so edits to the file take
 * effect on the next read. Any failure returns the property's default, which matches Reader's
 * field initialisers: false, 2, 100 and 100. Failures include a missing file, element or
 * attribute, and unparsable text.
 */
using System;
using System.Xml;

namespace Draderio.NetAPI.Protocol.IRP1
{
    public static class XmlFilterConfig
    {
        /// <summary>
        /// Errors from this load are swallowed, and every property read replaces its result, so no
        /// property depends on it succeeding.
        /// </summary>
        static XmlFilterConfig()
        {
            try
            {
                xdc.Load(ExecFolder + @"\FilterConfig.xml");
                filterConfig = xdc.SelectSingleNode("FilterConfig");
            }
            catch
            {
            }
        }

        private static XmlDocument xdc = new XmlDocument();
        private static string ExecFolder = AppDomain.CurrentDomain.BaseDirectory;
        private static XmlNode filterConfig;

        public static bool IsFilterTags
        {
            get
            {
                try
                {
                    xdc.Load(ExecFolder + @"\FilterConfig.xml");
                    filterConfig = xdc.SelectSingleNode("FilterConfig");
                    // bool.Parse accepts true or false in any letter case; any other text falls to
                    // the catch and gives false.
                    return bool.Parse(filterConfig.Attributes["IsFilterTags"].Value.Trim());
                }
                catch
                {
                    return false;
                }
            }
        }
        public static int StartNotifyReadCount
        {
            get
            {
                try
                {
                    xdc.Load(ExecFolder + @"\FilterConfig.xml");
                    filterConfig = xdc.SelectSingleNode("FilterConfig");
                    // A non-numeric or missing value gives 2 through the catch.
                    return int.Parse(filterConfig.Attributes["StartNotifyReadCount"].Value.Trim());
                }
                catch
                {
                    return 2;
                }
            }
        }
        public static int EffectiveIntervalTime
        {
            get
            {
                try
                {
                    xdc.Load(ExecFolder + @"\FilterConfig.xml");
                    filterConfig = xdc.SelectSingleNode("FilterConfig");
                    // Milliseconds; a non-numeric or missing value gives 100.
                    return int.Parse(filterConfig.Attributes["EffectiveIntervalTime"].Value.Trim());
                }
                catch
                {
                    return 100;
                }
            }
        }
        public static int StorageTagsTotal
        {
            get
            {
                try
                {
                    xdc.Load(ExecFolder + @"\FilterConfig.xml");
                    filterConfig = xdc.SelectSingleNode("FilterConfig");
                    // Reader also caps the table at 1000 rows, whatever this returns.
                    return int.Parse(filterConfig.Attributes["StorageTagsTotal"].Value.Trim());
                }
                catch
                {
                    return 100;
                }
            }
        } 
    }
}
