// Stand-in for FastReport (FastReport.Report): the FastReport library is not served by any
// package registry here. Only the members FastReportAdapter calls; it prints nothing.
using System;
using System.Data;
using System.Windows.Forms;

namespace FastReport
{
    /// <summary>
    /// FastReport报表的替身:记录报表文件和数据，预览和设计时提示报表组件不可用
    /// </summary>
    public class Report : IDisposable
    {
        /// <summary>
        /// 报表文件
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 注册的数据
        /// </summary>
        public DataSet DataSet { get; private set; }

        public void Load(string fileName)
        {
            FileName = fileName;
        }

        public void RegisterData(DataSet data)
        {
            DataSet = data;
        }

        public bool Prepare()
        {
            return false;
        }

        public void Show()
        {
            NotAvailable("预览");
        }

        public bool Design()
        {
            NotAvailable("设计");
            return false;
        }

        public void Dispose()
        {
        }

        internal void NotAvailable(string action)
        {
            MessageBox.Show(string.Format("FastReport报表组件不可用，不能{0}报表[{1}]", action, FileName));
        }
    }
}
