/*
 * Applies an update package on a worker thread in fixed order: it unpacks into a temp folder, runs
 * schema SQL and then data SQL, each in its own transaction, copies program files into the
 * application folder, and finally deletes the temp folder. Each step reads a .cfg list of relative
 * file names from the unpacked folder. Progress text and stage codes reach Owner through Invoke,
 * so they run on the owner's UI thread. A failed step sends Failed, then its message, and stops
 * the sequence. PackageFilePath and Owner must be set before StartUpdateThread is called.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using Leopard.Util;
using Leopard.Common;
using Leopard.Cache;
using Leopard.Data;

namespace Leopard.Update
{
    public class UpdateManager
    {
        private delegate void LogDelegate(string log);
        private delegate void ControlCodeDelegate(EUpdateControlCode controlCode);

        /// <summary>
        /// Full path of the package. It needs a directory separator after the first character, or
        /// UncompressUpdatePackage returns 1001.
        /// </summary>
        public string PackageFilePath;
        /// <summary>
        /// Form that receives logs and stage codes. Invoke blocks the worker until the form's
        /// handler returns.
        /// </summary>
        public Main Owner;
        private Thread m_Thread;
        private string m_SetupFolder;
        private string m_UpdateTempFolder;
        private string m_TableSchemaSubFolder;
        private string m_TableDataSubFolder;
        private string m_ProgramFileSubFolder;

        public UpdateManager()
        {
            // The package is unpacked here. The three .cfg files and the TableSchema, TableData
            // and ProgramFile sub folders are all read from this folder, and Finish deletes it.
            m_UpdateTempFolder = Path.Combine(Path.GetTempPath(), @"LeopardUpdate", @"Temp");
            m_TableDataSubFolder = @"TableData";
            m_TableSchemaSubFolder = @"TableSchema";
            m_ProgramFileSubFolder = @"ProgramFile";
            // Program files are copied under this folder, keeping each entry's relative path.
            m_SetupFolder = LeopardConfigs.ApplicationFolder;
        }
        
        private void SendLog(string log)
        {
            Owner.ReceiveUpdateLog(log);
        }

        private void SendControlCode(EUpdateControlCode controlCode)
        {
            Owner.ReceiveUpdateControlCode(controlCode);
        }

        /// <summary>
        /// Marshals SendLog to the thread that owns Owner's handle and waits for it, so the form's
        /// controls are not touched from the worker thread.
        /// </summary>
        private void OnSendLog(string log)
        {
            LogDelegate sendLog = new LogDelegate(SendLog);
            Owner.Invoke(sendLog, new object[] { log });
        }

        /// <summary>
        /// Same marshalling as OnSendLog, applied to stage codes.
        /// </summary>
        private void OnSendControlCode(EUpdateControlCode controlCode)
        {
            ControlCodeDelegate controlCodeDel = new ControlCodeDelegate(SendControlCode);
            Owner.Invoke(controlCodeDel, new object[] { controlCode });
        }
        
        /// <summary>
        /// 开始一个更新线程
        /// </summary>
        public void StartUpdateThread()
        {
            // The new thread is a foreground thread by default, so the process keeps running until
            // Update returns.
            m_Thread = new Thread(new ThreadStart(this.Update));
            m_Thread.Start();
        }

        /// <summary>
        /// 依次执行解压、表结构更新、表数据更新、更新程序等动作
        /// </summary>
        private void Update()
        {
            LeopardReturn l;
            LeopardReturn ret = new LeopardReturn();

            //发送开始更新消息
            OnSendControlCode(EUpdateControlCode.Prepare);

            //1、解压
            l = UncompressUpdatePackage();
            // On failure the Failed code goes out before the message, and the return skips every
            // later step.
            if (l.IsUnSuccess())
            {
                OnSendControlCode(EUpdateControlCode.Failed);
                OnSendLog(l.ReturnMessage);
                return;
            }
            OnSendLog("解压更新包成功！");

            //2、更新表结构
            Thread.Sleep(250);
            // Each stage pauses 250 ms and announces its code before doing its work.
            OnSendControlCode(EUpdateControlCode.UpdateTableSchema);
            l = UpdateTableSchema();
            if (l.IsUnSuccess())
            {
                OnSendControlCode(EUpdateControlCode.Failed);
                OnSendLog(l.ReturnMessage);
                return;
            }

            //3、更新表数据
            Thread.Sleep(250);
            OnSendControlCode(EUpdateControlCode.UpdateTableData);
            l = UpdateTableData();
            if (l.IsUnSuccess())
            {
                OnSendControlCode(EUpdateControlCode.Failed);
                OnSendLog(l.ReturnMessage);
                return;
            }

            //4、更新程序
            Thread.Sleep(250);
            OnSendControlCode(EUpdateControlCode.UpdateProgram);
            l = UpdateProgramFiles();
            if (l.IsUnSuccess())
            {
                OnSendControlCode(EUpdateControlCode.Failed);
                OnSendLog(l.ReturnMessage);
                return;
            }

            Thread.Sleep(250);
            OnSendControlCode(EUpdateControlCode.Finish);
            // Finish is only reached after every step has succeeded, so the temp folder is kept
            // after a failure.
            l = Finish();
        }

        /// <summary>
        /// 解压升级包
        /// </summary>
        /// <returns></returns>
        public LeopardReturn UncompressUpdatePackage()
        {
            LeopardReturn ret = new LeopardReturn();

            int li_loc = PackageFilePath.LastIndexOf(Path.DirectorySeparatorChar);
            if (li_loc <= 0)
            {
                ret.ReturnCode = "1001";
                ret.ReturnMessage = "更新包文件路径错误";
                return ret;
            }

            string _sUpdatePath = PackageFilePath.Substring(0, li_loc);
            string _sUppackFileName = PackageFilePath.Substring(li_loc + 1);
            // Unpacking counts as successful only when Uncompress returns exactly the temp folder
            // path. Any other return gives 1002.
            string lResult = WinrarUtil.Uncompress(m_UpdateTempFolder, _sUpdatePath, _sUppackFileName);
            if (lResult != m_UpdateTempFolder)
            {
                ret.ReturnCode = "1002";
                ret.ReturnMessage = "解包失败";
                return ret;
            }
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 执行sql更新表结构
        /// </summary>
        /// <returns></returns>
        public LeopardReturn UpdateTableSchema()
        {
            LeopardReturn l;
            LeopardReturn ret = new LeopardReturn();

            string[] _sFileObjectNames, _sSqlLines;
            string sTableSchemaCfgFileName, sTableSchemaFileName, sSqlStatement;
            // Paths are written with backslashes and then switched to the platform separator, so
            // the same format strings work on any OS.
            sTableSchemaCfgFileName = string.Format(@"{0:S}\TableSchema.cfg", m_UpdateTempFolder).Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(sTableSchemaCfgFileName))
            {
                ret.ReturnCode = "0001";
                ret.ReturnMessage = "找不到表结构更新配置文件！";
                return ret;
            }

            // Each line names one SQL file relative to TableSchema. The file is read with the
            // platform default encoding.
            _sFileObjectNames = File.ReadAllLines(sTableSchemaCfgFileName, System.Text.Encoding.Default);
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // An empty cfg opens no transaction and counts as success.
            if (_sFileObjectNames.Length > 0)
            {
                //begin transaction
                TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
                // A single transaction covers every listed file, so a failure in any batch rolls
                // back all schema changes made in this step.
                transactionWork.BeginTransition();
                foreach (string sTableSchemaFileObjectName in _sFileObjectNames)
                {
                    sTableSchemaFileName = string.Format(@"{0:S}\{1:S}\{2:S}", m_UpdateTempFolder, m_TableSchemaSubFolder, sTableSchemaFileObjectName).Replace('\\', Path.DirectorySeparatorChar);
                    // Names that resolve outside TableSchema (for example "..\x.sql") or that do
                    // not exist are skipped silently rather than failing the step.
                    if (!IsUnderFolder(string.Format(@"{0:S}\{1:S}", m_UpdateTempFolder, m_TableSchemaSubFolder), sTableSchemaFileName) || !File.Exists(sTableSchemaFileName))
                    {
                    }
                    else
                    {
                        _sSqlLines = File.ReadAllLines(sTableSchemaFileName, System.Text.Encoding.Default);
                        foreach (string sqlLine in _sSqlLines)
                        {
                            // Only a line that is exactly "GO" (case-sensitive, no spaces) ends a
                            // batch. Blank lines are dropped. Example: "CREATE…", "", "GO",
                            // "ALTER…" runs "CREATE…" at the GO and holds "ALTER…" for the end of
                            // the file.
                            if (sqlLine == "GO")
                            {
                                sSqlStatement = builder.ToString();
                                l = transactionWork.ExecuteNonQuery(sSqlStatement);
                                if (l.IsUnSuccess())
                                {
                                    transactionWork.Rollback();
                                    ret.SetError(l);
                                    return ret;
                                }
                                builder = new StringBuilder();
                            }
                            else
                            {
                                if (sqlLine.Trim().Length > 0)
                                {
                                    builder.AppendLine(sqlLine);
                                }
                            }
                        }

                        // Text after the last GO runs as a final batch. Resetting the shared
                        // builder stops it from leaking into the next file.
                        sSqlStatement = builder.ToString();
                        if (sSqlStatement != string.Empty)
                        {
                            l = transactionWork.ExecuteNonQuery(sSqlStatement);
                            if (l.IsUnSuccess())
                            {
                                transactionWork.Rollback();
                                ret.SetError(l);
                                return ret;
                            }
                            builder = new StringBuilder();
                        }

                        OnSendLog(string.Format("执行SQL文件[{0:S}]", sTableSchemaFileObjectName));
                    }
                }
                // Commits only after every listed file has run without error.
                transactionWork.Commit();
                OnSendLog("更新表结构成功！");
            }

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 执行sql更新表数据
        /// </summary>
        /// <returns></returns>
        public LeopardReturn UpdateTableData()
        {
            LeopardReturn l;
            LeopardReturn ret = new LeopardReturn();

            string[] _sFileObjectNames;
            string sTableDataCfgFileName, sTableDataFileName, sSqlStatement;
            sTableDataCfgFileName = string.Format(@"{0:S}\TableData.cfg", m_UpdateTempFolder).Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(sTableDataCfgFileName))
            {
                ret.ReturnCode = "0001";
                ret.ReturnMessage = "找不到表数据更新配置文件！";
                return ret;
            }

            // Same cfg format as the schema step, resolved under TableData.
            _sFileObjectNames = File.ReadAllLines(sTableDataCfgFileName, System.Text.Encoding.Default);
            if (_sFileObjectNames.Length > 0)
            {
                //begin transaction
                TransactionWork transactionWork = DatabaseFactory.GetCurrent().GetTransactionWork();
                transactionWork.BeginTransition();
                foreach (string sTableDataFileObjectName in _sFileObjectNames)
                {
                    sTableDataFileName = string.Format(@"{0:S}\{1:S}\{2:S}", m_UpdateTempFolder,m_TableDataSubFolder,sTableDataFileObjectName).Replace('\\', Path.DirectorySeparatorChar);
                    // As in the schema step, entries that are outside the folder or missing are
                    // skipped without error.
                    if (!IsUnderFolder(string.Format(@"{0:S}\{1:S}", m_UpdateTempFolder, m_TableDataSubFolder), sTableDataFileName) || !File.Exists(sTableDataFileName))
                    {
                    }
                    else
                    {
                        // The whole file is sent as one command with no GO splitting, so each data
                        // file must be a single batch.
                        sSqlStatement = File.ReadAllText(sTableDataFileName, System.Text.Encoding.Default);
                        l = transactionWork.ExecuteNonQuery(sSqlStatement);
                        if (l.IsUnSuccess())
                        {
                            transactionWork.Rollback();
                            ret.SetError(l);
                            return ret;
                        }
                        OnSendLog(string.Format("执行SQL文件[{0:S}]", sTableDataFileObjectName));
                    }
                }
                transactionWork.Commit();
                OnSendLog("更新表数据成功！");
            }

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 拷贝更新程序到目标文件夹
        /// </summary>
        /// <returns></returns>
        public LeopardReturn UpdateProgramFiles()
        {
            LeopardReturn ret = new LeopardReturn();

            string source, target;
            string sProgramFileCfgFileName = string.Format(@"{0:S}\ProgramFile.cfg", m_UpdateTempFolder).Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(sProgramFileCfgFileName))
            {
                ret.ReturnCode = "0001";
                ret.ReturnMessage = "找不到程序文件更新配置文件！";
                return ret;
            }

            // Entries are relative paths that are used under both the ProgramFile sub folder and
            // the setup folder.
            string[] _sFileObjectNames = File.ReadAllLines(sProgramFileCfgFileName, System.Text.Encoding.Default);
            if (_sFileObjectNames.Length > 0)
            {
                foreach (string _sFileObjectName in _sFileObjectNames)
                {
                    source = string.Format(@"{0:S}\{1:S}\{2:S}", m_UpdateTempFolder,m_ProgramFileSubFolder, _sFileObjectName).Replace('\\', Path.DirectorySeparatorChar);
                    // Example: the entry "bin\a.dll" copies Temp\ProgramFile\bin\a.dll to
                    // ApplicationFolder\bin\a.dll.
                    target = string.Format(@"{0:S}\{1:S}", m_SetupFolder, _sFileObjectName).Replace('\\', Path.DirectorySeparatorChar);
                    // Unlike the SQL steps, an entry that escapes either folder aborts the step
                    // with 0003.
                    if (!IsUnderFolder(string.Format(@"{0:S}\{1:S}", m_UpdateTempFolder, m_ProgramFileSubFolder), source) || !IsUnderFolder(m_SetupFolder, target))
                    {
                        ret.ReturnCode = "0003";
                        ret.ReturnMessage = string.Format("更新文件路径({0:S})无效！", _sFileObjectName);
                        return ret;
                    }
                    // A missing source aborts with 0002. Files copied earlier in the loop stay in
                    // place because this step has no rollback.
                    if (!File.Exists(source))
                    {
                        ret.ReturnCode = "0002";
                        ret.ReturnMessage = string.Format("更新文件({0:S})没有找到！", source);
                        return ret;
                    }
                    try
                    {
                        // Existing targets are overwritten. A missing target directory throws
                        // DirectoryNotFoundException, which is an IOException, so it is reported
                        // as 0004. Other exception types are not caught here.
                        File.Copy(source, target, true);
                    }
                    catch (IOException ex)
                    {
                        ret.ReturnCode = "0004";
                        ret.ReturnMessage = string.Format("复制文件({0:S})失败：{1:S}", target, ex.Message);
                        return ret;
                    }
                    OnSendLog(string.Format("复制文件{0:S}到{1:S}", source, target));
                }
            }

            // Also reached when the cfg is empty, in which case nothing is copied.
            OnSendLog("更新程序成功！");

            return ret.ReturnSuccess();
        }

        private static bool IsUnderFolder(string folder, string path)
        {
            // Appending a separator stops a sibling such as "Temp\TableSchemaX" from matching
            // "Temp\TableSchema". GetFullPath resolves "..", so "…\TableSchema\..\x.sql" becomes
            // "…\x.sql" and fails the case-insensitive prefix test.
            string root = Path.GetFullPath(((folder ?? string.Empty) + @"\").Replace('\\', Path.DirectorySeparatorChar));
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 更新收尾工作
        /// </summary>
        /// <returns></returns>
        private LeopardReturn Finish()
        {
            LeopardReturn ret = new LeopardReturn();

            // Removes the unpacked files, including the .cfg lists.
            DirectoryUtil.DeleteDirectory(m_UpdateTempFolder);
            
            return ret.ReturnSuccess();
        }

    }
}
