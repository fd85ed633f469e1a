// Stand-in for the file server's interop (BRADETO.Titan.Interop): the server. A small
// working server over one data folder, named by the appSetting "BRADETO.DataFolder"
// (environment variables in it are expanded): users/NAME holds a user's password and
// optional quota in bytes, home/NAME the user's files, quicklinks/ID a quick link,
// sessions/ the open sessions, server.log the server's log. See README.md.
using System;
using System.Configuration;
using System.IO;
using BRADETO.Titan.Interop;

namespace BRADETO.Titan.Interop
{
    public interface IServer
    {
        FileSystem CreateFileSystem();
        string GetErrorMessage(int errorCode);
        void SetLastError(int errorCode, string message);
        void LogException(string message);
        ServerAPIResult Logon(string userName, string password);
        ServerAPIResult QuickLinkLogon(string quickLinkId, string password);
        bool IsValidSession(string session);
    }
}

namespace BRADETO.Titan
{
    public class BRADETOServer : IServer
    {
        public readonly string DataFolder = Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings["BRADETO.DataFolder"]);
        int lastError;
        string lastErrorMessage;

        //*****************************************************************
        public FileSystem CreateFileSystem()
        {
            return new FileSystem(this);
        }

        //*****************************************************************
        public string GetErrorMessage(int errorCode)
        {
            switch ((ServerAPIError)errorCode)
            {
                case ServerAPIError.SERAPI_NOT_FOUND: return "The file or folder does not exist";
                case ServerAPIError.SERAPI_ALREADY_EXISTS: return "A file or folder of that name already exists";
                case ServerAPIError.SERAPI_CANT_CREATE: return "Can't create file";
                case ServerAPIError.SERAPI_QUOTA_EXCEEDED: return "Quota exceeded";
                case ServerAPIError.SERAPI_INVALID_LOGON: return "Invalid user name or password";
                case ServerAPIError.SERAPI_INVALID_SESSION: return "The session has ended";
                case ServerAPIError.SERAPI_INVALID_QUICKLINK: return "The quick link does not exist or has expired";
                case ServerAPIError.SERAPI_INVALID_PASSWORD: return "Invalid quick link password";
                default: return "The operation failed (error " + errorCode + ")";
            }
        }

        //*****************************************************************
        public void SetLastError(int errorCode, string message)
        {
            lastError = errorCode;
            lastErrorMessage = message;
            LogException("Error " + lastError + ": " + lastErrorMessage);
        }

        //*****************************************************************
        public void LogException(string message)
        {
            File.AppendAllText(Path.Combine(DataFolder, "server.log"), DateTime.Now + " " + message + Environment.NewLine);
        }

        //*****************************************************************
        public ServerAPIResult Logon(string userName, string password)
        {
            string file = Path.Combine(DataFolder, "users", Path.GetFileName(userName));
            if (userName == "" || !File.Exists(file) || File.ReadAllLines(file)[0] != password)
                return new ServerAPIResult((int)ServerAPIError.SERAPI_INVALID_LOGON, null);
            return new ServerAPIResult(0, NewSession("user:" + userName));
        }

        //*****************************************************************
        public ServerAPIResult QuickLinkLogon(string quickLinkId, string password)
        {
            DataRecord link = GetQuickLink(quickLinkId);
            if (link == null || DateTime.Parse((string)link["Expires"]) < DateTime.Today)
                return new ServerAPIResult((int)ServerAPIError.SERAPI_INVALID_QUICKLINK, null);
            if ((string)link["Password"] != password)
                return new ServerAPIResult((int)ServerAPIError.SERAPI_INVALID_PASSWORD, null);
            link["Session"] = NewSession("link:" + quickLinkId);
            link["FileName"] = Path.GetFileName((string)link["File"]);
            return new ServerAPIResult(0, link);
        }

        //*****************************************************************
        public bool IsValidSession(string session)
        {
            return GetSessionOwner(session) != null;
        }

        //*****************************************************************
        // "user:NAME" or "link:ID"; null when the server has no such session
        internal string GetSessionOwner(string session)
        {
            string file = Path.Combine(DataFolder, "sessions", Path.GetFileName(session ?? ""));
            return string.IsNullOrEmpty(session) || !File.Exists(file) ? null : File.ReadAllText(file);
        }

        //*****************************************************************
        // The "Key: value" lines of quicklinks/ID: Password, File (below home/), Expires, Description
        internal DataRecord GetQuickLink(string quickLinkId)
        {
            string file = Path.Combine(DataFolder, "quicklinks", Path.GetFileName(quickLinkId ?? ""));
            if (string.IsNullOrEmpty(quickLinkId) || !File.Exists(file))
                return null;
            DataRecord link = new DataRecord();
            link["Description"] = "";
            foreach (string line in File.ReadAllLines(file))
            {
                int i = line.IndexOf(':');
                if (i > 0)
                    link[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            return link;
        }

        //*****************************************************************
        string NewSession(string owner)
        {
            string session = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(DataFolder, "sessions"));
            File.WriteAllText(Path.Combine(DataFolder, "sessions", session), owner);
            return session;
        }
    }
}
