using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CRViewer.Tests
{
    /// <summary>
    /// Drives Form1 as the program joins it, with the report SDK's stand-in from stubs/.
    /// </summary>
    public class Form1Tests
    {
        /// <summary>
        /// The chart comes after two text objects, one in each area, so the expected preview is
        /// "Intro\nNotes\nLater\nSub\nFoot\n".
        /// </summary>
        private const string LaterChartReport = "<Report><Area><Section><Text>Intro</Text></Section></Area>"
            + "<Area><Section><Text>Notes</Text><Chart Title=\"Later\" Subtitle=\"Sub\" Footnote=\"Foot\"/></Section></Area></Report>";

        /// <summary>
        /// The text that the viewer's preview shows, with Unix line ends.
        /// </summary>
        private static string Preview(Form1 form)
        {
            // Controls[0] is the viewer's fill label. Removing "\r" turns AppendLine's line ends
            // into the "\n" that the expected strings use.
            return form.Controls["crystalReportViewer1"].Controls[0].Text.Replace("\r", "");
        }

        private static string[] Boxes(Form1 form)
        {
            // The order is title, subtitle, footnote, as in every expected array.
            return new string[] { form.Controls["titleTextBox"].Text, form.Controls["subtitleTextBox"].Text, form.Controls["footnoteTextBox"].Text };
        }

        private static Form1 ShownForm()
        {
            Form1 form = new Form1();
            form.Show();
            return form;
        }

        /// <summary>
        /// Writes a report file into a temporary folder and loads it as File > Load Report does,
        /// closing each message box that opens; returns how many did.
        /// </summary>
        private static int LoadReport(Form1 form, string content)
        {
            // A random name keeps each call's file apart from the others in the shared temp
            // folder.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".rpt");
            File.WriteAllText(path, content);
            HashSet<Form> messageBoxes = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread, so its handler runs while loadReport
            // is still inside the call it makes.
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += (sender, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // HashSet.Add returns false for a form already seen, so a form still open
                        // at a later tick is closed and counted only once.
                        if (open != form && messageBoxes.Add(open))
                        {
                            open.Close();
                        }
                    }
                };
                timer.Start();
                typeof(Form1).GetMethod("loadReport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { path });
            }
            // The file is deleted only after loadReport has returned.
            File.Delete(path);
            return messageBoxes.Count;
        }

        [Fact]
        public void StartShowsTheSampleChartTexts()
        {
            using (Form1 form = ShownForm())
            {
                Assert.Equal(new string[] { "Sales by User", "Line chart of monthly totals", "Sample data" }, Boxes(form));
                // StartsWith is used because the sample report has more objects after the chart.
                Assert.StartsWith("Sales by User\nLine chart of monthly totals\nSample data\n", Preview(form));
            }
        }

        [Fact]
        public void LoadReportFindsAChartAfterOtherObjects()
        {
            using (Form1 form = ShownForm())
            {
                Assert.Equal(0, LoadReport(form, LaterChartReport));
                Assert.Equal(new string[] { "Later", "Sub", "Foot" }, Boxes(form));
                Assert.Equal("Intro\nNotes\nLater\nSub\nFoot\n", Preview(form));
            }
        }

        [Theory]
        [InlineData("<Report><Area><Section><Text>File text</Text></Section></Area></Report>")]
        [InlineData("File text, not a report")]
        public void LoadReportThatCannotBeUsedShowsAMessageAndBringsBackTheSampleWithAppliedTexts(string content)
        {
            using (Form1 form = ShownForm())
            {
                form.Controls["titleTextBox"].Text = "Applied title";
                ((Button) form.Controls["applyButton"]).PerformClick();
                // Both inputs show exactly one message. The sample comes back with the applied
                // title, followed by its next object, "Monthly sales per user".
                Assert.Equal(1, LoadReport(form, content));
                Assert.Equal("Applied title\nLine chart of monthly totals\nSample data\nMonthly sales per user\n", Preview(form));
            }
        }

        [Fact]
        public void ApplyRedrawsThePreviewWithTheBoxes()
        {
            using (Form1 form = ShownForm())
            {
                form.Controls["titleTextBox"].Text = "New title";
                form.Controls["subtitleTextBox"].Text = "";
                form.Controls["footnoteTextBox"].Text = "New footnote";
                ((Button) form.Controls["applyButton"]).PerformClick();
                // The empty subtitle gives an empty line, hence "\n\n".
                Assert.StartsWith("New title\n\nNew footnote\n", Preview(form));
            }
        }

        [Fact]
        public void ApplyBeforeAChartHasLoadedChangesNothing()
        {
            // The form is never shown, so no chart has loaded, and the preview stays empty after
            // the private handler runs with a null sender and null arguments.
            using (Form1 form = new Form1())
            {
                form.Controls["titleTextBox"].Text = "New title";
                typeof(Form1).GetMethod("applyButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
                Assert.Equal("", Preview(form));
            }
        }
    }
}
