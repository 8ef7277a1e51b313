-- fensaLio: the tables that the HeBei services read and write (T-SQL; runs on SQL Server and on the stand-in).
-- Bill_* and Base_* are tables of the pharmacy system itself, in the plainest form the queries need.

create table Base_Warehouse (Code nvarchar(50) primary key, Name nvarchar(100), ShiFouCS int);
create table Base_Customer (Code nvarchar(50) primary key, Name nvarchar(200), LiuTongM nvarchar(50), CreateUserName nvarchar(50), CreateTime nvarchar(20));
create table Base_Goods (Code nvarchar(50) primary key, TongYongMC nvarchar(200), YaoPinLB nvarchar(50), JiXing nvarchar(50), GuiGe nvarchar(100), ShengChanCS nvarchar(200), PiZhunWH nvarchar(100), PinYinM nvarchar(50), CreateUserName nvarchar(50), CreateTime nvarchar(20));

create table Bill_IntoOutWarehouse (DanHao nvarchar(50) primary key, RiQi nvarchar(20), YeWuBM nvarchar(20), YeWuLX nvarchar(50), KeHuBM nvarchar(50), KeHuMC nvarchar(200), BenFangCK nvarchar(50), JiZhangBZ int, ZhiDanR nvarchar(50), ZhiDanSJ nvarchar(20), JiZhangR nvarchar(50), JiZhangSJ nvarchar(20));
create table Bill_IntoWarehouseDetail (DanHao nvarchar(50) not null, HangHao int not null, ShangPinBM nvarchar(50), TongYongMC nvarchar(200), GuiGe nvarchar(100), DanWei nvarchar(20), PiHao nvarchar(50), ShengChanRQ nvarchar(20), YouXiaoQ nvarchar(20), ShuLiang decimal(18,4), primary key (DanHao, HangHao));
create table Bill_IntoWarehouseID (RuKuID nvarchar(50) primary key, ShangPinBM nvarchar(50), TongYongMC nvarchar(200), GuiGe nvarchar(100), DanWei nvarchar(20), PiHao nvarchar(50), ShengChanRQ nvarchar(20), YouXiaoQ nvarchar(20), GongHuoDWBM nvarchar(50), GongHuoDWMC nvarchar(200));
create table Bill_OutWarehouseDetail (DanHao nvarchar(50) not null, HangHao int not null, RiQi nvarchar(20), RuKuID nvarchar(50), ShengChanRQ nvarchar(20), ShuLiang decimal(18,4), ShiFouSFDJ int, primary key (DanHao, HangHao));
create table Bill_OutWarehouseIdCard (DanHao nvarchar(50) not null, HangHao int not null, ShenFenZH nvarchar(30), primary key (DanHao, HangHao));
create table Bill_PanDianDetail (DanHao nvarchar(50) not null, HangHao int not null, RiQi nvarchar(20), RuKuID nvarchar(50), ShengChanRQ nvarchar(20), ShuLiang decimal(18,4), primary key (DanHao, HangHao));
create table Bill_StockList (Id int identity(1,1) primary key, RiQi nvarchar(20), JiGouBM nvarchar(50), BenFangCK nvarchar(50), RuKuID nvarchar(50), RuKuSL decimal(18,4), ChuKuSL decimal(18,4));

create table HeBei_Area (Id int not null default 0, 区域编码 nvarchar(50), 区域名称 nvarchar(100), 区域全称 nvarchar(200), 拼音码 nvarchar(50), 创建人编码 nvarchar(50), 创建人 nvarchar(50), 创建时间 nvarchar(20));
create table HeBei_AreaDZ (Id int not null default 0, 区域编码 nvarchar(50), 客户编码 nvarchar(50), 统一社会信用代码 nvarchar(50), 创建人编码 nvarchar(50), 创建人 nvarchar(50), 创建时间 nvarchar(20));
create table HeBei_Goods (Id int not null default 0, 序号 int, 中心品种编码 nvarchar(50), 药品通用名称 nvarchar(200), 英文名称 nvarchar(200), 商品名称 nvarchar(200), 商品英文名称 nvarchar(200), 产品类别 nvarchar(50), 剂型 nvarchar(50), 规格 nvarchar(100), 生产企业 nvarchar(200), 批准文号 nvarchar(100), 批准日期 nvarchar(20), 药品本位码 nvarchar(50), 创建人编码 nvarchar(50), 创建人 nvarchar(50), 创建时间 nvarchar(20));
create table HeBei_GoodsDZ (Id int not null default 0, 中心品种编码 nvarchar(50), 商品编码 nvarchar(50), 创建人编码 nvarchar(50), 创建人 nvarchar(50), 创建时间 nvarchar(20));
create table HeBei_BillUploadList (Id int identity(1,1) primary key, 单号 nvarchar(50) not null, 日期 nvarchar(20), 业务编码 nvarchar(20), 业务类型 nvarchar(50), 版本 nvarchar(20), 消息ID nvarchar(50), 文件名 nvarchar(200), 消息类型 nvarchar(20), 单位编号 nvarchar(50), 生成时间 nvarchar(20), 接受Id nvarchar(50), 消息类型2 nvarchar(20), 单位名称 nvarchar(200), 创建人编码 nvarchar(50), 创建人 nvarchar(50), 创建时间 nvarchar(20));
create table HeBei_BillUploadDetail (Id int identity(1,1) primary key, 单号 nvarchar(50) not null, 日期 nvarchar(20), 行号 int, 文件名 nvarchar(200), 中心品种编码 nvarchar(50), 生产批号 nvarchar(50), 有效期限 nvarchar(20), 包装规格 nvarchar(100), 计量单位 nvarchar(20), 数量 decimal(18,4), 时间 nvarchar(20), 统一社会信用代码 nvarchar(50), 客户名称 nvarchar(200), 客户区域编码 nvarchar(50), 入出库类型 nvarchar(10), 药品条形码 nvarchar(50), 创建人编码 nvarchar(50), 创建人 nvarchar(50), 创建时间 nvarchar(20));
