/*
 * Opens FastReport templates named "<Code>.frx" from the print folder and feeds them a DataSet,
 * either in the report designer, in the preview window, or as prepared pages handed to an Excel
 * 2007 exporter. The three public entry points share the same steps: resolve the path, show a
 * message box and stop if the file is missing, load the template, register the data, act on the
 * report and dispose it. The static constructor loads the simplified Chinese locale file once,
 * before the first use of any member of the class.
 */
using System.Data;
using System.IO;
using System.Windows.Forms;

using FastReport;

using FastReport.Utils;

using Leopard.Cache;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// FastReport适配器。
    /// </summary>
    public class FastReportAdapter
    {

        static FastReportAdapter()
        {
            LoadDefaultLocale();
        }

        public FastReportAdapter()
        {
        }

        public static void Design( string Code, DataSet dataSet )
        {
            // For Code "Order" this resolves "Order.frx" through LeopardConfigs; the template must
            // already exist, because nothing here creates it.
            string FileName = LeopardConfigs.GetLeopardPrintPath( Code + ".frx" );

            if( !File.Exists( FileName ) )
            {
                MessageBox.Show( string.Format( "打印配置文件[{0:S}]不存在", FileName ) );
                return;
            }

            Report report = new Report();
            report.Load( FileName );
            // Registering after Load makes the tables of the DataSet available to the data sources
            // named in the loaded template.
            report.RegisterData( dataSet );
            report.Design();//打开设置窗口
            report.Dispose();
        }

        public static void Show( string Code, DataSet dataSet )
        {
            string FileName = LeopardConfigs.GetLeopardPrintPath( Code + ".frx" );

            if( !File.Exists( FileName ) )
            {
                MessageBox.Show( string.Format( "打印配置文件[{0:S}]不存在", FileName ) );
                return;
            }

            Report report = new Report();
            report.Load( FileName );
            report.RegisterData( dataSet );
            report.Show();//打开预览窗口
            report.Dispose();
        }

        public static void Export( string Code, DataSet dataSet )
        {
            string FileName = LeopardConfigs.GetLeopardPrintPath( Code + ".frx" );

            if( !File.Exists( FileName ) )
            {
                MessageBox.Show( string.Format( "打印配置文件[{0:S}]不存在", FileName ) );
                return;
            }

            Report report = new Report();
            report.Load( FileName );
            report.RegisterData( dataSet );
            // Prepare builds the report pages from the registered data, and the exporter below
            // works on those prepared pages.
            report.Prepare();

            FastReport.Export.OoXML.Excel2007Export export = new FastReport.Export.OoXML.Excel2007Export();
            export.Export( report );
            report.Dispose();
        }

        public static void LoadDefaultLocale()
        {
            string FileName = LeopardConfigs.GetLeopardConfigPath( "Chinese (Simplified).frl" );
            // Res.LoadLocale changes FastReport's UI text for the whole process; the method is
            // public, so it can be called again to reload the locale.
            Res.LoadLocale( FileName );
        }
    }
}
