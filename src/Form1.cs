/*
 * Shows a Crystal report in a Windows Forms window through a Report Application Server client
 * document, and lets the user edit the title, subtitle and footnote of one chart in it. When the
 * viewer loads, a fixed sample report is opened and its first report object is taken as the chart.
 * The File menu opens another report and takes the first chart found in it. The form keeps one
 * open document and one chart reference, and Apply writes the text boxes into that chart before
 * giving the document back to the viewer. If a chosen report has no chart or fails to open, the
 * sample is reopened with the earlier chart's text.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms ;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.ReportAppServer;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.ReportDefModel;

namespace CRViewer
{
    public class Form1 : System.Windows.Forms.Form
    {
        private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer1;
        /// <summary>
        /// The open document; each load closes it and replaces it with a new instance.
        /// </summary>
        private CrystalDecisions.ReportAppServer.ClientDoc.ReportClientDocument reportClientDocument ;
        /// <summary>
        /// A chart object inside reportClientDocument, so it is only meaningful while that document
        /// stays open.
        /// </summary>
        private CrystalDecisions.ReportAppServer.ReportDefModel.ISCRChartObject chart;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuFile;
        private System.Windows.Forms.MenuItem menuFileLoad;
        private System.Windows.Forms.TextBox titleTextBox;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label subtitleLabel;
        private System.Windows.Forms.TextBox subtitleTextBox;
        private System.Windows.Forms.Label footnoteLabel;
        private System.Windows.Forms.TextBox footnoteTextBox;
        private System.Windows.Forms.Button applyButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public Form1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit Dispose, not from the finalizer
            // path.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuFile = new System.Windows.Forms.MenuItem();
            this.menuFileLoad = new System.Windows.Forms.MenuItem();
            this.titleTextBox = new System.Windows.Forms.TextBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.subtitleLabel = new System.Windows.Forms.Label();
            this.subtitleTextBox = new System.Windows.Forms.TextBox();
            this.footnoteLabel = new System.Windows.Forms.Label();
            this.footnoteTextBox = new System.Windows.Forms.TextBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // crystalReportViewer1
            // 
            this.crystalReportViewer1.ActiveViewIndex = -1;
            this.crystalReportViewer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.crystalReportViewer1.Location = new System.Drawing.Point(0, 96);
            this.crystalReportViewer1.Name = "crystalReportViewer1";
            this.crystalReportViewer1.Size = new System.Drawing.Size(672, 456);
            this.crystalReportViewer1.TabIndex = 0;
            this.crystalReportViewer1.Load += new System.EventHandler(this.crystalReportViewer1_Load);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuFile});
            // 
            // menuFile
            // 
            this.menuFile.Index = 0;
            this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.menuFileLoad});
            this.menuFile.Text = "File";
            // 
            // menuFileLoad
            // 
            this.menuFileLoad.Index = 0;
            this.menuFileLoad.Text = "Load Report";
            this.menuFileLoad.Click += new System.EventHandler(this.menuFileLoad_Click);
            // 
            // titleTextBox
            // 
            this.titleTextBox.Location = new System.Drawing.Point(104, 16);
            this.titleTextBox.MaxLength = 255;
            this.titleTextBox.Name = "titleTextBox";
            this.titleTextBox.Size = new System.Drawing.Size(360, 20);
            this.titleTextBox.TabIndex = 1;
            this.titleTextBox.Text = "";
            // 
            // titleLabel
            // 
            this.titleLabel.Location = new System.Drawing.Point(32, 18);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(64, 16);
            this.titleLabel.TabIndex = 2;
            this.titleLabel.Text = "Chart Title:";
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.Location = new System.Drawing.Point(32, 42);
            this.subtitleLabel.Name = "subtitleLabel";
            this.subtitleLabel.Size = new System.Drawing.Size(64, 16);
            this.subtitleLabel.TabIndex = 3;
            this.subtitleLabel.Text = "Subtitle:";
            this.subtitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // subtitleTextBox
            // 
            this.subtitleTextBox.Location = new System.Drawing.Point(104, 40);
            this.subtitleTextBox.Name = "subtitleTextBox";
            this.subtitleTextBox.Size = new System.Drawing.Size(360, 20);
            this.subtitleTextBox.TabIndex = 4;
            this.subtitleTextBox.Text = "";
            // 
            // footnoteLabel
            // 
            this.footnoteLabel.Location = new System.Drawing.Point(32, 66);
            this.footnoteLabel.Name = "footnoteLabel";
            this.footnoteLabel.Size = new System.Drawing.Size(64, 16);
            this.footnoteLabel.TabIndex = 5;
            this.footnoteLabel.Text = "Footnote:";
            this.footnoteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // footnoteTextBox
            // 
            this.footnoteTextBox.Location = new System.Drawing.Point(104, 64);
            this.footnoteTextBox.Name = "footnoteTextBox";
            this.footnoteTextBox.Size = new System.Drawing.Size(360, 20);
            this.footnoteTextBox.TabIndex = 6;
            this.footnoteTextBox.Text = "";
            // 
            // applyButton
            // 
            this.applyButton.Location = new System.Drawing.Point(472, 61);
            this.applyButton.Name = "applyButton";
            this.applyButton.TabIndex = 7;
            this.applyButton.Text = "Apply";
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(672, 553);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.footnoteTextBox);
            this.Controls.Add(this.footnoteLabel);
            this.Controls.Add(this.subtitleTextBox);
            this.Controls.Add(this.subtitleLabel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.titleTextBox);
            this.Controls.Add(this.crystalReportViewer1);
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() 
        {
            Application.Run(new Form1());
        }

        private void crystalReportViewer1_Load(object sender, System.EventArgs e)
        {
            // Hides the viewer's toolbar, group tree and background edge so the form's own
            // controls drive all editing.
            crystalReportViewer1.DisplayToolbar = false;
            crystalReportViewer1.DisplayGroupTree = false;
            crystalReportViewer1.DisplayBackgroundEdge = false;

            string reportPath = @"C:\Program Files\Crystal Decisions\Report Application Server 10\Reports\UserLineExample_After.rpt";
            object docName = reportPath;

            try
            {
                reportClientDocument = new CrystalDecisions.ReportAppServer.ClientDoc.ReportClientDocument ();
                reportClientDocument.Open(ref docName, 0);

                // The sample is expected to hold its chart as the first object of the first
                // section of the first area; the `as` cast yields null for any other object type.
                chart = reportClientDocument.ReportDefinition.Areas[0].Sections[0].ReportObjects[0] as ISCRChartObject;

                // Passes the same chart as both the old and the new object to the controller.
                reportClientDocument.ReportDefController.ReportObjectController.Modify((ISCRReportObject) this.chart, (ISCRReportObject) this.chart);
                // Assigning ReportSource makes the viewer render the document.
                crystalReportViewer1.ReportSource = reportClientDocument;

                // Fills the text boxes from the chart so Apply starts from the report's current
                // text.
                titleTextBox.Text = chart.ChartStyle.TextOptions.Title;
				subtitleTextBox.Text = chart.ChartStyle.TextOptions.Subtitle;
				footnoteTextBox.Text = chart.ChartStyle.TextOptions.Footnote;
			}
            catch (System.Runtime.InteropServices.COMException comException)
            {
                MessageBox.Show("Error: the sample report could not be opened: " + comException.Message);
            }
        }

		private void menuFileLoad_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Title = "Select a CR Report to Open...";
			openFileDialog1.InitialDirectory = "C:\\\\Program Files\\\\Crystal Decisions\\\\Report Application Server 10\\\\Reports\\\\";
			openFileDialog1.Filter = "CR Reports (*.rpt)|*.rpt|All files (*.*)|*.*" ;
			openFileDialog1.FilterIndex = 0 ;
			// Puts the process's current directory back after the dialog closes.
			openFileDialog1.RestoreDirectory = true ;

			// On Cancel, the current report and chart stay as they are.
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
				loadReport(openFileDialog1.FileName);
		}

		/// <summary>
		/// Reopens the sample report and stamps the given text onto its chart before showing it;
		/// loadReport uses it as the fallback.
		/// </summary>
		private void loadDefaultChart(string title, string subtitle, string footnote)
		{
			string reportPath = @"C:\Program Files\Crystal Decisions\Report Application Server 10\Reports\UserLineExample_After.rpt";
			object docName = reportPath;

			try
			{
				// Closes whatever document is current, including one loadReport created but could
				// not open.
				reportClientDocument.Close();
				reportClientDocument = new CrystalDecisions.ReportAppServer.ClientDoc.ReportClientDocument ();
				reportClientDocument.Open(ref docName, 0);
                
				chart = reportClientDocument.ReportDefinition.Areas[0].Sections[0].ReportObjects[0] as ISCRChartObject;

				chart.ChartStyle.TextOptions.Title = title;
				chart.ChartStyle.TextOptions.Subtitle = subtitle;
				chart.ChartStyle.TextOptions.Footnote = footnote;

				reportClientDocument.ReportDefController.ReportObjectController.Modify((ISCRReportObject) this.chart, (ISCRReportObject) this.chart);
				crystalReportViewer1.ReportSource = reportClientDocument;
			}
			catch (System.Runtime.InteropServices.COMException comException)
			{
				// The chart still belongs to the earlier, closed report; Apply waits for another chart.
				chart = null;
				MessageBox.Show("Error: the sample report could not be opened: " + comException.Message);
			}
		}

		private void loadReport(string reportPath)
		{
			object docName = reportPath;

			// Read before the old document closes, because chart belongs to it. For example, a
			// chart titled "Sales" followed by a chartless report reopens the sample titled
			// "Sales". With no chart yet, the text boxes are used instead.
			string title = chart != null ? chart.ChartStyle.TextOptions.Title : titleTextBox.Text;
			string subtitle = chart != null ? chart.ChartStyle.TextOptions.Subtitle : subtitleTextBox.Text;
			string footnote = chart != null ? chart.ChartStyle.TextOptions.Footnote : footnoteTextBox.Text;

			try
			{
				reportClientDocument.Close();
				reportClientDocument = new CrystalDecisions.ReportAppServer.ClientDoc.ReportClientDocument ();
				reportClientDocument.Open(ref docName, 0);
                
				// Walks areas, then sections, then objects in order, and the first chart found
				// wins. Unlike the other loads, no Modify call is made here.
				foreach (CrystalDecisions.ReportAppServer.ReportDefModel.Area area in reportClientDocument.ReportDefinition.Areas)
				{
					foreach (CrystalDecisions.ReportAppServer.ReportDefModel.Section section in area.Sections)
					{
						foreach (CrystalDecisions.ReportAppServer.ReportDefModel.ReportObject reportObject in section.ReportObjects)
						{
							if (reportObject is ISCRChartObject)
							{
								chart = (ISCRChartObject) reportObject;

								crystalReportViewer1.ReportSource = reportClientDocument;

                            	titleTextBox.Text = chart.ChartStyle.TextOptions.Title;
				                subtitleTextBox.Text = chart.ChartStyle.TextOptions.Subtitle;
				                footnoteTextBox.Text = chart.ChartStyle.TextOptions.Footnote;

                            	// Returning skips the no-chart message and the fallback below.
                            	return;
							}
						}
					}
				}

				// Reached only when no object in any section is a chart.
				MessageBox.Show("Error: the specified report has no charts to work with.");
				loadDefaultChart(title, subtitle, footnote);
			}
			catch (System.Runtime.InteropServices.COMException comException)
			{
				// Every COMException from closing, opening or walking the report lands here with
				// this message.
				MessageBox.Show("Error: your RAS Server does not have permission to access the requested report: " + comException.Message);
				loadDefaultChart(title, subtitle, footnote);
			}
		}

		/// <summary>
		/// Writes the three text boxes into the chart, sends the change through the report object
		/// controller, then reassigns ReportSource so the viewer shows the edited chart.
		/// </summary>
		private void applyButton_Click(object sender, System.EventArgs e)
		{
			// The chart is null until a report with a chart has loaded, and after the sample
			// could not be reopened, so Apply does nothing then.
			if (chart != null && reportClientDocument != null && crystalReportViewer1 != null)
			{
				chart.ChartStyle.TextOptions.Title = titleTextBox.Text;
				chart.ChartStyle.TextOptions.Subtitle = subtitleTextBox.Text;
				chart.ChartStyle.TextOptions.Footnote = footnoteTextBox.Text;

                reportClientDocument.ReportDefController.ReportObjectController.Modify((ISCRReportObject) this.chart, (ISCRReportObject) this.chart);
                // Reassigning the source makes the viewer render the modified document.
                crystalReportViewer1.ReportSource = reportClientDocument;
			}
		}
    }
}
