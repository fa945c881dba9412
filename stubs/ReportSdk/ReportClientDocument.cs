// Stand-in for the report SDK's client document and the report server behind it, written from
// src/Form1.cs's calls alone. Reports are small XML files: <Report> holds <Area>s, each holds
// <Section>s, each holds its objects in order: <Chart Title="…" Subtitle="…" Footnote="…"/>
// for a chart, <Text>…</Text> for any other object. The server's Reports folder lies beside the
// program.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.ReportDefModel;

namespace CrystalDecisions.ReportAppServer.ClientDoc
{
    /// <summary>
    /// An opened report: the stored report, the client's copy of its definition and its controllers.
    /// </summary>
    public class ReportClientDocument
    {
        /// <summary>
        /// The report as the server keeps it; the viewer draws this.
        /// </summary>
        internal XElement StoredReport;

        public ReportDefinition ReportDefinition { get; private set; }

        public ReportDefController ReportDefController { get; } = new ReportDefController();

        /// <summary>
        /// Opens a report file, or a report of that file name in the server's Reports folder.
        /// </summary>
        public void Open(ref object documentPath, int options)
        {
            string path = (string) documentPath;
            if (!File.Exists(path))
            {
                string name = path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", name);
            }
            if (!File.Exists(path))
            {
                throw new COMException("The report " + documentPath + " was not found.");
            }
            try
            {
                this.StoredReport = XElement.Load(path);
            }
            catch (System.Xml.XmlException xmlException)
            {
                throw new COMException("The file " + documentPath + " is not a report: " + xmlException.Message);
            }
            if (this.StoredReport.Name != "Report")
            {
                throw new COMException("The file " + documentPath + " is not a report: it holds no <Report> element.");
            }
            this.ReportDefinition = new ReportDefinition(this.StoredReport);
        }

        /// <summary>
        /// Closes the report on the server, dropping its stored report and the client's copy.
        /// </summary>
        public void Close()
        {
            this.StoredReport = null;
            this.ReportDefinition = null;
        }
    }
}
