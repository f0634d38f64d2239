// Stand-in for FastReport (FastReport.Export.OoXML.Excel2007Export): only the member FastReportAdapter calls.
namespace FastReport.Export.OoXML
{
    /// <summary>
    /// FastReport导出Excel的替身:提示报表组件不可用
    /// </summary>
    public class Excel2007Export
    {
        public void Export(Report report)
        {
            report.NotAvailable("导出");
        }
    }
}
