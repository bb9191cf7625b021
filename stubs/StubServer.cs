// Общая часть стенд-инов: HTTP сервер на 127.0.0.1, каждый запрос отдаётся Handle наследника.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace Stubs
{
    public abstract class StubServer
    {
        readonly HttpListener listener = new HttpListener();
        public string Address { get; private set; }

        public void Start(int port)
        {
            Address = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath, context);
                }
                catch (Exception ex)
                {
                    Reply(context, 500, ex.Message);
                }
            }
        }

        //route - "МЕТОД /путь"
        protected abstract void Handle(string route, HttpListenerContext context);

        protected static void Reply(HttpListenerContext context, int status, string text, string contentType = "text/html; charset=utf-8")
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        protected static string Body(HttpListenerContext context)
        {
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        protected static NameValueCollection Form(HttpListenerContext context)
        {
            return HttpUtility.ParseQueryString(Body(context), Encoding.UTF8);
        }

        protected static string Html(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
