/*
 * Sends GET and form POST requests with HttpWebRequest and returns the body decoded as UTF-8.
 * Neither method throws. Any failure, including error status codes that GetResponse raises as
 * WebException, is logged and returned as text beginning with "Ошибка метода", which callers
 * detect by prefix.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace WelraLio.Models
{
    public class Queries
    {
        //POST запрос, возвращает текст ответа или текст ошибки.
        public static string Post(string domen, string contentType, string headerName, string parameters, string headerValue, CookieContainer Cookies, bool isCrypt)
        {
            try
            {
                HttpWebRequest request = Create(domen, Cookies, isCrypt);
                request.Method = "POST";
                request.ContentType = contentType;
                if (headerName != null)
                {
                    request.Headers.Add(headerName, headerValue);
                }

                // A null body is sent as zero bytes. ContentLength has to be set before the
                // request stream is opened.
                byte[] data = Encoding.UTF8.GetBytes(parameters ?? "");
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                return Read(request);
            }
            catch (Exception ex)
            {
                // Only the part before "?" is logged, so query-string values such as session keys
                // stay out of the log.
                Logger.Warning("Ошибка метода Post: " + domen.Split('?')[0] + " \n " + ex.Message);
                return "Ошибка метода Post: " + ex.Message;
            }
        }

        //GET запрос, возвращает текст ответа или текст ошибки.
        public static string Get(string domen, CookieContainer Cookies)
        {
            try
            {
                HttpWebRequest request = Create(domen, Cookies, false);
                request.Method = "GET";
                return Read(request);
            }
            catch (Exception ex)
            {
                Logger.Warning("Ошибка метода Get: " + domen.Split('?')[0] + " \n " + ex.Message);
                return "Ошибка метода Get: " + ex.Message;
            }
        }

        private static HttpWebRequest Create(string domen, CookieContainer Cookies, bool isCrypt)
        {
            if (isCrypt)
            {
                // The |= adds TLS 1.2 to the process-wide protocol set without removing others,
                // and the change affects every later request in the process.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(domen);
            // With a null container, cookies are not kept between requests.
            request.CookieContainer = Cookies;
            return request;
        }

        private static string Read(HttpWebRequest request)
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // The body is decoded as UTF-8 whatever charset the response declares.
                return reader.ReadToEnd();
            }
        }
    }
}
