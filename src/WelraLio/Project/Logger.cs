/*
 * Appends timestamped lines to daily log files under Info.AdditionalPath in a Logs folder,
 * creating the folder on demand. Full and Warning write only to the Full log; Error also passes
 * the text to ProgramInstance.SendProgramError and adds a separated entry to an Error log.
 * Exceptions inside the write block are swallowed.
 */
using System;
using System.IO;
using System.Text;

namespace WelraLio.Models
{
    public class Logger
    {

        //Записывает обычные сообщения в лог
        public static void Full(string LogText)
        {
            Wright("[Info]" + DateTime.Now.ToString(" HH:mm:ss - ") + LogText);
        }

        //записывает варнинги в лог
        public static void Warning(string LogText)
        {
            Wright("[Warning]" + DateTime.Now.ToString(" HH:mm:ss - ") + LogText);
        }

        //записывает ошибки в лог.
        public static void Error(string LogText)
        {
            ProgramInstance.SendProgramError(LogText);
            Wright("[Error]" + DateTime.Now.ToString(" HH:mm:ss - ") + LogText, true);
        }

        //Непосредственный метод записи лога
        private static void Wright(string LogText, bool error = false)
        {
            // File names carry today's date as dd-MM-yyyy, so a new file starts each day; the time
            // of day comes from the callers' HH:mm:ss prefix.
            string LogPath = Info.AdditionalPath + "/Logs/Full-Log_" + DateTime.Today.ToString("dd-MM-yyyy") + ".log";
            if (!Directory.Exists(Info.AdditionalPath + "/Logs"))
            {
                Directory.CreateDirectory(Info.AdditionalPath + "/Logs");
            }
            try
            {
                if (error)
                {
                    // Errors go first to the Error log after a dashed separator, then also fall
                    // through to the Full log below.
                    using (StreamWriter sw = new StreamWriter(Info.AdditionalPath + "/Logs/Error-Log_" + DateTime.Today.ToString("dd-MM-yyyy") + ".log", true, Encoding.Default))
                    {
                        sw.WriteLineAsync("--------------------------------------------------------------------------------------").Wait();
                        sw.WriteLineAsync(LogText).Wait();
                        sw.Close();
                    }
                }
                using (StreamWriter sw = new StreamWriter(LogPath, true, Encoding.Default))
                {
                    sw.WriteLineAsync(LogText).Wait();
                    sw.Close();
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        //Удаляет логи старше 10 дней
        public static void DeletOldLogs()
        {
            try
            {
                // Files created more than ten days before now whose name contains .log are
                // deleted; run on the 20th at noon, a file created on the 10th at 11:00 is
                // removed.
                DateTime aDate = DateTime.Now.AddDays(-10);

                foreach (string Files in Directory.GetFiles(Info.AdditionalPath + "/Logs"))
                {
                    FileInfo fileInf = new FileInfo(Files);
                    if (fileInf.CreationTime < aDate & fileInf.Name.Contains(".log"))
                        fileInf.Delete();
                }
            }
            catch (Exception ex)
            {
                Logger.Warning("Ошибка при удалении логов .\n" + ex.GetType().FullName + "\n" + ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace);
            }
        }
    }
}
