using System.Windows.Forms;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// Leopard用户控件基类
    /// </summary>
    public class BaseLeopardUserControl : UserControl
    {
    }
}
