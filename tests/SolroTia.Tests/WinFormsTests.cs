/*
 * These tests check how the Leopard WinForms controls compute their results, using only public and
 * overridable members. Open loads the shared Layout into a 400-wide FormEditor, and both the
 * grid-layout test and the data-binding test use it. Tests that parse or format numbers run inside
 * InvariantCulture, so the expected strings use "." for decimals and "," for thousands. The
 * guide-form test drives navigation through the Page and Guide subclasses declared below.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Leopard.Data;
using Leopard.WinForms.Base;
using Leopard.WinForms.Base.Input;
using Leopard.WinForms.FormEditor;
using Leopard.WinForms.GridView;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// Leopard WinForms 控件计算的规则：布局样式、数字和金额格式、导航页切换、数据绑定(需 xvfb-run)
    /// </summary>
    public class WinFormsTests
    {
        // 两列网格布局；Code 的数据项未写提供者类型(按私有变量)，Remark 自带编辑宽度
        const string Layout =
            "<FormEditor><Header/><DataSource/>" +
            "<Body LayoutStyle='Position:Grid;ColumnCount:2;LineHeight:30' EditorStyle='Left:60'>" +
            "<TextBox Name='Code' Header='编码'><DataBinding><DataItem DataBindingName='Default' DataType='String'/></DataBinding></TextBox>" +
            "<NumericBox Name='Price' Header='单价' DecimalLength='2'><DataBinding>" +
            "<DataItem DataBindingName='Default' DataProviderType='Individual' DataType='Double'/></DataBinding></NumericBox>" +
            "<TextBox Name='Remark' Header='备注' EditorStyle='Width:100;bad'/>" +
            "</Body></FormEditor>";

        /// <summary>
        /// Each call builds a new editor, so tests share no state. The 400 width is what the layout
        /// test expects the two-column grid to split into 200-wide columns. The assertion message
        /// carries the full return text, so a layout that fails to load shows why.
        /// </summary>
        static FormEditor Open()
        {
            FormEditor formEditor = new FormEditor();
            formEditor.Width = 400;
            LeopardReturn ret = formEditor.LoadFormEditor(Layout);
            Assert.True(ret.IsSuccess(), ret.GetFullReturnMessage());
            return formEditor;
        }

        /// <summary>
        /// The finally block restores the caller's culture even when an assertion inside the action
        /// throws. Without it, later tests on the same thread would keep the invariant culture.
        /// </summary>
        static void InvariantCulture(Action action)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try { action(); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void GridLayoutPutsEditorsInColumnsAndEditorStyleFallsBackToTheLayer()
        {
            // With ColumnCount 2 on a 400-wide editor, each column is 200 wide. Code takes cell
            // (row 1, column 1), Price takes cell (row 1, column 2), and Remark wraps to the next
            // row.
            FormEditorControlManager controls = Open().GetControlManager();
            FormEditorBaseEditorControl price = controls.GetEditorControl("Price");
            FormEditorBaseEditorControl remark = controls.GetEditorControl("Remark");

            Assert.Equal(200, price.OffsetLeft);           // 第 2 列
            Assert.Equal(0, price.OffsetTop);
            Assert.Equal(0, remark.OffsetLeft);            // 换到第 2 行第 1 列
            // The second row starts one LineHeight down, which is 30 in Layout.
            Assert.Equal(30, remark.OffsetTop);
            Assert.Equal(60, remark.EditorStyle.Left);     // 取 Body 的编辑样式
            Assert.Equal(100, remark.EditorStyle.Width);   // 自己的样式，坏段落被忽略
            // The expected width works out to 200 - 60 - 4 = 136.
            Assert.Equal(200 - 60 - 4, price.EditorStyle.Width); // 未设宽度时占满列的剩余宽度
        }

        [Fact]
        public void NumericInputRoundsToItsDecimalLength()
        {
            InvariantCulture(() =>
            {
                LeopardNumericInput input = new LeopardNumericInput();
                input.DecimalLength = 2;
                // With two decimals, 12.345 rounds up to 12.35, and the text is rewritten to match
                // the rounded value.
                input.InputText = "12.345";
                Assert.Equal("12.35", input.InputText);
                Assert.Equal(12.35m, input.GetValue());

                // Text that doesn't parse as a number clears the input, and the value then reads
                // as 0.
                input.InputText = "abc";
                Assert.Equal(string.Empty, input.InputText);
                Assert.Equal(0m, input.GetValue());

                input.DecimalLength = 0;
                // With zero decimals, -2.5 becomes -3, so a midpoint rounds away from zero rather
                // than to the even -2.
                input.InputText = "-2.5";
                Assert.Equal("-3", input.InputText);
            });
        }

        [Fact]
        public void NumericAndAmountColumnsFormatTheirCells()
        {
            InvariantCulture(() =>
            {
                DataGridViewNumericColumn numeric = new DataGridViewNumericColumn();
                numeric.DecimalLength = 1;
                DataGridViewAmountColumn amount = new DataGridViewAmountColumn();
                // The numeric column applies its one decimal without grouping, so 1234.56 becomes
                // 1234.6. The amount column, left at its defaults, shows two decimals with
                // thousands separators.
                Assert.Equal("1234.6", numeric.FormatValue(1234.56));
                Assert.Equal("1,234.56", amount.FormatValue(1234.555));
                Assert.Equal(string.Empty, amount.FormatValue(DBNull.Value));

                DataGridView grid = new DataGridView();
                grid.Columns.Add(numeric);
                grid.Columns.Add(amount);
                // The integers 2 and 1000 reach the cells unformatted. FormattedValue passes them
                // through each column's formatting.
                grid.Rows.Add(2, 1000);
                Assert.Equal("2.0", grid.Rows[0].Cells[0].FormattedValue);
                Assert.Equal("1,000.00", grid.Rows[0].Cells[1].FormattedValue);
            });
        }

        /// <summary>
        /// This page stands in for a real one. Returning an error from OnPrepareHide while Block is
        /// set is how it refuses to be left.
        /// </summary>
        class Page : BaseGuidePageControl
        {
            public bool Block;
            public Page(string code) { m_PageCode = code; m_PageName = code; }
            public override LeopardReturn OnPrepareHide(EGuidePageAction Action)
            {
                LeopardReturn ret = new LeopardReturn();
                return Block ? ret.ReturnError("不能离开") : ret.ReturnSuccess();
            }
        }

        /// <summary>
        /// This wrapper makes the base form's protected navigation methods callable from the test.
        /// </summary>
        class Guide : BaseGuideForm
        {
            public void Next() { OnNextPage(); }
            public void Back() { OnPreviousPage(); }
        }

        [Fact]
        public void GuideFormMovesOnlyWithinItsPagesAndWhenThePageLetsGo()
        {
            using (Guide guide = new Guide())
            {
                Page first = new Page("A");
                guide.AddPage(first);
                guide.AddPage(new Page("B"));
                guide.LoadForm();
                Assert.Equal(0, guide.CurrentPageIndex);

                first.Block = true;
                // The blocked page vetoes the move, so the index stays at 0.
                guide.Next();
                Assert.Equal(0, guide.CurrentPageIndex);

                first.Block = false;
                guide.Next();
                Assert.Equal(1, guide.CurrentPageIndex);
                // Next on the last page and the second Back on the first page both leave the index
                // unchanged, so it never goes past either end.
                guide.Next();
                Assert.Equal(1, guide.CurrentPageIndex);
                guide.Back();
                guide.Back();
                Assert.Equal(0, guide.CurrentPageIndex);
            }
        }

        [Fact]
        public void ReportFormReadsItsIconFromLeopard()
        {
            using (BaseReportForm report = new BaseReportForm())
                Assert.Equal(16, report.Icon.Width);
        }

        [Fact]
        public void DataBindingCarriesAValueBothWays()
        {
            InvariantCulture(() =>
            {
                FormEditor formEditor = Open();
                FormEditorDataManager data = formEditor.GetDataManager();
                FormEditorControlManager controls = formEditor.GetControlManager();
                FormEditorNumericBoxControl price = (FormEditorNumericBoxControl)controls.GetEditorControl("Price");

                data.SetIndividualValue("Price", 9.5);          // 数据 -> 控件，按小数位数显示
                Assert.Equal("9.50", price.GetText());
                data.SetIndividualValue("Code", "A01");
                Assert.Equal("A01", controls.GetEditorControlText("Code"));

                // Text written straight into the inner input is first rounded to two decimals,
                // giving 12.35. It then reaches the data as a Double, as the Price item declares.
                price.m_Editor.InputText = "12.345";            // 控件 -> 数据，按数据类型 Double 转换
                Assert.Equal(12.35, data.GetIndividualValue("Price"));
                controls.SetEditorControlText("Code", "B02");
                Assert.Equal("B02", data.GetIndividualValue("Code"));
            });
        }
    }
}
