using System;
using System.Collections.Generic;

namespace slv3.models
{
    public class RFGroupSortSet
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int SortIndex { get; set; }
        /// <summary>
        /// Mac地址
        /// </summary>
        public string MacStr { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }
    }
    /// <summary>
    /// 总控绑定缓存记录
    /// </summary>
    public class BindDevice
    {
        /// <summary>
        /// 地址
        /// </summary>
        public string MacStr { get; set; }
        /// <summary>
        /// 索引 风扇序号0~9 6位 S120 - 100  S140 - 110
        /// </summary>
        public int iSort { get; set; }
        /// <summary>
        /// 绑定设备类型
        /// </summary>
        public DevTypes iType { get; set; }
    }
    #region 压包设置
    /// <summary>
    /// Holds paths only. Nothing here checks that they exist or are non-empty.
    /// </summary>
    public class InitSettings
    {
        /// <summary>
        /// 模板路径
        /// </summary>
        public string TemplatePath { get; set; }
        /// <summary>
        /// 主题路径
        /// </summary>
        public string ThemePath { get; set; }
        /// <summary>
        /// 模组部件
        /// </summary>
        public string ModularsPath { get; set; }
        /// <summary>
        /// ffmpeg
        /// </summary>
        public string FFMPEGPath { get; set; }
        /// <summary>
        /// 动图
        /// </summary>
        public string GifPath { get; set; }
        /// <summary>
        /// 视频
        /// </summary>
        public string VideoPath { get; set; }
        /// <summary>
        /// 缓存文件
        /// </summary>
        public string TempPath { get; set; }
        /// <summary>
        /// 背景图片
        /// </summary>
        public string BgPath { get; set; }
        /// <summary>
        /// 固件压缩包保存路径
        /// </summary>
        public string FWPath { get; set; }
    }
    #endregion

    /// <summary>
    /// 传感器视频信息类别
    /// </summary>
    [Serializable]
    public class SensorVideoInfo
    {
        public int TotalFrame { get; set; }
        public int FrameRate { get; set; }
        /// <summary>
        /// Frame bytes keyed by frame index. Nothing here ties TotalFrame to the number of entries.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, byte[]> ImgLst { get; set; } = new System.Collections.Generic.Dictionary<int, byte[]>();
        public StyleTypes styleType { get; set; }
        public SenSorTypes SenSorType { get; set; }
        /// <summary>
        /// Decodes a new Bitmap from the stored bytes, which the caller owns and must dispose.
        /// Returns null when ImgLst is null or the index has no entry.
        /// </summary>
        public System.Drawing.Bitmap GetImgByIndex(int index)
        {
            if (ImgLst != null && ImgLst.ContainsKey(index))
            {
                byte[] buff = ImgLst[index];
                // GDI+ reads the stream for as long as the bitmap lives, so it stays open; a
                // MemoryStream over the stored bytes holds nothing that needs closing.
                return new System.Drawing.Bitmap(new System.IO.MemoryStream(buff));
            }
            else return null;
        }
        public SensorColors SensorColor { get; set; }
    }
}
