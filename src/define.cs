using UnityEngine;

/// <summary>
/// Asset directories: the document directory, where downloaded bundles are kept, and the main
/// directory shipped with the app. Paths end with a separator; the URL forms are for WWW.
/// </summary>
public static class define
{
    public static string GetLocalDocumentDirAssetsPath()
    {
        return Application.persistentDataPath + "/";
    }

    public static string GetLocalDocumentDirAssetsURLPath()
    {
        return "file://" + GetLocalDocumentDirAssetsPath();
    }

    public static string GetLocalMainDirAssetsURLPath()
    {
        return "file://" + Application.streamingAssetsPath + "/";
    }
}
