/*
 * Turns a string property into a closed drop-down in the property grid: standard values are
 * supported and exclusive, so only the two names returned below can be picked.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 布局方式的下拉选项:Flow、Grid
    /// </summary>
    public class LayoutStylePostionConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new string[] { "Flow", "Grid" });
        }
    }
}
