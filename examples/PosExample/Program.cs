using System;
using System.IO;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.DAL;
using dotNetPOS.Libraries.Devices;
using dotNetPOS.Libraries.UnionPay;
using dotNetPOS.Libraries.UnionPay.BankPay;
using Microsoft.Win32;

namespace PosExample
{
    /// <summary>
    /// What a POS program does with the libraries at the till: make its local databases, weigh the goods on the
    /// scale and take the card payment for them through Bank00 and velbeRio's test module.
    /// Usage: PosExample.exe [scale port, default COM3] [price per kg, default 12.80]
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string scalePort = args.Length > 0 ? args[0] : "COM3";
            decimal pricePerKg = args.Length > 1 ? decimal.Parse(args[1]) : 12.80m;

            // 1. The local databases beside the program (before RetailGlobal, whose PosBll opens them).
            CreateLocalDBDal db = new CreateLocalDBDal(Path.Combine(Application.StartupPath, "item.db"), Path.Combine(Application.StartupPath, "sale.db"));
            db.CreateItemDb();
            db.UpdateItemDb();
            db.CreateSaleDb();
            db.UpdateSaleDb();
            db.CloseLocalDB();
            Console.WriteLine("local databases: " + Path.Combine(Application.StartupPath, "item.db") + ", sale.db");

            // 2. The weight from a DIBAL G310 scale on the serial port, 9600 8N1.
            BalanceFatory.PrinterPort = scalePort;
            BalanceFatory.BaudRate = 9600;
            BalanceFatory.Cparity = 'N';
            BalanceFatory.ByteSize = 8;
            BalanceFatory.StopBits = 1;
            decimal weight = 0;
            if (!BalanceFatory.GetData(BalanceType.DIBALG310, ref weight))
            {
                Console.WriteLine("no weight from the scale on " + scalePort);
                return;
            }
            decimal amount = Math.Round(weight * pricePerKg, 2);
            Console.WriteLine("weight: " + weight + " kg x " + pricePerKg + " = " + amount);

            // 3. The card payment: velbeRio set to its test module as its FrmSetup writes it, then Bank00 charges the
            //    amount; the cashier confirms it in the module's amount dialog.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(velbeRio.Config.RegKeyPath))
            {
                key.SetValue(velbeRio.Config.RegKeyBankType, typeof(velbeRio.Bank000).FullName);
                key.SetValue(velbeRio.Config.RegKeyTerminalNo, "T0001");
                key.SetValue(velbeRio.Config.RegKeyMerchantNo, "M0001");
                key.SetValue(velbeRio.Config.RegKeyPrintNum, "1");
            }
            dotNetPOS.Libraries.Models.Bank.Bank_no = "00";
            RetailGlobal.IsPayAsSaleTotalAmt = true;
            IUnionPay bank = new Bank00();
            string flowNo = RetailGlobal.CashNo + DateTime.Now.ToString("yyyyMMdd") + RetailGlobal.FlowNo.ToString("0000");
            dotNetPOS.Libraries.Models.Bank paid = bank.SelectCardPay(amount, 0m, RetailGlobal.CashNo, RetailGlobal.CashierNo, flowNo, "A");
            if (paid.Pay_amount == 0) Console.WriteLine("card payment not made");
            else Console.WriteLine("card " + paid.Card_no + " paid " + paid.Pay_amount + ", reference " + paid.Memo);
        }
    }
}
