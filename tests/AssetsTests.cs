/*
 * Drives AssetsManager through scene bundle loads and checks which cached atlases, clips, textures
 * and objects survive each scene change. Each test passes the routine from LoadAssetBundle to Run
 * and touches assets through the typed getters so that they enter the caches. It then loads
 * another scene and asserts on the IsExist queries. Device memory, set through
 * EngineHost.SetMemorySize, and a PERSISTENT_DATA_PATH document folder change which assets are
 * freed and which copy of a bundle is read.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AssetsTests : GameTest
{
    static AssetsManager Assets { get { return AssetsManager.GetInstance(); } }

    /// <summary>
    /// Bundle names that must be present once the MainUI scene set has loaded; PVP plays the same
    /// role for PVPScene.
    /// </summary>
    static readonly string[] MainUI = { "NAtlas", "MainWindow", "BaseUIAtlas", "CardUIAtlas", "CardFrameUIAtlas", "EquipCardUIAtlas", "ItemIcon01Atlas", "bgm_main", "sfx_bingo_poker" };
    static readonly string[] PVP = { "MatchVsBgAtlas", "PVPUiAtlas", "SkillUiAtlas", "PVP_UI", "bgm_match", "sfx_whistle", "FX_Role_Start", "FX_Role_Crossover" };

    [Fact]
    public void SceneBundlesLoadAndTheEarlierScenesAssetsAreFreed()
    {
        // Only assets fetched through a getter are cached, so MainWindow, NAtlas and bgm_main are
        // touched here to have something for the PVPScene load to free or keep.
        Run(AssetsManager.LoadAssetBundle("MainUI"));
        foreach (string name in MainUI) Assert.True(Assets.IsExistAssetBundle(name), name);
        Assets.GetUIAtlas("MainWindow");
        Assets.GetUIAtlas("NAtlas");
        Assets.GetAudioClip("bgm_main");
        Run(AssetsManager.LoadAssetBundle("loading_background", "ui/loading_background.unity3d"));
        Assets.GetTexture("loading_background");
        // Moving to PVPScene frees the MainWindow atlas and the loading_background texture but
        // keeps NAtlas and bgm_main in their caches.
        Run(AssetsManager.LoadAssetBundle("PVPScene"));
        foreach (string name in PVP) Assert.True(Assets.IsExistAssetBundle(name), name);
        Assert.False(Assets.IsExistUIAtlas("MainWindow"));
        Assert.True(Assets.IsExistUIAtlas("NAtlas"));
        Assert.True(Assets.IsExistAudioClip("bgm_main"));
        Assert.False(Assets.IsExistTexture("loading_background"));
        Assets.GetObject("FX_Role_Start");
        // A scene name with no bundle set still loads without error and leaves the cached
        // FX_Role_Start object in place.
        Run(AssetsManager.LoadAssetBundle("Nowhere"));
        Assert.True(Assets.IsExistObjectAsset("FX_Role_Start"));
        // With isNeedReLoadAllAssets set, the Login load empties the caches, including NAtlas and
        // the object asset that survived earlier, and clears the flag again.
        AssetsManager.isNeedReLoadAllAssets = true;
        Run(AssetsManager.LoadAssetBundle("Login"));
        Assert.False(AssetsManager.isNeedReLoadAllAssets);
        Assert.False(Assets.IsExistUIAtlas("NAtlas"));
        Assert.False(Assets.IsExistObjectAsset("FX_Role_Start"));
        Assert.True(Assets.IsExistAssetBundle("LoginUIAtlas"));
    }

    [Fact]
    public void SmallDevicesFreeClipsAndChapterAtlases()
    {
        // Putting CardUIAtlas on ChapterDataManager's ToBeDestroyedList makes it a candidate for
        // freeing, which only happens once memory drops to 512.
        ChapterDataManager.GetInstance().ToBeDestroyedList.Add("CardUIAtlas");
        EngineHost.SetMemorySize(1024);
        Run(AssetsManager.LoadAssetBundle("MainUI"));
        Assets.GetUIAtlas("CardUIAtlas");
        Assets.GetAudioClip("bgm_main");
        Assets.GetAudioClip("sfx_collect_gem");
        // At 1024 MB the PVPScene load drops the bgm_main clip but keeps sfx_collect_gem and the
        // listed chapter atlas.
        Run(AssetsManager.LoadAssetBundle("PVPScene"));
        Assert.False(Assets.IsExistAudioClip("bgm_main"));
        Assert.True(Assets.IsExistAudioClip("sfx_collect_gem"));
        Assert.True(Assets.IsExistUIAtlas("CardUIAtlas"));
        EngineHost.SetMemorySize(512);
        Run(AssetsManager.LoadAssetBundle("Login"));
        Assert.False(Assets.IsExistUIAtlas("CardUIAtlas"));
    }

    [Fact]
    public void DocumentCopiesComeFirstButNotForTheLoginAtlas()
    {
        // Each bundle file is a text description whose atlas holds one sprite named doc, so
        // GetSprite("doc") tells a document copy apart from the built-in bundle.
        string dir = Path.Combine(Path.GetTempPath(), "docs" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "ui"));
        foreach (string name in new[] { "NAtlas", "LoginUIAtlas" })
            File.WriteAllText(Path.Combine(dir, "ui", name + ".unity3d"), "prefab " + name + "\nUIAtlas sprites=doc:1x1");
        // Fifteen extra atlases A0 to A14 are written, though only A0 to A13 are loaded below.
        for (int i = 0; i < 15; i++)
            File.WriteAllText(Path.Combine(dir, "ui", "A" + i + ".unity3d"), "prefab A" + i + "\nUIAtlas sprites=doc:1x1");
        // Points the bundle lookup at the temporary folder; the finally block clears the variable
        // and deletes the folder even when an assert fails.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        try
        {
            Run(AssetsManager.LoadAssetBundle("Login"));
            Run(AssetsManager.LoadAssetBundle("MainUI"));
            // The Login atlas ignores its document copy and gives no doc sprite, while NAtlas is
            // read from the document folder.
            Assert.Null(Assets.GetUIAtlas("LoginUIAtlas").GetSprite("doc"));
            Assert.NotNull(Assets.GetUIAtlas("NAtlas").GetSprite("doc"));
            // On a device over 512 MB an atlas is freed only once 15 are cached.
            EngineHost.SetMemorySize(1024);
            // A0 alone is loaded with the third argument true, and afterwards GetUIAtlas gives
            // null for it. The cached atlases are then LoginUIAtlas, NAtlas and A1 to A12, 14 in
            // all, so the first unload of A1 is refused. Adding A13 makes 15, and the second
            // unload goes through.
            for (int i = 0; i < 13; i++)
            {
                Run(AssetsManager.LoadAssetBundle("A" + i, "ui/A" + i + ".unity3d", i == 0));
                Assets.GetUIAtlas("A" + i);
            }
            Assert.Null(Assets.GetUIAtlas("A0"));
            Assets.UnloadUIAtlasbyUIName("A1");
            Assert.True(Assets.IsExistUIAtlas("A1"));
            Run(AssetsManager.LoadAssetBundle("A13", "ui/A13.unity3d"));
            Assets.GetUIAtlas("A13");
            Assets.UnloadUIAtlasbyUIName("A1");
            Assert.False(Assets.IsExistUIAtlas("A1"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void SingleBundlesFeedTheTypedCachesOnce()
    {
        // Creates a Task for the same bundle before the Run call loads it, so two loads of one
        // bundle overlap. The three steps and the absent Error log show that the duplicate does no
        // harm.
        Task first = new Task(new Task.TaskDelegate(AssetsManager.LoadAssetBundle("ItemIcon01Atlas", "img/item/ItemIcon01Atlas.unity3d")), true);
        Run(AssetsManager.LoadAssetBundle("ItemIcon01Atlas", "img/item/ItemIcon01Atlas.unity3d"));
        EngineHost.Step(3);
        Assert.False(Logged("Error"));
        UISprite sprite = new GameObject("Icon").AddComponent<UISprite>();
        Assets.SetUIAtlas(sprite, "ItemIcon01Atlas", "30001", true);
        Assert.Equal("ItemIcon01Atlas/30001/80", sprite.atlas.name + "/" + sprite.spriteName + "/" + sprite.width);
        // Once the atlas has gone to AtlasManager, the raw bundle is no longer kept, and the
        // sprite's atlas is the very instance AtlasManager holds.
        Assert.Null(Assets.GetAssetBundle("ItemIcon01Atlas"));
        Assert.Same(sprite.atlas, AtlasManager.GetInstance().GetAtlas("ItemIcon01Atlas"));
        Assert.True(AtlasManager.GetInstance().IsExistAtlas("ItemIcon01Atlas"));
        Assert.Null(Assets.GetUIAtlas("SecondAtlas", "ItemIcon01Atlas"));
        // An unknown atlas gives null and writes its name to the log.
        Assert.Null(AtlasManager.GetInstance().GetAtlas("NoSuchAtlas"));
        Assert.True(Logged("NoSuchAtlas"));
        Run(AssetsManager.LoadAssetBundle("loading_foreground", "ui/loading_foreground.unity3d"));
        Assert.Equal(64, Assets.GetTexture2D("loading_foreground").width);
        Run(AssetsManager.LoadAssetBundle("LoadingUI", "sceneUI/Common/LoadingUI.unity3d"));
        Run(AssetsManager.LoadAssetBundle("NoteUI", "sceneUI/Common/NoteUI.unity3d"));
        Assert.NotNull(Assets.GetUIObject("LoadingUI"));
        Assert.NotNull(Assets.GetUIObject("NoteUI"));
        // The cleanup keeps the LoadingUI object asset and drops NoteUI, though both were loaded
        // the same way.
        Assets.UnloadUIObjectAssetsExceptLoginUI();
        Assert.True(Assets.IsExistUIObjectAsset("LoadingUI"));
        Assert.False(Assets.IsExistUIObjectAsset("NoteUI"));
        // GameRamPeakThreshold follows device memory in steps: 3072 MB gives 250, 1536 gives 180,
        // 768 gives 100 and 400 gives 80.
        int[] peaks = new int[4];
        int[] sizes = { 3072, 1536, 768, 400 };
        for (int i = 0; i < 4; i++)
        {
            EngineHost.SetMemorySize(sizes[i]);
            peaks[i] = Assets.GameRamPeakThreshold;
        }
        Assert.Equal(new[] { 250, 180, 100, 80 }, peaks);
    }

    [Fact]
    public void LoadingSceneShowsTipsLoadsTheWarTextAndThenTheTarget()
    {
        // With isLoadWarText set, the loading scene also loads the war text for the target and
        // clears the flag, as the final asserts check (three lines for PVPScene).
        StandardDataScript.GetInstance().isLoadWarText = true;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        EngineHost.LoadScene("LoadingSence");
        EngineHost.Step(3);
        Assert.StartsWith("Tip:", Label("LoadingUI(Clone)/Lb_GameRandomTip"));
        Assert.Contains(StandardDataScript.GetInstance().GetLoadingTipList(), t => Label("LoadingUI(Clone)/Lb_GameRandomTip") == "Tip:" + t.tips_txt);
        // The bar: each frame 15 more columns of the foreground get their alpha back and the
        // background's go clear.
        LoadingSence loading = Find("LoadingSence").GetComponent<LoadingSence>();
        // m_nX, m_Fg and m_Bg are private, so they are read by reflection; StepUntil waits at most
        // 20 frames for m_nX to reach 30.
        System.Reflection.BindingFlags field = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        StepUntil(() => (int)typeof(LoadingSence).GetField("m_nX", field).GetValue(loading) == 30, 20);
        Texture2D fg = (Texture2D)typeof(LoadingSence).GetField("m_Fg", field).GetValue(loading);
        Texture2D bg = (Texture2D)typeof(LoadingSence).GetField("m_Bg", field).GetValue(loading);
        // Samples row 3 on both sides of the column 14 to 15 boundary: the foreground is opaque at
        // 14 and clear at 15, the background the other way round.
        Assert.Equal("1 0 0 1", fg.GetPixel(14, 3).a + " " + fg.GetPixel(15, 3).a + " " + bg.GetPixel(14, 3).a + " " + bg.GetPixel(15, 3).a);
        // Loading then continues to the name set through SetLoadName, and that scene's bundles,
        // such as FX_Role_Crossover, are in place.
        StepUntil(() => Application.loadedLevelName == "PVPScene");
        Assert.True(Assets.IsExistAssetBundle("FX_Role_Crossover"));
        Assert.Equal(3, PVPManager.GetInstance().warTextLines.Count);
        Assert.False(StandardDataScript.GetInstance().isLoadWarText);
    }
}
