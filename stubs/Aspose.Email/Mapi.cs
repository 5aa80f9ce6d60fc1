/*
 * Stand-in for Aspose.Email, a paid library that is not used here: the members of
 * Aspose.Email.Mapi that Conversion calls. MapiMessage.FromFile reads an Outlook .msg file through
 * MsgReader and MapiTask.Save writes one through MsgKit; each item gives the record that the
 * stand-in PST file stores for it.
 */
using System;
using System.Linq;

namespace Aspose.Email.Mapi
{
    public enum MapiTaskHistory
    {
        Assigned
    }

    public enum MapiTaskOwnership
    {
        AssignersCopy
    }

    // MAPI's task status numbers, which MsgKit's TaskStatus shares.
    public enum MapiTaskStatus
    {
        NotStarted = 0,
        InProgress = 1,
        Complete = 2,
        Waiting = 3,
        Deferred = 4
    }

    public enum TaskSaveFormat
    {
        Msg
    }

    // A calendar entry, task or message that a PST folder takes.
    public abstract class MapiMessageItemBase
    {
        // The message class and the fields that the PST record holds.
        internal abstract string[] Record();

        internal static string Text(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    public class MapiMessage : MapiMessageItemBase
    {
        string[] record;

        // Reads an Outlook .msg file through MsgReader.
        public static MapiMessage FromFile(string path)
        {
            using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(path))
            {
                return new MapiMessage
                {
                    record = new string[]
                    {
                        "IPM.Note",
                        msg.Subject,
                        Address(msg.Sender.DisplayName, msg.Sender.Email),
                        string.Join("; ", msg.Recipients.Select(r => Address(r.DisplayName, r.Email))),
                        msg.SentOn.HasValue ? Text(msg.SentOn.Value.LocalDateTime) : "",
                        msg.BodyHtml,
                        string.Join(" ", msg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>().Select(a => a.FileName + ":" + Convert.ToBase64String(a.Data)))
                    }
                };
            }
        }

        internal override string[] Record()
        {
            return record;
        }

        static string Address(string displayName, string email)
        {
            return string.IsNullOrEmpty(displayName) ? email : displayName + " <" + email + ">";
        }
    }

    public class MapiCalendar : MapiMessageItemBase
    {
        readonly string location, subject, description;
        readonly DateTime start, end;

        public MapiCalendar(string location, string subject, string description, DateTime start, DateTime end)
        {
            this.location = location;
            this.subject = subject;
            this.description = description;
            this.start = start;
            this.end = end;
        }

        internal override string[] Record()
        {
            return new string[] { "IPM.Appointment", subject, location, Text(start), Text(end), description };
        }
    }

    public class MapiTaskUsers
    {
        public string Owner { get; set; } = "";

        public string LastAssigner { get; set; } = "";

        public string LastDelegate { get; set; } = "";

        public MapiTaskOwnership Ownership { get; set; }
    }

    public class MapiTask : MapiMessageItemBase
    {
        readonly string subject, body;
        readonly DateTime start, due;

        public MapiTask(string subject, string body, DateTime start, DateTime due)
        {
            this.subject = subject;
            this.body = body;
            this.start = start;
            this.due = due;
        }

        public MapiTaskHistory History { get; set; }

        public DateTime LastUpdate { get; set; }

        public MapiTaskUsers Users { get; } = new MapiTaskUsers();

        public string[] Categories { get; set; }

        public Aspose.Email.Storage.Pst.MapiSensitivity Sensitivity { get; set; }

        public MapiTaskStatus Status { get; set; }

        public int EstimatedEffort { get; set; }

        // Writes an Outlook task .msg file through MsgKit, without the estimated effort, which
        // MsgKit 3.0.5 fails to write.
        public void Save(string path, TaskSaveFormat format)
        {
            using (MsgKit.Task task = new MsgKit.Task(new MsgKit.Sender("", Users.Owner), subject))
            {
                task.BodyText = body;
                task.StartDate = start;
                task.DueDate = due;
                task.Owner = Users.Owner;
                task.Status = (MsgKit.Enums.TaskStatus)Status;
                task.Save(path);
            }
        }

        internal override string[] Record()
        {
            return new string[] { "IPM.Task", subject, Text(start), Text(due), Users.Owner, Status.ToString(), string.Join(", ", Categories) };
        }
    }
}
