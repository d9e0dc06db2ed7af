// Stands in for the NativeShare plug-in: sharing does nothing.
using System.Collections;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public IEnumerator ShareScreenshotWithText(string text, string subject, string title) { yield break; }
    public static void Share(string body, string filePath, string url, string subject, string title) { }
}
