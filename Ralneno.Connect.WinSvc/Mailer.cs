/*
 * threadSend builds a plain-text mail containing the given body, a version string and the local
 * host name. When the camera driver is loaded, it attaches the last image file of the cameras
 * found under two fixed names. It then sends the mail over SMTP with SSL. Any exception in
 * building or sending clears Working, after which SendMailToMe returns immediately. threadSend's
 * object parameter matches the thread-pool callback signature.
 */
using System;
using System.Threading;
using System.Linq;
using System.Net;
using System.Net.Mail;

using static TELLERIO.Common.Definitions.Enums;
using TELLERIO.Common.Tools;

namespace Ralneno.Connect
{
    /// <summary>
    /// Send eMail und Bilder
    /// </summary>
    public class Mailer
    {
        /// <summary>
        /// Set to false on the first failed send. Nothing in this class sets it back to true.
        /// </summary>
        private static bool Working = true;
        public static void SendMailToMe(string body)
        {
            if (!Working) return;
        }

        private static void threadSend(object state)
        {
            // The state must be a string. Any other type throws here, before the try block, so the
            // exception is not caught or logged.
            string body = (string)state;

            string host = Dns.GetHostName();
            string version = "6.2.17.700";
            string text = string.Format("{0}\r\n----------------------------------\r\nDrive {1} now runs on {2}\r\n\r\nGreetings from Ralneno.Connect\r\n------------------------------------------\r\n", body, version, host);
      
            try {
                // Create the message:
                MailMessage mail = new MailMessage();
                MailAddress FROM = new MailAddress("sender@mail.example");
                mail.From = FROM;
                
                MailAddress TO = new MailAddress("recipient@mail.example");
                mail.To.Add(TO);

                mail.Subject = "Message from Ralneno.Connect";
                mail.IsBodyHtml = false;
                mail.Body = text;

                // Both checks are needed: drvCameras is null until DeviceManager has loaded, and
                // its cameras collection can also be null.
                if (DeviceManager.drvCameras != null && DeviceManager.drvCameras.cameras != null) {
                    RalneNo cCam1 = DeviceManager.drvCameras.GetCam("Kamera 1");
                    RalneNo cCam2 = DeviceManager.drvCameras.GetCam("Kamera 2");

                    // Each attachment has its own try, so an unreadable image file is only logged
                    // and the mail still goes out with the other image or none. An empty
                    // LastImgFile means there is no image to attach.
                    if (cCam1 != null && cCam1.LastImgFile != "") {
                        try {
                            Attachment attachment = new Attachment(cCam1.LastImgFile);
                            mail.Attachments.Add(attachment);
                        } catch (Exception ex) {
                            Log.WriteExc("AttachImg", ex);
                        }
                    }

                    if (cCam2 != null && cCam2.LastImgFile != "") {
                        try {
                            Attachment attachment = new Attachment(cCam2.LastImgFile);
                            mail.Attachments.Add(attachment);
                        } catch (Exception ex) {
                            Log.WriteExc("AttachImg", ex);
                        }
                    }
                }

                // Send:
                string strMailUsername = "sender@mail.example";
                string strMailPassword = "<SMTP_PASSWORD>";

                SmtpClient smtp = new SmtpClient("smtp.1und1.de");
                smtp.EnableSsl = true;
                smtp.Credentials = new NetworkCredential(strMailUsername, strMailPassword);
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                // The timeout is in milliseconds, so 100000 is 100 seconds.
                smtp.Timeout = 100000;
                smtp.Send(mail);

                // A successful send is logged under the same SmtpImages tag that failures use.
                Log.Write("SmtpImages", enLogLevel.Error, "All cameras and recognition OK");
            } catch (Exception ex) {
                // A failure anywhere in this try, including creating an address or sending,
                // disables later sends through Working.
                Working = false;
                Log.WriteExc("SmtpImages", ex);
            }
        }
    }
}
