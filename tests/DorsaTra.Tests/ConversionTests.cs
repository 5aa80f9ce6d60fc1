using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace DorsaTra.Tests
{
    public class ConversionTests
    {
        static string Memo(string subject, string from = "CN=Ann Lee/O=Acme", string body = "<item name=\"Body\">Plain</item>", string attachments = "")
        {
            return "<document><item name=\"From\">" + from + "</item><item name=\"SendTo\">CN=Bob Ray/O=Acme</item><item name=\"Subject\">" + subject
                + "</item><item name=\"PostedDate\" type=\"datetime\">2024-03-01T09:30:00</item>" + body + attachments + "</document>";
        }

        static string View(string name, bool folder, params string[] documents)
        {
            return "<view name=\"" + name + "\" folder=\"" + (folder ? "true" : "false") + "\">" + string.Concat(documents) + "</view>";
        }

        static string Calendar = "<document><item name=\"Form\">Appointment</item><item name=\"AppointmentType\">3</item><item name=\"Location\">Room 4</item><item name=\"Subject\">Meeting</item>"
            + "<item name=\"StartDateTime\" type=\"datetime\">2024-03-05T10:00:00</item><item name=\"EndDateTime\" type=\"datetime\">2024-03-05T11:00:00</item></document>";

        static string Task = "<document><item name=\"Subject\">Report</item><item name=\"Priority\">2</item><item name=\"Status\">1</item><item name=\"AssignedTo\">Bob</item><item name=\"Category\">Work</item>"
            + "<item name=\"Description\">Quarterly</item><item name=\"OwnerName\">Bob Ray</item><item name=\"StartDate\" type=\"datetime\">2024-03-04T00:00:00</item><item name=\"DueDate\" type=\"datetime\">2024-03-08T00:00:00</item></document>";

        // Writes a database of these views, by default one of every kind that the modes take or
        // leave out, and returns its path as a user of the program gives it: a Windows path.
        static string Database(string name, params string[] views)
        {
            if (views.Length == 0)
                views = new[]
                {
                    View("($Inbox)", true,
                        Memo("Q3 plan", body: "<item name=\"Body\" type=\"mime\">&lt;p&gt;Hello&lt;/p&gt;</item>",
                            attachments: "<attachment name=\"docs\\..\\report.pdf\">aGVsbG8=</attachment><attachment name=\"..\">eA==</attachment><attachment name=\"\">eA==</attachment>"),
                        Memo("Lunch", from: "Ann Lee", body: "<item name=\"Body\">one\n\u00b7 two</item>")),
                    View("($JunkMail)", true, Memo("Junk")),
                    View("($Trash)", true, Memo("Trashed")),
                    View("($Sent)", false, Memo("Sent one")),
                    View("($Drafts)", false, Memo("Draft one")),
                    View("Projects", true, Memo("Project")),
                    View("Projects\\Archive", true, Memo("Archived")),
                    View("Deleted Items", true, Memo("Deleted")),
                    View("(Rules)", true, Memo("Rule")),
                    View("($All)", false, Memo("All view")),
                    View("($VIMPeopleByLastName)", false, Memo("Person")),
                    View("($Calendar)", false, Calendar),
                    View("($ToDo)", false, Task)
                };
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, name + ".nsf");
            File.WriteAllText(path, "<database>" + string.Concat(views) + "</database>");
            return path.Replace('/', '\\');
        }

        // Sets global_var as FormFolder does, counts, converts and closes the closing message box;
        // returns the records of each PST written, by file name.
        static Dictionary<string, string[][]> Convert(string mode, bool single, string splitSize, params string[] databases)
        {
            // Staging folders as on a new machine.
            foreach (string staging in new[] { "todomsg", "MelbeVex" })
                if (Directory.Exists(Path.Combine(Path.GetTempPath(), staging)))
                    Directory.Delete(Path.Combine(Path.GetTempPath(), staging), true);
            string output = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            global_var.destPath = output;
            global_var.nsfPaths = databases;
            global_var.folderType = mode;
            global_var.snglPst = single;
            global_var.split = splitSize != null;
            global_var.splitSize = splitSize;

            List<string> messages = Ui.Run(() =>
            {
                Conversion.MailCount();
                Conversion.PstConversion();
            });

            Assert.Single(messages, m => m.StartsWith("Conversion Done Successfully!"));
            return Directory.GetFiles(output, "*.pst", SearchOption.AllDirectories)
                .ToDictionary(Path.GetFileName, f => File.ReadAllLines(f).Select(l => l.Split('\t')).ToArray());
        }

        static string[] Folders(string[][] records)
        {
            return records.Where(r => r[1].StartsWith("IPF.")).Select(r => r[0]).ToArray();
        }

        static string[][] Items(string[][] records)
        {
            return records.Where(r => r[1].StartsWith("IPM.")).ToArray();
        }

        [Theory]
        [InlineData("All", "db,db/Inbox,db/JunkMail,db/Trash,db/Sent,db/Drafts,db/Projects,db/Projects/Archive,db/Deleted Items,db/Calendars,db/Tasks")]
        [InlineData("ExDeleted", "db,db/Inbox,db/JunkMail,db/Sent,db/Drafts,db/Projects,db/Projects/Archive,db/Calendars,db/Tasks")]
        [InlineData("Deleted", "db,db/Trash,db/Deleted Items")]
        public void EachModeTakesItsViewsAndMailCountCountsTheirItems(string mode, string folders)
        {
            string[][] records = Convert(mode, false, null, Database("db"))["db.pst"];

            Assert.Equal(folders.Split(','), Folders(records));
            Assert.Equal(folders.Split(',').Skip(1), Items(records).Select(r => r[0]).Distinct());
            Assert.Equal(Items(records).Length, global_var.totalMails);
            Assert.True(global_var.countComplt);
            Assert.DoesNotContain(records, r => r.Contains("All view") || r.Contains("Person") || r.Contains("Rule"));
            Assert.Equal(mode != "Deleted", records.Any(r => r[0] == "db/Tasks" && r[1] == "IPM.Task"));
            // Every staged .msg is deleted once its item is in the PST.
            Assert.Empty(new[] { "MelbeVex", "todomsg" }.SelectMany(d => Directory.GetFiles(Path.Combine(Path.GetTempPath(), d), "*.msg", SearchOption.AllDirectories)));
        }

        [Fact]
        public void AllConvertsMemosCalendarEntriesAndTasks()
        {
            string[][] items = Items(Convert("All", false, null, Database("db"))["db.pst"]);

            // The canonical sender and recipient become placeholder addresses; of the attachments,
            // "docs\..\report.pdf" lands as report.pdf, and ".." and "" are skipped.
            Assert.Equal(new[] { "db/Inbox", "IPM.Note", "Q3 plan", "Ann Lee <AnnLee@domain.com>", "Bob Ray@email.com; Bob Ray <BobRay@domain.com>", "2024-03-01 09:30:00", "<p>Hello</p>", "report.pdf:aGVsbG8=" }, items[0]);
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "PST_Attachments", "report.pdf")));
            // A sender that is no address falls back; a plain body keeps its lines and bullets.
            Assert.Equal("contact@email.com", items[1][3]);
            Assert.Equal("one<br><li> two", items[1][6]);
            Assert.Contains(new[] { "db/Calendars", "IPM.Appointment", "Meeting", "Room 4", "2024-03-05 10:00:00", "2024-03-05 11:00:00", "Appointment" }, items);
            Assert.Contains(new[] { "db/Tasks", "IPM.Task", "Report", "2024-03-04 00:00:00", "2024-03-08 00:00:00", "Bob Ray", "InProgress", "Work" }, items);
        }

        [Theory]
        [InlineData("All")]
        [InlineData("ExDeleted")]
        public void ACalendarEntryWithoutItsDatesIsSkippedAndTheRestConverted(string mode)
        {
            string db = Database("db", View("($Calendar)", false, "<document><item name=\"Subject\">No dates</item></document>", Calendar));

            Assert.Equal(new[] { "Meeting" }, Items(Convert(mode, false, null, db)["db.pst"]).Select(r => r[2]));
        }

        [Fact]
        public void SinglePstHoldsARootFolderPerDatabaseElseOnePstEach()
        {
            string one = Database("one", View("($Trash)", true, Memo("A")));
            string two = Database("two", View("($Trash)", true, Memo("B")));

            Dictionary<string, string[][]> single = Convert("Deleted", true, null, one, two);
            Assert.Equal(new[] { "Converted_PST.pst" }, single.Keys);
            Assert.Equal(new[] { "one", "one/Trash", "two", "two/Trash" }, Folders(single["Converted_PST.pst"]));

            Dictionary<string, string[][]> separate = Convert("Deleted", false, null, one, two);
            Assert.Equal(new[] { "one.pst", "two.pst" }, separate.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "two", "two/Trash" }, Folders(separate["two.pst"]));
        }

        [Theory]
        [InlineData("All", "Projects\\Archive", "archive,archive/Projects,archive/Projects/Archive")]
        [InlineData("All", "($ToDo)", "archive,archive/Tasks")]
        [InlineData("All", "($Calendar)", "archive,archive/Calendars")]
        [InlineData("ExDeleted", "($ToDo)", "archive,archive/Tasks")]
        [InlineData("ExDeleted", "($Calendar)", "archive,archive/Calendars")]
        public void SplitStartsANumberedPstWithTheFolderPathRebuilt(string mode, string view, string folders)
        {
            string Document(string subject) => view == "($ToDo)" ? Task.Replace(">Report<", ">" + subject + "<")
                : view == "($Calendar)" ? Calendar.Replace(">Meeting<", ">" + subject + "<") : Memo(subject);
            string archive = Database("archive", View(view, view.StartsWith("Projects"), Document("First"), Document("Second")));

            Dictionary<string, string[][]> psts = Convert(mode, false, "0 MB", archive);

            Assert.Equal(new[] { "archive(1).pst", "archive(2).pst", "archive.pst" }, psts.Keys.OrderBy(k => k));
            Assert.Equal("First", Items(psts["archive.pst"]).Single()[2]);
            Assert.Equal(folders.Split(','), Folders(psts["archive(1).pst"]));
            string[] second = Items(psts["archive(1).pst"]).Single();
            Assert.Equal(folders.Split(',').Last(), second[0]);
            Assert.Equal("Second", second[2]);
        }
    }
}
