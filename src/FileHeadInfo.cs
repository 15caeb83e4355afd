namespace WeChatPicDecoder
{ 
    /// <summary>
    /// 文件信息
    /// </summary>
    class FileHeadInfo
    {
        /// <summary>
        /// 文件头字节
        /// </summary>
        public int FileHeadByte { get; set; }

        /// <summary>
        /// 文件头标志
        /// </summary>
        public byte[] CheckBytes { get; set; }

        /// <summary>
        /// 文件后缀
        /// </summary>
        public string Suffix { get; set; }

        /// <summary>
        /// 文件介绍
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 对应文件解密所使用的Key
        /// </summary>
        public int Key { get; set; }

        /// <summary>
        /// 自定义克隆方法
        /// </summary>
        /// <returns></returns>
        public FileHeadInfo Clone()
        {
            // Shallow copy: CheckBytes is shared with the original, only Key is set per copy.
            return (FileHeadInfo)(this.MemberwiseClone());
        }

    }
}
