/*
 * Carries an operation's outcome as an error number and error text, plus a version string that
 * subclasses can also write directly through the protected field; all three properties are plain
 * get/set with no checks.
 */
using System;

namespace dotNetPOS.Libraries.Common
{
    public class ReturnData
    {
        private int mErrorNo;
        private string mErrorStr;
        protected string mVersion;

        public int ErrorNo
        {
            get
            {
                return mErrorNo;
            }
            set
            {
                mErrorNo = value;
            }
        }

        public string ErrorInfo
        {
            get
            {
                return mErrorStr;
            }
            set
            {
                mErrorStr = value;
            }
        }

        public string Version
        {
            get
            {
                return mVersion;
            }
            set
            {
                mVersion = value;
            }
        }
        public ReturnData()
        {
        }
    }
}
