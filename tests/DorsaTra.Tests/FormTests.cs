using Microsoft.Win32;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DorsaTra.Tests
{
    public class FormTests
    {
        // Sets the options as a user does, choosing the unit from the list or typing it over the
        // one shown, and clicks OK; returns the form.
        static FormFolder ChooseOptions(string radio, bool separate, bool split, bool typeUnit = false)
        {
            FormFolder form = new FormFolder();
            form.Show();
            global_var.wait = true;
            global_var.split = false;
            Ui.Find<RadioButton>(form, radio).Checked = true;
            Ui.Find<CheckBox>(form, "chkb_separate").Checked = separate;
            Ui.Find<CheckBox>(form, "chkSplit").Checked = split;
            Ui.Find<NumericUpDown>(form, "num_updwn").Value = 2;
            ComboBox unit = Ui.Find<ComboBox>(form, "cmb_size");
            if (typeUnit)
                ((TextBox)typeof(ComboBox).GetField("textbox_ctrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(unit)).Text = "GB";
            else
                unit.SelectedItem = "GB";
            Ui.Find<Button>(form, "btnOK").PerformClick();
            return form;
        }

        [Fact]
        public void OptionsSetModePstAndSplitAndOkHidesTheForm()
        {
            FormFolder form = ChooseOptions("rdbAll", false, true);
            Assert.Equal("All", global_var.folderType);
            Assert.True(global_var.snglPst);
            Assert.True(global_var.split);
            Assert.Equal("2 GB", global_var.splitSize);
            Assert.False(global_var.wait);
            Assert.False(form.Visible);

            ChooseOptions("rdbexDel", true, false);
            Assert.Equal("ExDeleted", global_var.folderType);
            Assert.False(global_var.snglPst);
            Assert.False(global_var.split);

            ChooseOptions("rdbDeleted", false, false);
            Assert.Equal("Deleted", global_var.folderType);

            ChooseOptions("rdbAll", false, true, typeUnit: true);
            Assert.Equal("2 GB", global_var.splitSize);
        }

        [Theory]
        [InlineData("", "", "Please add your email address!!!")]
        [InlineData("ann@example.com", "", "Please add a valid key!!!")]
        [InlineData("ann@example.com", "!!!!", "Please provide valid data!")]
        public void ActivationRefusesMissingOrInvalidDataAndStoresNothing(string mail, string key, string message)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"MelbeVex\NsfPst", false);
            FormActivate form = new FormActivate();
            form.Show();
            form.txtbMail.Text = mail;
            form.txtbKey.Text = key;

            Assert.Equal(new[] { message }, Ui.Run(() => form.btnNow.PerformClick()));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"MelbeVex\NsfPst"));
            form.Close();
        }

        [Fact]
        public void ActivateLaterClosesTheForm()
        {
            FormActivate form = new FormActivate();
            form.Show();
            form.btnLater.PerformClick();
            Assert.True(form.IsDisposed);
        }
    }
}
