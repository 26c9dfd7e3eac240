// Stand-in for the take-out order middleware (MiddleWareService/OrderOper) that OrderService/TakOrderService
// posts to. It keeps the orders the POS has received, by shop and order id: "ReceiveOrder" takes an order
// that it doesn't hold yet, "CancelOrder" cancels one that it holds and that isn't cancelled. Success is
// answered with ErrorCode "Sucess", anything else with an error code and message. Like the service, it
// answers the response JSON as a JSON string.
// Usage: mono TakOrderService.exe <port>   (listens on http://127.0.0.1:<port>/MiddleWareService/OrderOper, and answers
// the service's own host name order-service.example:<port> too while that name resolves to this machine)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.TakOrderService
{
    public static class Program
    {
        private const string ServiceHost = "order-service.example";

        // shop id + "/" + order id -> "received" or "cancelled"
        private static readonly Dictionary<string, string> orders = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            // Mono binds a host name's prefix to the address the name resolves to (to all addresses when it resolves
            // to none), so the service's host name is added only when it resolves to this machine alone.
            try
            {
                if (Array.TrueForAll(Dns.GetHostAddresses(ServiceHost), IPAddress.IsLoopback))
                    listener.Prefixes.Add("http://" + ServiceHost + ":" + int.Parse(args[0]) + "/");
            }
            catch (System.Net.Sockets.SocketException) { }
            listener.Start();
            Console.WriteLine("TakOrderService listening on " + string.Join(", ", listener.Prefixes) + " (MiddleWareService/OrderOper)");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                if (ctx.Request.Url.AbsolutePath != "/MiddleWareService/OrderOper")
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                    continue;
                }
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                JObject answer;
                try { answer = Handle(JObject.Parse(body)); }
                catch (Exception ex) { answer = Error("BadRequest", ex.Message); }
                Console.WriteLine("{0} -> {1}", body, answer.ToString(Formatting.None));
                byte[] reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer.ToString(Formatting.None)));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = reply.Length;
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        }

        private static JObject Handle(JObject req)
        {
            string orderId = (string)req["OrderId"];
            string shopId = (string)req["ShopId"];
            string cmd = (string)req["Cmd"];
            if (string.IsNullOrEmpty(orderId)) return Error("NoOrder", "订单号为空");
            string key = shopId + "/" + orderId;
            string state;
            orders.TryGetValue(key, out state);
            switch (cmd)
            {
                case "ReceiveOrder":
                    if (state != null) return Error("OrderExists", "订单" + orderId + "已" + (state == "cancelled" ? "取消" : "接单"));
                    orders[key] = "received";
                    return Success(orderId, "received");
                case "CancelOrder":
                    if (state == null) return Error("NoSuchOrder", "订单" + orderId + "不存在");
                    if (state == "cancelled") return Error("OrderCancelled", "订单" + orderId + "已取消");
                    orders[key] = "cancelled";
                    return Success(orderId, "cancelled");
                default:
                    return Error("UnknownCmd", "不支持的操作" + cmd);
            }
        }

        private static JObject Success(string orderId, string state)
        {
            return new JObject { ["ErrorCode"] = "Sucess", ["ErrorMessage"] = "", ["Result"] = orderId + " " + state };
        }

        private static JObject Error(string code, string message)
        {
            return new JObject { ["ErrorCode"] = code, ["ErrorMessage"] = message, ["Result"] = "" };
        }
    }
}
