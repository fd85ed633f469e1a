// Stand-in for the file server's interop (BRADETO.Titan.Interop): results, records and codes.
// The error numbers are the stand-in's own, except 1007, 1010 and 5012, which the pages name.
using System.Collections.Generic;

namespace BRADETO.Titan.Interop
{
    public class ServerAPIResult
    {
        public int ErrorCode { get; private set; }
        public object Result { get; private set; }

        public ServerAPIResult(int errorCode, object result)
        {
            ErrorCode = errorCode;
            Result = result;
        }
    }

    public class DataRecord : Dictionary<string, object>
    {
    }

    public enum ServerAPIError
    {
        SERAPI_FAILED = 1001,
        SERAPI_NOT_FOUND = 1002,
        SERAPI_ALREADY_EXISTS = 1005,
        SERAPI_CANT_CREATE = 1007,
        SERAPI_QUOTA_EXCEEDED = 1010,
        SERAPI_INVALID_LOGON = 5001,
        SERAPI_INVALID_SESSION = 5012,
        SERAPI_INVALID_QUICKLINK = 5020,
        SERAPI_INVALID_PASSWORD = 5021
    }

    public enum FileBehavior
    {
        CONTAINER = 1
    }
}
