/*
 * Gives lazy access to one shared hub object whose properties return services for goods-type and
 * area conversion, their upkeep, and bill upload lists and details. The hub is built on the first
 * read of Instance, under a lock. Each property read builds a fresh service, so two reads never
 * return the same object.
 */
using SR.Common;
using fensaLio.Services;



namespace elteMex
{
 public   class HeBeiServices
    {
     /// <summary>
     /// Guards the null check and the construction, so two threads reading Instance at once cannot
     /// each build a hub.
     /// </summary>
     private static object singleLock = new object();
        private static HeBeiServices singleInstance = null;
        public static HeBeiServices Instance
        {
            // 为了线程安全，加锁创建
            get
            {
                lock (singleLock)
                {
                    if (singleInstance == null)
                    {
                        singleInstance = new HeBeiServices();
                    }
                }
                return singleInstance;
            }
        }

      /// <summary>
      /// 货物类型转换
      /// </summary>
      public HeBei_GoodsService HeBei_Goods
      {
            get
            {
                // A new object comes back on every get; keep it in a local if several calls must
                // share it.
                return new HeBei_GoodsService();
            }
      }

      /// <summary>
      /// 地区区划转换
      /// </summary>
       public HeBei_AreaService HeBei_Area
        {
            get
            {
                return new HeBei_AreaService();
            }
        }


      /// <summary>
      /// 河北货物类型维护
      /// </summary>
      public HeBei_GoodsDZService HeBei_GoodsDZ
        {

            get
            {
                return new HeBei_GoodsDZService() ;
            }
        
        }

      /// <summary>
      /// 河北地区区划维护
      /// </summary>
      public HeBei_AreaDZService HeBei_AreaDZ
       {

           get
           {
               return new HeBei_AreaDZService();
           }

       }

      /// <summary>
      /// 河北运单上传主服务类
      /// </summary>
      public HeBei_BillUploadListService HeBei_BillUploadList
      {
          get
          {
              return new HeBei_BillUploadListService();
          }
      }

      /// <summary>
      /// 河北运单上传明细类
      /// </summary>
      public HeBei_BillUploadDetailService HeBei_BillUploadDetail
      {
          get
          {
              return new HeBei_BillUploadDetailService();
          }
      }


    }
}
