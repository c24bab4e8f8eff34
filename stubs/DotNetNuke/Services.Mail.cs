// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the e-mail of DotNetNuke.Services.Mail. The example site sends nothing: each message is written
// as a file to ~/App_Data/Mail/, where a run can read it.
using System;
using System.IO;
using System.Web;

namespace DotNetNuke.Services.Mail
{
    public class Mail
    {
        /// <summary>
        /// Writes the message to ~/App_Data/Mail/ and returns "" (no error), as DNN does after sending.
        /// </summary>
        public static string SendEmail(string fromAddress, string toAddress, string subject, string body)
        {
            string folder = HttpContext.Current.Server.MapPath("~/App_Data/Mail/");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, DateTime.UtcNow.Ticks + "-" + Guid.NewGuid().ToString("N") + ".eml"),
                "From: " + fromAddress + "\r\nTo: " + toAddress + "\r\nSubject: " + subject + "\r\n\r\n" + body);
            return "";
        }
    }
}
