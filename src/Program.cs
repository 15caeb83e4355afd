/*
 * Starts the Windows Forms application on a single-threaded apartment thread and runs the decoder
 * window until it closes.
 */
using System;
using System.Windows.Forms;

namespace WeChatPicDecoder
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new WeChatPicDecoder());
        }
    }
}
