// Стенд-ин partners.iiko.ru (служба входа): только вход через /Account/Login. Не настоящий портал.
using System.Collections.Specialized;
using System.Net;

namespace Stubs
{
    public class PartnersServer : StubServer
    {
        readonly string login, password;

        public PartnersServer(string login, string password)
        {
            this.login = login;
            this.password = password;
        }

        protected override void Handle(string route, HttpListenerContext context)
        {
            if (route != "POST /Account/Login")
            {
                Reply(context, 404, "Not found");
                return;
            }
            NameValueCollection form = Form(context);
            // A right pair only gets a page; no sign-in cookie is set, unlike a real login form.
            Reply(context, 200, form["login"] == login && form["password"] == password
                ? $"<html><body>{Html(login)} <a href=\"/Account/Logout\">Выход</a></body></html>"
                : "<html><body><form method=\"post\" action=\"/Account/Login\"><p>Неверный логин или пароль</p>"
                    + "<input name=\"login\"/><input name=\"password\" type=\"password\"/></form></body></html>");
        }
    }
}
