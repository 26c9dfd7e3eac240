/*
 * Sends text to a networked on-screen display through wfOsd.dll. Init starts the SDK and sets the
 * display to 10 lines. Check only records the target IP, port and serial number, and Send pushes a
 * message to that target at position 0,0, so Check must run before Send for the target fields to
 * be filled in. Close shuts the SDK down.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Devices
{
    public class OSDWriter_WF : OSDWriter
    {
        #region 导入DLL函数

        [DllImport("wfOsd.dll")]
        static extern short initWfSDK();

        [DllImport("wfOsd.dll")]
        static extern short exitWfSDK();

        [DllImport("wfOsd.dll")]
        static extern void WFOSD_setOsdDisplayLineNum(
            int uiLineNum        //行数
            );

        [DllImport("wfOsd.dll")]
        static extern Int16 WFOSD_set(
           string szcIP,          //IP地址
            int uiPort,            //端口号，默认8888 
            string szcOsd,         //OSD数据
            int iX,                //起始显示x坐标
            int iY,                //起始显示y坐标
            string szcCode         //收屏序号
            );

        [DllImport("wfOsd.dll")]
        static extern Int16 WFOSD_clear(
            string szcIP,          //IP地址
            int uiPort,            //端口号，默认8888 
            string szcOsd,         //OSD数据
            string szcCode         //收屏序号
            );

        [DllImport("wfOsd.dll")]
        static extern short WFOSD_GetDeviceSerial(
            string szcIP,
            int uiPort,            //端口号，默认8888 
            StringBuilder szcSerial
            );
        #endregion


        /// <summary>
        /// OSD端口
        /// </summary>
        private int _uiPort = -1;
        /// <summary>
        /// OSD IP 地址
        /// </summary>
        private string _szcIP = string.Empty;
        /// <summary>
        /// OSD序列号
        /// </summary>
        private string _szcSerial = string.Empty;

        #region IOSDWriter 成员


        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            short ret = initWfSDK();

            int lineCount = 10;

            // Every session uses a fixed count of 10 display lines.
            WFOSD_setOsdDisplayLineNum(lineCount);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Close()
        {
            short ret = exitWfSDK();
        }

        /// <summary>
        /// 验证DOS是否线路上
        /// </summary>
        /// <returns></returns>
        public bool Check(string szcIP, int uiPort ,string szcSerial)
        {
            // Stores the settings that Send uses and always returns true without contacting the
            // device.
            _uiPort = uiPort;
            _szcIP = szcIP;
            _szcSerial = szcSerial;
            
            return true;
        }

        /// <summary>
        /// 发送OSD信息
        /// </summary>
        /// <param name="strmsg"></param>
        /// <returns></returns>
        public int Send(string strmsg)
        {
            // Returns the native status unchanged. If Check has not been called yet, it sends to
            // port -1 with an empty IP and serial.
            short ret = WFOSD_set(_szcIP, _uiPort, strmsg, 0, 0, _szcSerial);
            return ret;
        }
        #endregion
    }
}
