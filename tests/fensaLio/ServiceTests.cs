/*
 * Tests the fensaLio services directly on a fresh database with the shared catalogue. Filter
 * strings are appended to each service's SQL, so they use its table aliases such as t1, t3 and t4.
 * The tests cover upload lists, detail queries joined to mappings and batches, monthly stock,
 * saving and cancelling upload records, pinyin initials, and the area and goods catalogues and
 * mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElreNex.Common.Data;
using fensaLio.Models;
using fensaLio.Services;
using Xunit;
using static Tests.fensaLio.Bills;

namespace Tests.fensaLio
{
    public class ServiceTests
    {
        /// <summary>
        /// Keeps only bills whose joined upload file name (t3) is empty, which means bills not yet
        /// uploaded.
        /// </summary>
        private const string NotUploaded = " and case when isnull(t3.文件名,'')='' then '' else '已上传' end=''";
        /// <summary>
        /// Selects today's posted bills with in-type business codes outside excluded warehouses.
        /// Other tests swap the code list for out and stocktaking codes.
        /// </summary>
        private static readonly string InWhere = " and t1.RiQi>='" + Today + "' and t1.RiQi <='" + Today + "' and t1.JiZhangBZ=2 and t1.YeWuBM in ('010101','010102','030101') and isnull(t4.ShiFouCS,0)=0";

        public ServiceTests()
        {
            FreshDatabase();
            Catalogue();
        }

        [Fact]
        public void UploadListsFilterByStateWarehouseAndBusinessCode()
        {
            // RK002 is left out by warehouse W2, and CK001 and PD001 by business code. RK003 has a
            // record, so it shows as uploaded.
            Bill("RK001", "010101", "W1", "C1");
            Bill("RK002", "010101", "W2", "C1");
            Bill("RK003", "010102", "W1", "C1");
            Bill("CK001", "020201", "W1", null);
            Bill("PD001", "030401", "W1", null);
            Row("HeBei_BillUploadList", "单号", "RK003", "文件名", "k_in_1.xml");
            var service = new HeBei_BillUploadListService();

            List<HeBei_BillUploadList> all = service.GetInList(InWhere);
            Assert.Equal(new[] { "RK001", "RK003" }, all.Select(b => b.单号).OrderBy(d => d));
            Assert.Equal("已上传", all.Single(b => b.单号 == "RK003").上传状态);
            HeBei_BillUploadList pending = service.GetInList(InWhere + NotUploaded).Single();
            Assert.Equal("RK001", pending.单号);
            Assert.Equal("", pending.上传状态);
            // The supplier area comes from customer C1's area mapping.
            Assert.Equal("130100", pending.供货商区域编码);
            Assert.Equal("in", pending.消息类型);

            Assert.Equal("out", service.GetOutList(InWhere.Replace("'010101','010102','030101'", "'020201','020202','030201'")).Single().消息类型);
            Assert.Equal("PD001", service.GetPDList(InWhere.Replace("'010101','010102','030101'", "'030401','030402'")).Single().单号);
        }

        [Fact]
        public void DetailListsJoinTheMappingsAndBatches()
        {
            var service = new HeBei_BillUploadDetailService();
            Row("Bill_IntoWarehouseDetail", "DanHao", "RK001", "HangHao", 1, "ShangPinBM", "G1", "TongYongMC", "阿莫西林胶囊", "GuiGe", "0.25g*24粒", "DanWei", "盒", "PiHao", "B001", "YouXiaoQ", "2027-06", "ShuLiang", 5);
            Bill("RK001", "010101", "W1", "C1");
            HeBei_BillUploadDetail in1 = service.GetIn1DetailList(" and t1.DanHao='RK001'", 1).Single();
            // The second argument comes back as the text 入出库类型, so 1 gives "1" and 4 gives "4".
            Assert.Equal(new object[] { "K0001", 1, "130100", "1", "西药", 5m }, new object[] { in1.中心品种编码, in1.行号, in1.客户区域编码, in1.入出库类型, in1.类型, Convert.ToDecimal(in1.数量) });
            Assert.Equal("4", service.GetIn1DetailList(" and t1.DanHao='RK001'", 4).Single().入出库类型);

            Row("Bill_OutWarehouseDetail", "DanHao", "CK001", "HangHao", 1, "RuKuID", "R1", "ShuLiang", 2, "ShiFouSFDJ", 1);
            Row("Bill_OutWarehouseDetail", "DanHao", "CK001", "HangHao", 2, "RuKuID", "R2", "ShuLiang", 1, "ShiFouSFDJ", 0);
            Row("Bill_OutWarehouseIdCard", "DanHao", "CK001", "HangHao", 1, "ShenFenZH", "130102199001011234");
            Row("Bill_OutWarehouseIdCard", "DanHao", "CK001", "HangHao", 2, "ShenFenZH", "130102199001015678");
            HeBei_BillUploadDetail in2 = service.GetIn2DetailList(" and t1.DanHao='CK001'").First();
            // The customer name comes from batch R1's supplier, and the line's batch number is
            // B001.
            Assert.Equal(new[] { "客户C1", "130100", "2", "B001" }, new[] { in2.客户名称, in2.客户区域编码, in2.入出库类型, in2.生产批号 });
            List<HeBei_BillUploadDetail> out1 = service.GetOut1DetailList(" and t1.DanHao='CK001'", 2).OrderBy(d => d.行号).ToList();
            Assert.Equal(new[] { "130102199001011234", "0" }, out1.Select(d => d.统一社会信用代码));
            Assert.Null(out1[1].中心品种编码);

            Row("Bill_PanDianDetail", "DanHao", "PD001", "HangHao", 1, "RuKuID", "R1", "ShuLiang", 2);
            Row("Bill_PanDianDetail", "DanHao", "PD001", "HangHao", 2, "RuKuID", "R2", "ShuLiang", -3);
            // Stocktaking quantities keep their sign.
            Assert.Equal(new[] { 2m, -3m }, service.GetPD1DetailList(" and t1.DanHao='PD001'").OrderBy(d => d.行号).Select(d => Convert.ToDecimal(d.数量)));
        }

        [Fact]
        public void StockSumsThisMonthAndDropsZero()
        {
            string lastMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
            Row("Bill_StockList", "RiQi", Today, "JiGouBM", "01", "BenFangCK", "W1", "RuKuID", "R1", "RuKuSL", 10, "ChuKuSL", 4);
            Row("Bill_StockList", "RiQi", Today, "JiGouBM", "01", "BenFangCK", "W1", "RuKuID", "R1", "RuKuSL", 0, "ChuKuSL", 1);
            Row("Bill_StockList", "RiQi", lastMonth, "JiGouBM", "01", "BenFangCK", "W1", "RuKuID", "R1", "RuKuSL", 100, "ChuKuSL", 0);
            Row("Bill_StockList", "RiQi", Today, "JiGouBM", "01", "BenFangCK", "W1", "RuKuID", "R2", "RuKuSL", 3, "ChuKuSL", 3);
            Row("Bill_StockList", "RiQi", Today, "JiGouBM", "01", "BenFangCK", "W2", "RuKuID", "R1", "RuKuSL", 7, "ChuKuSL", 0);

            // For W1 and batch R1 this month: (10 - 4) + (0 - 1) = 5. Last month's 100 is left
            // out. R2 nets to zero and is dropped, and W2 is excluded by the filter.
            HeBei_BillUploadDetail stock = new HeBei_BillUploadDetailService().GetGoodsStockList(" and isnull(t4.ShiFouCS,0)=0").Single();
            Assert.Equal(5m, Convert.ToDecimal(stock.数量));
            Assert.Equal(new[] { "K0001", "G1", "B001", "盒" }, new[] { stock.中心品种编码, stock.商品编码, stock.生产批号, stock.计量单位 });
        }

        [Fact]
        public void UploadRecordIsSavedWholeOrNotAtAll()
        {
            var list = new HeBei_BillUploadListService();
            var detail = new HeBei_BillUploadDetailService();
            var lines = new List<HeBei_BillUploadDetail>
            {
                new HeBei_BillUploadDetail { 行号 = 1, 中心品种编码 = "K0001", 数量 = "5" },
                new HeBei_BillUploadDetail { 行号 = 2, 中心品种编码 = "K0002", 数量 = "1" }
            };
            list.Insert(new HeBei_BillUploadList { 单号 = "RK001", 日期 = Today, 文件名 = "k_in_1.xml", 消息类型 = "in" }, lines);
            HeBei_BillUploadList saved = list.GetList(" and 单号='RK001'").Single();
            // The creator fields are filled from BaseParams, not from the object passed in.
            Assert.Equal(new[] { "k_in_1.xml", "U01", "测试员" }, new[] { saved.文件名, saved.创建人编码, saved.创建人 });
            Assert.Equal(2, detail.GetList(" and 单号='RK001' and 文件名='k_in_1.xml'").Count);

            // Returns 3 affected rows: one record and its two details.
            Assert.Equal(3, list.InsertCancel("RK001"));
            Assert.Empty(list.GetList(""));
            Assert.Empty(detail.GetList(""));

            // With the detail table gone the save throws, and no list row remains either.
            DbHelper.Instance.ExecuteNonQuery("drop table HeBei_BillUploadDetail");
            Assert.ThrowsAny<Exception>(() => list.Insert(new HeBei_BillUploadList { 单号 = "RK002" }, lines));
            Assert.Empty(list.GetList(""));
        }

        [Fact]
        public void PinyinInitialsCoverBothGB2312Levels()
        {
            // Initials are upper case, and the names include rarer characters as well as common
            // ones.
            Assert.Equal(new[] { "HBS", "ZZS", "GCQ", "JXX", "HHS", "LX" },
                new[] { "河北省", "涿州市", "藁城区", "井陉县", "黄骅市", "蠡县" }.Select(SR.Common.Common.GetPym));
        }

        [Fact]
        public void AreaCatalogue()
        {
            var service = new HeBei_AreaService();
            // The second batch skips the duplicate 130000 but still inserts 130100. 拼音码 is taken
            // from the full name, as in HBSSJZS for 河北省石家庄市.
            service.InsertList(new List<HeBei_Area> { new HeBei_Area { 区域编码 = "130000", 区域名称 = "河北", 区域全称 = "河北省" } });
            service.InsertList(new List<HeBei_Area>
            {
                new HeBei_Area { 区域编码 = "130000", 区域名称 = "重复", 区域全称 = "重复" },
                new HeBei_Area { 区域编码 = "130100", 区域名称 = "石家庄", 区域全称 = "河北省石家庄市" }
            });
            List<HeBei_Area> areas = service.GetList(" order by 区域编码");
            Assert.Equal(new[] { "河北省", "河北省石家庄市" }, areas.Select(a => a.区域全称));
            Assert.Equal(new[] { "HBS", "HBSSJZS" }, areas.Select(a => a.拼音码));

            service.Insert(new HeBei_Area { Id = 9, 区域编码 = "130200", 区域名称 = "唐山" });
            HeBei_Area tangshan = service.GetObject(" and 区域编码='130200'");
            tangshan.区域名称 = "唐山市";
            service.Update(tangshan, " and 区域编码='130200'");
            // The Id given on insert survives the update.
            Assert.Equal(9, service.GetObject(" and 区域名称='唐山市'").Id);
            service.Delete(" and 区域编码='130200'");
            Assert.Null(service.GetObject(" and 区域编码='130200'"));

            // The overloads that take a connection string query another database. area2.db is
            // deleted first so its table can be created again.
            string other = "Data Source=area2.db;Initial Catalog=area2";
            System.IO.File.Delete("area2.db");
            DbHelper.Instance.ExecuteNonQuery(new ElreNex.Common.Data.Entity.Connection { ConnectionString = other, ProviderName = TestDb.Provider },
                "create table HeBei_Area (Id int, 区域编码 nvarchar(50), 区域全称 nvarchar(200)); insert into HeBei_Area values (1, '139000', '别库')", false);
            Assert.Equal("别库", service.GetObject(other, " and Id=1").区域全称);
            Assert.Single(service.GetList(other, ""));
        }

        [Fact]
        public void AreaMapping()
        {
            var service = new HeBei_AreaDZService();
            Row("Base_Customer", "Code", "C2", "Name", "唐山药店", "LiuTongM", "91130200X");
            service.Insert(new HeBei_AreaDZ { 区域编码 = "130200", 客户编码 = "C2", 统一社会信用代码 = "91130200X" });
            HeBei_AreaDZ mapped = service.GetDetailList(" and t1.客户编码='C2'").Single();
            Assert.Equal("唐山药店", mapped.客户名称);

            mapped.区域编码 = "130203";
            service.Update(mapped, " and 客户编码='C2'");
            Assert.Equal("130203", service.GetObject(" and 客户编码='C2'").区域编码);
            // Customers C1 and C2 are both listed, ordered by code.
            Assert.Equal(new[] { "C1", "C2" }, service.GetCustomerList(" order by t2.Code").Select(c => c.客户编码));

            service.Delete(" and 客户编码='C2'");
            Assert.Equal("C1", service.GetList("").Single().客户编码);
        }

        [Fact]
        public void GoodsCatalogue()
        {
            var service = new HeBei_GoodsService();
            service.InsertList(new List<HeBei_Goods>
            {
                new HeBei_Goods { 序号 = 1, 中心品种编码 = "K0001", 药品通用名称 = "阿莫西林胶囊", 生产企业 = "O'Neil 制药" },
                new HeBei_Goods { 序号 = 2, 中心品种编码 = "K0002", 药品通用名称 = "板蓝根颗粒" }
            });
            // The duplicate K0001 is skipped, while the apostrophe in 生产企业 and the given 序号 are
            // stored intact.
            service.InsertList(new List<HeBei_Goods> { new HeBei_Goods { 序号 = 3, 中心品种编码 = "K0001", 药品通用名称 = "重复" } });
            List<HeBei_Goods> goods = service.GetList(" order by 序号");
            Assert.Equal(new[] { "阿莫西林胶囊", "板蓝根颗粒" }, goods.Select(g => g.药品通用名称));
            Assert.Equal("O'Neil 制药", goods[0].生产企业);
            Assert.Equal(1, goods[0].序号);
            Assert.Equal(2, service.GetGoodsList("").Count);

            service.Insert(new HeBei_Goods { Id = 7, 中心品种编码 = "K0003", 药品通用名称 = "维生素C" });
            HeBei_Goods vc = service.GetObject(" and 中心品种编码='K0003'");
            vc.规格 = "0.1g";
            service.Update(vc, " and 中心品种编码='K0003'");
            Assert.Equal("0.1g", service.GetObject(" and Id=7").规格);
            service.Delete(" and 中心品种编码='K0003'");
            Assert.Equal(2, service.GetList("").Count);
        }

        [Fact]
        public void GoodsMapping()
        {
            var service = new HeBei_GoodsDZService();
            service.Insert(new HeBei_GoodsDZ { 中心品种编码 = "K0002", 商品编码 = "G2" });
            HeBei_GoodsDZ mapped = service.GetDetailList(" and t1.商品编码='G2'").Single();
            // 通用名称 is joined from goods G2 in the catalogue.
            Assert.Equal("板蓝根", mapped.通用名称);

            mapped.中心品种编码 = "K0009";
            service.Update(mapped, " and 商品编码='G2'");
            Assert.Equal("K0009", service.GetObject(" and 商品编码='G2'").中心品种编码);
            service.Delete(" and 商品编码='G2'");
            // After the delete, only the catalogue's G1 mapping remains.
            Assert.Equal("G1", service.GetList("").Single().商品编码);
        }
    }
}
