using System.IO;
using System.Windows.Forms;
using dotNetPOS.Libraries.DAL;

// item.db and sale.db beside the program, where DalBase (RetailGlobal.Bll, TouchScreenItemBll) opens them: created
// (when missing or left empty) and upgraded by CreateLocalDBDal, as a POS program does at start. Call Ensure()
// before the first use of RetailGlobal.Bll; Item/Sale give a second connection to put rows in or read them back.
static class LocalDb
{
    static bool _made;

    public static string Dir { get { return Application.StartupPath; } }

    public static void Ensure()
    {
        if (_made) return;
        foreach (string f in new[] { "item.db", "sale.db" })
        {
            var fi = new FileInfo(Path.Combine(Dir, f));
            if (fi.Exists && fi.Length == 0) fi.Delete();
        }
        var dal = new CreateLocalDBDal(Path.Combine(Dir, "item.db"), Path.Combine(Dir, "sale.db"));
        dal.CreateItemDb();
        dal.UpdateItemDb();
        dal.CreateSaleDb();
        dal.UpdateSaleDb();
        dal.CloseLocalDB();
        _made = true;
    }

    public static SqlLiteHelper Item { get { return Open("item.db"); } }

    public static SqlLiteHelper Sale { get { return Open("sale.db"); } }

    static SqlLiteHelper Open(string file)
    {
        Ensure();
        var h = new SqlLiteHelper { ConnectionString = "Data Source=" + Path.Combine(Dir, file) };
        h.OpenConnection();
        return h;
    }
}
