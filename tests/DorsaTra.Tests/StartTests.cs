using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DorsaTra.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutActivationClosingTheActivationFormEndsTheProgram()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"MelbeVex\NsfPst", false);
            string output = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string database = Path.Combine(Path.GetTempPath(), "start.nsf");
            File.WriteAllText(database, "<database><view name=\"($Inbox)\" folder=\"true\"><document><item name=\"Subject\">Hi</item></document></view></database>");
            List<string> shown = new List<string>();

            Ui.Run(() => Program.Main(new[] { output, database }), form =>
            {
                shown.Add(form.Name);
                Ui.Find<Button>(form, "btnLater").PerformClick();
            });

            Assert.Equal(new[] { "FormActivate" }, shown);
            Assert.Empty(Directory.GetFileSystemEntries(output));
        }
    }
}
