/*
 * Wraps server file-system calls for a page, using its server and session: one fetches a single
 * entry, the other lists a folder as FileElements, optionally folders only.
 */
using System;
using System.Collections.Generic;
using BRADETO.Titan.Interop;

public enum ListFilter
{
    All,
    Folders
}

public class RemoteContentProvider
{
    //*****************************************************************
    public static FileElement GetFileElement(BRADETOPage page, string path)
    {
        try
        {
            ServerAPIResult apiResult = page.GetServer().CreateFileSystem().GetProperties(page.GetBRADETOSession(), path, "");
            // Any nonzero code or exception gives null, so callers can't tell a missing entry from
            // a failure.
            if (apiResult.ErrorCode == 0)
                return new FileElement((DataRecord)apiResult.Result);
        }
        catch (Exception exception)
        {
            page.LogException(exception);
        }
        return null;
    }

    //*****************************************************************
    public static List<FileElement> SelectDirectoryContent(BRADETOPage page, ListFilter filter, string directory, out ServerAPIResult apiResult)
    {
        List<FileElement> content = new List<FileElement>();
        // apiResult is set before the check, so callers get the error code even when an empty list
        // comes back.
        apiResult = page.GetServer().CreateFileSystem().GetFolderContent(page.GetBRADETOSession(), directory);
        if (apiResult.ErrorCode == 0)
        {
            foreach (DataRecord record in (List<DataRecord>)apiResult.Result)
            {
                FileElement element = new FileElement(record);
                // Folders mode keeps an entry only if every CONTAINER bit is set in its Behavior.
                if (filter == ListFilter.All || (element.Behavior & (int)FileBehavior.CONTAINER) == (int)FileBehavior.CONTAINER)
                    content.Add(element);
            }
        }
        return content;
    }
}
