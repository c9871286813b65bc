/*
 * Picks a platform-dependent folder for saved files and writes Texture2D images as PNG or JPG. The
 * Dirt variants encode the given texture directly. The Copy variants first copy its pixels into a
 * temporary RGB24 texture, encode that, and destroy it in finally whatever the outcome. Every save
 * returns false instead of throwing, logging the message of any exception raised while encoding or
 * writing.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 存储工具
/// </summary>
public class StorageTool
{
    /// <summary>
    /// 文件的根路径
    /// </summary>
    public static string DefaultPath()
    {
        // On iOS a subfolder of the persistent data path is created on first use; Android returns
        // the persistent data path itself, and every other platform, the editor included, the
        // project's data path. Each result ends with a slash so a file name can be appended
        // directly.
        if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            string jalmeto_dir = Application.persistentDataPath + "/jalmeto/";
            if (!Directory.Exists(jalmeto_dir))
            {
                Directory.CreateDirectory(jalmeto_dir);
            }
            return jalmeto_dir;
        }
        else if (RuntimePlatform.Android == Application.platform)
        {
            return Application.persistentDataPath + "/";
        }
        else
        {
            return Application.dataPath + "/";
        }
    }

    /// <summary>
    /// 保存为PNG图片
    /// 文件路径(包括文件名)
    /// </summary>
    public static bool SavePngDirt(string path, Texture2D texture)
    {
        try
        {
            if (null == texture)
            {
                return false;
            }

            byte[] bytes = texture.EncodeToPNG();
            // A null result counts as a failed encode, and nothing is written.
            if (null == bytes)
            {
                return false;
            }

            System.IO.File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    /// <summary>
    /// 保存为PNG图片(这个方法有副本，推荐使用)
    /// </summary>
    public static bool SavePngCopy(string path, Texture2D texture)
    {
        Texture2D saveTexure = null;
        try
        {
            if (null == texture)
            {
                return false;
            }

            Rect rect = new Rect(0, 0, texture.width, texture.height);
            // The copy has the source's size but no alpha channel and no mipmaps; GetPixels and
            // SetPixels convert between formats, so transparent areas are written opaque.
            saveTexure = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            saveTexure.SetPixels(texture.GetPixels());
            saveTexure.Apply();

            byte[] bytes = saveTexure.EncodeToPNG();
            if (null == bytes)
            {
                return false;
            }

            System.IO.File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
        finally
        {
            if (null != saveTexure)
            {
                // DestroyImmediate frees the temporary texture at once, and it also works outside
                // play mode, where Destroy cannot be used.
                UnityEngine.Object.DestroyImmediate(saveTexure);
            }
        }
    }

    // 保存为jpg图片
    public static bool SaveJpgDirt(string path, Texture2D texture)
    {
        try
        {
            if (null == texture)
            {
                return false;
            }

            // EncodeToJPG without a quality argument uses Unity's default quality of 75.
            byte[] bytes = texture.EncodeToJPG();
            if (null == bytes)
            {
                return false;
            }

            System.IO.File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    // 保存为jpg图片，这个方法有副本，推荐使用
    public static bool SaveJpgCopy(string path, Texture2D texture)
    {
        Texture2D saveTexure = null;
        try
        {
            if (null == texture)
            {
                return false;
            }

            Rect rect = new Rect(0, 0, texture.width, texture.height);
            saveTexure = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            saveTexure.SetPixels(texture.GetPixels());
            saveTexure.Apply();

            byte[] bytes = saveTexure.EncodeToJPG();
            if (null == bytes)
            {
                return false;
            }

            System.IO.File.WriteAllBytes(path, bytes);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
        finally
        {
            if (null != saveTexure)
            {
                UnityEngine.Object.DestroyImmediate(saveTexure);
            }
        }
    }
}
