/*
 * Thin wrappers that each call one server page through BackOffice.Request, which logs in and out
 * per call. Only Connections parses the answer; the rest return the raw text.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;

namespace WelraLio.Models
{
    public class WebInterface
    {
        //Занятые лицензии (сессии) сервера в Info.iikoServerInfo.ConnectionsInfo.
        public static string Connections()
        {
            string text = BackOffice.Request("/resto/service/monitoring/connections.jsp");
            try
            {
                // Error text from Request, or any body that does not deserialize as a JSON list of
                // Connections, lands in the catch and is returned as it is.
                Info.iikoServerInfo.ConnectionsInfo = JsonConvert.DeserializeObject<List<Connections>>(text);
                return "Успех";
            }
            catch (Exception)
            {
                Logger.Warning("Ошибка получения занятых лицензий: " + text);
                return text;
            }
        }

        //Мониторинг сервера, текст.
        public static string iikoMonitor()
        {
            return BackOffice.Request("/resto/service/monitoring/monitor.jsp");
        }

        //Тест соединения с iikoBiz, HTML; restart - запустить слушателей.
        public static string iikoBizTestConnection(bool restart = false)
        {
            // With restart the path already has a query, so Request appends the key with "&".
            return BackOffice.Request("/resto/service/iikoBiz/testConnection.jsp" + (restart ? "?startConsumers=true" : ""));
        }

        //Тест соединения с iikoTransport, HTML.
        public static string iikoTransportTestConnection()
        {
            return BackOffice.Request("/resto/service/transport/testConnection.jsp");
        }

        //Выполнение Groovy скрипта на сервере, HTML.
        public static string Groovy(string script)
        {
            // The script is URL-encoded into the form field "script" and sent as a POST.
            return BackOffice.Request("/resto/service/maintance/groovy.jsp", "script=" + WebUtility.UrlEncode(script));
        }
    }
}
