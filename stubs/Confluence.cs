// Стенд-ин Confluence компании (служба входа в домен): вход через /dologin.action и страницы
// /pages/viewpage.action?pageId=N со строкой учётной записи partners.iiko.ru. Не настоящий Confluence.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace Stubs
{
    public class ConfluenceServer : StubServer
    {
        readonly string login, password;

        //Номер страницы -> логин и пароль partners.iiko.ru на ней
        public readonly Dictionary<string, string[]> Pages = new Dictionary<string, string[]>();

        public ConfluenceServer(string login, string password)
        {
            this.login = login;
            this.password = password;
        }

        protected override void Handle(string route, HttpListenerContext context)
        {
            if (route == "POST /dologin.action")
            {
                NameValueCollection form = Form(context);
                bool right = form["os_username"] == login && form["os_password"] == password;
                // A right login only gets a page back: no session cookie is set and viewpage needs
                // no login, unlike Confluence, which keeps a signed-in user in a session cookie.
                Reply(context, 200, right
                    ? $"<html><head><title>OS Home - CalbeNix - Confluence</title></head><body>{Html(login)}</body></html>"
                    : "<html><head><title>Log In - Confluence</title></head><body>Неверное имя пользователя или пароль</body></html>");
            }
            else if (route == "GET /pages/viewpage.action" && Pages.TryGetValue(context.Request.QueryString["pageId"] ?? "", out string[] account))
            {
                Reply(context, 200, "<html><head><title>Учётные записи - Confluence</title></head><body><table>"
                    + "<tr><th>Сервис</th><th>Логин</th><th>Пароль</th></tr>"
                    + $"<tr><td>partners.iiko.ru</td><td>{Html(account[0])}</td><td>{Html(account[1])}</td></tr></table></body></html>");
            }
            else
            {
                Reply(context, 404, "<html><head><title>Page Not Found - Confluence</title></head></html>");
            }
        }
    }
}
