/*
 * Appends timestamped lines to a text file in a DebugLogs folder under the app's persistent data
 * path. The writer is opened in the constructor. Close or Dispose releases it, and after that Log
 * does nothing until Clear opens a new one.
 */
using System.Text;
using System.IO;

public class DebugLogFile : System.IDisposable
{
    string filename;
    bool autoFlush;
    StreamWriter writer;

    public DebugLogFile(string filename, bool append, bool autoFlush)
    {
        this.filename = filename;
        this.autoFlush = autoFlush;
        OpenWriter(append);
    }

    static string directoryPath {
        get {
            return UnityEngine.Application.persistentDataPath + "/DebugLogs";
        }
    }

    public string path {
        get {
            return directoryPath + "/" + filename;
        }
    }

    public void Log(string message)
    {
        if (writer != null) {
            var builder = new StringBuilder();
            builder.Append(System.DateTime.Now.ToString("s")); // "s" == sortable format from the standard
            builder.Append(" ");
            builder.Append(message);
            writer.WriteLine(builder.ToString());
        }
    }

    public void Close()
    {
        CloseWriter();
    }

    public void Clear()
    {
        CloseWriter();
        // Reopening with append false truncates the file, so Clear empties it and logging
        // continues.
        OpenWriter(false);
    }

    public void Dispose()
    {
        if (writer != null) {
            writer.Dispose();
            writer = null;
        }
    }

    void OpenWriter(bool append) {
        // CreateDirectory does nothing if the folder already exists, so opening works on the first
        // run and on later ones.
        System.IO.Directory.CreateDirectory(directoryPath);
        this.writer = new StreamWriter(path, append);
        this.writer.AutoFlush = autoFlush;
    }

    void CloseWriter() {
        if (writer != null) {
            writer.Close();
            writer.Dispose();
            writer = null;
        }
    }
}
