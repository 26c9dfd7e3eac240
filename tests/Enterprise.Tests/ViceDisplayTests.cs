/*
 * Checks the customer display's 800x600 style: its fixed sizes, the text styles of the item grid
 * and total panel, and the font fallback. It also checks that the base display form can be shown.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using ViceDisplay;
using Xunit;

// The customer second screen of part 006: the 800x600 style and the base form.
public class ViceDisplayTests
{
    [Fact]
    public void Style800X600GivesItsSizesAndTextStyles()
    {
        var style = new PlStyle1607_800X600();
        Assert.Equal(245, style.PlLeftWidth);
        Assert.Equal(50, style.PlPay_dgvItems_Row_Height);
        Assert.Equal(35, style.PlPay_plTotal_Height);
        Assert.Equal(35, style.PlPay_plTitle_Height);
        Assert.Equal(Color.Gainsboro, style.RowSeparatorLineColor);

        TextStyle index = style.DgvItems_ItemIndex_Style;
        // Assert.Same shows the property returns the same TextStyle object each time.
        Assert.Same(index, style.DgvItems_ItemIndex_Style);
        Assert.Equal(30f, index.Width);
        Assert.False(index.IsPecent);
        Assert.Equal(TextAlign.Top, index.Align);
        Assert.Equal(9f, index.TextFont.Size);
        Assert.Equal(StringAlignment.Center, index.TextFormat.Alignment);

        // The two shares of the bottom row fill it; the quantity beside them is fixed.
        Assert.True(style.DgvItems_ItemPrice_Style.IsPecent && style.DgvItems_ItemAmt_Style.IsPecent);
        // The price and amount shares must add up to 1, compared to 3 decimal places.
        Assert.Equal(1f, style.DgvItems_ItemPrice_Style.Width + style.DgvItems_ItemAmt_Style.Width, 3);
        Assert.Equal(TextAlign.Bottom, style.DgvItems_ItemQty_Style.Align);

        TextStyle total = style.PlTotal_Amt_Style;
        Assert.Equal(TextAlign.Center, total.Align);
        Assert.True(total.TextFont.Bold);
        Assert.Equal(15.25f, total.TextFont.Size);
        // The brush is assumed to be a SolidBrush here; any other brush type would fail the cast.
        Assert.Equal(Color.Red, ((SolidBrush)total.FontBrush).Color);
        Assert.Equal(StringAlignment.Far, total.TextFormat.Alignment);
    }

    [Fact]
    public void FontNameFallsBackWhenTheFamilyIsNotInstalled()
    {
        // The expected font depends on this machine: 微软雅黑 if it is installed, otherwise 宋体.
        bool installed = new InstalledFontCollection().Families.Any(f => f.Name == "微软雅黑");
        var style = new PlStyle1607_800X600();
        string expected = installed ? "微软雅黑" : "宋体";
        Assert.Equal(expected, style.FontName);
        // The title's font is built from the same name.
        Assert.Equal(expected, style.PlPay_plTotal_Title_Style.TextFont.OriginalFontName);
    }

    [Fact]
    public void DisplayBaseFormOpens()
    {
        using (var form = new FrmDisplayBase())
        {
            form.Show();
            // DoEvents handles the pending messages, so the window is shown and its handle exists
            // before the assertion.
            Application.DoEvents();
            Assert.True(form.Visible && form.IsHandleCreated);
            form.Close();
        }
    }
}
