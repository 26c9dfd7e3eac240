/*
 * Wraps two KeyCard.dll exports that read and write track 2 of a card over serial port 4 at 9600
 * baud with 8 data bits, no parity and 1 stop bit. A return of 1 from the DLL is the only status
 * treated as success: ReaderCardNo then returns the buffer text, otherwise an empty string.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace dotNetPOS.Libraries.Devices
{
    public class SLECardReadWriter
    {
        
        [DllImport("KeyCard.dll")]
        public static extern int Rcard(string SET, StringBuilder RDATA, int TRACK);  //读卡
        [DllImport("KeyCard.dll")]
        public static extern int Wcard(string SET, StringBuilder WDATA, int TRACK);  //写卡 
        //卡操作
        public string ReaderCardNo()
        {
            string cardId = string.Empty;
            // Capacity 38 is the buffer Rcard fills, and its text is used only after a successful
            // call.
            StringBuilder DataMethod = new StringBuilder(38); //下面注释
            //入口参数：串口端口号COM1~COM4用1~4表示
            //波特率：通信波特率用，波特率数值表示
            //数据位：为8数据位
            //校验方式：无校验，其他都没试验，不知道怎样操作
            //停止位：1位停止位，2也没试验
            //数据串：可以是密码等
            //输出:成功返回卡号，失败返回1或者2

            int result = 0;
            result = Rcard("4,9600,N,8,1", DataMethod, 2);
            if (result == 1)
            {
                cardId = DataMethod.ToString();
            }
            return cardId;
        } //读卡
        public bool WriterCardNo()
        {

            bool flag = false;
            StringBuilder WDATA = new StringBuilder("222222");//写的是新构造的卡的密码
            //输入类型定义
            //入口参数：串口端口号COM1~COM4用1~4表示
            //波特率：通信波特率用，波特率数值表示
            //数据位：为8数据位
            //校验方式：无校验，其他都没试验，不知道怎样操作
            //停止位：1位停止位，2也没试验
            //写的数据串
            //返回:1
            int result = 0;
            // The same settings string as ReaderCardNo, so reads and writes go through the same
            // port and track.
            result = Wcard("4,9600,N,8,1", WDATA, 2);
            if (result == 1)
            {
                // The modal message box blocks the calling thread, so true is returned only after
                // the user closes it.
                MessageBox.Show("写卡成功！");
                flag = true;
            }

            return flag;
        } //写卡 
    }
}
