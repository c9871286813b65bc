/*
 * Captures the whole screen into an RGB24 texture and saves it as screenshot.png under
 * StorageTool.DefaultPath. The direct overload returns that path, or an empty string when saving
 * fails or throws. The other overload starts a coroutine on the given behaviour that reads pixels
 * after the frame ends, then hands the save result and path to the handler.
 */
using System.Collections;
using UnityEngine;

public class CaptureTool
{
    public static string FullScreen()
    {
        string path = string.Empty;
        Texture2D texture = null;
        try
        {
            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            texture.ReadPixels(rect, 0, 0);
            texture.Apply();
            path = StorageTool.DefaultPath() + "screenshot.png";
            if (!StorageTool.SavePngDirt(path, texture))
            {
                path = string.Empty;
            }
            Object.DestroyImmediate(texture);
        }
        catch (System.Exception exception)
        {
            Debug.LogError(exception.Message);
            path = string.Empty;
        }
        return path;
    }

    public static void FullScreen(MonoBehaviour behaviour, ToolEvent<string> handler)
    {
        behaviour.StartCoroutine(FullScreen(handler));
    }

    private static IEnumerator FullScreen(ToolEvent<string> handler)
    {
        // Reading after the frame has finished rendering makes ReadPixels see the completed
        // screen.
        yield return new WaitForEndOfFrame();
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        yield return new WaitForEndOfFrame();
        string path = StorageTool.DefaultPath() + "screenshot.png";
        bool result = StorageTool.SavePngDirt(path, texture);
        Object.DestroyImmediate(texture);
        // The path is passed even when saving failed, so callers must check result before using
        // it.
        handler?.Invoke(result, path);
    }
}
