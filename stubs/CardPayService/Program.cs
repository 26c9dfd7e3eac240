// Stand-in for the extended-deduction card terminal server that ExtendedPay/CardPay/CardPay01 reaches over
// TCP at RetailGlobal.PosExpIP / RetailGlobal.PosExpComNo. It keeps the balances of the cards it is given;
// the first card given is the one on its reader. Each frame it receives is answered in kind, in two segments: the same
// length, the card number in the terminal-number field (index 72, 16 characters) and the response status
// at index 89 ('1' paid, '0' refused). A payment above the card's balance is refused.
// Usage: mono CardPayService.exe <port> <cardNo>=<balance> [<cardNo>=<balance> ...]
//        A line "card <cardNo>" on standard input puts another of its cards on the reader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.CardPayService
{
    public static class Program
    {
        private const int FrameLength = 92;
        private static readonly Dictionary<string, long> balances = new Dictionary<string, long>();
        private static string cardOnReader;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            for (int i = 1; i < args.Length; i++)
            {
                string[] kv = args[i].Split('=');
                balances[kv[0]] = (long)Math.Round(decimal.Parse(kv[1], CultureInfo.InvariantCulture) * 100);
                if (cardOnReader == null) cardOnReader = kv[0];
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(ReadConsole) { IsBackground = true }.Start();
            Console.WriteLine("CardPayService listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try { Serve(client.GetStream()); }
                    catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
                }
            }
        }

        private static void ReadConsole()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Trim().Split(' ');
                if (parts.Length == 2 && parts[0] == "card")
                    lock (balances) { cardOnReader = parts[1]; }
            }
        }

        private static void Serve(NetworkStream ns)
        {
            byte[] buf = new byte[FrameLength];
            int n = 0;
            ns.ReadTimeout = 5000;
            while (n < FrameLength)
            {
                int r = ns.Read(buf, n, FrameLength - n);
                if (r == 0) break;
                n += r;
            }
            char[] frame = Encoding.ASCII.GetString(buf, 0, n).ToCharArray();
            if (n != FrameLength || new string(frame, 0, 4) != "BJXF")
            {
                Console.WriteLine("refused: malformed frame of " + n + " bytes");
                return;
            }
            long amount = long.Parse(new string(frame, 48, 10));
            bool paid = false;
            string card;
            lock (balances)
            {
                card = cardOnReader ?? "";
                long balance;
                if (balances.TryGetValue(card, out balance) && amount <= balance)
                {
                    balances[card] = balance - amount;
                    paid = true;
                }
                Console.WriteLine("{0} {1} amount {2} card {3} balance {4}", new string(frame, 28, 20), paid ? "paid" : "refused",
                    amount, card, balances.ContainsKey(card) ? balances[card] : 0);
            }
            card.PadRight(16).Substring(0, 16).CopyTo(0, frame, 72, 16);
            frame[89] = paid ? '1' : '0';
            byte[] reply = Encoding.ASCII.GetBytes(frame);
            // The reply goes out in two segments, as a server may send it.
            ns.Write(reply, 0, 40);
            ns.Flush();
            Thread.Sleep(100);
            ns.Write(reply, 40, reply.Length - 40);
        }
    }
}
