/*
 * Captures the program name, version, machine, user and time, and posts them as JSON to a
 * statistics service, either as a plain report or with an error text. Both senders are
 * fire-and-forget and swallow every failure, so reporting cannot break the caller.
 */
using System;
using System.Threading.Tasks;

namespace WelraLio.Models
{
    public class ProgramInstance
    {
        #region PROP
        public string ProgramName { get; set; }
        public string Version { get; set; }
        public string MachineName { get; set; }
        public string MachineUserName { get; set; }
        public DateTime CurrentDate { get; set; }
        public string ErrorText { get; set; }
        #endregion PROP

        #region CTOR
        public ProgramInstance()
        {
            // The name records whether Info.IsOSInstance is set, so reports from the two kinds of
            // instance can be told apart.
            ProgramName = Info.IsOSInstance ? "WelraLio" : "WelraLio_NotOS";
            // Resolves WelraLio.exe against the current working directory and throws if that file
            // is missing; the senders' catch absorbs the exception.
            Version = System.Reflection.AssemblyName.GetAssemblyName("WelraLio.exe").Version.ToString();
            MachineName = Environment.MachineName;
            MachineUserName = Environment.UserName;
            CurrentDate = DateTime.Now;
            ErrorText = null;
        }

        public ProgramInstance(string errorText)
        {
            ProgramName = Info.IsOSInstance ? "WelraLio" : "WelraLio_NotOS";
            Version = System.Reflection.AssemblyName.GetAssemblyName("WelraLio.exe").Version.ToString();
            MachineName = Environment.MachineName;
            MachineUserName = Environment.UserName;
            CurrentDate = DateTime.Now;
            ErrorText = errorText;
        }
        #endregion CTOR

        #region METHODS
        /// <summary>
        /// async void gives the caller nothing to await, so the empty catch is what keeps a failure
        /// from surfacing. Task.Run moves the blocking Post off the calling thread.
        /// </summary>
        public static async void SendProgramInfo()
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(new ProgramInstance());
                string querie = Info.StatisticAddress + "/microservice/statistic/updates";
                await Task.Run(() => Queries.Post(querie, "application/json", null, json, null, null, false));
            }
            catch (Exception) { }
        }

        public static async void SendProgramError(string errorText)
        {
            try
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(new ProgramInstance(errorText));
                string querie = Info.StatisticAddress + "/microservice/error/updates";
                await Task.Run(() => Queries.Post(querie, "application/json", null, json, null, null, false));
            }
            catch (Exception) { }
        }
        #endregion METHODS
    }
}
