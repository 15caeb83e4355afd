/*
 * XORs each byte of a buffer with one key into a new array, leaving the input unchanged, so the
 * same call both scrambles and restores data.
 */
namespace WeChatPicDecoder
{
    /// <summary>
    /// 异或加密/解密类
    /// </summary>
    public class EncryptionUtil
    {
        /// <summary>
        /// 加密或者解密
        /// </summary>
        /// <param name="filebuffer">Byte数组</param>
        /// <param name="key">密码</param>
        public static byte[] EnDeFile(byte[] filebuffer, int key)
        {
            byte[] TempArr = new byte[filebuffer.Length];
            for (int i = 0; i < filebuffer.Length; i++)
            {
                // The cast keeps only the low eight bits, so only the key's lowest byte matters.
                TempArr[i] = (byte)(filebuffer[i] ^ key);
            }
            return TempArr;
        }
    }
}
