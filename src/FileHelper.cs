/*
 * Wraps System.IO file reads and writes, catching and logging most failures instead of throwing.
 * The writers either replace a file (WriteFile_Save, CreateFile, WriteTxtFileReplace) or append
 * one line to it (WriteCSV_File, WriteTxtFile). Among the writers, only WriteFile_Save and
 * CreateFile create a missing parent directory, and only WriteFile_Save returns success. Each
 * method opens and closes its own streams, so calls share no state.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class FileHelper
{
    /// <summary>
    /// 写入文件
    /// </summary>
    public static bool WriteFile_Save(string path, byte[] data)
    {

        // The directory check sits outside the try, so a failure to create the directory throws to
        // the caller instead of returning false.
        string pathBase = System.IO.Path.GetDirectoryName(path);
        if (!System.IO.Directory.Exists(pathBase))
        {
            System.IO.Directory.CreateDirectory(pathBase);
        }

        FileStream fls = null;
        BinaryWriter bw = null;
        try
        {
            Debug.Log("Save file start :" + path);

            // FileMode.Create truncates an existing file, so the file ends up holding exactly
            // data.
            fls = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            bw = new BinaryWriter(fls);
            bw.Write(data);
            bw.Flush();

            Debug.Log("Save file success :" + path);
            return true;
        }
        catch (Exception e)
        {
            // Logs through UnityEngine.Debug directly, so this message ignores the project Debug
            // level and is not kept in its queue.
            UnityEngine.Debug.LogError("Save file failed :[ " + e.ToString() + " ]");
            return false;
        }
        finally
        {
            // Closing the writer also closes the stream; closing fls again afterwards is harmless.
            if (bw != null)
            {
                bw.Close();
            }
            if (fls != null)
            {
                fls.Close();
            }
        }
    }

    public static void WriteCSV_File(string path, string data)
    {
        FileStream fls = null;
        StreamWriter os = null;
        try
        {
            // Existence is checked once and reused, so the header is written only when this call
            // creates the file: the first call on a new path writes the header and then data, and
            // later calls add just data.
            bool exists = File.Exists(path);
            if (exists)
            {
                fls = new FileStream(path, FileMode.Append);
            }
            else
            {
                fls = new FileStream(path, FileMode.Create);
            }
            os = new StreamWriter(fls);
            if (!exists)
            {
                os.WriteLine("S/R, Function, Size(byte)");
            }

            os.WriteLine(data);
            os.Flush();
        }
        catch (Exception e)
        {
            Debug.LogError("Save file failed :[ " + e.ToString() + " ]");
        }
        finally
        {

            if (os != null)
            {
                os.Close();
            }
            if (fls != null)
            {
                fls.Close();
            }
        }
    }

    /// <summary>
    /// 读取文件 
    /// </summary>
    public static string ReadFileTXT_ReadLine(string path)
    {
        FileStream fs = null;
        StreamReader sr = null;
        string data = string.Empty;
        try
        {
            fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            sr = new StreamReader(fs);

            // Only the first line is read. An empty file gives null, while a missing or unreadable
            // file is logged and gives the empty string.
            data = sr.ReadLine();

        }
        catch (Exception exc)
        {
            Debug.LogError("  201309151446 " + exc.ToString());
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
            if (fs != null)
            {
                fs.Close();
            }
        }

        return data;
    }

    public static string ReadFileTXT_All(string path)
    {
        FileStream fs = null;
        StreamReader sr = null;
        string data = string.Empty;
        try
        {
            fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            // Encoding.Default is the platform default rather than UTF-8, though a byte order mark
            // in the file still decides the encoding.
            sr = new StreamReader(fs, Encoding.Default);
            data = sr.ReadToEnd();


        }
        catch (Exception exc)
        {
            Debug.LogError("  201309151446 " + exc.ToString());
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
            if (fs != null)
            {
                fs.Close();
            }
        }
        return data;
    }

    public static void CreateFile(string path, string data)
    {
        string pathBase = System.IO.Path.GetDirectoryName(path);
        if (!System.IO.Directory.Exists(pathBase))
        {
            System.IO.Directory.CreateDirectory(pathBase);
        }

        FileStream fileStream = null;
        StreamWriter streamWriter = null;
        try
        {
            fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            streamWriter = new StreamWriter(fileStream);
            // Write adds no line ending, unlike the line-based writers below.
            streamWriter.Write(data);
            streamWriter.Flush();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        finally
        {
            if (streamWriter != null)
            {
                streamWriter.Close();
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
        }
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }


    /// <summary>
    /// 删除文件
    /// </summary>
    public static void DeleteFile(string path)
    {
        // A missing file is a no-op; a delete that throws is only logged.
        try
        {
            if (File.Exists(path))
                File.Delete(path);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString() + " 201412241503 ");
        }
    }

    public static void WriteTxtFile(string path, string data)
    {
        FileStream fls = null;
        StreamWriter os = null;
        try
        {
            // Nothing creates the directory here, so a path inside a missing folder fails and is
            // only logged.
            if (File.Exists(path))
            {
                fls = new FileStream(path, FileMode.Append);
            }
            else
            {
                fls = new FileStream(path, FileMode.Create);
            }
            os = new StreamWriter(fls);
            os.WriteLine(data);
            os.Flush();
        }
        catch (Exception e)
        {
            Debug.LogError("Save file failed :[ " + e.ToString() + " ]");
        }
        finally
        {
            if (os != null)
            {
                os.Close();
            }
            if (fls != null)
            {
                fls.Close();
            }
        }
    }

    public static void WriteTxtFileReplace(string path, string data)
    {
        FileStream fls = null;
        StreamWriter os = null;
        try
        {
            if (File.Exists(path))
            {
                // Truncate empties the existing file so the new text replaces it; Encoding.UTF8
                // writes a byte order mark at the start.
                fls = new FileStream(path, FileMode.Truncate);
            }
            else
            {
                fls = new FileStream(path, FileMode.Create);
            }
            os = new StreamWriter(fls, System.Text.Encoding.UTF8);
            os.WriteLine(data);
            os.Flush();
        }
        catch (Exception e)
        {
            Debug.LogError("Save file failed :[ " + e.ToString() + " ]");
        }
        finally
        {
            if (os != null)
            {
                os.Close();
            }
            if (fls != null)
            {
                fls.Close();
            }
        }
    }

    public static void CopyFile(string path, string targetPath)
    {
        Debug.LogError(targetPath + " 111111111111111201506131119");
        // GetFiles lists only top-level files, so subfolders are not copied; exceptions in this
        // method are not caught and reach the caller.
        string[] fileList = Directory.GetFiles(path);

        foreach (string file in fileList)
        {
            string filePath = Path.GetFileName(file);
            string path2 = Path.Combine(targetPath, filePath);
            // File.Copy without overwrite throws when the target exists, so an existing copy is
            // deleted first.
            if (File.Exists(path2))
            {
                File.Delete(path2);
            }
            // The target directory is created inside the loop, so an empty source directory
            // creates no target directory.
            if (!Directory.Exists(targetPath))
            {
                Debug.LogError(targetPath + " 111111111111111201506131120");

                Directory.CreateDirectory(targetPath);
            }
            Debug.LogError(path2 + " 111111111111111201506131126");
            File.Copy(file, path2);
        }
    }
}
