/*
 * Logs in to the partner portal with the credentials from Info and records success in a static
 * flag, so later calls return "Успех" without a request. The static CookieContainer is passed to
 * the login post, so the session cookie the portal sets stays with this class for the life of the
 * process.
 */
using System;
using System.Net;

namespace WelraLio.Models
{
    public class Partners
    {
        readonly static CookieContainer Cookies = new CookieContainer();
        public static bool isAthorized = false;

        //Авторизация на partners.iiko.ru.
        public static string Auth()
        {
            string text = "";

            //Проверка авторизации на partners.iiko.ru
            if (isAthorized)
            {
                Logger.Full("Авторизация на partners.iiko.ru пройдена");
                return "Успех";
            }

            try
            {
                // Named arguments keep the values in the right slots, since Post takes headerName
                // before parameters.
                text = Queries.Post(domen: Info.PartnersAddress + "/Account/Login"
                    , contentType: "application/x-www-form-urlencoded"
                    , parameters: $"login={WebUtility.UrlEncode(Info.PartnersLogin)}&password={WebUtility.UrlEncode(Info.PartnersPass)}"
                    , headerName: null
                    , headerValue: null
                    , Cookies: Cookies
                    , isCrypt: false);

                // This prefix is how Queries reports a failed POST; the text is logged and
                // returned unchanged.
                if (text.Contains("Ошибка метода Post"))
                {
                    Logger.Warning(text);
                }
                //Ссылка на выход есть только у вошедшего пользователя
                else if (text.Contains("/Account/Logout"))
                {
                    isAthorized = true;
                    Logger.Full("Авторизация на partners.iiko.ru пройдена");
                    text = "Успех";
                }
                else if (text.Contains("Неверный логин или пароль"))
                {
                    isAthorized = false;
                    text = "Ошибка: \"Неверный логин и/или пароль от partners.iiko.ru\"";
                    Logger.Warning(text);
                }
                else
                {
                    // A page with neither the logout link nor the bad-credentials message counts
                    // as a failure.
                    isAthorized = false;
                    text = "Ошибка - неизвестная ошибка при попытке авторизоваться на partners.iiko.ru.";
                    Logger.Warning(text);
                }
            }
            catch (Exception ex)
            {
                text = $"Ошибка: \"{ex.Message + " \n " + ex.StackTrace + " \n " + ex.Source}\"";
                Logger.Warning(text);
            }

            return text;
        }
    }
}
