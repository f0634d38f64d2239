/*
 * Demo launcher for the Leopard WinForms controls. Main loads configs, picks a window by name
 * through CreateWindow and runs it, optionally closing it on a timer. The button panel opens the
 * other windows through the same CreateWindow, using each button's Tag as the name. The editor
 * form binds an LPD_ExpressFee entity and two individual values to a layout and redraws a label as
 * they change. The grid form fills a layout from a built table, the guide form chains two pages,
 * and the selector picks from a fixed list of areas.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Leopard.Cache;
using Leopard.Data;
using Leopard.WinForms.Base;
using Leopard.WinForms.FormEditor;
using Leopard.WinForms.FormEditor.Designer;
using Leopard.WinForms.GridView.Designer;
using LeopardGridView = Leopard.WinForms.GridView.GridView;

namespace ControlsExample
{
    /// <summary>
    /// Leopard WinForms控件示例。
    /// 用法: ControlsExample.exe [buttons|form|grid|guide|report|formdesigner|griddesigner] [秒数]
    /// 不带参数时打开按钮面板，由它打开其他窗口；带秒数时窗口在该秒数后自动关闭(用于截图)。
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 示例使用的布局编码(Leopard/FormEditor 与 Leopard/GridView 下的 LPD_ExpressFee.xml)
        /// </summary>
        public const string LayoutCode = "LPD_ExpressFee";

        /// <summary>
        /// Exit codes: 1 when configs or the entity config fail to load, 2 for an unknown name or a
        /// designer whose layout fails to load, and 0 after the window closes.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            LeopardReturn ret = LeopardConfigs.LoadConfigs();
            // The entity config loads only after the main configs succeed, so ret carries the
            // first failure into the check below.
            if (ret.IsSuccess()) ret = LeopardResourceConfigs.LoadEntityConfig("Leopard.Entity");
            if (ret.IsUnSuccess())
            {
                Console.Error.WriteLine(ret.GetFullReturnMessage());
                return 1;
            }

            string name = args.Length > 0 ? args[0] : "buttons";
            Form form = CreateWindow(name);
            if (form == null)
            {
                Console.Error.WriteLine("unknown window: " + name + " (buttons|form|grid|guide|report|formdesigner|griddesigner)");
                return 2;
            }

            int seconds;
            // The timer starts only when a second argument parses as an int above zero. For
            // example, "form 5" sets Interval to 5000 ms and exits the application on the first
            // tick.
            if (args.Length > 1 && int.TryParse(args[1], out seconds) && seconds > 0)
            {
                Timer timer = new Timer();
                timer.Interval = seconds * 1000;
                // Stopping first makes the tick fire only once.
                timer.Tick += delegate { timer.Stop(); Application.Exit(); };
                timer.Start();
            }

            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// 按名称创建示例窗口
        /// </summary>
        public static Form CreateWindow(string name)
        {
            // Unknown names fall through to null. The two designer cases also return null when
            // LoadForm fails; Main reports that as an unknown window, and Open shows nothing.
            switch (name)
            {
                case "buttons": return new ButtonPanelForm();
                case "form": return new ExpressFeeEditorForm();
                case "grid": return new ExpressFeeGridForm();
                case "guide": return new ExpressFeeGuideForm();
                case "report": return new BaseReportForm();
                case "formdesigner":
                    {
                        FormEditorDesignerForm designer = new FormEditorDesignerForm();
                        LeopardReturn ret = designer.LoadForm(LayoutCode);
                        SelectDesignerNode(designer, "Body");
                        return ret.IsSuccess() ? designer : null;
                    }
                case "griddesigner":
                    {
                        GridViewDesignerForm designer = new GridViewDesignerForm();
                        LeopardReturn ret = designer.LoadForm(LayoutCode);
                        SelectDesignerNode(designer, "Amount[BaseFee]");
                        return ret.IsSuccess() ? designer : null;
                    }
            }
            return null;
        }

        /// <summary>
        /// 在设计器的树中选中文本为NodeText的节点，属性表随之显示该单元
        /// </summary>
        private static void SelectDesignerNode(Form designer, string NodeText)
        {
            // Only TreeViews that are direct children of the form are searched, and only under
            // each tree's first root node. A tree with no nodes gets an empty array and is left
            // unselected.
            foreach (Control control in designer.Controls)
            {
                TreeView tree = control as TreeView;
                if (tree == null) continue;
                TreeNode[] nodes = tree.Nodes.Count > 0 ? FindNodes(tree.Nodes[0], NodeText) : new TreeNode[0];
                if (nodes.Length > 0) tree.SelectedNode = nodes[0];
            }
        }

        private static TreeNode[] FindNodes(TreeNode node, string text)
        {
            // Preorder depth-first search: it checks the node itself, then each child subtree in
            // turn, and stops at the first match. The result holds one node, or none when nothing
            // matches.
            if (node.Text == text) return new TreeNode[] { node };
            foreach (TreeNode child in node.Nodes)
            {
                TreeNode[] found = FindNodes(child, text);
                if (found.Length > 0) return found;
            }
            return new TreeNode[0];
        }

        /// <summary>
        /// 示例数据:一条快递费用
        /// </summary>
        public static LPD_ExpressFee CreateSampleFee()
        {
            // Each call builds a new entity, so the editor form's reload button replaces any edits
            // with these values.
            LPD_ExpressFee fee = new LPD_ExpressFee();
            fee.ExpressCompanyCode = "SF";
            fee.AreaCodeList = "310000";
            fee.BaseWeight = 1;
            fee.BaseFee = 12;
            fee.IncreaseWeight = 0.5;
            fee.IncreaseFee = 2.5;
            fee.Remark = "江浙沪次日达";
            return fee;
        }
    }

    /// <summary>
    /// 按钮面板窗口:按钮按OrderNo排列，点击打开其他示例窗口
    /// </summary>
    public class ButtonPanelForm : BaseLeopardForm
    {
        private LeopardButtonPanel m_ButtonPanel;

        public ButtonPanelForm()
        {
            Text = "Leopard 控件示例";
            ClientSize = new Size(720, 130);
            StartPosition = FormStartPosition.CenterScreen;

            LeopardFormHeader header = new LeopardFormHeader();
            header.TitleText = "Leopard WinForms 控件示例";
            header.Dock = DockStyle.Top;

            m_ButtonPanel = new LeopardButtonPanel();
            m_ButtonPanel.ButtonAlign = HorizontalAlignment.Center;
            m_ButtonPanel.SetBounds(10, 60, 700, 50);
            m_ButtonPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

            // OrderNo places the buttons: form 1, grid 2, guide 3, the two designers 4 and 5, and
            // report 6. Each Tag is the window name that Button_Click passes to CreateWindow.
            AddRichButton("表单", "form", 1);
            AddRichButton("网格", "grid", 2);
            AddRichButton("导航", "guide", 3);
            AddRichButton("报表", "report", 6);

            LeopardButton formDesigner = new LeopardButton();
            formDesigner.Text = "表单设计器";
            formDesigner.OrderNo = 4;
            formDesigner.Size = new Size(100, 30);
            formDesigner.Tag = "formdesigner";
            formDesigner.Click += new EventHandler(Button_Click);
            m_ButtonPanel.Controls.Add(formDesigner);

            // A click on the split button opens the grid designer through its Tag. Its context
            // menu opens either designer directly through Open.
            LeopardSplitButton gridDesigner = new LeopardSplitButton();
            gridDesigner.Text = "网格设计器  ";
            gridDesigner.OrderNo = 5;
            gridDesigner.Size = new Size(110, 30);
            gridDesigner.Tag = "griddesigner";
            gridDesigner.Click += new EventHandler(Button_Click);
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("表单设计器", null, delegate { Open("formdesigner"); });
            menu.Items.Add("网格设计器", null, delegate { Open("griddesigner"); });
            gridDesigner.ContextMenuStrip = menu;
            m_ButtonPanel.Controls.Add(gridDesigner);

            Controls.Add(m_ButtonPanel);
            Controls.Add(header);
        }

        private void AddRichButton(string text, string window, int orderNo)
        {
            LeopardRichButton button = new LeopardRichButton();
            button.ButtonText = text;
            button.OrderNo = orderNo;
            button.Tag = window;
            button.Size = new Size(100, 35);
            LeopardRichButton.SetDefaultStyle(button);
            button.ClickEvent += new LeopardRichButtonClickEventHandler(Button_Click);
            m_ButtonPanel.Controls.Add(button);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Every button here carries a string Tag. A Tag of another type would make this cast
            // throw.
            Open((string)((Control)sender).Tag);
        }

        private void Open(string window)
        {
            Form form = Program.CreateWindow(window);
            // Show(this) opens the window modeless, owned by this form. A null from CreateWindow
            // opens nothing and shows no message.
            if (form != null) form.Show(this);
        }
    }

    /// <summary>
    /// 表单窗口:FormEditor按布局生成控件，与快递费用实体和私有变量双向绑定
    /// </summary>
    public class ExpressFeeEditorForm : BaseLeopardForm
    {
        private FormEditor m_FormEditor;
        private Label m_ValuesLabel;
        private LPD_ExpressFee m_Fee;

        public ExpressFeeEditorForm()
        {
            Text = "表单 - FormEditor";
            ClientSize = new Size(680, 420);
            StartPosition = FormStartPosition.CenterScreen;

            m_FormEditor = new FormEditor();
            m_FormEditor.FormEditorCode = Program.LayoutCode;
            m_FormEditor.SetBounds(10, 10, 660, 300);
            m_FormEditor.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

            m_ValuesLabel = new Label();
            m_ValuesLabel.SetBounds(10, 320, 660, 40);
            m_ValuesLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

            LeopardButtonPanel buttons = new LeopardButtonPanel();
            buttons.SetBounds(10, 370, 660, 40);
            buttons.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            buttons.ButtonAlign = HorizontalAlignment.Center;
            LeopardRichButton readOnly = new LeopardRichButton();
            readOnly.ButtonText = "只读/编辑";
            readOnly.ClickEvent += delegate { m_FormEditor.ReadOnly = !m_FormEditor.ReadOnly; };
            LeopardRichButton reset = new LeopardRichButton();
            reset.ButtonText = "重新载入";
            reset.OrderNo = 2;
            reset.ClickEvent += delegate { SetFee(Program.CreateSampleFee()); };
            buttons.Controls.Add(readOnly);
            buttons.Controls.Add(reset);

            Controls.Add(m_FormEditor);
            Controls.Add(m_ValuesLabel);
            Controls.Add(buttons);

            // The data manager is used only after OpenFormEditor succeeds. On failure the message
            // goes to the label and nothing is bound.
            LeopardReturn ret = m_FormEditor.OpenFormEditor();
            if (ret.IsUnSuccess())
            {
                m_ValuesLabel.Text = ret.GetFullReturnMessage();
                return;
            }

            FormEditorDataManager data = m_FormEditor.GetDataManager();
            // These two values are set before the change handler is attached and before SetFee
            // runs. ShowValues reads m_Fee, which stays null until SetFee assigns it.
            data.SetIndividualValue("StartDate", new DateTime(2024, 1, 1));
            data.SetIndividualValue("Urgent", 1);
            data.IndividualDataProvider.IndividaulValueChangedEvent += delegate { ShowValues(); };
            SetFee(Program.CreateSampleFee());
        }

        private void SetFee(LPD_ExpressFee fee)
        {
            m_Fee = fee;
            // Each SetFee attaches a handler to the new entity. An earlier entity keeps its
            // handler, but ShowValues reads only m_Fee, so the label always shows the current
            // entity.
            m_Fee.x.ValueChanged += delegate { ShowValues(); };
            m_FormEditor.GetDataManager().SetEntity("ExpressFee", m_Fee);
            ShowValues();
        }

        /// <summary>
        /// 显示实体和私有变量的当前值，编辑控件时随之改变
        /// </summary>
        private void ShowValues()
        {
            FormEditorDataManager data = m_FormEditor.GetDataManager();
            // The {6:yyyy-MM-dd} format applies only while StartDate holds a DateTime. Urgent
            // prints as stored, which starts as 1 from the constructor.
            m_ValuesLabel.Text = string.Format("实体: 公司={0} 地区={1} 首重={2} 首重费用={3} 续重={4} 续重费用={5}\r\n私有变量: 生效日期={6:yyyy-MM-dd} 加急={7}",
                m_Fee.ExpressCompanyCode, m_Fee.AreaCodeList, m_Fee.BaseWeight, m_Fee.BaseFee, m_Fee.IncreaseWeight, m_Fee.IncreaseFee,
                data.GetIndividualValue("StartDate"), data.GetIndividualValue("Urgent"));
        }
    }

    /// <summary>
    /// 网格窗口:GridView按布局生成隐藏列、文本列、数字列和金额列，底部显示合计
    /// </summary>
    public class ExpressFeeGridForm : BaseLeopardForm
    {
        public ExpressFeeGridForm()
        {
            Text = "网格 - GridView";
            ClientSize = new Size(680, 300);
            StartPosition = FormStartPosition.CenterScreen;

            LeopardGridView grid = new LeopardGridView();
            grid.GridViewCode = Program.LayoutCode;
            grid.Dock = DockStyle.Fill;
            Controls.Add(grid);

            // The layout is opened before any data is set. On failure a message box appears and
            // the grid stays without data.
            LeopardReturn ret = grid.OpenGridView();
            if (ret.IsUnSuccess())
            {
                ret.ShowMessageBox();
                return;
            }

            // Column names are the LPD_ExpressFee fields used in CreateSampleFee, plus
            // ExpressFeeID. Each row's values are listed in column order.
            DataTable table = new DataTable();
            table.Columns.Add("ExpressFeeID", typeof(int));
            table.Columns.Add("ExpressCompanyCode", typeof(string));
            table.Columns.Add("AreaCodeList", typeof(string));
            table.Columns.Add("BaseWeight", typeof(double));
            table.Columns.Add("BaseFee", typeof(double));
            table.Columns.Add("IncreaseWeight", typeof(double));
            table.Columns.Add("IncreaseFee", typeof(double));
            table.Rows.Add(1, "SF", "310000,320000", 1, 12, 0.5, 2.5);
            table.Rows.Add(2, "YTO", "110000", 1, 8, 1, 4);
            table.Rows.Add(3, "EMS", "全国", 0.5, 1234.5, 0.5, 10.25);
            grid.DataSource = table;
        }
    }

    /// <summary>
    /// 导航窗体:两页，第一页填写快递公司，第二页确认
    /// </summary>
    public class ExpressFeeGuideForm : BaseGuideForm
    {
        public ExpressFeeGuideForm()
        {
            Text = "导航 - BaseGuideForm";
            StartPosition = FormStartPosition.CenterScreen;
            leopardFormHeader.TitleText = "新建快递费用";

            // The confirm page holds the company page so it can read that text box when it is
            // shown. Both pages are initialized with this form and added in order, and LoadForm
            // runs after all pages are added.
            CompanyPage first = new CompanyPage();
            ConfirmPage second = new ConfirmPage(first);
            first.InitForm(this);
            second.InitForm(this);
            AddPage(first);
            AddPage(second);
            LoadForm();
        }
    }

    /// <summary>
    /// 导航第一页:快递公司(为空时不能进入下一页)
    /// </summary>
    public class CompanyPage : BaseGuidePageControl
    {
        public TextBox CompanyTextBox;

        public CompanyPage()
        {
            m_PageCode = "CompanyPage";
            m_PageName = "快递公司";
            Label label = new Label();
            label.Text = "快递公司:";
            label.SetBounds(20, 24, 80, 20);
            CompanyTextBox = new TextBox();
            CompanyTextBox.Text = "SF";
            CompanyTextBox.SetBounds(100, 20, 200, 21);
            Controls.Add(label);
            Controls.Add(CompanyTextBox);
        }

        public override LeopardReturn OnPrepareHide(EGuidePageAction Action)
        {
            LeopardReturn ret = new LeopardReturn();
            // Only a forward move is blocked, and only when the text is empty or whitespace.
            // Moving back or any other action always passes.
            if (Action == EGuidePageAction.Forward && CompanyTextBox.Text.Trim().Length == 0)
                return ret.ReturnError("请填写快递公司");
            return ret.ReturnSuccess();
        }
    }

    /// <summary>
    /// 导航第二页:确认
    /// </summary>
    public class ConfirmPage : BaseGuidePageControl
    {
        private CompanyPage m_CompanyPage;
        private Label m_Label;

        public ConfirmPage(CompanyPage companyPage)
        {
            m_PageCode = "ConfirmPage";
            m_PageName = "确认";
            m_CompanyPage = companyPage;
            m_Label = new Label();
            m_Label.SetBounds(20, 24, 400, 20);
            Controls.Add(m_Label);
        }

        public override LeopardReturn OnPrepareShow(EGuidePageAction Action)
        {
            // The text is read each time the page is about to show, so going back and changing the
            // company updates the sentence.
            m_Label.Text = "将新建快递公司 " + m_CompanyPage.CompanyTextBox.Text + " 的费用，点击完成关闭。";
            return base.OnPrepareShow(Action);
        }
    }

    /// <summary>
    /// 地区选择器:列出几个地区，双击选择(表单中Selector的SelectorType)
    /// </summary>
    public class AreaSelector : BaseLeopardSelector
    {
        /// <summary>
        /// Each row holds a code and then a name. List items are added in row order, so a list
        /// index equals a row index.
        /// </summary>
        private static readonly string[,] Areas = { { "110000", "北京" }, { "310000", "上海" }, { "320000", "江苏" }, { "440000", "广东" } };
        private ListBox m_List;

        public AreaSelector()
        {
            lblTitle.Text = "选择地区";
            m_List = new ListBox();
            m_List.Dock = DockStyle.Fill;
            for (int i = 0; i < Areas.GetLength(0); i++) m_List.Items.Add(Areas[i, 1]);
            m_List.DoubleClick += new EventHandler(List_DoubleClick);
            pnlFrame.Controls.Add(m_List);
            m_List.BringToFront();
        }

        private void List_DoubleClick(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the double click happens with nothing selected.
            if (m_List.SelectedIndex < 0) return;
            // The value and the text are both set before AcceptSelect runs.
            SetData(ValueDataName, Areas[m_List.SelectedIndex, 0]);
            SetData(TextDataName, Areas[m_List.SelectedIndex, 1]);
            AcceptSelect();
        }

        public override bool SelectValue(object Value)
        {
            for (int i = 0; i < Areas.GetLength(0); i++)
            {
                // Value is compared as text, so the int 310000 and the string "310000" both match
                // that row. Convert.ToString(null) gives an empty string, which matches no row and
                // falls through to the base.
                if (Areas[i, 0] == Convert.ToString(Value))
                {
                    SetData(ValueDataName, Areas[i, 0]);
                    SetData(TextDataName, Areas[i, 1]);
                    m_IsSelected = true;
                    return true;
                }
            }
            return base.SelectValue(Value);
        }
    }
}
