/*
 * Turns a string property into a closed drop-down in the property grid: standard values are
 * supported and exclusive, so free text is not offered, and the list is limited to the three names
 * returned below.
 */
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    /// <summary>
    /// 布局控件类型的下拉选项:Panel、LeopardPanel、GroupBox
    /// </summary>
    public class LayoutStyleControlTypeConverter : StringConverter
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
            return new StandardValuesCollection(new string[] { "Panel", "LeopardPanel", "GroupBox" });
        }
    }
}
