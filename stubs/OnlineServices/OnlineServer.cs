// Stand-in for the extension's online server: an HTTP listener on 127.0.0.1 that hands each request to the
// service of its path (/rest/report/DriveTime; the online business listings' .../SelectBusinesses/execute and
// .../ExportBusinesses/execute; the web search's SOAP service) and writes the service's answer.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace OnlineServices
{
    public class OnlineServer : IDisposable
    {
        public const int DEFAULT_PORT = 8471;

        private readonly HttpListener m_listener = new HttpListener();
        private Thread m_thread;

        public OnlineServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            m_listener.Prefixes.Add(BaseUrl + "/");
            BusinessesFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "businesses.csv");
        }

        /// <summary>The table of businesses that the business searches answer from (BusinessListings).</summary>
        public string BusinessesFile { get; set; }

        /// <summary>The address to put in the product's BAOServerURL setting.</summary>
        public string BaseUrl { get; private set; }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Listen) { IsBackground = true, Name = "OnlineServices" };
            m_thread.Start();
        }

        public void Dispose()
        {
            if (m_listener.IsListening)
                m_listener.Stop();
            m_listener.Close();
        }

        private void Listen()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            string answer;
            string contentType = "application/json";
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                NameValueCollection query = context.Request.QueryString;
                foreach (string key in query.AllKeys)
                    if (key != null && form[key] == null)
                        form[key] = query[key];

                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                if (string.Equals(path, "/rest/report/DriveTime", StringComparison.OrdinalIgnoreCase))
                {
                    answer = DriveTimeService.Answer(form);
                }
                else if (path.EndsWith("/SelectBusinesses/execute", StringComparison.OrdinalIgnoreCase))
                {
                    answer = SelectBusinessesService.Answer(form, BusinessListings.Load(BusinessesFile));
                }
                else if (path.EndsWith("/ExportBusinesses/execute", StringComparison.OrdinalIgnoreCase))
                {
                    answer = "{\"results\":[]}";
                }
                else if (string.Equals(path, WebSearchService.PATH, StringComparison.OrdinalIgnoreCase))
                {
                    answer = WebSearchService.Answer(body, BusinessListings.Load(BusinessesFile));
                    contentType = "text/xml; charset=utf-8";
                }
                else
                {
                    status = 404;
                    answer = "{\"error\":{\"code\":404,\"message\":\"No service at " + path + "\"}}";
                }
            }
            catch (Exception e)
            {
                status = 400;
                answer = "{\"error\":{\"code\":400,\"message\":" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(e.Message) + "}}";
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
