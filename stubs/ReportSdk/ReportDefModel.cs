// Stand-in for the report SDK's report definition model: areas, sections and report objects,
// written from src/Form1.cs's calls alone. The objects here are the client's copies of a report.
using System.Collections.Generic;
using System.Xml.Linq;

namespace CrystalDecisions.ReportAppServer.ReportDefModel
{
    /// <summary>
    /// Any object of a report.
    /// </summary>
    public interface ISCRReportObject
    {
    }

    /// <summary>
    /// A chart object of a report.
    /// </summary>
    public interface ISCRChartObject
    {
        ChartStyle ChartStyle { get; }
    }

    /// <summary>
    /// The texts of a chart.
    /// </summary>
    public class ChartTextOptions
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Footnote { get; set; }
    }

    /// <summary>
    /// The look of a chart; here only its texts.
    /// </summary>
    public class ChartStyle
    {
        public ChartTextOptions TextOptions { get; } = new ChartTextOptions();
    }

    /// <summary>
    /// The client's copy of one object of the stored report.
    /// </summary>
    public class ReportObject : ISCRReportObject
    {
        /// <summary>
        /// The element of the stored report that this object was read from.
        /// </summary>
        internal XElement Stored;

        /// <summary>
        /// Writes this object's state into an element of the stored report; a plain object
        /// has no state that the client can change.
        /// </summary>
        internal virtual void WriteTo(XElement stored)
        {
        }
    }

    /// <summary>
    /// The client's copy of a chart of the stored report.
    /// </summary>
    public class ChartObject : ReportObject, ISCRChartObject
    {
        public ChartStyle ChartStyle { get; } = new ChartStyle();

        internal override void WriteTo(XElement stored)
        {
            stored.SetAttributeValue("Title", this.ChartStyle.TextOptions.Title);
            stored.SetAttributeValue("Subtitle", this.ChartStyle.TextOptions.Subtitle);
            stored.SetAttributeValue("Footnote", this.ChartStyle.TextOptions.Footnote);
        }
    }

    /// <summary>
    /// A section of an area, holding its objects in order.
    /// </summary>
    public class Section
    {
        public List<ReportObject> ReportObjects { get; } = new List<ReportObject>();
    }

    /// <summary>
    /// An area of a report, holding its sections in order.
    /// </summary>
    public class Area
    {
        public List<Section> Sections { get; } = new List<Section>();
    }

    /// <summary>
    /// The client's copy of a stored report: its areas, sections and objects in file order.
    /// </summary>
    public class ReportDefinition
    {
        public List<Area> Areas { get; } = new List<Area>();

        /// <summary>
        /// Reads the client's copies from a stored report.
        /// </summary>
        internal ReportDefinition(XElement report)
        {
            foreach (XElement areaElement in report.Elements("Area"))
            {
                Area area = new Area();
                foreach (XElement sectionElement in areaElement.Elements("Section"))
                {
                    Section section = new Section();
                    foreach (XElement objectElement in sectionElement.Elements())
                    {
                        ReportObject reportObject = new ReportObject();
                        if (objectElement.Name == "Chart")
                        {
                            ChartObject chart = new ChartObject();
                            chart.ChartStyle.TextOptions.Title = (string) objectElement.Attribute("Title");
                            chart.ChartStyle.TextOptions.Subtitle = (string) objectElement.Attribute("Subtitle");
                            chart.ChartStyle.TextOptions.Footnote = (string) objectElement.Attribute("Footnote");
                            reportObject = chart;
                        }
                        reportObject.Stored = objectElement;
                        section.ReportObjects.Add(reportObject);
                    }
                    area.Sections.Add(section);
                }
                this.Areas.Add(area);
            }
        }
    }
}
