/*
 * Signs in to the Confluence site set in Info, then reads the partner portal login and password
 * from a wiki page. Both methods share one static cookie container, so GetPass is meant to run
 * after Auth has succeeded; isAthorized makes later Auth calls return at once. Auth reports its
 * outcome as returned text, "Успех" on success and an error message otherwise, instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using Newtonsoft.Json;
using WelraLio.Models;

namespace WelraLio.Models
{
    public class Confluence
    {
        /// <summary>
        /// Passed to both the login POST and the page GET, so whatever cookies it holds travel with
        /// each request.
        /// </summary>
        readonly static CookieContainer Cookies = new CookieContainer();
        /// <summary>
        /// Public and static: once true, Auth skips the login request for the rest of the process
        /// unless other code resets it.
        /// </summary>
        public static bool isAthorized = false;

        //Авторизация в Confluence.
        public static string Auth()
        {
            string text = "";

            //Проверка авторизации в Confluence
            if (isAthorized)
            {
                Logger.Full("Авторизации в домене пройдена");
                return "Успех";
            }

            try
            {
                //Создание куки-файла сессии для запроса авторизации.
                Cookie cookie = new Cookie();
                // The cookie is scoped to the host of ConfluenceAddress, so a malformed address
                // throws here and ends in the catch block.
                cookie.Domain = new Uri(Info.ConfluenceAddress).Host;
                cookie.Name = "JSESSIONID";
                cookie.Value = $@"BB54B{DateTime.Now.ToString("mmss")}EB0EB{DateTime.Now.ToString("DDHH")}C36143{Info.ConfluenceLogin[0]}{Info.ConfluencePass[0]}12374F";
                Cookies.Add(cookie);

                //Формируем POST запрос на страницу входа
                text = Queries.Post(domen: Info.ConfluenceAddress + "/dologin.action"
                    , contentType: "application/x-www-form-urlencoded"
                    , parameters: $"os_username={WebUtility.UrlEncode(Info.ConfluenceLogin)}&os_password={WebUtility.UrlEncode(Info.ConfluencePass)}&login=Войти&os_destination="
                    , headerName: null
                    , headerValue: null
                    , Cookies: Cookies
                    , isCrypt: false);


                //При ошибке в запросе выводится всплывающее окно, а также текст отправляется на лог.
                if (!text.Contains("Ошибка метода Post"))
                {
                    //Ответ выскакивает при неверном пароле или юзере
                    if (text.Contains(@"<title>Log In - Confluence</title>")
                        || text.Contains(@"<title>Зарегистрироваться - Confluence</title>"))
                    {
                        // The login or sign-up page coming back means the credentials were
                        // rejected; the same text is logged and returned.
                        isAthorized = false;
                        Logger.Warning(
                            $"Ошибка авторизации: \n" +
                            $"  1. Вы не являетесь сотрудником CalbeNix\n" +
                            $"  2. Вы ввели неверное имя и/или пароль от confluence.dalvetix.info\"");
                        text = $"Ошибка: \"Ошибка авторизации: \n" +
                            $"  1. Вы не являетесь сотрудником CalbeNix\n" +
                            $"  2. Вы ввели неверное имя и/или пароль от confluence.dalvetix.info\"";
                    }
                    //Сообщение выскакивает при успешной авторизации
                    else if (text.Contains(@"<title>OS Home - CalbeNix - Confluence</title>"))
                    {
                        // Only the home page title counts as success, and it sets the flag that
                        // short-circuits later calls.
                        isAthorized = true;
                        Logger.Full("Авторизации в домене пройдена");
                        text = "Успех";
                    }
                    //То гда, когда авторизоваться не получилось и никакое сообщение не вернулась
                    else
                    {
                        isAthorized = false;
                        Logger.Warning("Ошибка - неизвестная ошибка при попытке авторизоваться.");
                        text = "Ошибка - неизвестная ошибка при попытке авторизоваться.";
                    }
                }
                else
                {
                    // A failed request shows a blocking error box and a log entry; the failure
                    // text is returned unchanged and isAthorized keeps its previous value.
                    MessageBox.Show(text, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    Logger.Warning(text);
                }
            }
            catch (Exception ex)
            {
                // Exceptions become returned text with message, stack trace and source, so callers
                // must inspect the string.
                text = $"Ошибка: \"{ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source}\"";
                Logger.Warning(text);
            }

            return text;
        }

        //Получение логина и пароля от partners.iiko.ru со страницы Confluence (PageNumber).
        public static void GetPass()
        {
            // Without PageNumber the method only logs, leaving PartnersLogin and PartnersPass as
            // they were.
            if (string.IsNullOrEmpty(Info.ConfluencePage))
            {
                Logger.Warning("Не задан \"PageNumber\" в config файле: логин и пароль от partners.iiko.ru не получены");
                return;
            }

            try
            {
                string text = Queries.Get($"{Info.ConfluenceAddress}/pages/viewpage.action?pageId={Info.ConfluencePage}", Cookies);
                // Finds a cell holding only the portal's host name and captures the next two
                // cells; for <td>host</td><td>bob</td><td>p&amp;1</td> group 1 is bob and group 2,
                // after HtmlDecode, is p&1. Singleline lets cells span lines, and the lazy groups
                // stop at the first closing tag.
                Match row = Regex.Match(text, @"<td[^>]*>\s*partners\.iiko\.ru\s*</td>\s*<td[^>]*>(.*?)</td>\s*<td[^>]*>(.*?)</td>", RegexOptions.Singleline);
                if (row.Success)
                {
                    Info.PartnersLogin = WebUtility.HtmlDecode(row.Groups[1].Value.Trim());
                    Info.PartnersPass = WebUtility.HtmlDecode(row.Groups[2].Value.Trim());
                    Logger.Full("Логин и пароль от partners.iiko.ru получены со страницы " + Info.ConfluencePage);
                }
                else
                {
                    Logger.Warning($"Ошибка: на странице {Info.ConfluencePage} нет логина и пароля от partners.iiko.ru");
                }
            }
            catch (Exception ex)
            {
                Logger.Warning($"Ошибка: \"{ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source}\"");
            }
        }
    }
}
