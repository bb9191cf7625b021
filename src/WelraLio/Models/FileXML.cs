/*
 * Keeps the clients from Clients.xml under Info.AdditionalPath in the static ClientsList, with
 * SelectedClient holding one entry. Read replaces ClientsList from the file and decrypts each
 * password in place, so the in-memory list holds plain passwords. Write encrypts copies made by
 * ConvertToClientXML and serializes those, leaving the list untouched. Write saves whatever
 * ClientsList holds, even an empty list, so Read has to run first. The ConvertToClientXML
 * overloads copy same-named properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace WelraLio.Models
{
    /// <summary>
    /// MODEL LICENSE CLASS
    /// </summary>
    public class ClientXML: IClient, IClientServer
    {
        public string Edition { get; set; }
        public string DepartmentName { get; set; }
        public string LicenseName { get; set; }
        public string ServerAddress { get; set; }
        public string iikoLogin { get; set; }
        /// <summary>
        /// Holds plain text in memory after Read; only the copies written by Write carry the
        /// encrypted form.
        /// </summary>
        public string iikoPass { get; set; }
        public string UID { get; set; }
        public string Version { get; set; }
        public string Crmid { get; set; }
    }

    /// <summary>
    /// convert betwen objects and read/write in xml
    /// </summary>
    public class XML
    {
        /// <summary>
        /// Selected Client from datagrid
        /// </summary>
        public static ClientXML SelectedClient = new ClientXML();
        /// <summary>
        /// all Client from file
        /// </summary>
        public static List<ClientXML> ClientsList = new List<ClientXML>();

        /// <summary>
        /// Deserialize ClientXML from ClientsXML to ClientsList
        /// all password Decrypt
        /// </summary>
        public static void Read()
        {
            Logger.Full("Парсинг Clients.xml");
            string path = Info.AdditionalPath + @"/Clients.xml";
            try
            {
                // Cleared before parsing, so a failed parse leaves an empty list rather than
                // earlier entries.
                ClientsList = new List<ClientXML>();
                // With no file, Write runs on the just-cleared list and creates a Clients.xml with
                // no clients, so the decrypt loop then has nothing to process.
                if (File.Exists(path))
                {
                    XmlSerializer formatter = new XmlSerializer(typeof(List<ClientXML>));
                    StreamReader fs1 = new StreamReader(path);
                    ClientsList = (List<ClientXML>)formatter.Deserialize(fs1);
                    fs1.Close();
                    Logger.Full("Собран лист клиентов из файла: " + ClientsList.Count.ToString());
                }
                else { Write(); }

                // Decrypts the loaded entries themselves, keyed on Info.ConfluenceLogin. Write
                // encrypts with the same key value, so the two stay paired.
                foreach (ClientXML el in ClientsList)
                    el.iikoPass = Encryption.Decrypt(Info.ConfluenceLogin, el.iikoPass);
            }
            catch (Exception ex)
            {
                Logger.Warning(ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source + " \n");
                //Непрочитанный файл копируется, чтобы следующий Write не затёр сохранённых клиентов
                File.Copy(path, path + ".bak", true);
            }
        }

        /// <summary>
        /// Serialize ClientsList to ClientXML object in ClientsXML 
        /// all password Encrypt
        /// </summary>
        public static void Write()
        {
            Logger.Full("Запись в Clients.xml");
            try
            {
                // Each entry is copied before encryption so ClientsList keeps plain passwords for
                // the rest of the program. Encrypting in place would hand encrypted text to later
                // readers of the list.
                List<ClientXML> clientsClone = new List<ClientXML>();
                foreach (ClientXML el in ClientsList)
                {
                    ClientXML clientXML = ConvertToClientXML(el);
                    clientXML.iikoPass = Encryption.Encrypt(Info.ConfluenceLogin, el.iikoPass);
                    clientsClone.Add(clientXML);
                }
                XmlSerializer formatter = new XmlSerializer(typeof(List<ClientXML>));
                // File.Create truncates an existing Clients.xml, so the saved file mirrors only
                // the current list.
                FileStream fs = File.Create(Info.AdditionalPath + @"/Clients.xml");
                formatter.Serialize(fs, clientsClone);
                fs.Close();

            }
            catch (Exception ex)
            { Logger.Warning(ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source + " \n"); }
        }

        /// <summary>
        ///  convert clientXML to ClientXML
        /// </summary>
        public static ClientXML ConvertToClientXML(ClientXML clientXML)
        {
            // Builds a shallow copy by matching property names. Both sides are ClientXML, so each
            // property finds its twin, and the inner loop breaks at the first match. Strings are
            // immutable, so changing a copy's property leaves the original unchanged.
            ClientXML clientXML1 = new ClientXML();
            System.Reflection.PropertyInfo[] targets = clientXML1.GetType().GetProperties();
            foreach (PropertyInfo source in clientXML.GetType().GetProperties())
            {
                foreach (PropertyInfo target in targets)
                {
                    // A failing get or set, such as a same-named property of another type, is
                    // logged and the remaining properties are still copied.
                    try
                    {
                        if (source.Name == target.Name)
                        {
                            object value = source.GetValue(clientXML, null);
                            target.SetValue(clientXML1, value, null);
                            break;
                        }
                    }
                    catch (Exception ex)
                    { Logger.Warning(ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source + " \n"); }
                }
            }

            return clientXML1;
        }

        /// <summary>
        ///  convert IikoServerInfo to ClientXML
        /// </summary>
        public static ClientXML ConvertToClientXML(IikoServerInfo iikoServerInfo)
        {
            // Only source properties whose names also exist on ClientXML are copied. ClientXML
            // properties with no counterpart keep their default null.
            ClientXML clientXML = new ClientXML();
            System.Reflection.PropertyInfo[] targets = clientXML.GetType().GetProperties();
            foreach (PropertyInfo source in iikoServerInfo.GetType().GetProperties())
            {
                foreach (PropertyInfo target in targets)
                {
                    try
                    {
                        if (source.Name == target.Name)
                        {
                            object value = source.GetValue(iikoServerInfo, null);
                            target.SetValue(clientXML, value, null);
                            break;
                        }
                    }
                    catch (Exception ex)
                    { Logger.Warning(ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source + " \n"); }
                }
            }

            return clientXML;
        }

        /// <summary>
        ///  convert IikoServerInfo to ClientXML
        /// </summary>
        public static ClientXML ConvertToClientXML(ClientXML clientXML, IikoServerInfo iikoServerInfo)
        {
            // Unlike the single-argument overloads, this fills the passed ClientXML in place and
            // returns that same object. Values survive for any property the server info lacks.
            System.Reflection.PropertyInfo[] targets = clientXML.GetType().GetProperties();
            foreach (PropertyInfo source in iikoServerInfo.GetType().GetProperties())
            {
                foreach (PropertyInfo target in targets)
                {
                    try
                    {
                        if (source.Name == target.Name)
                        {
                            object value = source.GetValue(iikoServerInfo, null);
                            target.SetValue(clientXML, value, null);
                            break;
                        }
                    }
                    catch (Exception ex)
                    { Logger.Warning(ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source + " \n"); }
                }
            }

            return clientXML;
        }
    }
}
