    /*
     * Builds one mail message from public fields that the caller sets and sends it over SMTP in a
     * single call. The caller fills in the server, sender, recipients, subject, body, attachment
     * paths and account credentials, then calls SendEmail. The fields are read only at send time,
     * and SSL is always enabled on the connection.
     */
    using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net;

namespace Communications
{
    public class EmailSender
    {
        public string FromEmailAddress = "";
        public string EmailServerName = "";
        public List<string> RecipientEmailAddresses = new List<string>();
        public string MessageSubject = "";
        public string MessageBody = "";
        public List<string> AttachmentFiles = new List<string>();
        public string FromEmailAccountUsername = "";
        public string FromEmailAccountPassword = "";
        /// <summary>
        /// Defaults to 587 and is copied to the client just before sending.
        /// </summary>
        public int SmtpPort = 587;

        public void SendEmail()
        {
            try
            {
                using MailMessage mail = new MailMessage();
                using SmtpClient smtp = new SmtpClient(EmailServerName);

                mail.From = new MailAddress(FromEmailAddress);
                mail.Subject = MessageSubject;
                mail.Body = MessageBody;

                foreach (var emailAddress in RecipientEmailAddresses)
                {
                    mail.To.Add(new MailAddress(emailAddress));
                }

                // Each entry is a file path opened as an attachment, so a missing file throws
                // before anything is sent.
                foreach (var file in AttachmentFiles)
                {
                    mail.Attachments.Add(new Attachment(file));
                }

                smtp.Port = SmtpPort;
                smtp.Credentials = new NetworkCredential(FromEmailAccountUsername, FromEmailAccountPassword);
                smtp.EnableSsl = true;
                smtp.Send(mail);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
