/*
 * Stand-in for Aspose.Email, a paid library that is not used here: the members of Aspose.Email
 * that Conversion calls. MailMessage.Save writes a real Outlook .msg file through MsgKit; License
 * applies no licence and unlocks nothing.
 */
using System;
using System.Collections.Generic;

namespace Aspose.Email
{
    public class License
    {
        // Applies no licence and unlocks nothing.
        public void SetLicense(string licenseName)
        {
        }
    }

    public class SaveOptions
    {
        public static SaveOptions DefaultMsgUnicode { get; } = new SaveOptions();
    }

    public class MailAddress
    {
        public MailAddress(string address, string displayName, bool ignoreCheck)
        {
            // An address needs text on both sides of an "@".
            int at = address.IndexOf('@');
            if (!ignoreCheck && (at < 1 || string.IsNullOrWhiteSpace(address.Substring(0, at)) || string.IsNullOrWhiteSpace(address.Substring(at + 1))))
                throw new FormatException("Invalid email address: " + address);
            Address = address;
            DisplayName = displayName;
        }

        public string Address { get; }

        public string DisplayName { get; }

        public static implicit operator MailAddress(string address)
        {
            return new MailAddress(address, "", false);
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        public static implicit operator MailAddressCollection(string address)
        {
            return new MailAddressCollection { address };
        }
    }

    public class Attachment
    {
        public Attachment(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    public class MailMessage
    {
        public MailAddressCollection To { get; set; } = new MailAddressCollection();

        public MailAddress From { get; set; }

        public DateTime Date { get; set; } = DateTime.Now;

        public string Subject { get; set; } = "";

        public bool IsDraft { get; set; }

        public string HtmlBody { get; set; } = "";

        public List<Attachment> Attachments { get; } = new List<Attachment>();

        // Writes a Unicode Outlook .msg file through MsgKit.
        public void Save(string path, SaveOptions options)
        {
            using (MsgKit.Email email = new MsgKit.Email(new MsgKit.Sender(From.Address, From.DisplayName), Subject, IsDraft))
            {
                foreach (MailAddress to in To)
                    email.Recipients.AddTo(to.Address, to.DisplayName);
                email.BodyHtml = HtmlBody;
                email.SentOn = Date;
                foreach (Attachment attachment in Attachments)
                    email.Attachments.Add(attachment.Path);
                email.Save(path);
            }
        }
    }
}
