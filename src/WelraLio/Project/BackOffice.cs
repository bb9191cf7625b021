/*
 * Talks to the server's HTTP API using the address and credentials held in Info.iikoServerInfo,
 * and writes the results back into that same shared object. Every failure comes back as text
 * starting with "Ошибка". Queries uses the same prefix for its errors, so each caller checks
 * StartsWith to tell errors from answers. Request wraps every call in its own login and logout, so
 * UpdateLicense, which posts an update and then rereads the license, logs in twice. ReadLicense
 * turns the license XML into fields and an HTML table of modules.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WelraLio.Models
{
    public class BackOffice
    {
        //Адрес сервера из Info.iikoServerInfo, без схемы дописывается http://
        private static string Address()
        {
            string address = Info.iikoServerInfo.ServerAddress.Trim().TrimEnd('/');
            return address.Contains("://") ? address : "http://" + address;
        }

        //Авторизация на сервере iiko, возвращает ключ сессии или текст ошибки.
        public static string Auth()
        {
            IikoServerInfo info = Info.iikoServerInfo;
            using (SHA1 sha1 = SHA1.Create())
            {
                // The password is sent as the lowercase hex SHA-1 of its UTF-8 bytes, two digits
                // per byte (40 characters); a null password is hashed as an empty string.
                info.iikoPassSHA1 = string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(info.iikoPass ?? "")).Select(b => b.ToString("x2")));
            }
            // The login is URL-encoded; the hash needs no encoding because it is only hex digits.
            // The trimmed body is the session key, or the error text from Queries.
            return Queries.Get($"{Address()}/resto/api/auth?login={WebUtility.UrlEncode(info.iikoLogin)}&pass={info.iikoPassSHA1}", null).Trim();
        }

        //Освобождает ключ сессии на сервере iiko.
        public static void Logout(string key)
        {
            Queries.Get($"{Address()}/resto/api/logout?key={key}", null);
        }

        //Запрос к серверу iiko под своим ключом (POST, если есть параметры); возвращает текст ответа или текст ошибки.
        public static string Request(string path, string parameters = null)
        {
            try
            {
                string key = Auth();
                if (key.StartsWith("Ошибка"))
                {
                    return key;
                }

                // The key is joined with "&" when the path already has a query and with "?"
                // otherwise: "/x?a=1" becomes "/x?a=1&key=K", and "/x" becomes "/x?key=K".
                string domen = $"{Address()}{path}{(path.Contains("?") ? "&" : "?")}key={key}";
                // Any non-null parameters string, even an empty one, makes this a form POST.
                string text = parameters == null
                    ? Queries.Get(domen, null)
                    : Queries.Post(domen, "application/x-www-form-urlencoded", null, parameters, null, null, false);
                // The session is released only after the response text has been read.
                Logout(key);
                return text;
            }
            catch (Exception ex)
            {
                string text = $"Ошибка: \"{ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source}\"";
                Logger.Warning(text);
                return text;
            }
        }

        //Основной запрос: версия, редакция, имя сервера и установленная лицензия.
        public static string GetServerInfo()
        {
            try
            {
                IikoServerInfo info = Info.iikoServerInfo;
                // This page is requested without a session key.
                string text = Queries.Get(Address() + "/resto/get_server_info.jsp?encoding=UTF-8", null);
                if (text.StartsWith("Ошибка"))
                {
                    return text;
                }

                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(text);
                // A missing element leaves its field null instead of throwing.
                info.DepartmentName = xDoc.SelectSingleNode("/r/serverName")?.InnerText;
                info.Edition = xDoc.SelectSingleNode("/r/edition")?.InnerText;
                info.Version = xDoc.SelectSingleNode("/r/version")?.InnerText;
                info.IsChain = info.Edition == "chain";
                Logger.Full($"Сервер {info.ServerAddress}: {info.DepartmentName}, {info.Edition}, {info.Version}");

                // The result is the license read's, so "Успех" here means both the server details
                // and the license were read.
                return ReadLicense();
            }
            catch (Exception ex)
            {
                string text = $"Ошибка: \"{ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source}\"";
                Logger.Warning(text);
                return text;
            }
        }

        //Сервер подтягивает лицензию с портала, затем лицензия читается заново.
        public static string UpdateLicense()
        {
            // Passing an empty string rather than null makes Request send a POST with an empty
            // body.
            string text = Request("/resto/service/licence/update.jsp", "");
            if (text.StartsWith("Ошибка"))
            {
                Info.iikoServerInfo.LicenseInfoText = text;
                return text;
            }
            return ReadLicense();
        }

        //Читает установленную лицензию в Info.iikoServerInfo, LicenseInfoText - таблица модулей.
        private static string ReadLicense()
        {
            IikoServerInfo info = Info.iikoServerInfo;
            string text = Request("/resto/service/licence/info.jsp");
            if (text.StartsWith("Ошибка"))
            {
                info.LicenseInfoText = text;
                return text;
            }

            try
            {
                InstalledOnlineLicense license;
                using (StringReader reader = new StringReader(text))
                {
                    // XML that does not match InstalledOnlineLicense throws here and is reported
                    // by the catch below.
                    license = (InstalledOnlineLicense)new XmlSerializer(typeof(InstalledOnlineLicense)).Deserialize(reader);
                }
                info.UID = license.Id;
                // Name is used only when it deserialized as an XmlNode array; the first node's
                // value is taken, otherwise LicenseName becomes null.
                info.LicenseName = (license.Name as XmlNode[])?.FirstOrDefault()?.Value;
                info.Crmid = license.CrmOrganizationId.ToString();
                info.JurPersonName = license.CompanyName;
                info.IikoPeriodDate = license.Expiration.ToString("dd.MM.yyyy");

                StringBuilder html = new StringBuilder("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>");
                html.Append($"<h3>{WebUtility.HtmlEncode(info.JurPersonName)}: лицензия {license.Id} до {info.IikoPeriodDate}</h3>");
                html.Append("<table border=\"1\" cellpadding=\"4\"><tr><th>Модуль</th><th>Подключений</th><th>С</th><th>По</th></tr>");
                RestrictionsByModule restrictions = license.RestrictionsByModule;
                for (int i = 0; i < restrictions.K.Count; i++)
                {
                    // ModuleNames keeps ids in K and names in V at matching positions; an id with
                    // no name entry (IndexOf gives -1) is shown as the raw id.
                    int nameIndex = license.ModuleNames.K.IndexOf(restrictions.K[i]);
                    string name = nameIndex < 0 ? restrictions.K[i].ToString() : license.ModuleNames.V[nameIndex];
                    // A module without a threshold list gets empty connection and date cells
                    // through the null-conditional operators.
                    LicenceI period = restrictions.V[i].Threshold?.List?.I;
                    html.Append($"<tr><td>{WebUtility.HtmlEncode(name)}</td><td>{period?.ConnectionsCount}</td><td>{period?.From:dd.MM.yyyy}</td><td>{period?.To}</td></tr>");
                }
                info.LicenseInfoText = html.Append("</table></body></html>").ToString();
                return "Успех";
            }
            catch (Exception ex)
            {
                // Only the message is kept here, and it also replaces LicenseInfoText.
                text = $"Ошибка: \"{ex.Message}\"";
                info.LicenseInfoText = text;
                Logger.Warning(text);
                return text;
            }
        }
    }
}
