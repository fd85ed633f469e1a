// Stand-in for the file server's interop (BRADETO.Titan.Interop): the file operations of a
// session. A user's paths are rooted at home/NAME; a quick link's session opens the linked
// file by the link's id and the link's other files (quicklinks/ID.NAME) by NAME.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using BRADETO.Titan;

namespace BRADETO.Titan.Interop
{
    public class FileSystem
    {
        readonly BRADETOServer server;

        internal FileSystem(BRADETOServer server)
        {
            this.server = server;
        }

        //*****************************************************************
        public ServerAPIResult GetProperties(string session, string path, string fields)
        {
            return Run(session, path, (fullPath, home, quota) =>
                Exists(fullPath) ? new ServerAPIResult(0, Record(fullPath, path)) : Error(ServerAPIError.SERAPI_NOT_FOUND));
        }

        //*****************************************************************
        public ServerAPIResult GetFolderContent(string session, string path)
        {
            return Run(session, path, (fullPath, home, quota) =>
            {
                if (!Directory.Exists(fullPath))
                    return Error(ServerAPIError.SERAPI_NOT_FOUND);
                string parent = path.EndsWith("/") ? path : path + "/";
                return new ServerAPIResult(0, Directory.GetFileSystemEntries(fullPath).OrderBy(entry => entry, StringComparer.Ordinal)
                    .Select(entry => Record(entry, parent + Path.GetFileName(entry))).ToList());
            });
        }

        //*****************************************************************
        // mode 0 reads, 1 creates (with the folders above it), 2 opens to write
        public ServerAPIResult OpenFileStream(string session, string path, int mode, long size)
        {
            return Run(session, path, (fullPath, home, quota) =>
            {
                if (mode == 0)
                    return File.Exists(fullPath) ? Stream(Path.GetFileName(fullPath), File.OpenRead(fullPath), home, quota) : Error(ServerAPIError.SERAPI_NOT_FOUND);
                try
                {
                    if (mode == 1)
                        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                    return Stream(Path.GetFileName(fullPath), new FileStream(fullPath, mode == 1 ? FileMode.Create : FileMode.Open, FileAccess.Write), home, quota);
                }
                catch (Exception)
                {
                    return Error(ServerAPIError.SERAPI_CANT_CREATE);
                }
            });
        }

        //*****************************************************************
        // The folder's contents as one zip archive
        public ServerAPIResult OpenFolderStream(string session, string path)
        {
            return Run(session, path, (fullPath, home, quota) =>
            {
                if (!Directory.Exists(fullPath))
                    return Error(ServerAPIError.SERAPI_NOT_FOUND);
                string zip = Path.GetTempFileName();
                File.Delete(zip);
                ZipFile.CreateFromDirectory(fullPath, zip);
                return Stream(Path.GetFileName(fullPath.TrimEnd('/')) + ".zip",
                    new FileStream(zip, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose), home, quota);
            });
        }

        //*****************************************************************
        public ServerAPIResult CreateFolder(string session, string path)
        {
            return Run(session, path, (fullPath, home, quota) =>
            {
                if (Exists(fullPath))
                    return Error(ServerAPIError.SERAPI_ALREADY_EXISTS);
                if (!Directory.Exists(Path.GetDirectoryName(fullPath)))
                    return Error(ServerAPIError.SERAPI_NOT_FOUND);
                Directory.CreateDirectory(fullPath);
                return new ServerAPIResult(0, null);
            });
        }

        //*****************************************************************
        public ServerAPIResult RenameFile(string session, string fromPath, string toPath)
        {
            return Run(session, fromPath, (fullPath, home, quota) => Run(session, toPath, (newPath, home2, quota2) =>
            {
                if (!Exists(fullPath) || !Directory.Exists(Path.GetDirectoryName(newPath)))
                    return Error(ServerAPIError.SERAPI_NOT_FOUND);
                if (Exists(newPath))
                    return Error(ServerAPIError.SERAPI_ALREADY_EXISTS);
                if (Directory.Exists(fullPath))
                    Directory.Move(fullPath, newPath);
                else
                    File.Move(fullPath, newPath);
                return new ServerAPIResult(0, null);
            }));
        }

        //*****************************************************************
        public ServerAPIResult DeleteFile(string session, string path)
        {
            return Run(session, path, (fullPath, home, quota) =>
            {
                if (Directory.Exists(fullPath))
                    Directory.Delete(fullPath, true);
                else if (File.Exists(fullPath))
                    File.Delete(fullPath);
                else
                    return Error(ServerAPIError.SERAPI_NOT_FOUND);
                return new ServerAPIResult(0, null);
            });
        }

        //*****************************************************************
        ServerAPIResult Run(string session, string path, Func<string, string, long, ServerAPIResult> operation)
        {
            try
            {
                string owner = server.GetSessionOwner(session);
                if (owner == null)
                    return Error(ServerAPIError.SERAPI_INVALID_SESSION);
                string name = owner.Substring(5);
                string home = Path.Combine(server.DataFolder, "home", name);
                if (owner.StartsWith("link:"))
                    return operation(path == name ? Path.Combine(server.DataFolder, "home", (string)server.GetQuickLink(name)["File"])
                        : Path.Combine(server.DataFolder, "quicklinks", name + "." + Path.GetFileName(path)), null, 0);
                string[] user = File.ReadAllLines(Path.Combine(server.DataFolder, "users", name));
                return operation(Path.Combine(home, (path ?? "").TrimStart('/')), home, user.Length > 1 ? long.Parse(user[1]) : 0);
            }
            catch (Exception exception)
            {
                server.LogException(exception.ToString());
                return Error(ServerAPIError.SERAPI_FAILED);
            }
        }

        //*****************************************************************
        static DataRecord Record(string fullPath, string path)
        {
            bool isFolder = Directory.Exists(fullPath);
            DataRecord record = new DataRecord();
            record["Name"] = path.Length > 1 ? Path.GetFileName(path.TrimEnd('/')) : path;
            record["Path"] = path;
            record["Type"] = File.GetAttributes(fullPath).ToString();
            record["Modified"] = File.GetLastWriteTime(fullPath);
            record["Size"] = isFolder ? 0 : new FileInfo(fullPath).Length;
            record["Behavior"] = isFolder ? (int)FileBehavior.CONTAINER : 0;
            return record;
        }

        static bool Exists(string fullPath)
        {
            return File.Exists(fullPath) || Directory.Exists(fullPath);
        }

        static ServerAPIResult Error(ServerAPIError error)
        {
            return new ServerAPIResult((int)error, null);
        }

        static ServerAPIResult Stream(string name, Stream stream, string home, long quota)
        {
            return new ServerAPIResult(0, new BRADETOStream(name, stream, home, quota));
        }
    }

    public class BRADETOStream
    {
        readonly Stream stream;
        readonly string home;
        readonly long quota;

        public string Name { get; private set; }

        internal BRADETOStream(string name, Stream stream, string home, long quota)
        {
            Name = name;
            this.stream = stream;
            this.home = home;
            this.quota = quota;
        }

        //*****************************************************************
        public int Read(int count, byte[] buffer)
        {
            return stream.Read(buffer, 0, count);
        }

        //*****************************************************************
        // Refused with SERAPI_QUOTA_EXCEEDED when the user's files would outgrow the quota
        public ServerAPIResult Write(byte[] buffer, int count)
        {
            stream.Flush();
            if (quota > 0 && new DirectoryInfo(home).GetFiles("*", SearchOption.AllDirectories).Sum(file => file.Length) + count > quota)
                return new ServerAPIResult((int)ServerAPIError.SERAPI_QUOTA_EXCEEDED, null);
            stream.Write(buffer, 0, count);
            return new ServerAPIResult(0, null);
        }

        //*****************************************************************
        public void Seek(long offset, int origin)
        {
            stream.Seek(offset, (SeekOrigin)origin);
        }

        //*****************************************************************
        public void Close()
        {
            stream.Close();
        }
    }
}
