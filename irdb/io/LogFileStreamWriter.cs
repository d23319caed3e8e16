/*
 * Wraps StreamWriter for log output so the character and string write overrides never throw. Each
 * override skips the write when no base stream is attached and discards any exception the base
 * write raises.
 */
using System;
using System.IO;

namespace irdb.io;

public class LogFileStreamWriter : StreamWriter
{
    public LogFileStreamWriter(Stream stream) : base(stream)
    {
    }

    public override void WriteLine()
    {
        try
        {
            // The null check and the empty catch turn a failed log write into a silent no-op for
            // the caller.
            if (BaseStream != null)
                base.WriteLine();
        }
        catch (Exception)
        {
        }
    }

    public override void Write(char ch)
    {
        try
        {
            if (BaseStream != null)
                base.Write(ch);
        }
        catch (Exception)
        {
        }
    }

    public override void Write(char[] buffer)
    {
        try
        {
            if (BaseStream != null)
                base.Write(buffer);
        }
        catch (Exception)
        {
        }
    }

    public override void Write(char[] buffer, int index, int count)
    {
        try
        {
            if (BaseStream != null)
                base.Write(buffer, index, count);
        }
        catch (Exception)
        {
        }
    }

    public override void Write(string value)
    {
        try
        {
            if (BaseStream != null)
                base.Write(value);
        }
        catch (Exception)
        {
        }
    }
}
