/*
 * Packs a folder into one custom archive, unpacks it back to disk, and LZMA-compresses or
 * decompresses single files with the SevenZip coder. The archive begins with a 4-byte file count.
 * Each file then has an id, an absolute data offset, a size and a UTF-8 path length, each a 4-byte
 * BitConverter int, followed by the path bytes. All file data follows back to back. PackFolder
 * sizes the header before computing offsets because the first offset equals it. UnPackFolder reads
 * the whole header into a list before writing any file.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using U2;
using System;

public class ZipUtils
{
    /// <summary>
    /// Per-entry record used by both packing and unpacking; data is filled only when packing.
    /// </summary>
    class OneFileInfor
    {
        public int id;
        /// <summary>
        /// Absolute byte offset of the entry's data from the start of the archive.
        /// </summary>
        public int startPos;
        public int size;
        /// <summary>
        /// Length of the path in UTF-8 bytes, not characters, because the reader takes exactly that
        /// many bytes.
        /// </summary>
        public int pathLength;
        public string path = string.Empty;
        public byte[] data;
    }
    /// <summary>
    /// Reads every non-.meta file under inpath fully into memory, then writes the header and the
    /// data. The parent directory is taken from the last '/' in inpath, so inpath must contain one.
    /// </summary>
    public static void PackFolder(string inpath, string outpath)
    {
        //压入包内的文件计数
        int packFileCount = 0;
        //计算压入包内的文件总大小
        int packFileTotalSize = 0;
        //存储一个包内每个文件的信息
        Dictionary<int, OneFileInfor> packFileInfoDic = new Dictionary<int, OneFileInfor>();
        //获取父目录
        string parentPath = Path.GetFullPath(inpath.Substring(0, inpath.LastIndexOf('/'))).Replace("\\", "/").TrimEnd('/');
        // Paths are stored relative to the parent of inpath, so they start with the folder's own
        // name; for example, inpath Assets/Res gives entries like Res/a.png.
        DirectoryInfo folder = new DirectoryInfo(inpath);
        //遍历所有文件 , 生成的文件路径是以父目录为基础的
        foreach (FileInfo file in folder.GetFiles("*.*", SearchOption.AllDirectories))
        {
            // .meta files are skipped and get no id, so ids stay contiguous.
            if (file.Extension == ".meta")
                continue;
            // Backslashes are normalised so the prefix cut by parentPath's length matches, since
            // parentPath was normalised the same way.
            string filePath = file.FullName.Replace("\\", "/");
            //获取文件的相对路径
            filePath = filePath.Substring(parentPath.Length + 1);

            //文件字节数组长度 等同于文件大小
            int fileSize = (int)file.Length;

            //读取文件信息
            OneFileInfor oneFileInfor = new OneFileInfor();
            //生成的文件id
            oneFileInfor.id = packFileCount;
            //文件大小
            oneFileInfor.size = fileSize;
            //文件路径
            oneFileInfor.path = filePath;
            //文件路径长度
            oneFileInfor.pathLength = new UTF8Encoding().GetBytes(filePath).Length;

            //打开文件
            FileStream fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read);
            if (fileStream == null)
            {
                Debug.Log("读取文件失败 ： " + file.FullName);
                return;
            }
            //读取文件字节码
            byte[] fileBytes = new byte[fileSize];
            fileStream.Read(fileBytes, 0, fileSize);
            oneFileInfor.data = fileBytes;
            fileStream.Close();
            fileStream.Dispose();
            //把文件信息放到字典中
            packFileInfoDic.Add(packFileCount++, oneFileInfor);
            //计算文件总大小
            packFileTotalSize += fileSize;
        }

        //包的头部
        //文件数量 = 4个字节
        int packHead = 4;
        //计算文件头信息所占字节数
        //文件id = 4个字节
        //文件开始读取数据的位置 = 4个字节(存储文件的大小)
        //所写入的文件文件总大小 = 4个字节(存储文件的大小)
        //所写入文件的路径的长度 = 4个字节(存储路径字节长度)
        for (int i = 0; i < packFileInfoDic.Count; i++)
        {
            // Each entry takes 16 fixed bytes plus its path; for example, paths of 5 and 9 bytes
            // give a header of 4 + 21 + 25 = 50. Indexing by i works because the keys are the ids
            // 0 to Count-1.
            packHead += (4 + 4 + 4 + 4);
            packHead += packFileInfoDic[i].pathLength;
        }

        //计算文件信息开始读取的数据的起始位置
        int startPos = 0;
        for (int i = 0; i < packFileInfoDic.Count; i++)
        {
            //若是第一个文件 , 则开始的位置为文件头的总字节数
            if (i == 0)
            {
                // The first file's data starts right after the header; continuing the example,
                // file 0 is at 50 and, if it is 100 bytes long, file 1 is at 150.
                startPos = packHead;
            }
            else
            {
                //若不是第一个文件 , 则开始的位置为前一个文件开始写入的位置+前一个文件的总文件大小
                startPos = packFileInfoDic[i - 1].startPos + packFileInfoDic[i - 1].size;
            }
            packFileInfoDic[i].startPos = startPos;
        }

        //写文件输出
        FileStream outFileStream = new FileStream(outpath, FileMode.Create);
        //写入文件头,包含文件个数
        byte[] packHeadBytes = System.BitConverter.GetBytes(packFileCount);
        // BitConverter uses the machine's byte order, and UnPackFolder reads the values back the
        // same way.
        outFileStream.Write(packHeadBytes, 0, packHeadBytes.Length);

        //遍历文件信息写入文件头
        for (int i = 0; i < packFileInfoDic.Count; i++)
        {
            //写入文件id
            byte[] idBytes = System.BitConverter.GetBytes(packFileInfoDic[i].id);
            outFileStream.Write(idBytes, 0, idBytes.Length);

            //写入开始位置
            byte[] startPosBytes = System.BitConverter.GetBytes(packFileInfoDic[i].startPos);
            outFileStream.Write(startPosBytes, 0, startPosBytes.Length);

            //写入文件字节数
            byte[] fileSizeBytes = System.BitConverter.GetBytes(packFileInfoDic[i].size);
            outFileStream.Write(fileSizeBytes, 0, fileSizeBytes.Length);

            //写入路径长度
            byte[] pathLengthBytes = System.BitConverter.GetBytes(packFileInfoDic[i].pathLength);
            outFileStream.Write(pathLengthBytes, 0, pathLengthBytes.Length);

            //写入路径
            byte[] pathBytes = new UTF8Encoding().GetBytes(packFileInfoDic[i].path);
            // The path has no terminator; the length written before it tells the reader how many
            // bytes to take.
            outFileStream.Write(pathBytes, 0, pathBytes.Length);
        }

        int writeBytes = 0;
        //写入文件数据
        foreach (KeyValuePair<int, OneFileInfor> aFileInfo in packFileInfoDic)
        {
            OneFileInfor a = aFileInfo.Value;
            int fileSize = a.size;
            byte[] dataBuffer = null;
            // Copies each file's buffered data in slices of at most 1024 bytes, and dataBuffer
            // only supplies the slice length; for example, 2500 bytes go out as 1024, 1024 and
            // 452.
            for (int i = 0; i < fileSize;)
            {
                if (fileSize - i < 1024)
                {
                    dataBuffer = new byte[fileSize - i];
                }
                else
                {
                    dataBuffer = new byte[1024];
                }
                outFileStream.Write(a.data, i, dataBuffer.Length);
                i += dataBuffer.Length;
                writeBytes += dataBuffer.Length;
            }
        }
        outFileStream.Flush();
        outFileStream.Close();
        outFileStream.Dispose();
        Debug.Log("打包完成");
    }

    /// <summary>
    /// Extracts entries under outpath by plain string concatenation, so outpath should end with
    /// '/'. When progress is given, it receives the bytes written so far divided by the total size
    /// of the accepted entries.
    /// </summary>
    public static void UnPackFolder(string inpath, string outpath, Action<float> progress = null)
    {
        Debugger.LogFormatColor("red", "进入解包");
        //存储每个文件的信息
        List<OneFileInfor> allFileInfoDic = new List<OneFileInfor>();
        UTF8Encoding uTF8Encoding = new UTF8Encoding();
        //包内所有文件的大小统计, 解包时验证是否正确用
        int sumAllFileSize = 0;
        //打开文件流, 先读取文件头
        FileStream readerFileStream = new FileStream(inpath, FileMode.Open);
        //从文件头开始读取 , 定位在文件头的起始位置
        readerFileStream.Seek(0, SeekOrigin.Begin);
        //读取位置
        int readPos = 0;
        //读取文件头
        byte[] fileHeadBytes = new byte[4];
        readerFileStream.Read(fileHeadBytes, 0, 4);
        int fileCount = System.BitConverter.ToInt32(fileHeadBytes, 0);
        // readPos tracks the header cursor, and each field is read after a Seek to it.
        readPos += 4;
        //遍历文件个数读取文件信息
        for (int i = 0; i < fileCount; i++)
        {
            //读取存储的文件id
            byte[] fileIdToBytes = new byte[4];
            readerFileStream.Seek(readPos, SeekOrigin.Begin);
            readerFileStream.Read(fileIdToBytes, 0, 4);
            int fileId = System.BitConverter.ToInt32(fileIdToBytes, 0);
            readPos += 4;

            //读取开始位置
            byte[] startPosBytes = new byte[4];
            readerFileStream.Seek(readPos, SeekOrigin.Begin);
            readerFileStream.Read(startPosBytes, 0, 4);
            // The offset is absolute and is used as-is when seeking to the data.
            int startPos = System.BitConverter.ToInt32(startPosBytes, 0);
            readPos += 4;

            //读取文件字节长度
            byte[] fileSizeBytes = new byte[4];
            readerFileStream.Seek(readPos, SeekOrigin.Begin);
            readerFileStream.Read(fileSizeBytes, 0, 4);
            int fileSize = System.BitConverter.ToInt32(fileSizeBytes, 0);
            readPos += 4;

            //读取路径长度
            byte[] pathLengthBytes = new byte[4];
            readerFileStream.Seek(readPos, SeekOrigin.Begin);
            readerFileStream.Read(pathLengthBytes, 0, 4);
            int pathLength = System.BitConverter.ToInt32(pathLengthBytes, 0);
            readPos += 4;

            //读取路径
            byte[] pathBytes = new byte[pathLength];
            readerFileStream.Seek(readPos, SeekOrigin.Begin);
            readerFileStream.Read(pathBytes, 0, pathLength);
            string path = uTF8Encoding.GetString(pathBytes);
            readPos += pathLength;

            //路径必须是包内的相对路径
            if (!IsRelativeEntryPath(path))
            {
                // The header cursor has already moved past a rejected entry, so later entries
                // still parse. The rejected entry's size is not counted in the progress total.
                Debug.LogErrorFormat("包内文件路径无效 : {0}", path);
                continue;
            }

            //读取文件信息
            OneFileInfor aFileInfor = new OneFileInfor();
            aFileInfor.id = fileId;
            aFileInfor.size = fileSize;
            aFileInfor.pathLength = pathLength;
            aFileInfor.path = path;
            aFileInfor.startPos = startPos;
            allFileInfoDic.Add(aFileInfor);
            sumAllFileSize += fileSize;
        }

        int writeTotalBytes = 0;
        List<string> errorLog = new List<string>();
        // Works from the head of the list. A success removes the entry. The first failure on a
        // path leaves the entry in place for one retry, and a second failure drops it, so the loop
        // ends.
        while(allFileInfoDic.Count > 0)
        {
            var aFileInfo = allFileInfoDic[0];
            //文件信息读取完毕，开始读取文件数据
            int fileStartPos = aFileInfo.startPos;
            int fileSize = aFileInfo.size;
            string filePath = aFileInfo.path;

            //定义文件输出目录
            string fileOutPath = outpath;
            //获取文件的目录
            int fileDirIndex = filePath.LastIndexOf('/');
            //若存在文件目录则将目录添加到输入文件目录中
            if (fileDirIndex > 0)
            {
                // For example, entry Res/sub/a.png with outpath out/ creates out/Res/sub and then
                // writes out/Res/sub/a.png. An entry with no '/' is written directly into outpath.
                fileOutPath = outpath + filePath.Substring(0, filePath.LastIndexOf('/'));
            }

            //输出文件
            string fileOutFullPath = outpath + filePath;

            //若文件目录不存在 , 则创建
            if (!Directory.Exists(fileOutPath))
            {
                Directory.CreateDirectory(fileOutPath);
            }

            //若输出文件已存在，则删除文件
            if (File.Exists(fileOutFullPath))
            {
                // An existing output file is deleted first, then recreated.
                File.Delete(fileOutFullPath);
            }

            //输出的文件字节流
            byte[] fileBytes = new byte[fileSize];
            // The data is read outside the try, so only failures while writing the output file are
            // caught and retried.
            readerFileStream.Seek(fileStartPos, SeekOrigin.Begin);
            readerFileStream.Read(fileBytes, 0, fileBytes.Length);

            try
            {
                FileStream outFileStream = new FileStream(fileOutFullPath, FileMode.Create);
                outFileStream.Write(fileBytes, 0, fileBytes.Length);
                outFileStream.Flush();
                outFileStream.Close();
                outFileStream.Dispose();
                writeTotalBytes += fileBytes.Length;

                // Called after each written file, reaching 1 once all accepted bytes are written.
                if (progress != null)
                    progress(writeTotalBytes * 1.0f / sumAllFileSize);

                allFileInfoDic.RemoveAt(0);
                // A path already in errorLog has now succeeded on its retry, and this is logged.
                if (errorLog.Contains(fileOutFullPath))
                {
                    Debug.LogErrorFormat("正确处理了这个文件 : {0}", fileOutFullPath);
                }
            }
            catch(Exception e)
            {
                Debug.LogErrorFormat("读取文件失败, e:{0}", e);
                if (!errorLog.Contains(fileOutFullPath))
                {
                    errorLog.Add(fileOutFullPath);
                }
                else
                {
                    // Second failure on the same path: the entry is dropped.
                    allFileInfoDic.RemoveAt(0);
                }
            }
        }
        // Logs how many entries are left, which is zero once the loop ends, and every path that
        // failed at least once.
        Debug.LogErrorFormat("allFileInfoDic count = {0}, errorLog = {1}", allFileInfoDic.Count, Utils.GetStringList(errorLog.ToArray()));
        readerFileStream.Close();
        readerFileStream.Dispose();
        Debugger.LogFormatColor("red", "解包完成");
    }

    /// <summary>
    /// Rejects rooted paths and any '..' segment, splitting on either slash; for example, a/../b is
    /// refused while a/..b is accepted.
    /// </summary>
    private static bool IsRelativeEntryPath(string path)
    {
        if (Path.IsPathRooted(path))
            return false;
        foreach (string part in path.Split('/', '\\'))
        {
            if (part == "..")
                return false;
        }
        return true;
    }

    /// <summary>
    /// 将文件压缩
    /// </summary>
    /// <param name="inFile">等待压缩的文件</param>
    /// <param name="outFile">压缩后的文件</param>
    /// <param name="progress">进度回调</param>
    public static void CompressFileLZMA(string inFile, string outFile, CodeProgress progress = null)
    {
        SevenZip.Compression.LZMA.Encoder code = new SevenZip.Compression.LZMA.Encoder();
        FileStream inStream = new FileStream(inFile, FileMode.Open);
        FileStream outStream = new FileStream(outFile, FileMode.Create);
        // Writes the coder property bytes first, then the input length as an 8-byte long.
        // DecompressFileLZMA reads these back as 5 and 8 bytes in the same order.
        code.WriteCoderProperties(outStream);
        outStream.Write(System.BitConverter.GetBytes(inStream.Length), 0, 8);
        code.Code(inStream, outStream, inStream.Length, -1, progress);
        outStream.Flush();
        outStream.Close();
        inStream.Close();
        Debugger.LogFormatColor("red", "压缩完毕");
    }

    /// <summary>
    /// 将经过LZMA压缩的文件解压
    /// </summary>
    /// <param name="inFile">等待解压的文件</param>
    /// <param name="outFile">解压后的文件</param>
    /// <param name="progress">进度回调</param>
    public static void DecompressFileLZMA(string inFile, string outFile, CodeProgress progress = null)
    {
        SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
        FileStream fileCompress = new FileStream(inFile, FileMode.Open);
        FileStream newFile = new FileStream(outFile, FileMode.Create);
        byte[] properties2 = new byte[5];
        // The first 5 bytes are the coder properties, which must be applied with
        // SetDecoderProperties before Code.
        fileCompress.Read(properties2, 0, 5);
        byte[] fileLengthBytes = new byte[8];
        fileCompress.Read(fileLengthBytes, 0, 8);
        long fileLength = System.BitConverter.ToInt64(fileLengthBytes, 0);
        decoder.SetDecoderProperties(properties2);
        // fileLength is the original size from the header and tells the decoder how many bytes to
        // produce. The input size passed is the whole file's length, including the 13 header
        // bytes.
        decoder.Code(fileCompress, newFile, fileCompress.Length, fileLength, progress);
        newFile.Flush();
        newFile.Close();
        newFile.Dispose();
        fileCompress.Close();
        fileCompress.Dispose();
        Debugger.LogFormatColor("red", "解压完毕");
    }
}
