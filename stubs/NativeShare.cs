// Stand-in for the NativeShare plug-in: nothing opens a share sheet here; each share is recorded
// (text, file path, subject, chooser title) for the host and tests to read.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    internal static readonly List<(string text, string path, string subject, string title)> shared = new List<(string, string, string, string)>();
    public static IReadOnlyList<(string text, string path, string subject, string title)> Shared { get { return shared; } }

    public void Share(string body, string filePath, string subject, string chooserTitle)
    {
        shared.Add((body, filePath, subject, chooserTitle));
    }
}
