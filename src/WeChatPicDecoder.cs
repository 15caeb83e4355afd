/*
 * Decodes WeChat desktop .dat image files into plain JPEG and PNG files under a wxPIC folder
 * beside the program. On load, the Documents path from the registry leads to WeChat Files, and
 * each account folder there that has FileStorage\Image fills the quick-pick list. The start button
 * copies the path into decodePath and starts a worker thread: threadDecode walks folders through
 * GetAllFiles, which calls DEFile for each folder, and DEFile uses isEncryption and GetKey to pick
 * a header and an XOR key. Results gather in runLogs and total, WriteLogs saves them, and UpdateUI
 * restores the controls. LocalFileMap is never cleared, so keys found in one run serve later runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WeChatPicDecoder
{
    /// <summary>
    /// 窗口类，展示UI
    /// </summary>
    public partial class WeChatPicDecoder : Form
    {
        // 各个图片文件头相关信息
        private List<FileHeadInfo> ImageFileHeads = new List<FileHeadInfo>()
        {
            new FileHeadInfo
            {
                // GetKey XORs this byte with a file's first byte to derive the key; Key -1 marks
                // the template, and the real key goes on a clone.
                FileHeadByte = 0xff,
                CheckBytes = new byte[] { 0xff, 0xd8 },
                Remarks = "JPEG (jpg)，文件头：FFD8FFE1",
                Suffix = ".jpg",
                Key = -1
            }, // JPEG
            new FileHeadInfo
            {
                FileHeadByte = 0x89,
                CheckBytes = new byte[] { 0x89, 0x50 },
                Remarks = "PNG (png)，文件头：89504E47",
                Suffix = ".png",
                Key = -1
            } // PNG
        };
        //全局日志
        private string runLogs = "";
        //成功文件总数
        private long total = 0;
        //微信图片目录
        private string wechatPath = "";
        //本次处理的目录，开始时从路径框取得，供处理线程使用
        private string decodePath = "";
        /// <summary>
        /// Builds the form; the worker thread started by the start button updates controls through
        /// UpdateUI.
        /// </summary>
        public WeChatPicDecoder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 在界面线程上更新控件；窗口关闭后不再更新，处理继续
        /// </summary>
        private void UpdateUI(Action action)
        {
            // Invoke would throw without a window handle; when it runs, it blocks the worker until
            // the UI thread has run the action.
            if (IsHandleCreated)
            {
                Invoke(action);
            }
        }

        /// <summary>
        /// 手动选择文件夹
        /// </summary>
        private void btn_changeFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();//选择文件对话框
            //判断是否已经选择过文件夹
            if (txb_path.Text != "")
            {
                dialog.SelectedPath = txb_path.Text;
            }
            else
            {
                dialog.RootFolder = Environment.SpecialFolder.MyComputer;//电脑根目录为选择的路径，也可指定为特定的文件夹
            }
            DialogResult result = dialog.ShowDialog();//显示选择对话框
            if (result == DialogResult.OK)
            {
                txb_path.Text = dialog.SelectedPath;
            }
            // This runs even when the dialog is cancelled; txb_path_TextChanged already appends
            // the backslash on each text change, so this check normally finds it present.
            if (!txb_path.Text.EndsWith(@"\"))
            {
                txb_path.Text += @"\";
            }
        }

        /// <summary>
        /// 定义扫描线程
        /// </summary>
        public void threadDecode(string path)
        {
            // The log is written only after the whole tree is walked, so it holds every folder and
            // file result of this run.
            GetAllFiles(path);
            //写日志文件
            WriteLogs(runLogs, "logs");

            //恢复按钮可用
            UpdateUI(() =>
            {
                btn_StartDecode.Enabled = true;
                btn_changeFolder.Enabled = true;
                txb_path.Enabled = true;
            });
        }
        /// <summary>
        /// 递归读取文件夹
        /// </summary>
        public void GetAllFiles(string path)
        {   //传入需要遍历的路径
            // Depth-first: files in this folder are decoded before any subfolder; a folder that
            // cannot be listed or written is logged and skipped with its subfolders.
            DirectoryInfo m_dir = new DirectoryInfo(path);
            //转换需要遍历的路径为DirectoryInfo类型
            try
            {
                DEFile(path);
                DirectoryInfo[] dir = m_dir.GetDirectories();
                //获得传入路径中的子文件夹
                foreach (DirectoryInfo d in dir)
                {
                    //访问每一个子文件夹
                    GetAllFiles(d.FullName);
                    //递归循环子文件夹
                }
            }
            catch (Exception e)
            {
                // Only the worker thread appends here during a run; the start button clears
                // runLogs before the thread starts.
                runLogs += string.Format("【{0}】文件夹处理异常,{1}", path, e.Message) + Environment.NewLine;
            }
        }

        /// <summary>
        /// 是否是加密的文件
        /// </summary>
        /// <param name="buffer">byte数组</param>
        /// <returns></returns>
        private bool isEncryption(byte[] buffer)
        {
            foreach (FileHeadInfo item in ImageFileHeads)
            {
                // A file shorter than two bytes throws here, and DEFile's per-file catch logs it.
                // For example, 0x89 0x50 matches PNG, so that file counts as not scrambled.
                if (buffer[0] == item.CheckBytes[0] && buffer[1] == item.CheckBytes[1])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取对应文件加密的key
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        private FileHeadInfo GetKey(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new Exception("不存在此文件：" + filePath);
            }
            // The file is read a second time; only its first two bytes decide the key, yet
            // EnDeFile XORs the whole buffer for each candidate header.
            byte[] file_buffer = File.ReadAllBytes(filePath);
            // 同样文件头字节的文件不需要遍历每一个文件头了
            if (LocalFileMap.ContainsKey(file_buffer[0]))
            {
                // A cache hit returns without checking the second byte, so one first byte stays
                // tied to one type and key.
                return LocalFileMap[file_buffer[0]];
            }
            FileHeadInfo fileHeadInfo = null;
            foreach (FileHeadInfo item in ImageFileHeads)
            {
                // 异或解密
                int key = file_buffer[0] ^ item.FileHeadByte;
                // By construction result[0] equals FileHeadByte, so only the second byte separates
                // the types. For the bytes 0x9E 0x47, the JPEG key 0x61 gives 0x26 (rejected),
                // while the PNG key 0x17 gives 0x50, so the result is PNG with key 0x17.
                byte[] result = EncryptionUtil.EnDeFile(file_buffer, key);
                if (result[0] == item.CheckBytes[0] && result[1] == item.CheckBytes[1])
                {
                    // Cloning keeps the shared template at Key -1 and gives each first byte its
                    // own entry.
                    fileHeadInfo = item.Clone();
                    fileHeadInfo.Key = key;
                    //记录下来，这样同样文件头开头的文件就不用遍历解密找key了
                    LocalFileMap.Add(file_buffer[0], fileHeadInfo);
                    // The first match in list order wins, so JPEG is tried before PNG.
                    break;
                }
            }
            // Returns null when no header matches.
            return fileHeadInfo;
        }


        /// <summary>
        /// 按路径异或解密文件
        /// </summary>
        /// <param name="dirPath"></param>
        private void DEFile(string dirPath)
        {
            // Only this folder's files are listed here; GetAllFiles reaches the subfolders.
            string[] files = Directory.GetFiles(dirPath, "*.dat");
            if (files.Length == 0)
            {
                // Empty folders return before their mirror folder is created, so wxPIC only gets
                // folders that held .dat files.
                return;
            }
            byte[] bufferBefore = null;
            byte[] bufferAfter = null;
            // Mirrors the source tree under the program folder by swapping the chosen root prefix;
            // both paths go through GetFullPath so that they compare in one form of separator.
            string desDirPath = Path.GetFullPath(dirPath).Replace(Path.GetFullPath(decodePath), AppDomain.CurrentDomain.BaseDirectory + "/wxPIC/");
            // For a root of C:\W\Image\ and a folder C:\W\Image\a\b, the target is the program
            // folder plus /wxPIC/a\b; CreateDirectory also builds any missing parents.
            if (!Directory.Exists(desDirPath))
            {
                Directory.CreateDirectory(desDirPath);
            }
            FileHeadInfo fileHeadInfo = null;
            foreach (string item in files)
            {
                // Each file has its own try, so one failure is logged and the loop goes on.
                try
                {
                    // 读文件
                    UpdateUI(() => lab_dealing.Text = "正在处理：" + (item.Length > 36 ? item.Substring(item.Length - 36) : item));
                    bufferBefore = File.ReadAllBytes(item);
                    // True means the first two bytes match no known header; a file starting with
                    // 0xFF 0xD8 takes the copy branch instead.
                    if (isEncryption(bufferBefore))
                    {

                        fileHeadInfo = GetKey(item);
                        if (fileHeadInfo == null)
                        {
                            // Files whose type is not recognised are neither logged nor counted in
                            // total.
                            continue;
                        }
                        bufferAfter = EncryptionUtil.EnDeFile(bufferBefore, fileHeadInfo.Key);
                        // Replace changes every ".dat" in the name, so abc.dat becomes abc.png;
                        // WriteAllBytes overwrites any existing output file.
                        File.WriteAllBytes(desDirPath + "/" + new FileInfo(item).Name.Replace(".dat", fileHeadInfo.Suffix), bufferAfter);
                    }
                    else
                    {
                        // Unscrambled files are copied unchanged, named by the header they start with.
                        fileHeadInfo = ImageFileHeads.Find(head => head.CheckBytes[0] == bufferBefore[0] && head.CheckBytes[1] == bufferBefore[1]);
                        // isEncryption returned false, so some header matches these same two bytes
                        // and Find cannot return null here.
                        File.WriteAllBytes(desDirPath + "/" + new FileInfo(item).Name.Replace(".dat", fileHeadInfo.Suffix), bufferBefore);
                    }
                    

                    runLogs += string.Format("{0}处理完成", item) + Environment.NewLine;
                    // total spans every folder of the run and is reset only by the start button.
                    total += 1;
                }
                catch (Exception e)
                {
                    runLogs += string.Format("【{0}】文件处理异常,{1}", item, e.Message) + Environment.NewLine;
                    continue;
                }

            }
            // This runs after each folder that held .dat files, so the last such folder leaves the
            // run's final count on the label.
            UpdateUI(() => lab_dealing.Text = "所有文件已处理完成，共处理" + total.ToString() + "个文件");
        }

        /// <summary>
        /// 写日志函数
        /// </summary>
        public static void WriteLogs(string msg, string logfolder)
        {
            // Logs go under the working directory, while images go under the program's base
            // directory.
            string logFolder = Environment.CurrentDirectory + @"\" + logfolder;

            if (!Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }
            // The name is month then day, two digits each, so runs on the same day, in any year,
            // append to one file.
            string fileName = logFolder + @"\" + (DateTime.Now.ToString("MMdd")) + ".log";

            if (!(File.Exists(fileName)))
            {
                // File.Create returns an open stream; closing it frees the file for the
                // StreamWriter.
                File.Create(fileName).Close();
            }

            StreamWriter sw = new StreamWriter(fileName, true, Encoding.UTF8);



            // Each entry is a timestamp line, then the whole run log, then a blank line.
            sw.WriteLine("" + DateTime.Now.ToString() + Environment.NewLine + msg + Environment.NewLine);
            sw.Close();
        }

        /// <summary>
        /// 按钮启动处理
        /// </summary>
        private void btn_StartDecode_Click(object sender, EventArgs e)
        {
            // Both are reset before the path check, so a bad path also clears the previous
            // results.
            runLogs = "";
            total = 0;

            //调用线程处理
            if (Directory.Exists(txb_path.Text))
            {
                //禁止按钮
                btn_StartDecode.Enabled = false;
                btn_changeFolder.Enabled = false;
                txb_path.Enabled = false;

                // The path is read here, on the UI thread; the text box is disabled so it cannot change.
                decodePath = txb_path.Text;
                // decodePath stays a field because DEFile reads it for every folder to build the
                // target paths.
                new Thread(() => { threadDecode(decodePath); }).Start();
            }
            else
            {
                // On a bad path the controls stay usable, so that the path can be corrected.
                MessageBox.Show("文件夹错误");
            }
        }

        private void cbx_userlist_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting the text fires txb_path_TextChanged, which finds the trailing backslash
            // already present.
            this.txb_path.Text = wechatPath + this.cbx_userlist.Text + @"\FileStorage\Image\";
        }



        //路径改变时最后自动添加/
        private void txb_path_TextChanged(object sender, EventArgs e)
        {
            // Appending fires this handler again, and the second call finds the backslash and
            // stops; clearing the box leaves a lone backslash.
            if (!txb_path.Text.EndsWith(@"\"))
            {
                txb_path.Text += @"\";
            }
        }

        /// <summary>
        /// 打开注册表值
        /// </summary>
        /// <param name="root">根项</param>
        /// <param name="s">子项</param>
        /// <returns></returns>
        RegistryKey OpenRegistryPath(RegistryKey root, string s)
        {
            // Drops the leading backslash and adds a trailing one, so @"\software\microsoft"
            // becomes "software\microsoft\" and opens software, then microsoft.
            s = s.Remove(0, 1)+@"\";
            while (s.IndexOf(@"\") != -1)
            {
                root = root.OpenSubKey(s.Substring(0, s.IndexOf(@"\")));
                s = s.Remove(0, s.IndexOf(@"\") + 1);
            }
            return root;
        }
        /// <summary>
        /// Keyed by a scrambled file's first byte.
        /// </summary>
        private Dictionary<int, FileHeadInfo> LocalFileMap = new Dictionary<int, FileHeadInfo>();

        private void WeChatPicDecoder_Load(object sender, EventArgs e)
        {
            //读注册表
            RegistryKey reg = OpenRegistryPath(Registry.CurrentUser, @"\software\microsoft\windows\currentversion\explorer\shell folders");
            // The Personal value under Shell Folders holds the user's Documents folder path.
            wechatPath = reg.GetValue("Personal").ToString();
            wechatPath = wechatPath + @"\WeChat Files\";
            if (Directory.Exists(wechatPath))
            {
                this.txb_path.Text = wechatPath;
                DirectoryInfo m_dir = new DirectoryInfo(wechatPath);
                DirectoryInfo[] dirs = m_dir.GetDirectories();
                foreach (DirectoryInfo dir in dirs)
                {
                    // Skips the All Users and Applet folders; any other folder counts as an
                    // account only if it holds FileStorage\Image.
                    if (dir.Name != "All Users" && dir.Name != "Applet")
                    {
                        string UserPath = dir.FullName + @"\FileStorage\Image\";
                        if (Directory.Exists(UserPath))
                        {
                            this.cbx_userlist.Items.Add(dir.Name);
                        }
                    }
                }


            }
        }
    }
}
