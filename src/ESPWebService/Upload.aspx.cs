/*
 * Saves uploaded files to the server. UploadFiles.Page_Load passes each posted file to SaveFile,
 * which fills a SaveFileThread and runs DoSaveFile directly on the request thread. DoSaveFile
 * builds the target path, reads the partition fields from the form and opens a server file stream:
 * mode 1 for partition 0, otherwise mode 2 with a seek to the end. It copies data in 8 KB blocks.
 * Every failure is reported through SetLastError, and a failed write deletes the target.
 */
using BRADETO.Titan;
using BRADETO.Titan.Interop;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Web.Profile;
using System.Web.SessionState;

public class SaveFileThread
{
    const int BufferSize = 8192;

    public string path;
    public string session;
    public string fileName;
    public HttpPostedFile file;
    public NameValueCollection coll;
    public FileSystem BRADETOFileSystem;
    public IServer TheServer;

    public void DoSaveFile()
    {
		try
		{
			string target = path;
			//check for absolute pathname
			fileName = fileName.Replace('\\', '/');
			// A slash is added only when neither side has one. Path "/a" with file "x\\y.txt"
			// becomes "/a/x/y.txt".
			if(!target.EndsWith("/") && !fileName.StartsWith("/")) target += "/";			
			target += fileName;

			int PartitionIndex = 0;
			int PartitionCount = 0;
			for( int i = 0; i < coll.AllKeys.Length; i++)
			{
				if( string.Compare(coll.AllKeys[i], "partitionIndex", true) == 0)
				{
					string[] values = coll.GetValues(coll.AllKeys[i]);
					// A non-numeric value throws, and the outer catch reports it as SERAPI_FAILED.
					PartitionIndex = Convert.ToInt32(values[0]);
				}
				if( string.Compare(coll.AllKeys[i], "partitionCount", true) == 0)
				{
					string[] values = coll.GetValues(coll.AllKeys[i]);
					PartitionCount = Convert.ToInt32(values[0]);
				}
				// A relativePath form field replaces the uploaded file name and rebuilds the
				// target from path.
				if( string.Compare(coll.AllKeys[i], "relativePath", true) == 0)
				{
					string[] values = coll.GetValues(coll.AllKeys[i]);
					fileName = values[0];
					fileName = fileName.Replace('\\', '/');
					target = path;
					//check for absolute pathname
					if(!target.EndsWith("/") && !fileName.StartsWith("/")) target += "/";			
					target += fileName;
				}
			}

			Stream stream = file.InputStream;

			ServerAPIResult objResult;
			if (PartitionIndex == 0)
			{
				objResult = BRADETOFileSystem.OpenFileStream(session, target, 1, stream.Length);
			}
			else
			{
				objResult = BRADETOFileSystem.OpenFileStream(session, target, 2, stream.Length);
			}
			if (objResult.ErrorCode == 0)
			{
				BRADETOStream att = objResult.Result as BRADETOStream;
				if (att != null)
				{
					byte[] buffer = new byte[BufferSize];

					if (PartitionIndex > 0)
						att.Seek(0, 2);
					// The copy stops early when the input has no more bytes or a write returns an
					// error.
					while (stream.Position < stream.Length && objResult.ErrorCode == 0)
					{
						int bytesRead = stream.Read(buffer, 0, BufferSize);
						if (bytesRead <= 0)
							break;
						objResult = att.Write(buffer, bytesRead);
					}
					if (objResult.ErrorCode != 0)
					{
						// Codes 1010 and 1007 get fixed messages; other codes use the server's own
						// message text.
						if (objResult.ErrorCode == 1010)
						{
							TheServer.SetLastError(objResult.ErrorCode, "Quota exceeded");
						}
						else if (objResult.ErrorCode == 1007)
						{
							TheServer.SetLastError(objResult.ErrorCode, "Can't create file");
						}
						else
						{
							TheServer.SetLastError(objResult.ErrorCode, TheServer.GetErrorMessage(objResult.ErrorCode));
						}
						att.Close();
						// The partly written target is deleted after any write error.
						BRADETOFileSystem.DeleteFile(session, target);
					}
					att.Close();
				}
				stream.Close();
			}
			else
			{
				if (objResult.ErrorCode == 1010)
				{
					TheServer.SetLastError(objResult.ErrorCode, "Quota exceeded");
				}
				else if (objResult.ErrorCode == 1007)
				{
					TheServer.SetLastError(objResult.ErrorCode, "Can't create file");
				}
				else
				{
					TheServer.SetLastError(objResult.ErrorCode, TheServer.GetErrorMessage(objResult.ErrorCode));
				}
			}
		}
		catch (Exception ex)
		{
			TheServer.SetLastError((int)ServerAPIError.SERAPI_FAILED, ex.Message);
		}
    }
}

public partial class UploadFiles : BRADETOPage
{
	const int BufferSize = 8192;

	protected override bool RequiresLogon()
	{
		return false;
	}
	protected void Page_Load(object sender, EventArgs e)
	{
        try
        {
            string session = Request.QueryString["session"];
            string path = Request.QueryString["path"];
            // The path must start with "/" after trimming. Nothing is saved unless both path and
            // session are present.
            if (path != null)
            {
                path = path.Trim();
                if (!path.StartsWith("/"))
                    path = null;
            }
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(session))
                for (int loop1 = 0; loop1 < Request.Files.Count; loop1++)
                {
                    HttpPostedFile file = Request.Files[loop1];
                    SaveFile(path, session, file);
                }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
	}

    private void SaveFile(string path, string session, HttpPostedFile file)
    {
		try
		{
			SaveFileThread saveThread = new SaveFileThread();

			saveThread.path = path;
			saveThread.session = session;
			saveThread.file = file;
			// The posted file name is URL-decoded before it is used in the target path.
			saveThread.fileName = Server.UrlDecode(file.FileName);
			saveThread.coll = Request.Form;
			saveThread.BRADETOFileSystem = BRADETOFileSystem;
			saveThread.TheServer = GetServer();
			saveThread.DoSaveFile();
		}
		catch (Exception ex)
		{
			LogException(ex);
		}
    }
}
