/*
 * Converts each selected Notes database into PST output. The Domino COM session opens the database
 * and its views, and Aspose.Email builds the PST folders and items. PstConversion picks views
 * according to global_var.folderType and maps each one onto a folder under a per-database root
 * folder. It turns every document of a view into a calendar entry, task or mail message, and after
 * each item it may start a new PST once the current one reaches the chosen size. MailCount walks
 * the same views by the same rules and sums their entry counts into global_var.totalMails, the
 * total that global_var.mailCount climbs toward during conversion. AttachmentPath builds the temp
 * file path that each extracted attachment is written to.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Domino;
using Aspose.Email;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DorsaTra
{
    /// <summary>
    /// Has only static members and keeps its options, counters and paths in global_var, so every
    /// call reads the settings chosen before it and leaves its results there for other code to
    /// read.
    /// </summary>
    class Conversion
    {
        /// <summary>
        /// Runs the whole conversion in one blocking call. Any folderType other than "All",
        /// "ExDeleted" or "Deleted" still creates the dated output folder, the PST and an empty
        /// root folder per database, but converts no items. At the end it disposes the current PST,
        /// sets the counter to the precomputed total and shows a modal message box. It clears the
        /// progress fields only after the user closes that box.
        /// </summary>
        public static void PstConversion()
        {           
            // Applies the Aspose.Email license from the file of this name before any PST, MSG or
            // MAPI object is created; MailCount repeats the same step on its own.
            Aspose.Email.License license = new Aspose.Email.License();

            license.SetLicense("Aspose.Email.lic");

            // Progress counter for this run. It rises by one for every document handled below,
            // whether or not that document made it into the PST, and it is reset to zero after the
            // completion message.
            global_var.mailCount = 0;
            // Number suffix for split files. It starts at 1 and is never reset between databases,
            // so in multi-file mode the first split of the second database continues the numbering
            // left by the first.
            int pstCount = 1;
            // The output folder name is a fixed prefix plus DateTime.Now in the current culture's
            // default text format, so runs started in different seconds write to different
            // folders.
            string fold = "MelbeVex PST_" + DateTime.Now;
            // Colons and slashes are not allowed in Windows folder names, so a time part such as
            // "14:05:09" becomes "14_05_09" and a date such as "12/18/2026" becomes "12_18_2026".
            fold = fold.Replace(":", "_");
            fold = fold.Replace("/", "_");
            // The folder is created first and then global_var.destPath is rebased into it. Every
            // PST path below is built from the rebased value, and since the shared setting itself
            // is changed, the new path stays in place after this method returns.
            System.IO.Directory.CreateDirectory(global_var.destPath + "\\" + fold);
            global_var.destPath += "\\" + fold;

            // Staging folder for extracted attachments under the user's temp path. CreateDirectory
            // returns the existing folder when it is already there, so repeated runs share it.
            var attPath = Path.GetTempPath() + "PST_Attachments";
            System.IO.Directory.CreateDirectory(attPath);
            // Staging folder for the task .msg files that both task branches save and delete.
            System.IO.Directory.CreateDirectory(Path.GetTempPath() + "todomsg");

            // The PST currently being written. It is replaced when a new database starts in
            // multi-file mode and whenever a split starts a new file.
            Aspose.Email.Storage.Pst.PersonalStorage outputPst=null;
            String pstName = null;

            // folderInfo is the PST folder receiving the items of the current view. rootFolder
            // is the root folder of the current database inside the current PST. Both carry over
            // from view to view and are rebuilt after a split.
            Aspose.Email.Storage.Pst.FolderInfo folderInfo = null;
            Aspose.Email.Storage.Pst.FolderInfo rootFolder = null;

            // Single-file mode creates one Unicode PST, Converted_PST.pst, before the loop; each
            // database then gets its own root folder inside that file instead of a PST of its own.
            if (global_var.snglPst == true)
            {
                pstName = "Converted_PST";
                outputPst = Aspose.Email.Storage.Pst.PersonalStorage.Create(global_var.destPath + "\\" + pstName + ".pst", Aspose.Email.Storage.Pst.FileFormatVersion.Unicode);
            }

            foreach (var file in global_var.nsfPaths)
            {
                // Exposes the database being converted through global_var while its views are
                // processed.
                global_var.currentFile = file;
                // Example: "D:\mail\archive.nsf" gives "archive.nsf" here and "archive" after the
                // Remove, which deletes the last dot and the three characters after it. The result
                // names the root folder and, in multi-file mode, the PST.
                string fol = file.Substring(file.LastIndexOf("\\") + 1);
                fol = fol.Remove(fol.LastIndexOf("."), 4);
                // Multi-file mode: each database gets a new Unicode PST named after it.
                if (global_var.snglPst == false)
                {
                    pstName = fol;
                    // The previous database's PST is finished before the next one is created.
                    if (outputPst != null)
                        outputPst.Dispose();
                    outputPst = Aspose.Email.Storage.Pst.PersonalStorage.Create(global_var.destPath + "\\" + pstName + ".pst", Aspose.Email.Storage.Pst.FileFormatVersion.Unicode);
                }

                //Creates a Folder in PST file if not exists
                rootFolder = outputPst.RootFolder.GetSubFolder(fol);
                // Reusing an existing root folder matters in single-file mode, where two databases
                // with the same base name end up sharing one.
                if (rootFolder == null)
                    rootFolder = outputPst.RootFolder.AddSubFolder(fol);

                //Gets views from Notes Database(NSF)
                NotesSession session = new NotesSession();
                // A fresh Notes session is created and initialized for each database, and the
                // directory and database handles below come from it.
                session.Initialize("");

                NotesDbDirectory dbDirectory = null;
                NotesDatabase db = null;

                // document, body and view live for the whole database and are reused by every
                // view. document starts null and every item loop below ends with it null again, so
                // a view that matches none of the branches leaves it null and its item loop never
                // runs.
                NotesDocument document = default(NotesDocument);
                NotesMIMEEntity body = default(NotesMIMEEntity);
                NotesView view = null;

                dbDirectory = session.GetDbDirectory("");

                // Opens the NSF by the full path taken from global_var.nsfPaths.
                db = dbDirectory.OpenDatabase(file, false);

                //Folders Conversion
                if(global_var.folderType == "All")
                {
                    // All mode converts every mail folder, including ($Trash), plus the Sent,
                    // Drafts, task and calendar views.
                    foreach (NotesView viewname in db.Views)
                    {
                        // This people view and the ($All) view below are never converted, and
                        // MailCount skips the same two so its total covers the same views.
                        if (viewname.Name == "($VIMPeopleByLastName)")
                        { continue; }

                        if (viewname.Name == "($All)")
                        { continue; }

                        // Each view gets its own temp folder, where its mail is staged as .msg
                        // files before being added to the PST. A view name containing backslashes
                        // becomes nested temp folders, and the folder is created even for views
                        // that are not converted.
                        String path = Path.GetTempPath() + "MelbeVex\\" + viewname.Name + "\\";
                        System.IO.Directory.CreateDirectory(path);

                        if (viewname.IsFolder == true)
                        {
                            // Among folder names containing "$", only the inbox, junk mail and
                            // trash folders are converted; any other "$" folder is left out.
                            if (viewname.Name.Contains("$") == true)
                            {
                                if (viewname.Name == "($Inbox)" || viewname.Name == "($JunkMail)" || viewname.Name == "($Trash)")
                                {
                                    String newpath;
                                    // Takes the text after the leading "(" up to the last ")".
                                    // Example: in "($Inbox)" the last ")" is at index 7, so
                                    // Substring(1, 6) gives "$Inbox", and removing "$" leaves
                                    // "Inbox". "($Trash)" gives "Trash" the same way.
                                    newpath = viewname.Name.Substring(viewname.Name.IndexOf("(") + 1, viewname.Name.LastIndexOf(")") - 1);
                                    newpath = newpath.Replace("$", "");
                                    // These system folders sit directly under the database root
                                    // folder and are reused if an earlier database in the same PST
                                    // already created them.
                                    folderInfo = rootFolder.GetSubFolder(newpath);
                                    if (folderInfo == null)
                                        folderInfo = rootFolder.AddSubFolder(newpath);

                                    // GetView fetches the view again by name, and its first
                                    // document starts the item loop below. When the view cannot be
                                    // found, document stays null and nothing from this view is
                                    // converted.
                                    view = db.GetView(viewname.Name);
                                    if (view != null)
                                        document = view.GetFirstDocument();
                                }
                            }
                            else if (viewname.Name != "(Rules)" && viewname.Name != "(Group Calendars)" && viewname.Name != "(Sent)" && viewname.Name != "(Drafts)")
                            {
                                // User folders other than (Rules), (Group Calendars), (Sent) and
                                // (Drafts) land here; a backslash in the name marks a nested Notes
                                // folder.
                                if (viewname.Name.Contains("\\") == true)
                                {
                                    // Example: "Projects\Archive" splits into "Projects" and
                                    // "Archive". The walk starts at the database root, reuses or
                                    // creates "Projects", then reuses or creates "Archive" under
                                    // it, leaving folderInfo on the deepest level.
                                    var fsub = viewname.Name.Split('\\');
                                    folderInfo = rootFolder;
                                    Aspose.Email.Storage.Pst.FolderInfo subFolder = folderInfo;

                                    foreach (String sub in fsub)
                                    {
                                        subFolder = folderInfo.GetSubFolder(sub);

                                        if (subFolder == null)
                                            folderInfo = folderInfo.AddSubFolder(sub);
                                        else
                                            folderInfo = subFolder;
                                    }
                                }
                                else
                                {
                                    // A flat folder name maps one-to-one onto a subfolder of the
                                    // database root.
                                    folderInfo = rootFolder.GetSubFolder(viewname.Name);
                                    if (folderInfo == null)
                                        folderInfo = rootFolder.AddSubFolder(viewname.Name);
                                }

                                // Starts the item loop the same way as for the system folders; a
                                // missing view leaves document null and skips the loop.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();

                            }
                        }
                        else
                        {
                            //Sent & Drafts folder
                            if (viewname.Name == "($Sent)" || viewname.Name == "($Drafts)")
                            {
                                String path1;
                                // Example: in "($Sent)" the last ")" is at index 6, so
                                // Substring(1, 5) is "$Sent" and the folder is named "Sent".
                                // "($Drafts)" gives "Drafts" the same way.
                                path1 = viewname.Name.Substring(viewname.Name.IndexOf("(") + 1, viewname.Name.LastIndexOf(")") - 1);
                                path1 = path1.Replace("$", "");
                                folderInfo = rootFolder.GetSubFolder(path1);
                                if (folderInfo == null)
                                    folderInfo = rootFolder.AddSubFolder(path1);

                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();

                            }

                            //ToDo(Task) folder
                            if (viewname.Name == "($ToDo)")
                            {
                                // The task view maps to a fixed folder named Tasks. The IPF.Task
                                // container class is applied only when the folder is created, so
                                // an existing Tasks folder keeps whatever class it had.
                                folderInfo = rootFolder.GetSubFolder("Tasks");
                                if (folderInfo == null)
                                    folderInfo = rootFolder.AddSubFolder("Tasks", "IPF.Task");

                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();
                            }

                            //Calendar folder
                            if (viewname.Name == "($Calendar)")
                            {
                                // Calendar entries go to a fixed Calendars folder, created with
                                // the IPF.Appointment container class when missing.
                                folderInfo = rootFolder.GetSubFolder("Calendars");
                                if (folderInfo == null)
                                    folderInfo = rootFolder.AddSubFolder("Calendars", "IPF.Appointment");

                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();
                            }
                        }
                        // Item loop. Documents of the current view are read in view order, and
                        // each is converted by the branch matching the view name. GetNextDocument
                        // at the bottom moves on until it returns null.
                        while (document != null)
                        {
                            if (viewname.Name == "($Calendar)")
                            {
                                // The whole calendar entry sits in one try. An entry lacking any
                                // item read here, or holding a value the constructor cannot take,
                                // is skipped silently but still counted.
                                try
                                {
                                    string form = document.GetItemValue("Form")[0];
                                    string type = document.GetItemValue("AppointmentType")[0];
                                    // The MapiCalendar is built from the location, subject, Form,
                                    // StartDateTime and EndDateTime items in that order, each
                                    // taken as the first value of its item. The Form value is
                                    // passed in the third, description position.
                                    Aspose.Email.Mapi.MapiCalendar mapiCalendar = new Aspose.Email.Mapi.MapiCalendar(document.GetItemValue("location")[0], document.GetItemValue("subject")[0], document.GetItemValue("Form")[0], document.GetItemValue("StartDateTime")[0], document.GetItemValue("EndDateTime")[0]);
                                    folderInfo.AddMapiMessageItem(mapiCalendar);
                                }
                                catch { }
                                
                            }
                            else if (viewname.Name == "($ToDo)")
                            {
                                string subject = document.GetItemValue("subject")[0];
                                string priority = document.GetItemValue("Priority")[0];
                                string status = document.GetItemValue("Status")[0];
                                string assignedTo = document.GetItemValue("AssignedTo")[0];
                                string category = document.GetItemValue("Category")[0];
                                string description = document.GetItemValue("Description")[0];

                                // OwnerName becomes the owner of the task built below.
                                string ownerName = document.GetItemValue("OwnerName")[0];

                                DateTime startDate;
                                DateTime dueDate;
                                try
                                {
                                    // Both dates are read in one try, so if either one is missing
                                    // or is not a date, both fall back to the values in the catch.
                                    startDate = document.GetItemValue("StartDate")[0];
                                    dueDate = document.GetItemValue("DueDate")[0];
                                }
                                catch
                                {
                                    // Falls back to the first and second day of the current month.
                                    // Example: on the 17th, AddDays(1 - 17) moves back 16 days to
                                    // the 1st, and AddDays(2 - 17) moves back 15 days to the 2nd.
                                    startDate = DateTime.Today.AddDays(1 - DateTime.Today.Day);
                                    dueDate = DateTime.Today.AddDays(2 - DateTime.Today.Day);
                                }

                                try
                                {
                                    // The task gets the Notes subject, an empty body and the two
                                    // dates. The owner, category and status set after it are read
                                    // from the document; the other properties are fixed values
                                    // applied to all tasks alike.
                                    Aspose.Email.Mapi.MapiTask task = new Aspose.Email.Mapi.MapiTask(subject, "", startDate, dueDate);
                                    task.History = Aspose.Email.Mapi.MapiTaskHistory.Assigned;
                                    task.LastUpdate = DateTime.Now;
                                    task.Users.Owner = ownerName;
                                    task.Users.LastAssigner = "";
                                    task.Users.LastDelegate = "";
                                    task.Users.Ownership = Aspose.Email.Mapi.MapiTaskOwnership.AssignersCopy;

                                    task.Categories = new string[] { category };
                                    task.Sensitivity = Aspose.Email.Storage.Pst.MapiSensitivity.Personal;

                                    // The status is read as a MAPI task status, by name or number
                                    // ("Complete" or "2"); any other text leaves the task not started.
                                    Aspose.Email.Mapi.MapiTaskStatus taskStatus;
                                    Enum.TryParse(status, true, out taskStatus);
                                    task.Status = taskStatus;
                                    task.EstimatedEffort = 5;

                                    // The task is written to a temp .msg file, added to the Tasks
                                    // folder, and that file is then deleted. A failure anywhere in
                                    // this try drops the task without stopping the loop.
                                    task.Save(Path.GetTempPath() + "todomsg\\MapiTask.msg", Aspose.Email.Mapi.TaskSaveFormat.Msg);

                                    folderInfo.AddMapiMessageItem(task);

                                    File.Delete(Path.GetTempPath() + "todomsg\\MapiTask.msg");
                                }
                                catch { }
                                
                            }
                            else
                            {
                                // Defaults for when the reads below fail: empty strings for
                                // sender, subject, recipient and plain body, and the current time
                                // for postedDate.
                                string sender = "";
                                string subject = "";
                                string tomailID = "";
                                string plainBody = "";

                                DateTime postedDate = DateTime.Now;


                                // One try covers all five reads in the order from, subject,
                                // sendto, body, PostedDate. The first failure leaves that field
                                // and every later one at its default, so a memo without sendto
                                // also keeps an empty plain body.
                                try
                                {
                                    sender = document.GetItemValue("from")[0];
                                    subject = document.GetItemValue("subject")[0];
                                    tomailID = document.GetItemValue("sendto")[0];
                                    plainBody = document.GetItemValue("body")[0];
                                    postedDate = document.GetItemValue("PostedDate")[0];
                                    
                                }
                                catch { }

                                // Names in canonical form are split at "/". Example: "CN=Mail
                                // Admin/O=Org" yields "CN=Mail Admin" as element 0, while a name
                                // without "/" stays whole in element 0.
                                String[] namefrom = sender.Split('/');
                                String[] nameTo = tomailID.Split('/');

                                StringBuilder sb = new StringBuilder();
                                // Builds a file name from the subject by keeping only ASCII
                                // letters, digits, '.', '_', space and '-'. Example: "Re: Q3
                                // plan!" becomes "Re Q3 plan", and an empty subject gives an empty
                                // name.
                                foreach (char c in subject)
                                {
                                    if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || c == ' ' || c == '-')
                                    {
                                        sb.Append(c);
                                    }
                                }
                                //Begins Message conversion
                                MailMessage meMessage = new MailMessage();
                                try
                                {
                                    //adding To Address in Mail
                                    if (tomailID.Contains('/') == true)
                                    {
                                        // For a canonical recipient, "CN" and "=" are removed from
                                        // the common name and a fixed placeholder domain is
                                        // appended. A second address, with spaces also removed and
                                        // the common name as display name, is then added. Any
                                        // exception falls back to a fixed placeholder recipient.
                                        meMessage.To = nameTo[0].Replace("CN", "").Replace("=", "") + "@email.com";
                                        meMessage.To.Add(new MailAddress(nameTo[0].Replace("CN", "").Replace("=", "").Replace(" ", "") + "@domain.com", nameTo[0].Replace("CN", "").Replace("=", ""), false));
                                    }
                                    else
                                    {
                                        // A recipient without "/" is read again from sendto and
                                        // handed to To as it is; a missing or unusable value ends
                                        // in the catch below.
                                        meMessage.To = document.GetItemValue("sendto")[0];
                                    }
                                }
                                catch
                                {
                                    meMessage.To = "Contact@email.com";
                                }
                                try
                                {
                                    //adding From Address in Mail
                                    if (sender.Contains('/') == true)
                                    {
                                        // Example: "CN=Mail Admin" loses "CN" and "=" to give the
                                        // display name "Mail Admin", and dropping spaces gives
                                        // "MailAdmin" as the local part before the placeholder
                                        // domain. Replace("CN") also removes a case-sensitive "CN"
                                        // inside the name itself.
                                        meMessage.From = new MailAddress(namefrom[0].Replace("CN", "").Replace("=", "").Replace(" ", "") + "@domain.com", namefrom[0].Replace("CN", "").Replace("=", ""), false);
                                    }
                                    else
                                    {
                                        // Without "/", the raw from value is assigned as the
                                        // sender address, and a value that is not a valid address
                                        // lands in the catch.
                                        meMessage.From = document.GetItemValue("from")[0];
                                    }
                                }
                                catch
                                {
                                    meMessage.From = "contact@email.com";
                                }

                                try
                                {
                                    // When PostedDate is missing or not a date, the message keeps
                                    // whatever Date it already had.
                                    meMessage.Date = document.GetItemValue("PostedDate")[0];
                                }
                                catch { }
                                try
                                {
                                    // The subject is read again from the document, and only a
                                    // failed read brings in the fixed placeholder subject.
                                    meMessage.Subject = document.GetItemValue("subject")[0];
                                }
                                catch
                                {
                                    meMessage.Subject = "This is subject";
                                }
                                // Marks the message as not a draft, so it is saved as a sent-style
                                // message rather than an unsent one.
                                meMessage.IsDraft = false;

                                try
                                {
                                    // ConvertMime is set before the MIME read, and the Body item's
                                    // MIME content is then taken as text into HtmlBody. Any
                                    // failure, such as Body holding no MIME content, moves on to
                                    // the plain-text fallback.
                                    session.ConvertMime = true;
                                    body = document.GetMIMEEntity("Body");
                                    meMessage.HtmlBody = body.ContentAsText.ToString();
                                }
                                catch
                                {
                                    session.ConvertMime = true;
                                    // Plain-text fallback: each newline becomes "<br>" and each
                                    // middle dot becomes "<li>". Example: "Notes\n· one" turns
                                    // into "Notes<br><li> one".
                                    meMessage.HtmlBody = plainBody.Replace("\n", "<br>").Replace("·", "<li>");
                                }
                                //adding Attachments
                                if (document.HasEmbedded == true && document.HasItem("$File"))
                                {
                                    object[] items = (object[])document.Items;
                                    foreach (NotesItem itm in items)
                                    {

                                        if (IT_TYPE.ATTACHMENT == itm.type)
                                        {
                                            // For an attachment item, the first value is the
                                            // attachment's name, which is also the key
                                            // GetAttachment looks it up by.
                                            string name = ((object[])(itm.Values))[0].ToString();

                                            try
                                            {
                                                // The file is extracted into the shared staging
                                                // folder under the path from AttachmentPath and then
                                                // attached. A name that AttachmentPath rejects, or a
                                                // failed extract, skips only this attachment.
                                                string attFile = AttachmentPath(attPath, name);
                                                document.GetAttachment(name).ExtractFile(attFile);
                                                meMessage.Attachments.Add(new Aspose.Email.Attachment(attFile));
                                            }
                                            catch { }
                                        }

                                    }
                                }

                                //Saving Mail & adding to PST         
                                meMessage.Save(path + sb + ".msg", Aspose.Email.SaveOptions.DefaultMsgUnicode);
                                // The message was just saved as a Unicode MSG in the view's temp
                                // folder, named after the filtered subject. It is read back here
                                // as a MapiMessage and added to the current PST folder.
                                folderInfo.AddMessage(Aspose.Email.Mapi.MapiMessage.FromFile(path + sb + ".msg"));
                                File.Delete(path + sb + ".msg");
                                sb.Clear();
                            }
                            // Counted for every document, whichever branch handled it and whether
                            // or not it reached the PST.
                            global_var.mailCount++;

                            //split PST
                            if (global_var.split == true)
                            {
                                // Size check after every item. The limit comes from
                                // global_var.splitSize, a number followed by " MB" or " GB".
                                double sizesplt = 0;
                                // The size is read from the file on disk under its current name,
                                // which changes after each split below.
                                FileInfo fi = new FileInfo(global_var.destPath + "\\" + pstName + ".pst");
                                if (global_var.splitSize.Contains("MB"))
                                    sizesplt = Convert.ToDouble(global_var.splitSize.Replace(" MB", "")) * 1024 * 1024;

                                else if (global_var.splitSize.Contains("GB"))
                                    sizesplt = Convert.ToDouble(global_var.splitSize.Replace(" GB", "")) * 1024 * 1024 * 1024;

                                // Once the current file has reached the limit, a new PST is
                                // started and the rest of this view continues in it.
                                if (fi.Length >= sizesplt)
                                {
                                    String[] nameParts;
                                    // Numbering example: "archive" becomes "archive(1)". On the
                                    // next split, "archive(1)" is cut at "(" back to "archive" and
                                    // becomes "archive(2)" with the next pstCount.
                                    nameParts = pstName.Split('(');
                                    pstName = nameParts[0];
                                    pstName = pstName + "(" + pstCount + ")";
                                    pstCount++;
                                    // The full file is finished before the next one is started.
                                    outputPst.Dispose();
                                    // The new file is created next to the earlier ones in the same
                                    // output folder.
                                    outputPst = Aspose.Email.Storage.Pst.PersonalStorage.Create(global_var.destPath + "\\" + pstName + ".pst", Aspose.Email.Storage.Pst.FileFormatVersion.Unicode);

                                    // The new file starts empty, so the database root folder and
                                    // the current view's folder path are built again before the
                                    // next item is added.
                                    rootFolder = outputPst.RootFolder.GetSubFolder(fol);
                                    if (rootFolder == null)
                                        rootFolder = outputPst.RootFolder.AddSubFolder(fol);

                                    if (!viewname.Name.Contains("\\"))
                                    {
                                        // The task and calendar views keep their fixed folders and
                                        // container classes in the new file.
                                        if (viewname.Name == "($ToDo)")
                                            folderInfo = rootFolder.AddSubFolder("Tasks", "IPF.Task");
                                        else if (viewname.Name == "($Calendar)")
                                            folderInfo = rootFolder.AddSubFolder("Calendars", "IPF.Appointment");
                                        else if (viewname.Name.Contains("$"))
                                        {
                                            // Example for a system name: "($Inbox)" gives "Inbox)"
                                            // after the "$", then "Inbox" after cutting at the
                                            // last ")". "($Sent)" gives "Sent".
                                            string newname = viewname.Name.Substring(viewname.Name.IndexOf("$") + 1);
                                            newname = newname.Substring(0, newname.LastIndexOf(")"));
                                            folderInfo = rootFolder.GetSubFolder(newname);
                                            if (folderInfo == null)
                                                folderInfo = rootFolder.AddSubFolder(newname);
                                        }
                                        else
                                        {
                                            folderInfo = rootFolder.GetSubFolder(viewname.Name);
                                            if (folderInfo == null)
                                                folderInfo = rootFolder.AddSubFolder(viewname.Name);
                                        }
                                    }
                                    else
                                    {
                                        // Nested folder names are rebuilt level by level, the same
                                        // way as when the view was first opened.
                                        var fsub = viewname.Name.Split('\\');
                                        folderInfo = rootFolder;
                                        Aspose.Email.Storage.Pst.FolderInfo subFolder = folderInfo;

                                        foreach (String sub in fsub)
                                        {
                                            subFolder = folderInfo.GetSubFolder(sub);

                                            if (subFolder == null)
                                                folderInfo = folderInfo.AddSubFolder(sub);
                                            else
                                                folderInfo = subFolder;
                                        }
                                    }


                                }
                            }
                            // Advancing past the last document returns null, which ends the loop
                            // and leaves document null for the next view.
                            document = view.GetNextDocument(document);
                        }

                    }
                }

                //Exclude Deleted items in Open View
                else if (global_var.folderType == "ExDeleted")
                {
                    // ExDeleted mode uses the same mapping as All mode but leaves out trash and
                    // deleted-item folders.
                    foreach (NotesView viewname in db.Views)
                    {
                        if (viewname.Name == "($VIMPeopleByLastName)")
                        { continue; }

                        // Skipped here besides the people view: ($All), ($Trash), and any view
                        // whose whole name is "DELETED ITEMS" in any letter case.
                        if (viewname.Name == "($All)" || viewname.Name == "($Trash)" || viewname.Name.ToUpper() == "DELETED ITEMS")
                        { continue; }

                        // Per-view staging folder, created exactly as in All mode.
                        String path = Path.GetTempPath() + "MelbeVex\\" + viewname.Name + "\\";
                        System.IO.Directory.CreateDirectory(path);

                        if (viewname.IsFolder == true)
                        {
                            if (viewname.Name.Contains("$") == true)
                            {
                                // Only the inbox and junk mail system folders are converted in
                                // this mode, since ($Trash) was skipped earlier.
                                if (viewname.Name == "($Inbox)" || viewname.Name == "($JunkMail)")
                                {
                                    String newpath;
                                    // Same name trim as in All mode: for "($JunkMail)",
                                    // Substring(1, 9) is "$JunkMail", which becomes "JunkMail".
                                    newpath = viewname.Name.Substring(viewname.Name.IndexOf("(") + 1, viewname.Name.LastIndexOf(")") - 1);
                                    newpath = newpath.Replace("$", "");
                                    folderInfo = rootFolder.GetSubFolder(newpath);
                                    if (folderInfo == null)
                                        folderInfo = rootFolder.AddSubFolder(newpath);

                                    view = db.GetView(viewname.Name);
                                    if (view != null)
                                        document = view.GetFirstDocument();
                                }
                            }
                            else if (viewname.Name != "(Rules)" && viewname.Name != "(Group Calendars)" && viewname.Name != "(Sent)" && viewname.Name != "(Drafts)")
                            {
                                //Exclude Deleted Items folder in Open View
                                if (viewname.Name.Contains("Deleted Items"))
                                { continue; }

                                // Reaching this line means the name does not contain "Deleted
                                // Items" in that exact case. That check also drops nested folders
                                // such as "Archive\Deleted Items", which the whole-name test at
                                // the top of the loop does not catch.
                                if (viewname.Name.Contains("\\") == true)
                                {
                                    var fsub = viewname.Name.Split('\\');
                                    folderInfo = rootFolder;
                                    Aspose.Email.Storage.Pst.FolderInfo subFolder = folderInfo;

                                    foreach (String sub in fsub)
                                    {
                                        subFolder = folderInfo.GetSubFolder(sub);

                                        if (subFolder == null)
                                            folderInfo = folderInfo.AddSubFolder(sub);
                                        else
                                            folderInfo = subFolder;
                                    }
                                }
                                else
                                {
                                    folderInfo = rootFolder.GetSubFolder(viewname.Name);
                                    if (folderInfo == null)
                                        folderInfo = rootFolder.AddSubFolder(viewname.Name);
                                }

                                // As in All mode, a view that cannot be found leaves document null
                                // and converts nothing.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();

                            }
                        }
                        else
                        {
                            //Sent & Drafts folder
                            if (viewname.Name == "($Sent)" || viewname.Name == "($Drafts)")
                            {
                                String path1;
                                // Sent and Drafts names are trimmed to "Sent" and "Drafts" as in
                                // All mode.
                                path1 = viewname.Name.Substring(viewname.Name.IndexOf("(") + 1, viewname.Name.LastIndexOf(")") - 1);
                                path1 = path1.Replace("$", "");
                                folderInfo = rootFolder.GetSubFolder(path1);
                                if (folderInfo == null)
                                    folderInfo = rootFolder.AddSubFolder(path1);

                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();

                            }

                            //ToDo(Task) folder
                            if (viewname.Name == "($ToDo)")
                            {
                                // Tasks folder with the IPF.Task class, created only when missing.
                                folderInfo = rootFolder.GetSubFolder("Tasks");
                                if (folderInfo == null)
                                    folderInfo = rootFolder.AddSubFolder("Tasks", "IPF.Task");

                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();
                            }

                            //Calendar folder
                            if (viewname.Name == "($Calendar)")
                            {
                                // Calendars folder with the IPF.Appointment class, created only
                                // when missing.
                                folderInfo = rootFolder.GetSubFolder("Calendars");
                                if (folderInfo == null)
                                    folderInfo = rootFolder.AddSubFolder("Calendars", "IPF.Appointment");

                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();
                            }
                        }
                        // Item loop for this mode, with the same per-view branching and the same
                        // end condition as in All mode.
                        while (document != null)
                        {                         
                            if (viewname.Name == "($Calendar)")
                            {
                                // Calendar entries are built from the same five items as in All
                                // mode and added to the Calendars folder. As there, an entry that
                                // cannot be built is skipped but still counted.
                                try
                                {
                                    string form = document.GetItemValue("Form")[0];
                                    string type = document.GetItemValue("AppointmentType")[0];
                                    Aspose.Email.Mapi.MapiCalendar mapiCalendar = new Aspose.Email.Mapi.MapiCalendar(document.GetItemValue("location")[0], document.GetItemValue("subject")[0], document.GetItemValue("Form")[0], document.GetItemValue("StartDateTime")[0], document.GetItemValue("EndDateTime")[0]);
                                    folderInfo.AddMapiMessageItem(mapiCalendar);
                                }
                                catch { }
                            }
                            else if (viewname.Name == "($ToDo)")
                            {
                                string subject = document.GetItemValue("subject")[0];
                                string priority = document.GetItemValue("Priority")[0];
                                string status = document.GetItemValue("Status")[0];
                                string assignedTo = document.GetItemValue("AssignedTo")[0];
                                string category = document.GetItemValue("Category")[0];
                                string description = document.GetItemValue("Description")[0];

                                string ownerName = document.GetItemValue("OwnerName")[0];

                                DateTime startDate;
                                DateTime dueDate;
                                try
                                {
                                    startDate = document.GetItemValue("StartDate")[0];
                                    dueDate = document.GetItemValue("DueDate")[0];
                                }
                                catch
                                {
                                    // Same fallback as in All mode: the first and second day of
                                    // the current month.
                                    startDate = DateTime.Today.AddDays(1 - DateTime.Today.Day);
                                    dueDate = DateTime.Today.AddDays(2 - DateTime.Today.Day);
                                }

                                // The task carries the subject, dates, owner, category and status
                                // from the document; every other property is the same fixed value
                                // as in All mode.
                                Aspose.Email.Mapi.MapiTask task = new Aspose.Email.Mapi.MapiTask(subject, "", startDate, dueDate);
                                task.History = Aspose.Email.Mapi.MapiTaskHistory.Assigned;
                                task.LastUpdate = DateTime.Now;
                                task.Users.Owner = ownerName;
                                task.Users.LastAssigner = "";
                                task.Users.LastDelegate = "";
                                task.Users.Ownership = Aspose.Email.Mapi.MapiTaskOwnership.AssignersCopy;

                                task.Categories = new string[] { category };
                                task.Sensitivity = Aspose.Email.Storage.Pst.MapiSensitivity.Personal;

                                // The status is read as a MAPI task status, by name or number
                                // ("Complete" or "2"); any other text leaves the task not started.
                                Aspose.Email.Mapi.MapiTaskStatus taskStatus;
                                Enum.TryParse(status, true, out taskStatus);
                                task.Status = taskStatus;
                                task.EstimatedEffort = 5;

                                // The task is staged as a temp .msg, added to the folder, and then
                                // the temp file is deleted.
                                task.Save(Path.GetTempPath() + "todomsg\\MapiTask.msg", Aspose.Email.Mapi.TaskSaveFormat.Msg);

                                folderInfo.AddMapiMessageItem(task);

                                File.Delete(Path.GetTempPath() + "todomsg\\MapiTask.msg");
                            }
                            else
                            {
                                string sender = "";
                                string subject = "";
                                string tomailID = "";
                                string plainBody = "";

                                DateTime postedDate = DateTime.Now;


                                // The five reads share one try, so the first failure leaves that
                                // field and all later ones at their defaults.
                                try
                                {
                                    sender = document.GetItemValue("from")[0];
                                    subject = document.GetItemValue("subject")[0];
                                    tomailID = document.GetItemValue("sendto")[0];
                                    plainBody = document.GetItemValue("body")[0];
                                    postedDate = document.GetItemValue("PostedDate")[0];
                                }
                                catch { }
                                // The canonical names are split at "/", and element 0 holds the
                                // "CN=" part or the whole name.
                                String[] namefrom = sender.Split('/');
                                String[] nameTo = tomailID.Split('/');

                                // The subject is filtered to letters, digits, '.', '_', space and
                                // '-' for use as the staging file name.
                                StringBuilder sb = new StringBuilder();
                                foreach (char c in subject)
                                {
                                    if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || c == ' ' || c == '-')
                                    {
                                        sb.Append(c);
                                    }
                                }
                                //Begins Message conversion
                                MailMessage meMessage = new MailMessage();
                                try
                                {
                                    //adding To Address in Mail
                                    if (tomailID.Contains('/') == true)
                                    {
                                        // The recipient is built from the common name with "CN",
                                        // "=" and, for the second address, spaces removed, using a
                                        // placeholder domain; failures fall back to a fixed
                                        // recipient.
                                        meMessage.To = nameTo[0].Replace("CN", "").Replace("=", "") + "@email.com";
                                        meMessage.To.Add(new MailAddress(nameTo[0].Replace("CN", "").Replace("=", "").Replace(" ", "") + "@domain.com", nameTo[0].Replace("CN", "").Replace("=", ""), false));
                                    }
                                    else
                                    {
                                        meMessage.To = document.GetItemValue("sendto")[0];
                                    }
                                }
                                catch
                                {
                                    meMessage.To = "Contact@email.com";
                                }

                                try
                                {
                                    //adding From Address in Mail
                                    if (sender.Contains('/') == true)
                                    {
                                        // The sender address is built the same way as the
                                        // recipient, with the common name kept as display name.
                                        meMessage.From = new MailAddress(namefrom[0].Replace("CN", "").Replace("=", "").Replace(" ", "") + "@domain.com", namefrom[0].Replace("CN", "").Replace("=", ""), false);
                                    }
                                    else
                                    {
                                        meMessage.From = document.GetItemValue("from")[0];
                                    }
                                }
                                catch
                                {
                                    meMessage.From = "contact@email.com";
                                }
                                try
                                {
                                    // When PostedDate cannot be read, the message keeps its
                                    // existing Date.
                                    meMessage.Date = document.GetItemValue("PostedDate")[0];
                                }
                                catch { }

                                try
                                {
                                    meMessage.Subject = document.GetItemValue("subject")[0];
                                }
                                catch
                                {
                                    meMessage.Subject = "This is subject";
                                }
                                meMessage.IsDraft = false;

                                try
                                {
                                    // The MIME Body is tried first as HTML, and any failure falls
                                    // to the plain-text conversion in the catch.
                                    session.ConvertMime = true;
                                    body = document.GetMIMEEntity("Body");
                                    meMessage.HtmlBody = body.ContentAsText.ToString();
                                }
                                catch
                                {
                                    session.ConvertMime = true;
                                    // Newlines become "<br>" and middle dots become "<li>", as in
                                    // All mode.
                                    meMessage.HtmlBody = plainBody.Replace("\n", "<br>").Replace("·", "<li>");
                                }

                                //adding Attachments
                                if (document.HasEmbedded == true && document.HasItem("$File"))
                                {
                                    // Only items of attachment type are extracted; their first
                                    // value names the attachment.
                                    object[] items = (object[])document.Items;
                                    foreach (NotesItem itm in items)
                                    {

                                        if (IT_TYPE.ATTACHMENT == itm.type)
                                        {
                                            string name = ((object[])(itm.Values))[0].ToString();

                                            try
                                            {
                                                // A rejected name or a failed extract skips that one
                                                // attachment only.
                                                string attFile = AttachmentPath(attPath, name);
                                                document.GetAttachment(name).ExtractFile(attFile);
                                                meMessage.Attachments.Add(new Aspose.Email.Attachment(attFile));
                                            }
                                            catch
                                            {
                                            }
                                        }

                                    }
                                }
                                //Saving Mail & adding to PST
                                meMessage.Save(path + sb + ".msg", Aspose.Email.SaveOptions.DefaultMsgUnicode);
                                // The saved MSG is read back as a MapiMessage and added to the
                                // current folder.
                                folderInfo.AddMessage(Aspose.Email.Mapi.MapiMessage.FromFile(path + sb + ".msg"));
                                File.Delete(path + sb + ".msg");
                                sb.Clear();

                            }

                            // Counted once per document, whatever happened to it above.
                            global_var.mailCount++;
                            //split PST
                            if (global_var.split == true)
                            {
                                double sizesplt = 0;
                                // The current PST is measured on disk after each item.
                                FileInfo fi = new FileInfo(global_var.destPath + "\\" + pstName + ".pst");
                                if (global_var.splitSize.Contains("MB"))
                                    sizesplt = Convert.ToDouble(global_var.splitSize.Replace(" MB", "")) * 1024 * 1024;

                                else if (global_var.splitSize.Contains("GB"))
                                    sizesplt = Convert.ToDouble(global_var.splitSize.Replace(" GB", "")) * 1024 * 1024 * 1024;

                                // Reaching the limit starts a new numbered PST and rebuilds the
                                // folder path of the current view in it.
                                if (fi.Length >= sizesplt)
                                {
                                    String[] nameParts;
                                    nameParts = pstName.Split('(');
                                    pstName = nameParts[0];
                                    // "name(n)" numbering: any earlier "(n)" suffix is cut off at
                                    // "(" before the next pstCount is appended.
                                    pstName = pstName + "(" + pstCount + ")";
                                    pstCount++;
                                    // The full file is finished before the next one is started.
                                    outputPst.Dispose();
                                    outputPst = Aspose.Email.Storage.Pst.PersonalStorage.Create(global_var.destPath + "\\" + pstName + ".pst", Aspose.Email.Storage.Pst.FileFormatVersion.Unicode);

                                    rootFolder = outputPst.RootFolder.GetSubFolder(fol);
                                    if (rootFolder == null)
                                        rootFolder = outputPst.RootFolder.AddSubFolder(fol);

                                    if (viewname.Name.Contains("\\") == false)
                                    {
                                        // The task and calendar views keep their fixed folders and
                                        // container classes in the new file.
                                        if (viewname.Name == "($ToDo)")
                                            folderInfo = rootFolder.AddSubFolder("Tasks", "IPF.Task");
                                        else if (viewname.Name == "($Calendar)")
                                            folderInfo = rootFolder.AddSubFolder("Calendars", "IPF.Appointment");
                                        else if (viewname.Name.Contains("$"))
                                        {
                                            // "$" names are trimmed between the "$" and the last
                                            // ")", so "($Drafts)" becomes "Drafts".
                                            string newname = viewname.Name.Substring(viewname.Name.IndexOf("$") + 1);
                                            newname = newname.Substring(0, newname.LastIndexOf(")"));
                                            folderInfo = rootFolder.GetSubFolder(newname);
                                            if (folderInfo == null)
                                                folderInfo = rootFolder.AddSubFolder(newname);
                                        }
                                        else
                                        {
                                            folderInfo = rootFolder.GetSubFolder(viewname.Name);
                                            if (folderInfo == null)
                                                folderInfo = rootFolder.AddSubFolder(viewname.Name);
                                        }
                                    }
                                    else
                                    {
                                        // Nested names are recreated level by level under the new
                                        // root folder.
                                        string[] fsub = viewname.Name.Split('\\');
                                        folderInfo = rootFolder;
                                        Aspose.Email.Storage.Pst.FolderInfo subFolder = folderInfo;

                                        foreach (String sub in fsub)
                                        {
                                            subFolder = folderInfo.GetSubFolder(sub);

                                            if (subFolder == null)
                                                folderInfo = folderInfo.AddSubFolder(sub);
                                            else
                                                folderInfo = subFolder;
                                        }
                                    }

                                }
                            }
                            // GetNextDocument returns null after the last document, which ends the
                            // loop.
                            document = view.GetNextDocument(document);
                        }

                    }
                }

                //Only Deleted Items folder in Conversion
                else if (global_var.folderType == "Deleted")
                {
                    // Deleted mode converts only the trash folder and views whose names contain
                    // "Deleted Items". Every document is handled as mail, because this branch has
                    // no calendar or task path.
                    foreach (NotesView viewname in db.Views)
                    {
                        // Only the people view is skipped up front; ($All) and the other views
                        // simply match no branch below.
                        if (viewname.Name == "($VIMPeopleByLastName)")
                        { continue; }

                        // The staging folder is created for every view, including those that are
                        // not converted.
                        String path = Path.GetTempPath() + "MelbeVex\\" + viewname.Name + "\\";
                        System.IO.Directory.CreateDirectory(path);

                        // Unlike the other modes, IsFolder is not checked here; the name alone
                        // decides.
                        if (viewname.Name.Contains("$") == true)
                        {
                            if (viewname.Name == "($Trash)")
                            {
                                String newpath;
                                // "($Trash)" is trimmed to "Trash" the same way as the system
                                // folders in All mode.
                                newpath = viewname.Name.Substring(viewname.Name.IndexOf("(") + 1, viewname.Name.LastIndexOf(")") - 1);
                                newpath = newpath.Replace("$", "");
                                folderInfo = rootFolder.GetSubFolder(newpath);
                                if (folderInfo == null)
                                    folderInfo = rootFolder.AddSubFolder(newpath);

                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();
                            }
                        }
                        else
                        {
                            //Deleted Items folder
                            if (viewname.Name.Contains("Deleted Items"))
                            {
                                // Both flat and nested names containing "Deleted Items" are
                                // accepted, and a nested name rebuilds its full path under the
                                // database root.
                                if (viewname.Name.Contains("\\") == true)
                                {
                                    var fsub = viewname.Name.Split('\\');
                                    folderInfo = rootFolder;
                                    Aspose.Email.Storage.Pst.FolderInfo subFolder = folderInfo;

                                    foreach (String sub in fsub)
                                    {
                                        subFolder = folderInfo.GetSubFolder(sub);

                                        if (subFolder == null)
                                            folderInfo = folderInfo.AddSubFolder(sub);
                                        else
                                            folderInfo = subFolder;
                                    }
                                }
                                else
                                {
                                    folderInfo = rootFolder.GetSubFolder(viewname.Name);
                                    if (folderInfo == null)
                                        folderInfo = rootFolder.AddSubFolder(viewname.Name);
                                }

                                // A missing view leaves document null, so nothing is converted
                                // from it.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                    document = view.GetFirstDocument();
                            }
                        }
                        // Every document goes through the same mail steps as the mail branch of
                        // the other modes.
                        while (document != null)
                        {                            
                            string sender = "";
                            string subject = "";
                            string tomailID = "";
                            string plainBody = "";

                            DateTime postedDate = DateTime.Now;
                            // The five reads share one try, and the first failure leaves that
                            // field and all later ones at their defaults.
                            try
                            {
                                sender = document.GetItemValue("from")[0];
                                subject = document.GetItemValue("subject")[0];
                                tomailID = document.GetItemValue("sendto")[0];
                                plainBody = document.GetItemValue("body")[0];
                                postedDate = document.GetItemValue("PostedDate")[0];
                            }
                            catch { }

                            // Element 0 of each split holds the "CN=" part of a canonical name, or
                            // the whole name when there is no "/".
                            String[] namefrom = sender.Split('/');
                            String[] nameTo = tomailID.Split('/');

                            // The subject is filtered to the characters allowed in the staging
                            // file name.
                            StringBuilder sb = new StringBuilder();
                            foreach (char c in subject)
                            {
                                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || c == ' ' || c == '-')
                                {
                                    sb.Append(c);
                                }
                            }
                            //Begins Message conversion
                            MailMessage meMessage = new MailMessage();
                            try
                            {
                                //adding To Address in Mail
                                if (tomailID.Contains('/') == true)
                                {
                                    // Canonical recipients get a placeholder-domain address, and
                                    // any failure falls back to the fixed recipient in the catch.
                                    meMessage.To = nameTo[0].Replace("CN", "").Replace("=", "") + "@email.com";
                                    meMessage.To.Add(new MailAddress(nameTo[0].Replace("CN", "").Replace("=", "").Replace(" ", "") + "@domain.com", nameTo[0].Replace("CN", "").Replace("=", ""), false));
                                }
                                else
                                {
                                    meMessage.To = document.GetItemValue("sendto")[0];
                                }
                            }
                            catch
                            {
                                meMessage.To = "Contact@email.com";
                            }

                            try
                            {
                                //adding From Address in Mail
                                if (sender.Contains('/') == true)
                                {
                                    // Canonical senders get a placeholder-domain address with the
                                    // common name as display name.
                                    meMessage.From = new MailAddress(namefrom[0].Replace("CN", "").Replace("=", "").Replace(" ", "") + "@domain.com", namefrom[0].Replace("CN", "").Replace("=", ""), false);
                                }
                                else
                                {
                                    meMessage.From = document.GetItemValue("from")[0];
                                }
                            }
                            catch
                            {
                                meMessage.From = "contact@email.com";
                            }
                            try
                            {
                                // A missing PostedDate leaves the message's Date unchanged.
                                meMessage.Date = document.GetItemValue("PostedDate")[0];
                            }
                            catch { }

                            try
                            {
                                meMessage.Subject = document.GetItemValue("subject")[0];
                            }
                            catch
                            {
                                meMessage.Subject = "This is subject";
                            }
                            meMessage.IsDraft = false;

                            try
                            {
                                // MIME Body first; a failure falls to the plain-text body with
                                // "<br>" and "<li>" substitutions.
                                session.ConvertMime = true;
                                body = document.GetMIMEEntity("Body");
                                meMessage.HtmlBody = body.ContentAsText.ToString();
                            }
                            catch
                            {
                                session.ConvertMime = true;
                                // Newlines become "<br>" and middle dots become "<li>".
                                meMessage.HtmlBody = plainBody.Replace("\n", "<br>").Replace("·", "<li>");
                            }

                            //adding Attachments
                            if (document.HasEmbedded == true && document.HasItem("$File"))
                            {
                                // Attachment-type items are scanned only when the document has
                                // embedded objects and a $File item.
                                object[] items = (object[])document.Items;
                                foreach (NotesItem itm in items)
                                {

                                    if (IT_TYPE.ATTACHMENT == itm.type)
                                    {
                                        string name = ((object[])(itm.Values))[0].ToString();

                                        try
                                        {
                                            // Extracted through AttachmentPath into the shared
                                            // staging folder; a failure skips just this
                                            // attachment.
                                            string attFile = AttachmentPath(attPath, name);
                                            document.GetAttachment(name).ExtractFile(attFile);
                                            meMessage.Attachments.Add(new Aspose.Email.Attachment(attFile));
                                        }
                                        catch {  }
                                    }

                                }
                            }
                            //Saving Mail & adding to PST
                            meMessage.Save(path + sb + ".msg", Aspose.Email.SaveOptions.DefaultMsgUnicode);
                            // The saved MSG is read back and added to the trash or deleted-items
                            // folder in the PST.
                            folderInfo.AddMessage(Aspose.Email.Mapi.MapiMessage.FromFile(path + sb + ".msg"));
                            File.Delete(path + sb + ".msg");
                            sb.Clear();

                            // Counted once per converted document, matching the trash and
                            // deleted-items entries that MailCount totals for this mode.
                            global_var.mailCount++;

                            //split PST
                            if (global_var.split == true)
                            {
                                double sizesplt = 0;
                                // The current PST is measured on disk after each item.
                                FileInfo fi = new FileInfo(global_var.destPath + "\\" + pstName + ".pst");
                                if (global_var.splitSize.Contains("MB"))
                                    sizesplt = Convert.ToDouble(global_var.splitSize.Replace(" MB", "")) * 1024 * 1024;

                                else if (global_var.splitSize.Contains("GB"))
                                    sizesplt = Convert.ToDouble(global_var.splitSize.Replace(" GB", "")) * 1024 * 1024 * 1024;

                                // Reaching the limit starts a new numbered PST for the remaining
                                // documents of this view.
                                if (fi.Length >= sizesplt)
                                {
                                    String[] nameParts;
                                    nameParts = pstName.Split('(');
                                    pstName = nameParts[0];
                                    // The base name is recovered by cutting at "(", then the next
                                    // pstCount is appended.
                                    pstName = pstName + "(" + pstCount + ")";
                                    pstCount++;
                                    // The full file is finished before the next one is started.
                                    outputPst.Dispose();
                                    // The new PST goes into the same output folder as the earlier
                                    // ones.
                                    outputPst = Aspose.Email.Storage.Pst.PersonalStorage.Create(global_var.destPath + "\\" + pstName + ".pst", Aspose.Email.Storage.Pst.FileFormatVersion.Unicode);

                                    rootFolder = outputPst.RootFolder.GetSubFolder(fol);
                                    if (rootFolder == null)
                                        rootFolder = outputPst.RootFolder.AddSubFolder(fol);

                                    if (viewname.Name.Contains("\\") == false)
                                    {
                                        if (viewname.Name.Contains("$"))
                                        {
                                            // "($Trash)" becomes "Trash" here too, matching the
                                            // folder name used before the split.
                                            string newname = viewname.Name.Substring(viewname.Name.IndexOf("$") + 1);
                                            newname = newname.Substring(0, newname.LastIndexOf(")"));
                                            folderInfo = rootFolder.GetSubFolder(newname);
                                            if (folderInfo == null)
                                                folderInfo = rootFolder.AddSubFolder(newname);
                                        }
                                        else
                                        {
                                            folderInfo = rootFolder.GetSubFolder(viewname.Name);
                                            if (folderInfo == null)
                                                folderInfo = rootFolder.AddSubFolder(viewname.Name);
                                        }
                                    }
                                    else
                                    {
                                        // Nested "Deleted Items" paths are recreated level by
                                        // level in the new file.
                                        var fsub = viewname.Name.Split('\\');
                                        folderInfo = rootFolder;
                                        Aspose.Email.Storage.Pst.FolderInfo subFolder = folderInfo;

                                        foreach (String sub in fsub)
                                        {
                                            subFolder = folderInfo.GetSubFolder(sub);

                                            if (subFolder == null)
                                                folderInfo = folderInfo.AddSubFolder(sub);
                                            else
                                                folderInfo = subFolder;
                                        }
                                    }


                                }
                            }
                            // Moves to the next document; null ends the loop and leaves document
                            // null for the next view.
                            document = view.GetNextDocument(document);
                        }

                    }
                }

            }
            
            // Disposing the current PST finishes writing the last output file.
            outputPst.Dispose();
            // Sets the counter to the total from MailCount so the progress reads as complete, even
            // if the number of items handled differs from that total.
            global_var.mailCount = global_var.totalMails;

            // The message box is modal, so the clearing steps below run only after the user closes
            // it.
            MessageBox.Show("Conversion Done Successfully!" + Environment.NewLine + "Your Output files are saved in your selected location", "MelbeVex NSF to PST Converter", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            
            // Clears the progress fields so a later run starts from an empty state.
            global_var.currentFile = "";
            global_var.mailCount = 0;
        }
        /// <summary>
        /// Counts in advance how many entries PstConversion will walk. It applies the same view
        /// selection for the current folderType and sums each selected view's EntryCount into
        /// global_var.totalMails. No PST is written and no documents are read, and countComplt is
        /// set to true only after every database has been counted.
        /// </summary>
        public static void MailCount()
        {
            // Applies the Aspose.Email license in the same way as PstConversion.
            Aspose.Email.License license = new Aspose.Email.License();

            license.SetLicense("Aspose.Email.lic");

            // The total restarts at zero, so a second call does not add to an earlier count.
            global_var.totalMails = 0;

            // Each database is opened through its own Notes session, as in PstConversion.
            foreach (var file in global_var.nsfPaths)
            {
                //Gets views from Notes Database(NSF)
                NotesSession session = new NotesSession();
                session.Initialize("");

                NotesDbDirectory dbDirectory = null;
                NotesDatabase db = null;

                NotesView view = null;

                dbDirectory = session.GetDbDirectory("");

                db = dbDirectory.OpenDatabase(file, false);

                // All mode counts the same views as the conversion's All branch, including
                // ($Trash).
                if (global_var.folderType == "All")
                {
                    foreach (NotesView viewname in db.Views)
                    {
                        // The same two exclusions as in the conversion keep the total aligned with
                        // the items that are converted.
                        if (viewname.Name == "($VIMPeopleByLastName)")
                        { continue; }
                        if (viewname.Name == "($All)")
                        { continue; }

                        if (viewname.IsFolder == true)
                        {
                            if (viewname.Name.Contains("$") == true)
                            {
                                // Only the inbox, junk mail and trash system folders are counted.
                                if (viewname.Name == "($Inbox)" || viewname.Name == "($JunkMail)" || viewname.Name == "($Trash)")
                                {
                                    view = db.GetView(viewname.Name);
                                    if (view != null)
                                    { global_var.totalMails += view.EntryCount; }
                                }
                            }
                            else if (viewname.Name != "(Rules)" && viewname.Name != "(Group Calendars)" && viewname.Name != "(Sent)" && viewname.Name != "(Drafts)")
                            {

                                // Nested user folders need no path handling here, because only the
                                // entry count matters.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }

                            }
                        }
                        else
                        {
                            //Sent & Drafts folder
                            if (viewname.Name == "($Sent)" || viewname.Name == "($Drafts)")
                            {

                                // The Sent and Drafts views are counted even though they are not
                                // Notes folders.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }
                            }

                            //ToDo(Task) folder
                            if (viewname.Name == "($ToDo)")
                            {

                                // Task entries count toward the total, so totalMails covers tasks
                                // as well as mail.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }
                            }

                            //Calendar folder
                            if (viewname.Name == "($Calendar)")
                            {

                                // Calendar entries count toward the total too, matching the
                                // calendar items the conversion adds.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }

                            }
                        }

                    }
                }
                else if (global_var.folderType == "ExDeleted")
                {
                    // ExDeleted mode: the same exclusions as the conversion's ExDeleted branch.
                    foreach (NotesView viewname in db.Views)
                    {
                        if (viewname.Name == "($VIMPeopleByLastName)")
                        { continue; }

                        if (viewname.Name == "($All)")
                        { continue; }
                        if (viewname.Name == "($Trash)")
                        { continue; }
                        // Whole-name match in any letter case; nested names containing "Deleted
                        // Items" are dropped further down.
                        if (viewname.Name.ToUpper() == "DELETED ITEMS")
                        { continue; }

                        if (viewname.IsFolder == true)
                        {
                            if (viewname.Name.Contains("$") == true)
                            {
                                // Only the inbox and junk mail system folders are counted in this
                                // mode.
                                if (viewname.Name == "($Inbox)" || viewname.Name == "($JunkMail)")
                                {
                                    view = db.GetView(viewname.Name);
                                    if (view != null)
                                    { global_var.totalMails += view.EntryCount; }
                                }
                            }
                            else if (viewname.Name != "(Rules)" && viewname.Name != "(Group Calendars)" && viewname.Name != "(Sent)" && viewname.Name != "(Drafts)")
                            {
                                //Exclude Deleted Items folder in Open View
                                if (viewname.Name.Contains("Deleted Items"))
                                { continue; }
                                // Reached only by user folders whose names do not contain "Deleted
                                // Items".
                                view = db.GetView(viewname.Name);
                                if (view != null)
                            { global_var.totalMails += view.EntryCount; }                   

                            }
                        }
                        else
                        {
                            //Sent & Drafts folder
                            if (viewname.Name == "($Sent)" || viewname.Name == "($Drafts)")
                            {
                                // Sent and Drafts are counted in this mode as well.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }
                            }

                            //ToDo(Task) folder
                            if (viewname.Name == "($ToDo)")
                            {
                                // Task entries are counted in this mode.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }
                            }

                            //Calendar folder
                            if (viewname.Name == "($Calendar)")
                            {
                                // Calendar entries are counted in this mode.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }
                            }
                        }

                    }
                }

                //Only Deleted items in Open View
                else if (global_var.folderType == "Deleted")
                {
                    // Deleted mode counts only the trash folder and views whose names contain
                    // "Deleted Items".
                    foreach (NotesView viewname in db.Views)
                    {
                        if (viewname.Name == "($VIMPeopleByLastName)")
                        { continue; }

                        // Like the conversion, this creates the per-view temp folder even though
                        // counting stages nothing.
                        String path = Path.GetTempPath() + "MelbeVex\\" + viewname.Name + "\\";
                        System.IO.Directory.CreateDirectory(path);

                        if (viewname.Name.Contains("$") == true)
                        {
                            // ($Trash) is the only "$" view counted in this mode.
                            if (viewname.Name == "($Trash)")
                            {
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }
                            }
                        }
                        else
                        {
                            //Deleted Items folder
                            if (viewname.Name.Contains("Deleted Items"))
                            {
                                // Flat and nested views whose names contain "Deleted Items" are
                                // both counted.
                                view = db.GetView(viewname.Name);
                                if (view != null)
                                { global_var.totalMails += view.EntryCount; }
                            }
                        }
                    }
                }
            }
            // The flag is raised only after every database has been counted, so an exception part
            // way through leaves it unset.
            global_var.countComplt = true;
        }

        /// <summary>
        /// Returns the full path inside folder where an attachment called name is extracted. It
        /// throws IOException when the name cannot give a file directly inside that folder.
        /// </summary>
        private static string AttachmentPath(string folder, string name)
        {
            // Keeps only the last path segment, so "docs\..\report.pdf" becomes "report.pdf". On
            // .NET Framework, a name with invalid path characters throws ArgumentException at this
            // point.
            string fileName = Path.GetFileName(name);
            // The root is made absolute with exactly one trailing separator, so the prefix test
            // below cannot match a sibling folder such as "PST_Attachments2".
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves any "." or ".." left in the combined path before it is compared
            // with the root.
            string fullPath = Path.GetFullPath(Path.Combine(root, fileName ?? ""));
            // Rejects empty names, results outside the root (compared case-insensitively, as
            // Windows paths are) and results equal to the root. Example: the name ".." resolves to
            // the parent folder, and "." resolves to the folder itself without its trailing
            // separator; both fail the prefix test and throw.
            if (string.IsNullOrEmpty(fileName) || !fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) || fullPath.Length == root.Length)
                throw new IOException("Invalid attachment file name: " + name);
            // The returned path is always a direct child of the staging folder.
            return fullPath;
        }
    }
}
