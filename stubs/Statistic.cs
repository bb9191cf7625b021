// Стенд-ин сервера статистики WelraLio: принимает JSON запусков и ошибок программы, хранит и печатает их.
using System;
using System.Collections.Generic;
using System.Net;

namespace Stubs
{
    public class StatisticServer : StubServer
    {
        //"путь: JSON" каждого принятого запроса
        public readonly List<string> Received = new List<string>();

        protected override void Handle(string route, HttpListenerContext context)
        {
            if (route != "POST /microservice/statistic/updates" && route != "POST /microservice/error/updates")
            {
                Reply(context, 404, "Not found");
                return;
            }
            string text = context.Request.Url.AbsolutePath + ": " + Body(context);
            lock (Received)
            {
                Received.Add(text);
            }
            Console.WriteLine(text);
            Reply(context, 200, "OK", "text/plain");
        }
    }
}
