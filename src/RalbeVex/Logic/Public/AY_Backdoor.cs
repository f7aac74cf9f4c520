/*
 * Parses a typed debug command into a lower-case name and a list of integer arguments, then runs
 * the matching action. DealCommand does the parsing, and HandleCommand compares the name against a
 * fixed set of commands. Most commands store debug settings in the "sys" data category through
 * AY_Data, switch test flags or set the frame rate, and the rest show values in an alert dialog.
 * The return value tells whether the name was recognised.
 */
using UnityEngine;
using RalbeVex.Private;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace RalbeVex.Public
{
    public class AY_Backdoor
    { 
        /// <summary>
        /// Example: "DebugInterval_Banner 30, 5-7" is lowered to "debuginterval_banner 30, 5-7";
        /// the name is "debuginterval_banner" and the arguments become [30, 5, 6, 7].
        /// </summary>
        public static bool DealCommand(string cmd)
        {
            AY_Debug.Log("AY_Backdoor cmd:\n" + cmd);
            // Applied after lower-casing: strips everything before the first lower-case letter and
            // everything after the last letter or digit.
            Regex headTailReg = new Regex(@"(^[^a-z]*)|([^a-z0-9]*$)");
            // The name is the leading run of letters, '-', '_' and ','. It ends at the first digit
            // or space, so names such as "getdata,sys,key" keep their commas but cannot hold
            // digits.
            Regex headReg = new Regex(@"(^[a-z\-_,]*)");
            Regex mulValReg = new Regex("^[0-9]+-[0-9]+$");
            Regex singleValReg = new Regex("^[0-9]+$");

            cmd = cmd.ToLower();
            cmd = headTailReg.Replace(cmd, string.Empty);
            string mainCmd = headReg.Match(cmd).Groups[0].Value;
            string argsValue = cmd.Substring(mainCmd.Length);
            // Repeated separators leave empty tokens, which match neither pattern below and are
            // dropped.
            string[] argsList = argsValue.Split(new char[]{',',' '});
            List<int> intList = new List<int>();
            foreach(string befoCheckStr in argsList)
            {
                // Trims characters from the ends of each token, so "x30" becomes "30".
                string str = Regex.Replace(befoCheckStr, @"(^[^[^0-9]*)|([^0-9]*$)", string.Empty);
                str = Regex.Replace(str, @" ", string.Empty);
                // A range "a-b" adds every value from a to b inclusive in either order, e.g. "8-5"
                // adds 5, 6, 7 and 8. Values already present are skipped, so the list keeps
                // first-seen order with no duplicates.
                if(mulValReg.IsMatch(str))
                {
                    string[] multi = str.Split(new char[]{'-'});
                    // Here and for single values, a token with more digits than an int can hold
                    // makes int.Parse throw.
                    int min = int.Parse(multi[0]);
                    int max = int.Parse(multi[1]);
                    if(min > max)
                    {
                        int t = max;
                        max = min;
                        min = t;
                    }
                    for(int i = min; i <= max; i++)
                    {
                        if(!intList.Contains(i))
                        {
                            intList.Add(i);
                        }
                    }
                }
                else if(singleValReg.IsMatch(str))
                {
                    int temp = int.Parse(str);
                    if(!intList.Contains(temp))
                    {
                        intList.Add(temp);
                    }
                }
            }
            return HandleCommand(mainCmd, intList);
        }

        /// <summary>
        /// Returns true only for a recognised name. isTipShow starts true and is cleared by
        /// commands that open their own dialog, so each handled command shows exactly one dialog
        /// and an unrecognised name shows none.
        /// </summary>
        private static bool HandleCommand(string mainCmd, List<int> intArgs)
        {
            bool isHandled = false;
            bool isTipShow = true;

            if(mainCmd == "buyfree")
            {
                // Sets AY_IAPMgr's test mode flag; "buyfreeclose" clears it again.
                AY_IAPMgr.isTestMode = true;
                isHandled = true;
            }
            else if(mainCmd == "buyfreeclose")
            {
                AY_IAPMgr.isTestMode = false;
                isHandled = true;
            }
            else if(mainCmd.StartsWith("debuginterval_"))
            {
                // The ad type is the text between the first and second '_'. For example,
                // "debuginterval_banner" stores debug_interval_banner in "sys", using the first
                // argument or 60 seconds.
                string adType = mainCmd.Split(new char[]{'_'})[1];
                AY_Debug.Log("AY_Backdoor ad_type: " + adType);
                int seconds = 60;
                if(intArgs != null && intArgs.Count > 0)
                {
                    seconds = intArgs[0];
                }
                AY_Data.SetInt(AY_Data.STR_SYS,"debug_interval_" + adType, seconds);
                isHandled = true;
            }
            else if(mainCmd.StartsWith("rmdebuginterval_"))
            {
                string adType = mainCmd.Split(new char[]{'_'})[1];
                AY_Debug.Log("AY_Backdoor ad_type: " + adType);
                // Deletes the stored interval and saves the "sys" file.
                AY_Data.DeleteKey(AY_Data.STR_SYS,"debug_interval_" + adType);
                isHandled = true;
            }
            else if(mainCmd.StartsWith("debugnofirst_"))
            {
                string adType = mainCmd.Split(new char[]{'_'})[1];
                AY_Debug.Log("AY_Backdoor ad_type: " + adType);
                int seconds = 60;
                if(intArgs != null && intArgs.Count > 0)
                {
                    seconds = intArgs[0];
                }
                // Stores debug_no_first_seconds_<type> the same way, with 60 seconds by default.
                AY_Data.SetInt(AY_Data.STR_SYS,"debug_no_first_seconds_" + adType, seconds);
                isHandled = true;
            }
            else if(mainCmd.StartsWith("rmdebugnofirst_"))
            {
                string adType = mainCmd.Split(new char[]{'_'})[1];
                AY_Debug.Log("AY_Backdoor ad_type: " + adType);
                AY_Data.DeleteKey(AY_Data.STR_SYS,"debug_no_first_seconds_" + adType);
                isHandled = true;
            }
            else if(mainCmd == "resolution")
            {
                string val = string.Format("screen: {0}x{1} dpi:{2}", Screen.width, Screen.height, Screen.dpi);
                // Uses the first Canvas found and adds the sizeDelta of its RectTransform as the
                // canvas size.
                Canvas canvas = UnityEngine.Object.FindObjectOfType(typeof(Canvas)) as Canvas;
                if(canvas != null)
                {
                    val += string.Format("\ncanvas: {0}x{1}", canvas.GetComponent<RectTransform>().sizeDelta.x, canvas.GetComponent<RectTransform>().sizeDelta.y);
                }
                AY_Utils.OpenAlertDialog("Resolution",val,"Cancel");
                isHandled = true;
                isTipShow = false;
            }
            else if(mainCmd == "chartboostid")
            {
                string id = string.Empty;
                string secret = string.Empty;
                // AppStore targets show the iOS app id and secret; every other target shows the
                // selected Android pair.
                int targetType = AY_Utils.GetTargetType();
                if(targetType == (int)TargetType.AppStore)
                {
                    id = ChartboostSDK.CBSettings.getIOSAppId();
                    secret = ChartboostSDK.CBSettings.getIOSAppSecret();
                }
                else
                {
                    id = ChartboostSDK.CBSettings.getSelectAndroidAppId();
                    secret = ChartboostSDK.CBSettings.getSelectAndroidAppSecret();
                }
                AY_Debug.Log("ChartboostId " + id);
                AY_Utils.OpenAlertDialog("ChartboostId",id + "|" + secret,"Cancel");
                isHandled = true;
                isTipShow = false;
            }
            else if(mainCmd == "did")
            {
                AY_Utils.OpenAlertDialog("DeviceId",AY_Utils.GetDeviceId(),"Cancel");
                isHandled = true;
                isTipShow = false;
            }
            else if(mainCmd == "uuid")
            {
                AY_Utils.OpenAlertDialog("DeviceUuid",AY_Utils.GetDeviceUuid(),"Cancel");
                isHandled = true;
                isTipShow = false;
            }
            else if(mainCmd == "fbuid")
            {
                string val;
                // A null user id shows a fixed message instead.
                if(AY_Facebook.GetUserId() != null)
                {
                    val = AY_Facebook.GetUserId();    
                }
                else
                {
                    val = "Can't get fbuId";
                }
                AY_Debug.Log("fbuid: " + val);
                AY_Utils.OpenAlertDialog("fbuId",val,"Cancel");
                isHandled = true;
                isTipShow = false;
            }
            else if(mainCmd == "debuglog")
            {
                int val;
                if(intArgs != null && intArgs.Count > 0)
                {
                    val = intArgs[0];
                }
                else
                {
                    val = 1;
                }
                // Without an argument the debug level is 1.
                AY_RalbeVex.SetDebug(val);
                isHandled = true;
            }
            else if(mainCmd == "debuggta")
            {
                int val;
                if(intArgs != null && intArgs.Count > 0)
                {
                    val = intArgs[0];
                }
                else
                {
                    val = 1;
                }
                // Any nonzero argument, or none, turns this on; 0 turns it off.
                AY_GTA_Uploader.SetDebug(val != 0);
                isHandled = true;
            }
            else if(mainCmd == "showfps")
            {
                int val;
                if(intArgs != null && intArgs.Count > 0)
                {
                    val = intArgs[0];
                }
                else
                {
                    val = 0;
                }
                // The default is 0, which hides the counter; any positive value shows it.
                AY_FPSInfo.ShowFPS(val > 0);
                isHandled = true;
            }
            else if(mainCmd == "setfps")
            {
                int val;
                if(intArgs != null && intArgs.Count > 0)
                {
                    val = intArgs[0];
                }
                else
                {
                    val = 60;
                }
                // The default is 60, and the value goes to Unity unchanged.
                Application.targetFrameRate = val;
                isHandled = true;
            }
            else if(mainCmd == "buildtime")
            {
                string str = RalbeVexSettings.GetBuildTime();
                AY_Utils.OpenAlertDialog("Build Time", str, "OK");
                isHandled = true;
                isTipShow = false;
            }
            else if(mainCmd == "sandbox")
            {
                int val;
                if(intArgs != null && intArgs.Count > 0)
                {
                    val = intArgs[0];
                }
                else
                {
                    val = 1;
                }
                // Stores the value as an int in "sys", using 1 when no argument is given.
                AY_Data.SetInt(AY_Data.STR_SYS,"sandbox", val);
                isHandled = true;
            }
            else if(mainCmd.StartsWith("getdata,"))
            {
                // "getdata,<category>" logs the whole category JSON and "getdata,<category>,<key>"
                // logs one value; both parts come from the name, so they cannot hold digits.
                string[] inputStrings = mainCmd.Split(new char[]{','});
                if(inputStrings.Length == 2)
                {
                    AY_LogHelper.AddLog(AY_Data.GetJsonNode(inputStrings[1]).ToString());
                    isHandled = true;
                }
                else if(inputStrings.Length > 2)
                {
                    AY_LogHelper.AddLog(AY_Data.GetString(inputStrings[1],inputStrings[2]));
                    isHandled = true;
                }
            }
            else if(mainCmd.StartsWith("setdata,"))
            {
                // "setdata,<category>,<key>,<value>" writes and saves a string. With fewer than
                // four parts the command stays unhandled, and every part comes from the digit-free
                // name.
                string[] inputStrings = mainCmd.Split(new char[]{','});
                if(inputStrings.Length > 3)
                {
                    AY_Data.SetString(inputStrings[1],inputStrings[2],inputStrings[3]);
                    isHandled = true;
                }
            }
            else if(mainCmd == "resetproduct")
            {
                AY_IAPMgr.RestAllUnConsumableProduct();
                isHandled = true;
                isTipShow = true;
            }
            else if(mainCmd == "ver")
            {
                // Shows the ver_string value from appcfg, the Resources config that AY_Data loads.
                AY_Utils.OpenAlertDialog("ver",AY_Data.GetString("appcfg","ver_string"),"OK");
                isHandled = true;
                isTipShow = false;
            }
            // Shared confirmation for handled commands that showed no dialog of their own, e.g.
            // "buyfree: True".
            if(isHandled && isTipShow)
            {
                AY_Utils.OpenAlertDialog("AY_Backdoor",mainCmd + ": " + isHandled.ToString(),"OK");
            }
            AY_Debug.Log("AY_Backdoor handle cmd: " + isHandled);
            return isHandled;
        }
    }
}
