/*
 * Shared setup for the test classes, imported through `using static`. It builds a fresh database
 * from schema.sql, offers a parameterised insert for any table, writes posted bill headers and
 * fills a fixed catalogue. Tests call FreshDatabase and then Catalogue before inserting bills.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using ElreNex.Common.Data;
using SR.Common;

namespace Tests.fensaLio
{
    /// <summary>A fresh database from the shipped schema, and bills of the pharmacy system inserted with parameters.</summary>
    public static class Bills
    {
        /// <summary>
        /// Dates are stored and filtered as yyyy-MM-dd text, and this value is taken once when the
        /// class loads.
        /// </summary>
        public static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        public static void FreshDatabase()
        {
            TestDb.Fresh("fensaLio.db", File.ReadAllText("schema.sql"));
            // These become the creator code and name on saved upload records.
            BaseParams.UserCode = "U01";
            BaseParams.Name = "测试员";
        }

        /// <summary>Row("Table", "Column", value, "Column", value, ...)</summary>
        public static void Row(string table, params object[] pairs)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(TestDb.Provider);
            // Arguments alternate column name and value. Integer division drops a trailing
            // unpaired element, so five arguments give two columns.
            var names = Enumerable.Range(0, pairs.Length / 2).Select(i => (string)pairs[2 * i]).ToArray();
            var values = Enumerable.Range(0, pairs.Length / 2).Select(i =>
            {
                DbParameter p = factory.CreateParameter();
                // Values are bound as @p0, @p1 and so on, while table and column names are written
                // into the SQL text.
                p.ParameterName = "@p" + i;
                p.Value = pairs[2 * i + 1];
                return p;
            }).ToArray();
            DbHelper.Instance.ExecuteNonQuery("insert into " + table + "(" + string.Join(",", names) + ") values (" + string.Join(",", values.Select(v => v.ParameterName)) + ")", false, values);
        }

        public static void Bill(string danHao, string yeWuBM, string warehouse, string customer)
        {
            // JiZhangBZ 2 is the posted state the upload filters require. A null customer leaves
            // both customer code and name null.
            Row("Bill_IntoOutWarehouse", "DanHao", danHao, "RiQi", Today, "YeWuBM", yeWuBM, "YeWuLX", "业务" + yeWuBM, "KeHuBM", customer, "KeHuMC", customer == null ? null : "客户" + customer,
                "BenFangCK", warehouse, "JiZhangBZ", 2, "ZhiDanR", "张三", "ZhiDanSJ", Today + " 08:00:00", "JiZhangR", "李四", "JiZhangSJ", Today + " 09:00:00");
        }

        /// <summary>Warehouses W1 (counted) and W2 (ShiFouCS=1), customer C1 mapped to area 130100, goods G1 mapped to K0001 and G2 not mapped, batches R1 (G1) and R2 (G2).</summary>
        public static void Catalogue()
        {
            // ShiFouCS 1 marks W2 as a warehouse the upload filters exclude.
            Row("Base_Warehouse", "Code", "W1", "ShiFouCS", 0);
            Row("Base_Warehouse", "Code", "W2", "ShiFouCS", 1);
            Row("Base_Customer", "Code", "C1", "Name", "石家庄大药房", "LiuTongM", "91130100MA0000001X", "CreateUserName", "管理员", "CreateTime", Today);
            Row("HeBei_AreaDZ", "区域编码", "130100", "客户编码", "C1", "统一社会信用代码", "91130100MA0000001X");
            Row("Base_Goods", "Code", "G1", "TongYongMC", "阿莫西林胶囊", "YaoPinLB", "西药", "GuiGe", "0.25g*24粒", "JiXing", "胶囊剂");
            Row("Base_Goods", "Code", "G2", "TongYongMC", "板蓝根", "YaoPinLB", "中药饮片", "GuiGe", "500g");
            Row("HeBei_GoodsDZ", "中心品种编码", "K0001", "商品编码", "G1");
            Row("Bill_IntoWarehouseID", "RuKuID", "R1", "ShangPinBM", "G1", "TongYongMC", "阿莫西林胶囊", "GuiGe", "0.25g*24粒", "DanWei", "盒", "PiHao", "B001", "YouXiaoQ", "2027-06", "GongHuoDWBM", "C1", "GongHuoDWMC", "客户C1");
            Row("Bill_IntoWarehouseID", "RuKuID", "R2", "ShangPinBM", "G2", "TongYongMC", "板蓝根", "GuiGe", "500g", "DanWei", "袋", "PiHao", "B002", "ShengChanRQ", "2026-01-01");
        }
    }
}
