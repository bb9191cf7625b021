/*
 * Prepares per-user storage and the XML settings file at start-up and copies the settings into the
 * static Info class. ReadConfig must run first: it parses the command-line argument, fixes
 * Info.AdditionalPath under roaming AppData, creates config.xml with empty values when absent,
 * then reads known elements into Info. UpdateConfig rewrites one element in that same file and
 * depends on FullName set by ReadConfig. Both public methods log exceptions as warnings instead of
 * rethrowing.
 */
using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using WelraLio.Models;
using System.Xml.Linq;

namespace WelraLio.Models
{
    public class Config
    {
        /// <summary>
        /// Full path of config.xml; null until ReadConfig runs, so an earlier UpdateConfig call
        /// fails inside its try and only logs a warning.
        /// </summary>
        private static string FullName;

        //Проверка параметров при запуске из консоли
        private static void CheckArgs(string Args)
        {
            // The argument is split on backslashes, so "path=test\autoupdate=false" gives the
            // parts path=test and autoupdate=false; defaults are set first so they hold when Args
            // is null or lacks a key.
            var parts = Args?.Split('\\');
            Info.AdditionalPathName = "default";
            Info.AutoUpdate = true;
            if (Args != null)
            {
                var item = parts.FirstOrDefault(x => x.ToLower().Contains("path="));
                if (item != null)
                {
                    // The text between the first and second '=' is taken;
                    // path=MyLongFolderName12345 becomes MyLongFolderNam, the first 15 characters.
                    Info.AdditionalPathName = item.Split('=')[1].Trim();
                    if (Info.AdditionalPathName.Length > 15)
                    {
                        Info.AdditionalPathName = Info.AdditionalPathName.Remove(15, Info.AdditionalPathName.Length - 15);
                    }
                }
                item = parts.FirstOrDefault(x => x.ToLower().Contains("autoupdate="));
                if (item != null)
                {
                    // A value that does not parse as a bool leaves AutoUpdate at its default true.
                    if (bool.TryParse(item.Split('=')[1].Trim(), out bool result))
                    {
                        Info.AutoUpdate = result;
                    }
                }
            }
            // GetPath needs AdditionalPathName set above, so it must run after the arguments are
            // read.
            GetPath();
        }

        //Получение пути к папкам программы в AppData
        private static void GetPath()
        {
            // A non-default name shows a blocking message box, so the user must dismiss it before
            // start-up continues.
            if (Info.AdditionalPathName != "default")
            {
                MessageBox.Show("Запуск приложения из временной папки \"" + Info.AdditionalPathName + "\" ");
            }
            // The folder sits under roaming AppData with the chosen name as its last segment; when
            // missing it is created and the full path returned by CreateDirectory is kept.
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\iiko\WelraLio\" + Info.AdditionalPathName))
            {
                Info.AdditionalPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\iiko\WelraLio\" + Info.AdditionalPathName;
            }
            else
            {
                Info.AdditionalPath = Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\iiko\WelraLio\" + Info.AdditionalPathName).FullName;
            }
        }

        //Создает файл конфигурации, если он не существует.
        private static void CreateConfig()
        {
            // Credentials start empty and RemembedInputSettings false; PageNumber and the address
            // elements that ReadConfig looks for are not written, so Info keeps its built-in
            // addresses until they are added by hand.
            XDocument xDoc = new XDocument(
                new XElement("Settings",
                    new XElement("ConfluenceLogin", ""),
                    new XElement("ConfluencefPass", ""),
                    new XElement("PartnersLogin", ""),
                    new XElement("PartnersPass", ""),
                    new XElement("RemembedInputSettings", "false")));
            xDoc.Save(FullName);
        }

        //Обновляет записи в конфигурационном файле
        public static void UpdateConfig(string ChangedNode, string ChangedValue)
        {
            try
            {
                // The file is reloaded from disk, every root child with a matching local name gets
                // the new text, and the whole document is saved; an unknown name changes nothing
                // but still rewrites the file.
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(FullName);
                XmlNode xRoot = xDoc.DocumentElement;
                foreach (XmlNode child in xRoot)
                {
                    if (child.LocalName == ChangedNode)
                    {
                        child.InnerText = ChangedValue;
                    }
                }
                xDoc.Save(FullName);
            }
            catch (Exception ex)
            {
                Logger.Warning(JsonConvert.SerializeObject(ex));
            }
        }

        //Чтение конфигурационного файла при запуске
        public static void ReadConfig(string Args)
        {
            try
            {
                CheckArgs(Args);
                // FullName depends on AdditionalPath, which CheckArgs sets through GetPath, so
                // this order is required.
                FullName = Info.AdditionalPath + @"\config.xml";
                var cfgFile = Directory.GetFiles(Info.AdditionalPath).FirstOrDefault(x => x == FullName);
                if (cfgFile == null)
                {
                    CreateConfig();
                }

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(FullName);
                XmlNode xRoot = xDoc.DocumentElement;
                foreach (XmlNode child in xRoot)
                {
                    if (child.LocalName == "PageNumber")
                    {
                        Info.ConfluencePage = child.InnerText;
                    }
                    else if (child.LocalName == "ConfluenceAddress")
                    {
                        Info.ConfluenceAddress = child.InnerText;
                    }
                    else if (child.LocalName == "PartnersAddress")
                    {
                        Info.PartnersAddress = child.InnerText;
                    }
                    else if (child.LocalName == "StatisticAddress")
                    {
                        Info.StatisticAddress = child.InnerText;
                    }
                    else if (child.LocalName == "ConfluenceLogin")
                    {
                        // When Info.IsOSInstance is false, the stored login and password are
                        // replaced by fixed placeholder text.
                        if (Info.IsOSInstance)
                        {
                            Info.ConfluenceLogin = child.InnerText;
                        }
                        else
                        {
                            Info.ConfluenceLogin = "NoUser";
                        }
                    }
                    else if (child.LocalName == "ConfluencefPass")
                    {
                        if (Info.IsOSInstance)
                        {
                            // Decryption uses the login read just before, so ConfluenceLogin must
                            // come before ConfluencefPass in the file; an empty or undecryptable
                            // value yields null.
                            Info.ConfluencePass = Encryption.Decrypt(Info.ConfluenceLogin, child.InnerText);
                        }
                        else
                        {
                            Info.ConfluencePass = "NoPasswordForUser";
                        }
                    }
                    else if (child.LocalName == "PartnersLogin")
                    {
                        Info.PartnersLogin = child.InnerText;
                    }
                    else if (child.LocalName == "PartnersPass")
                    {
                        // A value with the six-character marker prefix is decrypted after
                        // stripping it; any other non-blank value is taken as plain text, kept in
                        // Info and written back encrypted with the marker, so later starts take
                        // the first branch. Both branches need PartnersLogin read earlier.
                        if (child.InnerText.Contains("**%%$$"))
                        {
                            Info.PartnersPass = Encryption.Decrypt(Info.PartnersLogin, child.InnerText.Remove(0, 6));
                        }
                        else if (child.InnerText != null && child.InnerText != "" && child.InnerText != " ")
                        {
                            Info.PartnersPass = child.InnerText;
                            Config.UpdateConfig(child.LocalName, "**%%$$" + Encryption.Encrypt(Info.PartnersLogin, child.InnerText));
                        }
                        else
                        {
                            Info.PartnersPass = child.InnerText;
                        }
                    }
                    else if (child.LocalName == "RemembedInputSettings")
                    {
                        // bool.Parse throws on anything but true or false, which jumps to the
                        // catch and skips any elements after this one.
                        Info.RemembedInputSettings = bool.Parse(child.InnerText);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warning(JsonConvert.SerializeObject(ex));
            }
        }
    }
}
