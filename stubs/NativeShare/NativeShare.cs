// Stand-in for the NativeShare plug-in: no phone share sheet here, so Share prints what it would be handed.
using System;
using System.Collections.Generic;

public class NativeShare
{
    readonly List<string> files = new List<string>();
    string subject = "", text = "";

    public NativeShare AddFile(string filePath)
    {
        files.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        this.subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share() => Console.WriteLine($"share: {string.Join(", ", files)} | {subject} | {text}");
}
