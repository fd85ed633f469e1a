/*
 * Holds one file-system entry copied from a DataRecord; each field is cast explicitly, so a value
 * of another type, or null in a value-type field, throws.
 */
using System;
using BRADETO.Titan.Interop;

public class FileElement
{
    public string Name { get; private set; }
    public string Path { get; private set; }
    public string Type { get; private set; }
    public DateTime Modified { get; private set; }
    public long Size { get; private set; }
    /// <summary>
    /// Bit flags; the CONTAINER bit marks a folder.
    /// </summary>
    public int Behavior { get; private set; }

    public FileElement(DataRecord record)
    {
        Name = (string)record["Name"];
        Path = (string)record["Path"];
        Type = (string)record["Type"];
        Modified = (DateTime)record["Modified"];
        Size = (long)record["Size"];
        Behavior = (int)record["Behavior"];
    }
}
