/*
 * Reads the active notifications from a SQL Server database and emails each of their recipients.
 * Main first gets the pairs of notification and schedule ids from one stored procedure. For each
 * pair it calls a second stored procedure that returns one row per email: address, subject and
 * body. Each row is sent as its own message through EmailSender. Every query opens its own
 * connection from the "Notifications" connection string. An exception from any step leaves Main
 * and stops the remaining sends.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;


namespace notifier
{
    class Notifier
    {
        /// <summary>
        /// This is read when the class is first used, so a missing "Notifications" entry makes that
        /// first use fail.
        /// </summary>
        static readonly string c_ConnectionString = ConfigurationManager.ConnectionStrings["Notifications"].ConnectionString;


        static void Main(string[] args)
        {
            // The whole list is read, and its connection closed, before any recipient query runs.
            foreach (var notification in GetActiveNotifications())
            {
                foreach (var message in GetNotificationRecipients(notification))
                {
                    SendNotification(message);
                }
            }
        }


        static List<Notification> GetActiveNotifications()
        {
            List<Notification> notificationList = new List<Notification>();

            using (var connection = new SqlConnection(c_ConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("USP_GETACTIVENOTIFICATIONLIST", connection))
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The columns are read as text and parsed into Guids, so a value that
                            // is not GUID text throws.
                            notificationList.Add(new Notification(new Guid(reader["NOTIFICATIONID"].ToString()), new Guid(reader["NOTIFICATIONSCHEDULEID"].ToString())));
                        }
                    }
                }
            }
            return notificationList;
        }


        static List<NotificationMessage> GetNotificationRecipients(Notification notification)
        {
            List<NotificationMessage> notificationMessageList = new List<NotificationMessage>();

            using (var connection = new SqlConnection(c_ConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("USP_NOTIFICATIONRECIPIENTS", connection))
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    // Both ids are passed to the procedure in their string form.
                    command.Parameters.Add(new SqlParameter("@NOTIFICATIONID", notification._NotificationID.ToString()));
                    command.Parameters.Add(new SqlParameter("@NOTIFICATIONSCHEDULEID", notification._NotificationScheduleID.ToString()));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row becomes one message, and null columns become empty strings
                            // through ToString.
                            notificationMessageList.Add(new NotificationMessage(reader["EMAILADDRESS"].ToString(), reader["MESSAGE_SUBJECT"].ToString(), reader["MESSAGE_BODY"].ToString()));
                        }
                    }
                }
            }
            return notificationMessageList;
        }


        static void SendNotification(NotificationMessage msg)
        {
            // A new sender is made for each message, so every email has exactly one recipient and
            // nothing carries over between sends.
            Communications.EmailSender sender = new Communications.EmailSender();

            // Only the server name comes from app settings, and the port stays at the sender's
            // default.
            sender.EmailServerName = ConfigurationManager.AppSettings["EmailServerName"];
            sender.FromEmailAddress = "sender@example.com";
            sender.MessageSubject = msg._MessageSubject;
            sender.MessageBody = msg._MessageBody;
            sender.RecipientEmailAddresses.Add(msg._EmailAddress);
            sender.FromEmailAccountPassword = "<smtp-password>";
            sender.FromEmailAccountUsername = "sender@example.com";
            sender.SendEmail();
        }

    }

    /// <summary>
    /// Holds the two ids that together select one notification's recipients.
    /// </summary>
    class Notification
    {
        public Guid _NotificationID;
        public Guid _NotificationScheduleID;

        public Notification(Guid NotificationID, Guid NotificationScheduleID)
        {
            _NotificationID = NotificationID;
            _NotificationScheduleID = NotificationScheduleID;
        }
    }


    /// <summary>
    /// One email to send: a single address with its own subject and body.
    /// </summary>
    class NotificationMessage
    {
        public string _EmailAddress;
        public string _MessageSubject;
        public string _MessageBody;

        public NotificationMessage(string EmailAddress, string MessageSubject, string MessageBody)
        {
            _EmailAddress = EmailAddress;
            _MessageBody = MessageBody;
            _MessageSubject = MessageSubject;
        }
    }

}
