// Стенд-ин сервера iiko (iikoRMS): вход по /resto/api/auth, сведения о сервере, лицензия (установленная и
// ждущая на портале), сессии, мониторинг, тесты iikoBiz и iikoTransport, приём Groovy (не выполняет его).
// Не настоящий сервер iiko: все ответы строятся из его состояния.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Stubs
{
    public class IikoServer : StubServer
    {
        public class Module
        {
            public int Id;
            public string Name;
            public int Connections;
            public DateTime From, To;
        }

        public class Licence
        {
            public string Id, CompanyName;
            public int CrmId;
            public DateTime Expiration;
            public List<Module> Modules = new List<Module>();
        }

        class Session
        {
            public string Login, Ip;
            public DateTime LastActivity;
        }

        //логин -> SHA1 пароля
        readonly Dictionary<string, string> users = new Dictionary<string, string>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly DateTime started = DateTime.Now;
        public string ServerName = "Стенд-ин iiko", Version = "8.5.6005.0", Edition = "default";
        public Licence Installed, Portal;
        public bool ConsumersRunning;

        public IikoServer(string login, string password)
        {
            users[login] = string.Concat(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2")));
            DateTime today = DateTime.Today;
            Installed = new Licence { Id = "LIC-0001", CompanyName = "ООО \"Стенд\"", CrmId = 1001, Expiration = today.AddMonths(1) };
            Installed.Modules.Add(new Module { Id = 100, Name = "iikoOffice", Connections = 2, From = today.AddYears(-1), To = today.AddMonths(1) });
            Installed.Modules.Add(new Module { Id = 200, Name = "iikoFront", Connections = 3, From = today.AddYears(-1), To = today.AddMonths(1) });
            Portal = new Licence { Id = "LIC-0002", CompanyName = Installed.CompanyName, CrmId = Installed.CrmId, Expiration = today.AddYears(1) };
            Portal.Modules.AddRange(Installed.Modules.Select(m => new Module { Id = m.Id, Name = m.Name, Connections = m.Connections, From = today, To = today.AddYears(1) }));
            Portal.Modules.Add(new Module { Id = 300, Name = "iikoDelivery", Connections = 1, From = today, To = today.AddYears(1) });
        }

        protected override void Handle(string route, HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            if (route == "GET /resto/api/auth")
            {
                if (!users.TryGetValue(query["login"] ?? "", out string hash) || hash != query["pass"])
                {
                    Reply(context, 401, "Неверный логин или пароль", "text/plain");
                    return;
                }
                string key = Guid.NewGuid().ToString();
                // Keys here never expire, unlike a real iiko server, where a key lapses after a
                // spell without requests; only logout removes one.
                sessions[key] = new Session { Login = query["login"], Ip = context.Request.RemoteEndPoint.Address.ToString(), LastActivity = DateTime.Now };
                Reply(context, 200, key, "text/plain");
                return;
            }
            if (route == "GET /resto/get_server_info.jsp")
            {
                Reply(context, 200, $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><r><serverName>{Html(ServerName)}</serverName><edition>{Edition}</edition>"
                    + $"<version>{Version}</version><computerName>{Html(Environment.MachineName)}</computerName><serverState>STARTED</serverState></r>", "application/xml");
                return;
            }
            if (!sessions.TryGetValue(query["key"] ?? "", out Session session))
            {
                Reply(context, 401, "Неверный ключ сессии", "text/plain");
                return;
            }
            session.LastActivity = DateTime.Now;
            switch (route)
            {
                case "GET /resto/api/logout":
                    sessions.Remove(query["key"]);
                    Reply(context, 200, "", "text/plain");
                    break;
                case "GET /resto/service/licence/info.jsp":
                    Reply(context, 200, LicenceXml(Installed), "application/xml");
                    break;
                case "POST /resto/service/licence/update.jsp":
                    // No licence portal is contacted: the Portal object itself becomes Installed,
                    // so afterwards both fields point to one Licence and a change to either shows
                    // in both.
                    Installed = Portal;
                    Reply(context, 200, "OK", "text/plain");
                    break;
                case "GET /resto/service/monitoring/connections.jsp":
                    Reply(context, 200, JsonConvert.SerializeObject(sessions.Values.Select(s => new
                    {
                        IpAdress = s.Ip, ComputerName = (string)null, TerminalName = (string)null, Login = s.Login,
                        ModuleId = "api", ModuleName = "REST API", ModuleDisplayName = "REST API", LastActivity = s.LastActivity.ToString("dd.MM.yyyy HH:mm:ss")
                    })), "application/json");
                    break;
                case "GET /resto/service/monitoring/monitor.jsp":
                    Reply(context, 200, $"Сервер: {ServerName}\nВерсия: {Version}\nРедакция: {Edition}\nСостояние: STARTED\n"
                        + $"Время работы: {DateTime.Now - started:d\\.hh\\:mm\\:ss}\nОткрытых сессий: {sessions.Count}\n", "text/plain; charset=utf-8");
                    break;
                case "GET /resto/service/iikoBiz/testConnection.jsp":
                    // startConsumers=true only sets a flag, which nothing clears for the life of
                    // the process; no iikoBiz consumers run here.
                    ConsumersRunning |= query["startConsumers"] == "true";
                    Reply(context, 200, Checks(
                        new[] { "Сервер", "OK", $"{ServerName} {Version}" },
                        new[] { "Слушатели iikoBiz", ConsumersRunning ? "OK" : "FAIL",
                            ConsumersRunning ? "запущены" : "остановлены: <a href=\"testConnection.jsp?startConsumers=true\">Try start consumers</a>" }));
                    break;
                case "GET /resto/service/transport/testConnection.jsp":
                    Reply(context, 200, Checks(
                        new[] { "Сервер", "OK", $"{ServerName} {Version}" },
                        new[] { "Лицензия", Installed.Expiration > DateTime.Now ? "OK" : "FAIL", $"{Installed.Id} до {Installed.Expiration:dd.MM.yyyy}" }));
                    break;
                case "POST /resto/service/maintance/groovy.jsp":
                    Reply(context, 200, $"<html><body><p>Стенд-ин не выполняет Groovy, получен скрипт:</p><pre>{Html(Form(context)["script"])}</pre></body></html>");
                    break;
                default:
                    Reply(context, 404, "Not found", "text/plain");
                    break;
            }
        }

        //Таблица проверок: проверка, результат, подробности (HTML)
        private static string Checks(params string[][] rows)
        {
            return "<html><body><table border=\"1\"><tr><th>Проверка</th><th>Результат</th><th>Подробности</th></tr>"
                + string.Concat(rows.Select(r => $"<tr><td>{r[0]}</td><td>{r[1]}</td><td>{r[2]}</td></tr>")) + "</table></body></html>";
        }

        //Лицензия в XML installedOnlineLicense
        private static string LicenceXml(Licence licence)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><installedOnlineLicense><version>1</version>");
            xml.Append($"<id>{licence.Id}</id><companyName>{Html(licence.CompanyName)}</companyName><crmOrganizationId>{licence.CrmId}</crmOrganizationId>");
            xml.Append($"<expiration>{licence.Expiration:yyyy-MM-ddTHH:mm:ss}</expiration><restrictionsByModule>");
            foreach (Module m in licence.Modules)
            {
                xml.Append($"<k>{m.Id}</k><v><threshold cls=\"list\"><list><i><to>{m.To:yyyy-MM-dd}</to><connectionsCount>{m.Connections}</connectionsCount>"
                    + $"<from>{m.From:yyyy-MM-ddTHH:mm:ss}</from></i></list></threshold></v>");
            }
            xml.Append("</restrictionsByModule><moduleNames>");
            foreach (Module m in licence.Modules)
            {
                xml.Append($"<k>{m.Id}</k><v>{Html(m.Name)}</v>");
            }
            return xml.Append("</moduleNames></installedOnlineLicense>").ToString();
        }
    }
}
