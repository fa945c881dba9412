// Stand-in for the report SDK's object controller, written from src/Form1.cs's calls alone.
using CrystalDecisions.ReportAppServer.ReportDefModel;

namespace CrystalDecisions.ReportAppServer.Controllers
{
    /// <summary>
    /// Writes changed client objects into the document's stored report.
    /// </summary>
    public class ReportObjectController
    {
        /// <summary>
        /// Writes newObject's state into the stored report, in place of oldObject.
        /// </summary>
        public void Modify(ISCRReportObject oldObject, ISCRReportObject newObject)
        {
            ((ReportObject) newObject).WriteTo(((ReportObject) oldObject).Stored);
        }
    }

    /// <summary>
    /// The controllers of a report's definition.
    /// </summary>
    public class ReportDefController
    {
        public ReportObjectController ReportObjectController { get; } = new ReportObjectController();
    }
}
