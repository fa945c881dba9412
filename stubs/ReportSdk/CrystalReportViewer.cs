// Stand-in for the report SDK's viewer control, written from src/Form1.cs's calls alone: it
// draws a report as plain text, one line a text, in a label that fills it, and has no toolbar,
// group tree or background edge to hide.
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using CrystalDecisions.ReportAppServer.ClientDoc;

namespace CrystalDecisions.Windows.Forms
{
    /// <summary>
    /// Shows the stored report of the document it is given.
    /// </summary>
    public class CrystalReportViewer : UserControl
    {
        private Label preview = new Label();
        private object reportSource;

        public CrystalReportViewer()
        {
            this.preview.Dock = DockStyle.Fill;
            this.Controls.Add(this.preview);
        }

        public int ActiveViewIndex { get; set; }
        public bool DisplayToolbar { get; set; }
        public bool DisplayGroupTree { get; set; }
        public bool DisplayBackgroundEdge { get; set; }

        /// <summary>
        /// The document to show; setting it, to the same one too, redraws the preview from its
        /// stored report.
        /// </summary>
        public object ReportSource
        {
            get
            {
                return this.reportSource;
            }
            set
            {
                this.reportSource = value;
                StringBuilder text = new StringBuilder();
                foreach (XElement reportObject in ((ReportClientDocument) value).StoredReport.Elements("Area").Elements("Section").Elements())
                {
                    if (reportObject.Name == "Chart")
                    {
                        text.AppendLine((string) reportObject.Attribute("Title"));
                        text.AppendLine((string) reportObject.Attribute("Subtitle"));
                        text.AppendLine((string) reportObject.Attribute("Footnote"));
                    }
                    else
                    {
                        text.AppendLine(reportObject.Value);
                    }
                }
                this.preview.Text = text.ToString();
            }
        }
    }
}
