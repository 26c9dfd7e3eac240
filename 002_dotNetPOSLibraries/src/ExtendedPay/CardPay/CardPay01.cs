/*
 * Performs an extended card-payment deduction over TCP. Check only confirms that the IP and port
 * settings in RetailGlobal are present. Pay builds a 92-character fixed-width request carrying the
 * amount in cents, sends it, and reads back a reply of the same length. A reply whose
 * response-status character is '1' means success, and the card number is then read from the reply.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.ExtendedPay.CardPay
{
    public class CardPay01 : IExtendedPay
    {
        /// <summary>
        /// Does not validate the format of either setting; Pay does that when it parses the port
        /// and the address.
        /// </summary>
        public bool Check(ref string errMsg)
        {
            if (string.IsNullOrEmpty(RetailGlobal.PosExpIP) || string.IsNullOrEmpty(RetailGlobal.PosExpComNo))
            {
                errMsg = "缺少扩展扣款接口设置!";
                return false;
            }
            return true;
        }

        public bool Pay(decimal amt, ref string errMsg,ref string cardNo)
        {
            int port = 0;
            if (!int.TryParse(RetailGlobal.PosExpComNo, out port))
            {
                errMsg = "扩展扣款接口设置中端口格式设置不正确！";
                return false;
            }
            // The result is "20001", then the 14-digit time, then one digit from 0 to 9: 20
            // characters in all.
            string tranceNo = DateTime.Now.ToString("yyyyMMddHHmmss");
            Random rand = new Random();
            int rightNumber = rand.Next(1475, 6741) % 10;
            tranceNo = "20001" + tranceNo + rightNumber.ToString();

            string socketStr = string.Empty;
            socketStr += "BJXF";//帧头
            socketStr += "00000001";//接入单位号
            socketStr += "01";//数据包类型
            socketStr += DateTime.Now.ToString("yyyyMMddHHmmss");//送交易时间
            // tranceNo is a string, so the numeric format is not applied; its 20 characters are
            // inserted as they are, at positions 28 to 47.
            socketStr += string.Format("{0:00000000000000000000}", tranceNo);//终端机交易流水号,固定20001开头
            // For example, 12.34 becomes 1234 and is written as 0000001234.
            socketStr += string.Format("{0:0000000000}", amt * 100);//交易金额(10位)
            socketStr += DateTime.Now.ToString("yyyyMMddHHmmss");//交易时间
            socketStr += "0000000000000000";//终端号
            socketStr += "0";//终端状态
            socketStr += "0";//报文响应状态
            socketStr += "00";//交易类型，固定00


            TcpClient tc = new TcpClient();
            try
            {
                tc.Connect(IPAddress.Parse(RetailGlobal.PosExpIP), port);
            }
            catch (Exception ex)
            {
                errMsg = "连接端口失败，请检查扩展扣款接口设置中IP和端口是否设置正确！";
                return false;
            }
            NetworkStream ns = tc.GetStream();
            byte[] sendBytes = Encoding.Default.GetBytes(socketStr);
            try
            {
                lock (ns)
                {
                    ns.Write(sendBytes, 0, sendBytes.Length);
                }
                sendBytes = new byte[sendBytes.Length];

                lock (ns)
                {
                    int received = 0, count;
                    // Stops early if the peer closes the connection, and the unread bytes stay
                    // zero.
                    while (received < sendBytes.Length && (count = ns.Read(sendBytes, received, sendBytes.Length - received)) > 0)
                        received += count;
                }
                string recStr = Encoding.Default.GetString(sendBytes);
                tc.Close();
                // Index 89 is the response-status field, and indices 72 to 87 are the 16-character
                // terminal-number field, which holds the card number.
                if (socketStr.Length == recStr.Length && recStr[89] == '1')
                {
                    cardNo = recStr.Substring(72, 16);
                    Logger.Info(string.Format("扩展扣款交易成功，卡号{0}，金额{1}", cardNo, amt));
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            errMsg = "交易失败";
            return false;
        }
    }
}
