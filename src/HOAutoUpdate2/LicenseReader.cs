/*
 * Holds license details read from one encoded string. Read passes the input through
 * Utility.Decrypt, splits the result into semicolon-separated name=value entries and stores five
 * recognised values, uppercased, in fields exposed by plain get/set properties. Every other field
 * keeps its constructor default unless a caller assigns it through its property. Read reports
 * success or failure through the ErrCode enum rather than by throwing. ConvertStringToInt gives
 * callers an integer parse that defaults to zero.
 */
using System;

namespace HOAutoUpdate2
{
    public class LicenseReader
    {
        /// <summary>
        /// Members without an explicit value count up from the one before, so FileNotFound is 1,
        /// FileInvalid 2, NoHasp 3 and IncorrectPwd 4. MemHaspError is also set to 4, so it
        /// compares equal to IncorrectPwd, and LicenseExpired, InvalidMemoryID and NotTimeDongle
        /// continue at 5, 6 and 7.
        /// </summary>
        public enum ErrCode
        {
            StatusOk = 0,
            FileNotFound,
            FileInvalid,
            NoHasp,
            IncorrectPwd,
            MemHaspError = 4,
            LicenseExpired,
            InvalidMemoryID,
            NotTimeDongle
        } 

        private string mProductSerial;
        private string mMachineID;
        private string mProductName;
        private string mLicenseType;
        private string mLicenseDOC;
        private string mDemoPeriod;
        private int mMaxUser;
        private string mLockDate;
        private string mProductModule;
        private int mAdmin;
        private int mInv;
        private int mProc;
        private int mSnD;
        private int mAnalytics;
        private int mRetail;
        private int mFinance;
        private int mProduction;
        private int mNFS_Demomode;
        private int mNFS_GSM_Accounts;
        private int mNFS_Users;
        private int mNFS_SMPP_Accounts;
        private int mNFS_EMAIL_Accounts;
        private int mNFS_Agents;
        private int mNFS_Jobs;
        private int mNFS_SMS_Limit;
        private int mNFS_Mail_Limit;
        private int mNFS_SMS_Task_Limit;
        private int mNFS_Mail_Task_Limit;

        /// <summary>
        /// Strings start empty and counts start at zero, except mNFS_Demomode, which starts at 1.
        /// Read never resets a field, so any value not found in its input keeps this default or
        /// whatever was assigned before.
        /// </summary>
        public LicenseReader()
        {
            mProductSerial = "";
            mMachineID = "";
            mProductName = "";
            mLicenseType = "";
            mLicenseDOC = "";
            mDemoPeriod = "";
            mMaxUser = 0;
            mLockDate = "";
            mProductModule = "";
            mAdmin = 0;
            mInv = 0;
            mProc = 0;
            mSnD = 0;
            mAnalytics = 0;
            mRetail = 0;
            mFinance = 0;
            mProduction = 0;
            mNFS_Demomode = 1;
            mNFS_GSM_Accounts = 0;
            mNFS_Users = 0;
            mNFS_SMPP_Accounts = 0;
            mNFS_EMAIL_Accounts = 0;
            mNFS_Agents = 0;
            mNFS_Jobs = 0;
            mNFS_SMS_Limit = 0;
            mNFS_Mail_Limit = 0;
            mNFS_SMS_Task_Limit = 0;
            mNFS_Mail_Task_Limit = 0;
        }

        public string ProductSerial
        {
            get { return mProductSerial; }
            set { mProductSerial = value; }
        }

        public string MachineID
        {
            get { return mMachineID; }
            set { mMachineID = value; }
        }

        public string ProductName
        {
            get { return mProductName; }
            set { mProductName = value; }
        }

        public string LicenseType
        {
            get { return mLicenseType; }
            set { mLicenseType = value; }
        }

        public string LicenseDOC
        {
            get { return mLicenseDOC; }
            set { mLicenseDOC = value; }
        }

        public string DemoPeriod
        {
            get { return mDemoPeriod; }
            set { mDemoPeriod = value; }
        }

        public int MaxUser
        {
            get { return mMaxUser; }
            set { mMaxUser = value; }
        }

        public string LockDate
        {
            get { return mLockDate; }
            set { mLockDate = value; }
        }

        public string ProductModule
        {
            get { return mProductModule; }
            set { mProductModule = value; }
        }

        public int ModuleAdmin
        {
            get { return mAdmin; }
            set { mAdmin = value; }
        }

        public int ModuleInv
        {
            get { return mInv; }
            set { mInv = value; }
        }

        public int ModuleProc
        {
            get { return mProc; }
            set { mProc = value; }
        }

        public int ModuleSnD
        {
            get { return mSnD; }
            set { mSnD = value; }
        }

        public int ModuleAnalytics
        {
            get { return mAnalytics; }
            set { mAnalytics = value; }
        }

        public int ModuleRetail
        {
            get { return mRetail; }
            set { mRetail = value; }
        }

        public int ModuleFinance
        {
            get { return mFinance; }
            set { mFinance = value; }
        }

        public int ModuleProduction
        {
            get { return mProduction; }
            set { mProduction = value; }
        }

        public int NFS_Demomode
        {
            get { return mNFS_Demomode; }
            set { mNFS_Demomode = value; }
        }

        public int NFS_GSM_Accounts
        {
            get { return mNFS_GSM_Accounts; }
            set { mNFS_GSM_Accounts = value; }
        }

        public int NFS_Users
        {
            get { return mNFS_Users; }
            set { mNFS_Users = value; }
        }

        public int NFS_SMPP_Accounts
        {
            get { return mNFS_SMPP_Accounts; }
            set { mNFS_SMPP_Accounts = value; }
        }

        public int NFS_EMAIL_Accounts
        {
            get { return mNFS_EMAIL_Accounts; }
            set { mNFS_EMAIL_Accounts = value; }
        }

        public int NFS_Agents
        {
            get { return mNFS_Agents; }
            set { mNFS_Agents = value; }
        }

        public int NFS_Jobs
        {
            get { return mNFS_Jobs; }
            set { mNFS_Jobs = value; }
        }

        public int NFS_DemoSMSLimit
        {
            get { return mNFS_SMS_Limit; }
            set { mNFS_SMS_Limit = value; }
        }

        public int NFS_Mail_Limit
        {
            get { return mNFS_Mail_Limit; }
            set { mNFS_Mail_Limit = value; }
        }

        public int NFS_SMSTaskLimit
        {
            get { return mNFS_SMS_Task_Limit; }
            set { mNFS_SMS_Task_Limit = value; }
        }

        public int NFS_Mail_Task_Limit
        {
            get { return mNFS_Mail_Task_Limit; }
            set { mNFS_Mail_Task_Limit = value; }
        }

        /// <summary>
        /// Returns StatusOk once the whole decrypted text has been scanned, even if none of the
        /// five recognised names appeared. Any exception raised on the way, from Utility.Decrypt or
        /// from a malformed entry, is caught and reported as FileInvalid. Fields assigned before
        /// the failure keep their new values.
        /// </summary>
        public LicenseReader.ErrCode Read(string value)
        {
            string[] nameValues;
            string linevalue;
            string[] vals;
            string nameValueLine;
            String tempvalue= String.Empty; ;
            try 
            {
                tempvalue = Utility.Decrypt(value);
                nameValues = tempvalue.Split(';');

                for (int i=0; i < nameValues.Length; i++)
                {
                    nameValueLine = nameValues[i];
                    // Empty entries, such as the one after a trailing semicolon or between two
                    // adjacent semicolons, are skipped. An entry made only of spaces is not
                    // skipped and fails at vals[1] below.
                    if (!string.IsNullOrEmpty(nameValueLine))
                    {
                        // Only the text before the first '=' and the text between the first and
                        // second '=' are used. An entry with no '=' leaves vals with one element,
                        // so vals[1] throws and Read returns FileInvalid. For example,
                        // 'SerialNumber = ab12' gives the name 'SERIALNUMBER' and the value
                        // 'AB12'.
                        vals = nameValueLine.Trim().Split('=');
                        linevalue = vals[0];
                        nameValueLine = vals[1];

                        // Names match case-insensitively after trimming, and an unknown name is
                        // ignored. If a name repeats, its last occurrence wins.
                        switch (linevalue.Trim().ToUpper())
                        {
                            case "SERIALNUMBER":
                                mProductSerial = nameValueLine.Trim().ToUpper();
                                break;
                            case "KEY":
                                mMachineID = nameValueLine.Trim().ToUpper();
                                break;
                            case "PRODUCTNAME":
                                mProductName = nameValueLine.Trim().ToUpper();
                                break;
                            case "LICENSETYPE":
                                mLicenseType = nameValueLine.Trim().ToUpper();
                                break;
                            case "PRODUCTMODULE":
                                mProductModule = nameValueLine.Trim().ToUpper();
                                break;
                        }
                    }

                }

                return ErrCode.StatusOk;

            }
            catch
            {
                return ErrCode.FileInvalid;
            }
            
        }

        /// <summary>
        /// Returns the parsed value, or 0 when the text is null, not a whole number or outside the
        /// int range. So '42' gives 42, while 'abc' and '3000000000' both give 0, and a genuine 0
        /// cannot be told apart from a failed parse.
        /// </summary>
        public int ConvertStringToInt(string value)
        {
            int retVal = 0;
            int tryInt;
            if (int.TryParse(value, out tryInt))
                retVal = tryInt;
            return retVal;
        }
    }
}
