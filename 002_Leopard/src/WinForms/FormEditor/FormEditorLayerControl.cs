/*
 * Lays out a container of form-editor items inside one WinForms host control: a plain Panel, a
 * LeopardPanel or a group box. LoadXml fills LayoutStyle and EditorStyle from attributes, and
 * InitControl reads ControlType from them to create the host and attach it to the form editor or
 * the parent layer. DoLayout, FitChildren and the user-size methods then work through m_Control.
 * DoLayout sets the client area from padding and dispatches to flow or grid placement, which
 * writes each child's OffsetLeft and OffsetTop. This class's attribute-change handler moves its
 * own host when its offsets change.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using System.Collections;
using log4net;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
    public class FormEditorLayerControl : FormEditorContainerControl
    {
        public FormEditorLayoutStyle LayoutStyle;
        public FormEditorEditorStyle EditorStyle;

        /// <summary>
        /// Every branch returns the origin, so in DoLayout ClientTop reduces to PaddingStyle.Top
        /// for all host types.
        /// </summary>
        public Point GroundLocation
        {
            get
            {
                if (this.LayoutStyle.ControlType == "LeopardPanel")
                {
                    return new Point(0, 0);
                }
                else if (this.LayoutStyle.ControlType == "GroupBox")
                {
                    return new Point(0, 0);
                }
                else
                {
                    return new Point(0, 0);
                }
            }
        }

        public FormEditorLayerControl()
        {
            // Both style objects are created here, holding this layer, so they exist before
            // LoadXml parses into them.
            this.LayoutStyle = new FormEditorLayoutStyle(this);
            this.EditorStyle = new FormEditorEditorStyle(this);
        }

        public override void LoadXml(XmlElement xmlElement)
        {
            base.LoadXml(xmlElement);
            // A missing attribute parses the empty string. Each parsed style set is also stored in
            // m_StyleGroups under its attribute name.
            this.LayoutStyle.Parse(this.GetAttributeStringValue("LayoutStyle", String.Empty));
            this.m_StyleGroups["LayoutStyle"] = this.LayoutStyle.GetStyles();

            this.EditorStyle.Parse(this.GetAttributeStringValue("EditorStyle", String.Empty));
            this.m_StyleGroups["EditorStyle"] = this.EditorStyle.GetStyles();
        }

        protected Control m_Control;

        public override bool InitControl()
        {
            // Only "Panel" and "LeopardPanel" are matched exactly. Every other ControlType,
            // including unknown names, gets a LeopardGroupBox with the layout title as header.
            if (this.LayoutStyle.ControlType == "Panel")
            {
                Panel panel = new Panel();
                this.m_Control = panel;
            }
            else if (this.LayoutStyle.ControlType == "LeopardPanel")
            {
                Leopard.WinForms.Base.LeopardPanel panel = new Leopard.WinForms.Base.LeopardPanel();
                panel.SetHeader(this.LayoutStyle.Title);
                this.m_Control = panel;
            }
            else
            {
                Leopard.WinForms.Base.LeopardGroupBox groupBox = new Leopard.WinForms.Base.LeopardGroupBox();
                groupBox.SetHeader(this.LayoutStyle.Title);
                this.m_Control = groupBox;
            }
            // The host starts at the layer's current Width and Height, with padding and margin
            // cleared.
            this.m_Control.Width = this.Width;
            this.m_Control.Height = this.Height;
            this.m_Control.Padding = new Padding(0);
            this.m_Control.Margin = new Padding(0);

            // The body layer goes straight onto the form editor. Nested layers go through the
            // parent's AddChildControl, which needs the parent's host to exist already.
            if (this is FormEditorBodyControl)
            {
                this.GetFormEditor().Controls.Add(this.m_Control);
            }
            else
            {
                this.m_Parent.AddChildControl(this.m_Control);
            }

            // Base initialisation runs only after m_Control exists and is attached, so a child
            // added through AddChildControl during it finds a host.
            base.InitControl();
            return true;
        }

        public override void AddChildControl(Control control)
        {
            // The cast must match the type chosen in InitControl. The final branch relies on every
            // type other than Panel and LeopardPanel having produced a LeopardGroupBox.
            if (this.LayoutStyle.ControlType == "Panel")
                this.m_Control.Controls.Add(control);
            else if (this.LayoutStyle.ControlType == "LeopardPanel")
                ((Leopard.WinForms.Base.LeopardPanel)this.m_Control).AddControl(control);
            else
                ((Leopard.WinForms.Base.LeopardGroupBox)this.m_Control).AddControl(control);
        }

        public override Control GetControl()
        {
            return this.m_Control;
        }

        public override LeopardReturn DoLayout()
        {
            // Zero for both limits keeps the current Width and Height.
            this.DoLayout(0, 0);
            return LeopardReturn.ReturnNewSccess();
        }

        public override LeopardReturn DoLayout(int MaxWidth, int MaxHeight)
        {
            // Only positive limits override the size, so callers pass 0 to leave that dimension
            // unchanged.
            if (MaxWidth > 0) this.Width = MaxWidth;
            if (MaxHeight > 0) this.Height = MaxHeight;

            this.ClientLeft = this.PaddingStyle.Left;
            this.ClientTop = this.GroundLocation.Y + this.PaddingStyle.Top;
            // Client width is the host's user size minus horizontal padding. For example, a user
            // width of 300 with padding of 10 and 10 gives 280.
            this.ClientWidth = this.GetUserSize().Width - this.PaddingStyle.Left - this.PaddingStyle.Right;

            // Position values other than "Flow" and "Grid" leave the children's offsets untouched.
            switch (this.LayoutStyle.Position)
            {
                case "Flow":
                    this.DoFlowLayout();
                    break;

                case "Grid":
                    this.DoGridLayout();
                    break;
            }
            return LeopardReturn.ReturnNewSccess();
        }

        /// <summary>
        /// Places visible items left to right in lines at least LayoutStyle.LineHeight high,
        /// growing each line to its tallest margin box. Items with Wrap set stay in WrapItems as
        /// obstacles. A later item whose rectangle overlaps one of them jumps to that item's right
        /// edge and is tested again.
        /// </summary>
        private void DoFlowLayout()
        {
            bool NeedLayout;

            int x = this.ClientLeft;
            int y = this.ClientTop;
            int z = y;

            int iLineHeight = this.LayoutStyle.LineHeight;
            ArrayList WrapItems = new ArrayList();

            int max_width;
            foreach (FormEditorBaseControl control in this.Items)
            {
                if (!control.Visible) continue;
                // Div children are stretched to the client width less their own horizontal
                // margins. Other children get 0 and keep their own width.
                if (control is FormEditorDivControl)
                    max_width = ClientWidth - control.MarginStyle.Left - control.MarginStyle.Right;
                else
                    max_width = 0;
                // Each child is laid out and fitted before placement, because the edge and overlap
                // tests below read its final Width and Height.
                control.DoLayout(max_width, 0);
                control.FitChildren();

                if (control.NewLine)
                {
                    // A forced new line advances by the current line's height and resets the line
                    // height to the style default.
                    y = y + iLineHeight;
                    x = this.ClientLeft;
                    z = y;
                    iLineHeight = this.LayoutStyle.LineHeight;
                }

                NeedLayout = false;
                while (!NeedLayout)
                {
                    NeedLayout = true;
                    // Worked case: ClientLeft 5, ClientWidth 200, LineHeight 24, Left 0. An item
                    // of width 120 with left margin 4 at x 5 reaches 129 and fits, and its right
                    // margin of 4 leaves x at 133. A next item of width 80 reaches 217, so y grows
                    // by 24 and x returns to 5.
                    if (x + control.MarginStyle.Left + control.Width > this.ClientWidth)
                    {
                        y = y + iLineHeight;
                        x = this.ClientLeft;
                        z = y;
                        iLineHeight = this.LayoutStyle.LineHeight;
                    }

                    Rectangle rect = new Rectangle(x, y, control.MarginStyle.Left + control.Width, control.MarginStyle.Top + control.Height);
                    foreach (FormEditorBaseControl item in WrapItems)
                    {
                        Rectangle itemRect = new Rectangle(item.OffsetLeft + item.Left, item.OffsetTop + item.Top,
                            item.MarginStyle.Left + item.Width + item.MarginStyle.Right,
                            item.MarginStyle.Top + item.Height + item.MarginStyle.Bottom);
                        // An overlap moves x past the obstacle's full margin box and clears
                        // NeedLayout, so the loop repeats the edge and overlap checks from the new
                        // x.
                        if (rect.IntersectsWith(itemRect))
                        {
                            x = itemRect.Right;
                            NeedLayout = false;
                        }
                    }
                }
                control.OffsetLeft = x;
                control.OffsetTop = y;

                // Within a line the height only grows, taking the tallest full margin box placed
                // on it.
                if (control.MarginStyle.Top + control.Height + control.MarginStyle.Bottom > iLineHeight)
                {
                    iLineHeight = control.MarginStyle.Top + control.Height + control.MarginStyle.Bottom;
                }

                // The next x includes the item's Left and both margins, so items sit end to end by
                // their margin boxes.
                x = control.OffsetLeft + control.Left
                    + control.MarginStyle.Left + control.Width + control.MarginStyle.Right;
                if (control.Wrap)
                {
                    WrapItems.Add(control);
                }
            }
        }

        /// <summary>
        /// Places visible items on a grid of LayoutStyle.ColumnCount equal columns. Occupied cells
        /// are tracked as rectangles in column and row units, so row spans from earlier rows block
        /// later items. ColumnCount must be positive, or the column-width division throws.
        /// </summary>
        private void DoGridLayout()
        {
            int i, iHeight;
            int iRow = 0;
            int iCol = 0;

            int iColCount = this.LayoutStyle.ColumnCount;
            // Example: a ClientWidth of 300 with 3 columns gives 100 per column. Remainder pixels
            // are dropped by the integer division.
            int iColWidth = ClientWidth / iColCount;

            bool NeedLayout;

            ArrayList LineHeights = new ArrayList();
            ArrayList LayoutedControls = new ArrayList();

            int iLineTop;
            iLineTop = this.ClientTop;
            LineHeights.Add(this.LayoutStyle.LineHeight);

            Rectangle rect;
            foreach (FormEditorBaseControl control in this.Items)
            {
                if (!control.Visible) continue;
                // Items spanning more columns than the grid has are skipped and keep their
                // previous offsets.
                if (control.ColSpan > iColCount) continue;

                NeedLayout = false;

                // NewLine starts a row only when the current row already holds an item, so an item
                // at column 0 does not leave an empty row.
                if ((iCol > 0) && (control.NewLine))
                {
                    NeedLayout = true;
                }

                while (true)
                {
                    if (NeedLayout)
                    {
                        // Starting a row adds the finished row's height to iLineTop and appends a
                        // default height for the new row.
                        iLineTop += (int)LineHeights[iRow];
                        iRow++;
                        LineHeights.Add(this.LayoutStyle.LineHeight);
                        iCol = 0;
                        NeedLayout = false;
                    }

                    rect = new Rectangle(iCol, iRow, control.ColSpan, control.RowSpan);
                    // A span running past the last column forces a new row. Since ColSpan is at
                    // most ColumnCount here, column 0 of a fresh row always fits horizontally.
                    if (rect.Right > iColCount)
                    {
                        NeedLayout = true;
                        continue;
                    }

                    bool Intersected = false;
                    foreach (Rectangle rcLayouted in LayoutedControls)
                    {
                        if (rect.IntersectsWith(rcLayouted))
                        {
                            Intersected = true;
                            break;
                        }
                    }
                    // Overlap with an earlier cell, such as a RowSpan reaching down from a
                    // previous row, moves the item one column right and retries.
                    if (!Intersected) break;
                    iCol++;
                }

                control.OffsetLeft = this.ClientLeft + iColWidth * iCol;
                control.OffsetTop = iLineTop;

                // Width covers whole columns less horizontal margins. For example, ColSpan 2 at
                // 100 per column with margins of 5 and 5 gives 190.
                int w = iColWidth * control.ColSpan - control.MarginStyle.Left - control.MarginStyle.Right;

                iHeight = 0;
                // Available height sums the heights of the spanned rows, using the default line
                // height for rows not created yet.
                for (i = rect.Top; i < rect.Bottom; i++)
                {
                    iHeight += LineHeights.Count > i ? (int)LineHeights[i] : LayoutStyle.LineHeight;
                }
                iHeight -= control.MarginStyle.Top + control.MarginStyle.Bottom;

                control.DoLayout(w, iHeight);
                // Width is left as assigned while height may only stretch, so a child can end up
                // taller than its cell.
                control.FitChildren(EFitChildrenPolicy.None, EFitChildrenPolicy.StretchOnly);

                // Excess height is added to the item's first row only. For example, a 40-high item
                // with no margins in a 24-high row raises that row to 40 before later rows are
                // offset.
                if (control.Height > iHeight)
                {
                    LineHeights[iRow] = (int)LineHeights[iRow] + control.Height - iHeight;
                }

                LayoutedControls.Add(rect);
                iCol++;
            }
        }

        public override void FitChildren()
        {
            // Default fitting never changes width but may shrink or stretch height to fit the
            // children.
            this.FitChildren(EFitChildrenPolicy.None, EFitChildrenPolicy.Both);
        }

        public override void FitChildren(EFitChildrenPolicy WidthFitPolicy, EFitChildrenPolicy HeightFitPolicy)
        {
            int width, height;

            int max_width = 0;
            int max_height = 0;

            Size size = this.GetUserSize();

            // Extents come from every item, visible or hidden. Each is measured to the far edge of
            // its margin box, plus this layer's right or bottom padding.
            foreach (FormEditorBaseControl control in this.Items)
            {
                width = control.OffsetLeft + control.Left
                        + control.MarginStyle.Left + control.Width + control.MarginStyle.Right
                        + PaddingStyle.Right;
                if (width > max_width)
                {
                    max_width = width;
                }

                height = control.OffsetTop + control.Top + control.MarginStyle.Top + control.Height + control.MarginStyle.Bottom
                         + PaddingStyle.Bottom;
                if (height > max_height)
                {
                    max_height = height;
                }
            }

            // A dimension changes only when its Auto flag is set and the policy allows that
            // direction; an equal extent changes nothing. For example, children reaching 180 in a
            // 200-wide layer shrink it to 180 under ShrinkOnly or Both, but not under StretchOnly
            // or None.
            if (this.AutoWidth)
            {
                if (max_width < size.Width)
                {
                    if (WidthFitPolicy == EFitChildrenPolicy.ShrinkOnly || WidthFitPolicy == EFitChildrenPolicy.Both)
                    {
                        size.Width = max_width;
                    }
                }
                else if (max_width > size.Width)
                {
                    if (WidthFitPolicy == EFitChildrenPolicy.StretchOnly || WidthFitPolicy == EFitChildrenPolicy.Both)
                    {
                        size.Width = max_width;
                    }
                }
            }

            if (this.AutoHeight)
            {
                if (max_height < size.Height)
                {
                    if (HeightFitPolicy == EFitChildrenPolicy.ShrinkOnly || HeightFitPolicy == EFitChildrenPolicy.Both)
                    {
                        size.Height = max_height;
                    }
                }
                else if (max_height > size.Height)
                {
                    if (HeightFitPolicy == EFitChildrenPolicy.StretchOnly || HeightFitPolicy == EFitChildrenPolicy.Both)
                    {
                        size.Height = max_height;
                    }
                }
            }

            this.SetUserSize(size);
        }

        public override Size GetUserSize()
        {
            // LeopardPanel and "GroupBox" hosts report their own UserSize, and "Panel" uses the
            // control Size. Any other type logs an error naming it and also falls back to Size.
            if (this.LayoutStyle.ControlType == "LeopardPanel")
            {
                return ((Leopard.WinForms.Base.LeopardPanel)this.m_Control).UserSize;
            }

            else if (this.LayoutStyle.ControlType == "GroupBox")
            {
                return ((Leopard.WinForms.Base.LeopardGroupBox)this.m_Control).UserSize;
            }
            else
            {
                if (this.LayoutStyle.ControlType != "Panel")
                {
                    string strMsg = String.Format("设置控件用户大小失败，控件类型[{0:S}]不存在", this.LayoutStyle.ControlType);
                    LeopardLog.Error(strMsg);
                }

                return this.m_Control.Size;
            }
        }

        public override void SetUserSize(Size size)
        {
            if (this.LayoutStyle.ControlType == "LeopardPanel")
            {
                ((Leopard.WinForms.Base.LeopardPanel)this.m_Control).UserSize = size;
            }

            else if (this.LayoutStyle.ControlType == "GroupBox")
            {
                ((Leopard.WinForms.Base.LeopardGroupBox)this.m_Control).UserSize = size;
            }
            else
            {
                if (this.LayoutStyle.ControlType != "Panel")
                {
                    string strMsg = String.Format("设置控件用户大小失败，控件类型[{0:S}]不存在", this.LayoutStyle.ControlType);
                    LeopardLog.Error(strMsg);
                }

                this.m_Control.Size = size;
            }

            // Width and Height are copied back from the host, so the layer reflects the size the
            // host actually took.
            this.Width = this.m_Control.Width;
            this.Height = this.m_Control.Height;
        }

        protected override void OnAtrributeValueChanged(string AttributeName)
        {
            switch (AttributeName)
            {
                // This is where offsets written by a parent's layout move this layer's host:
                // offset plus Left plus left margin.
                case "Left":
                case "OffsetLeft":
                    this.GetControl().Left = this.OffsetLeft + this.Left + this.MarginStyle.Left;
                    break;

                case "Top":
                case "OffsetTop":
                    this.GetControl().Top = this.OffsetTop + this.Top + this.MarginStyle.Top;
                    break;

                case "Width":
                    // Skipped before InitControl creates m_Control, and written only when the size
                    // actually differs.
                    if (m_Control != null && this.m_Control.Width != this.Width)
                        this.m_Control.Width = this.Width;
                    break;

                case "Height":
                    if (m_Control != null && this.m_Control.Height != this.Height)
                        this.m_Control.Height = this.Height;
                    break;
            }

            base.OnAtrributeValueChanged(AttributeName);
        }
    }
}
