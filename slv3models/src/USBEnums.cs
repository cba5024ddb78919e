namespace slv3.models
{
    #region USB相关
    /// <summary>
    /// USB连接状态
    /// </summary>
    public enum USBStatus
    {
        /// <summary>
        /// UP is 0, so a device whose Status was never set reads as UP.
        /// </summary>
        UP=0,
        /// <summary>
        /// 还可以连接 但是启动图片不是hex  或不是jpg
        /// </summary>
        DOWN=1,
        /// <summary>
        /// down机或拔出 但是移除连接
        /// </summary>
        REMOVED=2,
    }

    /// <summary>
    /// None is 0x08, not 0. That means default(ErrorCodes), and any ErrorCode left unset, is
    /// DeviceDown.
    /// </summary>
    public enum ErrorCodes
    {
        DeviceDown = 0x00,
        BindOther = 0x01,
        Binded = 0x02,
        BindNumOver = 0x03,
        FanBindNumOver = 0x04,
        StrimmerBindNumOver = 0x05,
        H2BindNumOver=0x06,
        UNKnow = 0x07,
        None = 0x08
    }
    public enum MasterUpdateTypes
    {
        TX = 0,
        RX = 1
    }
    /// <summary>
    /// TypeErr is 0, so an unset status reads as TypeErr rather than as success or failure.
    /// </summary>
    public enum OPStatus
    {
        TypeErr = 0,
        FileInUse = 1,
        Success = 2,
        Running = 3,
        Fail = 4,
        FileNotExists = 5
    }
    public enum SetValStatus
    {
        DeviceNotSetErr = 0,
        StyleNotInitErr = 1,
        Sucess = 2,
        ExceptionErr = 3
    }
    /// <summary>
    /// 风扇方向
    /// </summary>
    public enum EffectDirections
    {
        /// <summary>
        /// Clockwise is 0, the value any unset direction takes.
        /// </summary>
        Clockwise = 0,//顺时针
        CounterClockwise = 1
    }
    /// <summary>
    /// 第三方udp通讯命令
    /// </summary>
    public enum CmdType : byte
    {
        /// <summary>
        /// 查询版本
        /// </summary>
        GetVer = 0x0A,
        /// <summary>
        /// 重启设备
        /// </summary>
        Reboot = 0x0B,
        /// <summary>
        /// 旋转方向
        /// </summary>
        Rotate = 0x0D,
        /// <summary>
        /// lcd亮度
        /// </summary>
        BrigthSet = 0x0E,
        /// <summary>
        /// 视频播放速率
        /// </summary>
        SetFrameRate = 0x0F,
        /// <summary>
        /// 读取视频块
        /// </summary>
        GetH264Block = 0x11,
        /// <summary>
        /// 创建文件
        /// </summary>
        CreateFile = 0x26,//38
        /// <summary>
        /// 更新文件缓冲区数据
        /// </summary>
        UpdateFileBuffer = 0x27,
        /// <summary>
        /// 更新固件
        /// </summary>
        UpdateFireWare = 0x28,//40
        /// <summary>
        /// 停止时钟应用
        /// </summary>
        StopClock = 0x29,//41
        /// <summary>
        /// 删除文件
        /// </summary>
        DelFile = 0x2A,//42
        /// <summary>
        /// 获取文件大小(动图提前播放)
        /// </summary>
        GetFileSize = 0x62,//98
        /// <summary>
        /// 查询动图文件
        /// </summary>
        QueryDir = 0x63,//99
        /// <summary>
        /// 投送静态内容
        /// </summary>
        PushJpg = 0x65,//101
        /// <summary>
        /// 开始播放
        /// </summary>
        StartPlay = 0x79,//121
        /// <summary>
        /// 请求视频数据块状态信息
        /// </summary>
        QueryBlock = 0x7A,//122
        /// <summary>
        /// 停止播放
        /// </summary>
        StopPlay = 0x7B,//123
        /// <summary>
        /// 切换到无线模式
        /// </summary>
        EnterRFMode = 0x7F,//127
        /// <summary>
        /// 请求新大屏固件状态
        /// </summary>
        CheckNewLcd = 0x80,//128
        /// <summary>
        /// 查询当前在从下机位置序号
        /// </summary>
        GetPosIndex = 0xC9,//201
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        FactoryH264Test = 0xFD //253
    }
    #endregion
}
