// Stand-in for the supplier platform's web server: the SOAP 1.1 endpoint of DealWithMessageInfo(string)
// (basicHttpBinding, headers CustNo and MessageNo in namespace http://tempuri.org) that ZenroRen's
// EVMETORScmServiceClient calls, and the plain HTTP downloads its replies point at (QR images, the
// update package). Listens on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace ZenroRenService
{
    public class SoapServer
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string HeaderNs = "http://tempuri.org";
        private const string Operation = "DealWithMessageInfo";

        private readonly HttpListener listener = new HttpListener();
        private readonly Platform platform;
        private readonly UpdatePackage package;

        public SoapServer(int port, Platform platform, UpdatePackage package)
        {
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            this.platform = platform;
            this.package = package;
        }

        public void Start()
        {
            listener.Start();
        }

        public void Run()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "POST")
                {
                    Soap(context);
                }
                else if (path.StartsWith("/qrcode/"))
                {
                    string invite = platform.GetInviteCode(path.Substring("/qrcode/".Length));
                    if (invite == null)
                    {
                        Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("no such supplier"));
                    }
                    else
                    {
                        Send(context, 200, "image/png", QRCodeImage.Png(invite));
                    }
                }
                else if (path == "/update/AssistantUpdate.zip" && package != null)
                {
                    Send(context, 200, "application/zip", package.Zip);
                }
                else
                {
                    Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("request failed: " + ex.Message);
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        private void Soap(HttpListenerContext context)
        {
            XmlDocument envelope = new XmlDocument();
            envelope.XmlResolver = null;
            try
            {
                envelope.Load(context.Request.InputStream);
            }
            catch (XmlException ex)
            {
                Fault(context, "Client", "not a SOAP envelope: " + ex.Message);
                return;
            }
            XmlNamespaceManager ns = new XmlNamespaceManager(envelope.NameTable);
            ns.AddNamespace("s", SoapNs);
            ns.AddNamespace("h", HeaderNs);
            XmlElement call = envelope.SelectSingleNode("/s:Envelope/s:Body/*", ns) as XmlElement;
            string action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
            if (call == null || call.LocalName != Operation || !action.EndsWith("/" + Operation))
            {
                Fault(context, "Client", string.Format("unknown operation (SOAPAction '{0}')", action));
                return;
            }
            string messageNo = HeaderValue(envelope, ns, "MessageNo");
            string custNo = HeaderValue(envelope, ns, "CustNo");
            XmlElement argument = call.FirstChild as XmlElement;
            string content = argument == null || IsNil(argument) ? null : argument.InnerText;
            string result;
            if (messageNo == null)
            {
                result = "{\"Success\":false,\"ErrorMessage\":\"缺少报文编号（MessageNo）。\"}";
            }
            else if (content == null)
            {
                result = "{\"Success\":false,\"ErrorMessage\":\"缺少报文内容。\"}";
            }
            else
            {
                result = platform.Handle(messageNo, custNo, content);
            }
            string body = string.Format(
                "<s:Envelope xmlns:s=\"{0}\"><s:Body><{1}Response xmlns=\"{2}\"><{1}Result>{3}</{1}Result></{1}Response></s:Body></s:Envelope>",
                SoapNs, Operation, call.NamespaceURI, SecurityElement.Escape(result));
            Send(context, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(body));
        }

        private static string HeaderValue(XmlDocument envelope, XmlNamespaceManager ns, string name)
        {
            XmlElement header = envelope.SelectSingleNode("/s:Envelope/s:Header/h:" + name, ns) as XmlElement;
            return header == null || IsNil(header) ? null : header.InnerText;
        }

        private static bool IsNil(XmlElement element)
        {
            return element.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true";
        }

        private static void Fault(HttpListenerContext context, string code, string message)
        {
            string body = string.Format(
                "<s:Envelope xmlns:s=\"{0}\"><s:Body><s:Fault><faultcode>s:{1}</faultcode><faultstring>{2}</faultstring></s:Fault></s:Body></s:Envelope>",
                SoapNs, code, SecurityElement.Escape(message));
            Send(context, 500, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(body));
        }

        private static void Send(HttpListenerContext context, int status, string contentType, byte[] data)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            using (Stream output = context.Response.OutputStream)
            {
                output.Write(data, 0, data.Length);
            }
        }
    }
}
