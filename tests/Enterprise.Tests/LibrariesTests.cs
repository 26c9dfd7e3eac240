/*
 * Exercises the POS library's local SQLite databases, its SQL Server connection state, the
 * touch-screen item browser, power-cut logs, printer text layout and the mall order helpers.
 * TempDir, Db, Schema and P are small helpers: a private folder per test, an opened SqlLiteHelper,
 * a text dump of sqlite_master so two database states compare as strings, and parameter arrays
 * built from name/value pairs. Some tests work on their own temporary files. Others share item.db
 * and sale.db through LocalDb, together with the RetailGlobal and OriginalDBConnection statics, so
 * they depend on the assembly-wide switch that turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using dotNetPOS.Libraries.BLL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.DAL;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Utils;
using Xunit;

// 002 dotNetPOS.Libraries: the data jobs a POS program runs through RetailGlobal and the library's classes.
public class LibrariesTests
{
    /// <summary>
    /// The GUID in "N" format is 32 hex digits with no dashes, so every call gets a new folder. The
    /// caller deletes it with Directory.Delete(dir, true) once its connections are closed.
    /// </summary>
    static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "pos-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// The connection is opened here, so the test must call CloseConnection before it deletes the
    /// folder that holds the file.
    /// </summary>
    static SqlLiteHelper Db(string file)
    {
        var h = new SqlLiteHelper { ConnectionString = "Data Source=" + file };
        h.OpenConnection();
        return h;
    }

    /// <summary>
    /// Ordering by type and then name makes the text independent of the order in which objects were
    /// created. Including each object's create sql means any changed column or extra index shows up
    /// as a difference. For example, a table t gives "table t create table t(a int)" followed by a
    /// newline.
    /// </summary>
    static string Schema(SqlLiteHelper h)
    {
        string s = "";
        foreach (DataRow r in h.Query("select type, name, sql from sqlite_master order by type, name").Rows)
            s += r["type"] + " " + r["name"] + " " + r["sql"] + "\n";
        return s;
    }

    static SQLiteParameter[] P(params object[] nameValues)
    {
        var list = new List<SQLiteParameter>();
        for (int i = 0; i < nameValues.Length; i += 2) list.Add(new SQLiteParameter((string)nameValues[i], nameValues[i + 1]));
        return list.ToArray();
    }

    [Fact]
    public void RetailGlobalComesUpWithoutServer()
    {
        LocalDb.Ensure();
        // With no server settings, the defaults are expected: store "0001" and the printer name
        // "NONE".
        Assert.Equal("0001", RetailGlobal.StoreNo);
        Assert.Equal("NONE", RetailGlobal.PosPrinter.PrinterName);
        Assert.NotNull(RetailGlobal.PosDisplay);
        Assert.NotNull(RetailGlobal.PosCashBox);
        // No SQL Server is configured, so the shared connection starts offline.
        Assert.False(OriginalDBConnection.IsConnected);
        // The business object works on the local databases while offline.
        RetailGlobal.Bll.WriteSysLog("offline start");
        // Taking the highest flow_id reads the row written last. It is read through a second
        // connection opened by LocalDb.Sale.
        Assert.Equal("offline start", LocalDb.Sale.GetObjectSingle("select record_descrip from t_rm_log order by flow_id desc limit 1"));
    }

    [Fact]
    public void LocalDatabasesAreCreatedAndUpgradeIsIdempotent()
    {
        string dir = TempDir();
        string item = dir + "\\item.db", sale = dir + "\\sale.db";
        // The first pass works on files that do not exist yet, so each Create builds every table
        // and each Update then runs over fresh tables.
        var dal = new CreateLocalDBDal(item, sale);
        dal.CreateItemDb();
        dal.CreateSaleDb();
        dal.UpdateItemDb();
        dal.UpdateSaleDb();
        dal.CloseLocalDB();
        SqlLiteHelper itemDb = Db(item), saleDb = Db(sale);
        // count(*) comes back from SQLite as Int64, which is why the expected values are written
        // 23L and 10L.
        Assert.Equal(23L, itemDb.GetObjectSingle("select count(*) from sqlite_master where type = 'table'"));
        Assert.Equal(10L, saleDb.GetObjectSingle("select count(*) from sqlite_master where type = 'table'"));
        // Snapshot of both schemas after the first pass, for comparison with the second.
        string schema = Schema(itemDb) + Schema(saleDb);

        // A second Create and Update over the existing files must leave the schema text unchanged:
        // no table built twice, no column added again and no error.
        var again = new CreateLocalDBDal(item, sale);
        again.CreateItemDb();
        again.CreateSaleDb();
        again.UpdateItemDb();
        again.UpdateSaleDb();
        again.CloseLocalDB();
        Assert.Equal(schema, Schema(itemDb) + Schema(saleDb));

        // shift_no is text in both payment tables: leading zeros survive.
        saleDb.ExecuteSql("insert into t_cur_payflow(flow_id, shift_no) values (1, @s)", P("@s", "0012"));
        // A column with numeric affinity would store "0012" as the integer 12. Reading back "0012"
        // from both tables shows the text type.
        saleDb.ExecuteSql("insert into t_rm_payflow(flow_id, shift_no) values (1, @s)", P("@s", "0012"));
        Assert.Equal("0012", saleDb.GetObjectSingle("select shift_no from t_cur_payflow"));
        Assert.Equal("0012", saleDb.GetObjectSingle("select shift_no from t_rm_payflow"));
        // Both connections are closed first, so the files are no longer held when the folder is
        // removed.
        itemDb.CloseConnection();
        saleDb.CloseConnection();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SqlLiteTransactionRollsBackOnError()
    {
        string dir = TempDir();
        var db = Db(dir + "\\t.db");
        db.ExecuteSql("create table t(a int)");
        // The second statement names a table that does not exist, so ExecuteSqlTran throws after
        // the first insert has already run inside the transaction.
        Assert.ThrowsAny<Exception>(() => db.ExecuteSqlTran(new List<SqlLiteTranParam> {
            new SqlLiteTranParam("insert into t values (@a)", P("@a", 1)),
            new SqlLiteTranParam("insert into missing values (2)", null) }));
        // A count of 0 shows the first insert was rolled back together with the failing statement.
        Assert.Equal(0L, db.GetObjectSingle("select count(*) from t"));

        // When every statement succeeds, the call returns true and the rows are kept.
        Assert.True(db.ExecuteSqlTran(new List<SqlLiteTranParam> {
            new SqlLiteTranParam("insert into t values (@a)", P("@a", 1)),
            new SqlLiteTranParam("insert into t values (@a)", P("@a", 2)) }));
        // The inserted values 1 and 2 sum to 3, which SQLite also returns as Int64.
        Assert.Equal(3L, db.Query("select sum(a) s from t").Rows[0]["s"]);
        // Here IsExist is given a count query and reports true for a count of 1.
        Assert.True(db.IsExist("select count(*) from t where a = 2"));
        db.CloseConnection();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SqlServerConnectionStaysOfflineAndProbeKeepsTrying()
    {
        // Binding to port 0 lets the system pick a free port. Stopping the listener straight away
        // leaves a port that refuses connections.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        string port = ((IPEndPoint)l.LocalEndpoint).Port.ToString();
        l.Stop(); // nothing answers on this port

        // The call returns false because nothing answers, but LongConnectionString is still built,
        // using SQL Server's "host,port" form.
        Assert.False(OriginalDBConnection.CreateConnectionString("127.0.0.1", port, "pos", "sa", "pw", "melrolia"));
        Assert.False(OriginalDBConnection.IsConnected);
        Assert.Contains("Data Source=127.0.0.1," + port, OriginalDBConnection.LongConnectionString);

        // MinValue acts as a marker. The probe is expected to stamp DisconnectTime when it finds
        // the server gone.
        OriginalDBConnection.DisconnectTime = DateTime.MinValue;
        OriginalDBConnection.StartConnectServerTest();
        // Polls every 100 ms for at most 150 rounds, about 15 s, and leaves as soon as the stamp
        // appears.
        for (int i = 0; i < 150 && OriginalDBConnection.DisconnectTime == DateTime.MinValue; i++) Thread.Sleep(100);
        // The probe is stopped before the assertions, so it does not keep running after the test.
        OriginalDBConnection.StopConnectServerTest();
        Assert.NotEqual(DateTime.MinValue, OriginalDBConnection.DisconnectTime);
        Assert.False(OriginalDBConnection.IsConnected);

        // Going online fails while the server is unreachable. Going offline afterwards leaves
        // IsConnected false.
        Assert.False(OriginalDBConnection.Change2OnLine());
        OriginalDBConnection.Chang2OffLine();
        Assert.False(OriginalDBConnection.IsConnected);
    }

    [Fact]
    public void TouchScreenBrowserPagesItemsClassesAndMnemonics()
    {
        var item = LocalDb.Item;
        // The three tables are emptied in one call, so rows left from earlier runs in the shared
        // item.db cannot change the counts below.
        item.ExecuteSql("delete from t_bd_item_cls; delete from t_bd_item_info; delete from t_rm_spec_price");
        // Classes 10 and 20 have an empty parent. Class 1001 has 10 as its parent, and all three
        // items go into it.
        foreach (var c in new[] { new[] { "10", "食品", "" }, new[] { "20", "日用", "" }, new[] { "1001", "水果", "10" } })
            item.ExecuteSql("insert into t_bd_item_cls(item_clsno, item_clsname, item_flag, cls_parent) values (@no, @name, '0', @parent)",
                P("@no", c[0], "@name", c[1], "@parent", c[2]));
        foreach (var i in new[] { new object[] { "A1", "苹果", "PG", 5m }, new object[] { "A2", "香蕉", "XJ", 3.5m }, new object[] { "A3", "梨", "LI", 4m } })
            item.ExecuteSql("insert into t_bd_item_info(item_no, item_name, item_rem, item_clsno, sale_price) values (@no, @name, @rem, '1001', @price)",
                P("@no", i[0], "@name", i[1], "@rem", i[2], "@price", i[3]));
        // A promotion running now makes A1 the cheapest.
        item.ExecuteSql("insert into t_rm_spec_price(flow_no, item_no, spe_price, start_date, end_date) values (1, 'A1', 1.99, @s, @e)",
            P("@s", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), "@e", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss")));

        var bll = new TouchScreenItemBll();
        int count;
        // With page size 1, the count is 2: only classes 10 and 20 count as big classes, because
        // 1001 has a parent.
        DataTable big = bll.GetBigClsPage(1, 1, out count);
        Assert.Equal(2, count);
        Assert.Equal("10", big.Rows[0]["cls_big_no"]);
        // Page 2 of size 1 starts with class 20, so this call numbers its pages from 1.
        Assert.Equal("20", bll.GetBigClsPage(2, 1, out count).Rows[0]["cls_big_no"]);
        count = 0;
        // The child class of 10 comes back with its name in cls_rem, and count is set through the
        // ref argument.
        Assert.Equal("水果", bll.GetClsPage("10", 1, 10, ref count).Rows[0]["cls_rem"]);
        Assert.Equal(1, count);
        // A blank class number gives null rather than an empty table.
        Assert.Null(bll.GetClsPage(" ", 1, 10, ref count));

        // Asks for 2 rows starting at 0. The count still reports all 3 items in class 1001.
        DataTable page = bll.GetItemPage("00", "1001", 0, 2, ref count, true, false, false);
        Assert.Equal(3, count);
        Assert.Equal(2, page.Rows.Count);
        // A1 comes first because its promotion price of 1.99 applies.
        Assert.Equal("A1", page.Rows[0]["item_no"]);
        Assert.Equal(1.99m, Convert.ToDecimal(page.Rows[0]["unit_price"]));
        // Starting at 2 with size 2 skips A1 and A2, so A3 is the first row. The list form takes
        // several classes; class 20 holds no items.
        Assert.Equal("A3", bll.GetItemPage("00", new List<string> { "1001", "20" }, 2, 2, ref count, true, false, false).Rows[0]["item_no"]);

        DataTable all = bll.GetItemAllData("00", true, true, false);
        // By mnemonic the whole price (LI) comes first; the sale and promotion prices after it keep their fractions.
        Assert.Equal(new[] { 4m, 1.99m, 3.5m }, Array.ConvertAll(all.Select(), r => Convert.ToDecimal(r["unit_price"])));
        // Filters the table already loaded by its mnemonic. "PG" matches only A1.
        DataTable found = bll.GetItemAllByRem(all, "PG", 0, 10, ref count);
        Assert.Equal(1, count);
        Assert.Equal("苹果", found.Rows[0]["item_name"]);
        // A mnemonic with no match, called with the default paging, gives null.
        Assert.Null(bll.GetItemAllByRem(all, "ZZ"));
    }

    [Fact]
    public void PowerCutProtectionRestoresSaleAndPaymentLines()
    {
        var sale = new t_rm_saleflow { flow_id = 1, flow_no = "9920261214 0001", branch_no = "B01", item_no = "A1", posid = "99",
            sale_price = 2.5m, sale_qnty = 3, sale_money = 7.5m, sell_way = 'A', item_name = "苹果" };
        var pay = new t_rm_payflow { flow_id = 1, flow_no = "9920261214 0001", branch_no = "B01", pay_way = "RMB", sell_way = 'A',
            card_no = "", vip_no = "", coin_no = "RMB", coin_rate = 1, pay_amount = 7.5m, memo = "找零0", voucher_no = "", shift_no = "1",
            posid = "99", pay_name = "人民币" };
        // Writes one sale line and one payment line, as at a till that might lose power mid-sale.
        AbnormalDataProtection.WriteCurSaleFlowLog(new List<t_rm_saleflow> { sale });
        AbnormalDataProtection.WriteCurPayFlowLog(new List<t_rm_payflow> { pay });

        t_rm_saleflow s = AbnormalDataProtection.GetCurSaleFlowData()[0];
        t_rm_payflow p = AbnormalDataProtection.GetCurPayFlowData()[0];
        // The logs are deleted before the assertions, so a failed assertion cannot leave saved
        // lines behind for a later test or run.
        AbnormalDataProtection.DeleteCurFlowLog();
        // The quantity is expected as 3m: a boxed decimal never equals a boxed int, so the types
        // have to match for Assert.Equal.
        Assert.Equal(new object[] { "9920261214 0001", "B01", "A1", 2.5m, 3m, 7.5m, 'A', "苹果" },
            new object[] { s.flow_no, s.branch_no, s.item_no, s.sale_price, s.sale_qnty, s.sale_money, s.sell_way, s.item_name });
        Assert.Equal(new object[] { "B01", "RMB", 7.5m, "找零0", "人民币" },
            new object[] { p.branch_no, p.pay_way, p.pay_amount, p.memo, p.pay_name });
        // After the delete, reading gives an empty list, not null.
        Assert.Empty(AbnormalDataProtection.GetCurSaleFlowData());
    }

    [Fact]
    public void MessagesAndReceiptLinesAlignChineseToPrinterWidth()
    {
        // Message #0225 is a format template, and {0} takes the port name.
        Assert.Equal("钱箱端口COM3打不开!", string.Format(Language.GetString("#0225"), "COM3"));
        // An unknown key comes back as the key itself.
        Assert.Equal("#9999", Language.GetString("#9999"));

        // Each Chinese character counts as two columns: 合计 is 4 columns, the colon 1, and 6 spaces
        // fill the width to 11.
        Assert.Equal("合计:      ", new PrintString("合计:", 11, TextAlign.Left).PrtSrt);
        // Right alignment puts 5 spaces before the 5 characters to reach 10.
        Assert.Equal("     12.50", new PrintString("12.50", 10, TextAlign.Right).PrtSrt);
        // 苹果 takes 4 of 8 columns, and the 4 spaces left are split 2 on each side.
        Assert.Equal("  苹果  ", new PrintString("苹果", 8, TextAlign.Center).PrtSrt);
        // Cut at the width, never through a Chinese character.
        Assert.Equal("红富士 ", new PrintString("红富士苹果", 7).PrtSrt);
    }

    [Fact]
    public void WeChatMallBuildsUrlsAndOrderSqlOrRefusesWithoutShop()
    {
        // A fresh case-insensitive dictionary with no wx_shop_id entry.
        RetailGlobal.SysParm = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // Setting ShopID to null makes the next read work it out again from SysParm. With no entry
        // that gives "N", and later "S01".
        WxFunc.ShopID = null;
        Assert.Equal("N", WxFunc.ShopID);
        // No shop means no URL.
        Assert.Equal("", WxFunc.GetUrl("dwn_bill"));

        RetailGlobal.SysParm["wx_shop_id"] = "S01";
        WxFunc.ShopID = null;
        Assert.Equal("http://mall.example/SSashx/dataExchange.ashx?operation=downorderbills&shopid=S01&branchno=" + RetailGlobal.BranchNo,
            WxFunc.GetUrl("dwn_bill"));
        // An operation GetUrl does not know also gives an empty string.
        Assert.Equal("", WxFunc.GetUrl("unknown"));

        // Order W1 has two lines and W2 has one. The first line carries a name with an apostrophe
        // and a full address.
        var orders = new List<WxOrder> {
            new WxOrder { orderno = "W1", orderman = "O'Neil", dishno = "A1", dish_name = "苹果", dishprice = "2.5", ordernum = "2", operdate = "2026-12-14 10:00:00", provice = "请选择省份", city = "杭州", address = "路1号" },
            new WxOrder { orderno = "W1", dishno = "A2", dishprice = "3", ordernum = "1", operdate = "2026-12-14 10:00:00" },
            new WxOrder { orderno = "W2", dishno = "A3", dishprice = "4", ordernum = "1", operdate = "2026-12-14 11:00:00" } };
        // One script per distinct order number, so 2.
        List<string> sql = WxFunc.GetOrderInsertSql(orders);
        Assert.Equal(2, sql.Count);
        // Each script first checks sheet_no, so running it again does not add the order twice.
        Assert.StartsWith("if not exists(select 1 from t_wx_order_bill where sheet_no ='W1')", sql[0]);
        // The apostrophe in the name is doubled for SQL, and the values appear in the column order
        // shown.
        Assert.Contains("values ('W1','O''Neil','','A1',2.5,'2026-12-14 10:00:00',2,", sql[0]);
        // The joined address is city plus street. The province value given here is left out.
        Assert.Contains("'杭州路1号'", sql[0]);
        // Splitting on "insert into" gives one more part than there are matches, so W1's script
        // holds exactly two inserts.
        Assert.Equal(2, sql[0].Split(new[] { "insert into" }, StringSplitOptions.None).Length - 1);
        // Distinct order numbers, in the order they are first seen.
        Assert.Equal(new List<string> { "W1", "W2" }, WxFunc.GetorderSheetList(orders));
        // Resets the statics, so later tests get a null SysParm and a shop ID worked out again.
        RetailGlobal.SysParm = null;
        WxFunc.ShopID = null;
    }
}
