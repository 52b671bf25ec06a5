/*
 * Tests EmailSender and the notifier program against the SMTP and SQL Server programs that the
 * MailServers fixture starts. The fixture is built once for the class and shared by all its tests.
 * The test constructor empties the mail folder, so Received sees only the current test's messages.
 * The SMTP program names each file by its UTC save time before a random part, so sorting by name
 * orders messages by the time they were saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Communications;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-ins of part 008's tests: the SMTP one on the sender's default port 587 (the
    /// certificate made by stubs/SmtpStub/make-certificate.sh), the SQL Server one with its
    /// shipped data.
    /// </summary>
    public sealed class MailServers : IDisposable
    {
        /// <summary>
        /// A new folder for each fixture under the temp path, so runs never share mail; Dispose
        /// deletes it with everything in it.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "communications-" + Guid.NewGuid());
        public readonly string Mail;
        public readonly ProgramRun Smtp, Sql;

        public MailServers()
        {
            Mail = Path.Combine(Folder, "mail");
            // Arguments are port, mail folder and certificate, in that order; the folder is quoted
            // because the temp path may contain spaces.
            Smtp = ProgramRun.Stub("SmtpStub", "587 \"" + Mail + "\" localhost.pfx");
            Sql = ProgramRun.Stub("SqlServerStub", "14330 notifications.json");
            // Both ports must accept connections before any test sends or queries.
            ProgramRun.WaitForListener(587);
            ProgramRun.WaitForListener(14330);
        }

        public void Dispose()
        {
            Smtp.Dispose();
            Sql.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class CommunicationsTests : IClassFixture<MailServers>
    {
        readonly MailServers servers;

        public CommunicationsTests(MailServers servers)
        {
            this.servers = servers;
            foreach (var file in Directory.GetFiles(servers.Mail))
                File.Delete(file);
        }

        string[] Received()
        {
            // The half-second pause gives the SMTP program time to write its .eml files after the
            // send has returned.
            Thread.Sleep(500);
            return Directory.GetFiles(servers.Mail).OrderBy(f => f).Select(File.ReadAllText).ToArray();
        }

        static EmailSender Sender(params string[] recipients)
        {
            var sender = new EmailSender
            {
                EmailServerName = "localhost",
                FromEmailAddress = "sender@example.com",
                FromEmailAccountUsername = "sender@example.com",
                FromEmailAccountPassword = "secret",
                MessageSubject = "Quarterly report",
                MessageBody = "The report is attached.",
            };
            sender.RecipientEmailAddresses.AddRange(recipients);
            return sender;
        }

        [Fact]
        public void NotifierSendsOneMessagePerRecipientOfEachActiveNotification()
        {
            // The notifier is copied into its own folder so its config can be rewritten without
            // touching the built copy.
            string program = Path.Combine(servers.Folder, "notifier");
            Directory.CreateDirectory(program);
            foreach (var file in new[] { "notifier.exe", "notifier.exe.config", "Communications.dll" })
                File.Copy(ProgramRun.Built(file), Path.Combine(program, file));
            var config = Path.Combine(program, "notifier.exe.config");
            // Points the database connection at the local SQL program on port 14330 and the mail
            // host at localhost.
            File.WriteAllText(config, File.ReadAllText(config)
                .Replace("tcp:sql2k805.discountasp.net", "tcp:127.0.0.1,14330")
                .Replace("smtp.gmail.com", "localhost"));

            using (var notifier = new ProgramRun("mono", "\"" + Path.Combine(program, "notifier.exe") + "\""))
                Assert.Equal("", notifier.Finish().Trim());

            var messages = Received();
            // Three messages: one per recipient, the first two sharing one notification's subject
            // and body and the third carrying another notification's.
            Assert.Equal(3, messages.Length);
            Assert.Contains("To: ann@example.com", messages[0]);
            Assert.Contains("To: bob@example.com", messages[1]);
            Assert.Contains("To: carol@example.com", messages[2]);
            Assert.All(messages.Take(2), m => Assert.Contains("Subject: Maintenance tonight", m));
            Assert.All(messages.Take(2), m => Assert.Contains("The service is down for maintenance from 22:00 to 23:00.", m));
            Assert.Contains("Subject: Invoice ready", messages[2]);
            Assert.Contains("Your monthly invoice is ready.", messages[2]);
            // The notification with this id must never have its recipients queried.
            Assert.DoesNotContain("EXEC USP_NOTIFICATIONRECIPIENTS @NOTIFICATIONID=b5c6d7e8", servers.Sql.Output);
        }

        [Fact]
        public void SendsSubjectBodyRecipientsAndAttachmentOverStartTls()
        {
            var attachment = Path.Combine(servers.Folder, "report.csv");
            File.WriteAllText(attachment, "quarter,total\nQ1,1200\n");
            var sender = Sender("ann@example.com", "bob@example.com");
            sender.AttachmentFiles.Add(attachment);

            sender.SendEmail();

            var message = Assert.Single(Received());
            Assert.Contains("To: ann@example.com, bob@example.com", message);
            Assert.Contains("Subject: Quarterly report", message);
            Assert.Contains("The report is attached.", message);
            Assert.Contains("name=report.csv", message);
            // The attachment must arrive base64 encoded, byte for byte the same as the file.
            Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(attachment)), message);
            // The SMTP program turns off unsecure authentication, so this login line also shows
            // STARTTLS was used.
            Assert.Contains("Login accepted for sender@example.com", servers.Smtp.Output);
        }

        [Fact]
        public void MalformedRecipientThrowsAndNothingIsSent()
        {
            Assert.Throws<FormatException>(() => Sender("ann@example.com", "not an address").SendEmail());
            // Received still pauses first, so a message sent before the throw would be caught
            // here.
            Assert.Empty(Received());
        }
    }
}
