/*
 * Keeps one shared cache of downloaded asset bundles and of the atlases, textures, audio clips,
 * objects and UI prefabs taken out of them, reached through GetInstance. Two coroutines fill the
 * raw bundle table: one from a fixed per-scene list, one for a single relative path, each
 * preferring a copy in the document directory over the main directory. Each Get method returns a
 * cached asset if it has one; otherwise it loads the asset from the raw bundle, caches it under
 * the asset name and unloads that bundle with Unload(false), so a bundle normally serves one Get.
 * The per-scene loader first purges earlier caches, with keep-lists that depend on a static flag
 * and device memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///   -> On Loading scene load all things of same type at once.
///   -> Dictionary will store per scene basic assets accordingly(Loaded as scene start to controll RAM)
/// </summary>

public class AssetsManager
{
	/// <summary>
	/// Static switch read by the per-scene loader: when true, the next purge also frees the
	/// atlases, and on low-memory devices the sounds, that would otherwise be kept; the loader sets
	/// it back to false after any purge.
	/// </summary>
	public static bool isNeedReLoadAllAssets = false;

	/// <summary>
	/// Ram Peak.
	/// </summary>
	private int gameRamPeakThreshold = 0;
	/// <summary>
	/// Recomputes the value from SystemInfo.systemMemorySize (megabytes) on every read and stores
	/// it in the backing field; e.g. a device reporting 1536 fails the 2048 test, passes the 1024
	/// test and gets 180, while anything under 512 gets 80.
	/// </summary>
	public int GameRamPeakThreshold
	{
		get
		{
			int currentRAMSize = SystemInfo.systemMemorySize;
			if(currentRAMSize >= 2048)
			{
				gameRamPeakThreshold = 250;
			}
			else if(currentRAMSize >= 1024)
			{
				gameRamPeakThreshold = 180;
			}
			else if(currentRAMSize >= 512)
			{
				gameRamPeakThreshold = 100;
			}
			else
			{
				gameRamPeakThreshold = 80;
			}

			return gameRamPeakThreshold;
		}
	}

	#region  private mode

	/// <summary>
	/// Raw bundles keyed by bundle name; an entry normally lasts only until a Get method extracts
	/// an asset from it, after which the bundle is unloaded and removed.
	/// </summary>
	private Dictionary<string, AssetBundle> _AssetBundleDic;    /// <summary> AssetBundle资源字典 </summary>
    /// <summary>
    /// Names whose download is in flight in the single-bundle loader, checked so a second request
    /// for the same name does not start another download.
    /// </summary>
    private List<string> _LoadingAssetList;                     /// <summary> loading AssetBundle资源字典 </summary>
    /// <summary>
    /// Extracted atlases keyed by atlas name, which can differ from the bundle name passed to
    /// GetUIAtlas.
    /// </summary>
    private Dictionary<string, UIAtlas> _atlasDic;              /// <summary> UI图集资源字典，key:图集名称 </summary>
    private Dictionary<string, Texture> _textureDic;            /// <summary> 贴图资源资源字典，key:贴图名称 </summary>
    private Dictionary<string, Texture2D> _texture2DDic;
    private Dictionary<string, AudioClip> _audioClipDic;        /// <summary> 声音资源字典，key:声音名称 </summary>
	private Dictionary<string, UnityEngine.Object> _objectDic;	/// <summary> 对象AssetBundle资源字典 </summary>
    private Dictionary<string, GameObject> _uiObjectDic;        /// <summary> UIObject资源字典，key:UIObject名称 </summary>
    #endregion

    //单例
    private static AssetsManager _Instance = null;

    //构造函数
    public AssetsManager()
    {
        _AssetBundleDic = new Dictionary<string, AssetBundle>();
        _LoadingAssetList = new List<string>();
        _atlasDic = new Dictionary<string, UIAtlas>();
        _textureDic = new Dictionary<string, Texture>();
        _audioClipDic = new Dictionary<string, AudioClip>();
        _objectDic = new Dictionary<string, UnityEngine.Object>();
        _uiObjectDic = new Dictionary<string, GameObject>();
    }

    //获取AssetsManager单例
    public static AssetsManager GetInstance()
    {
        // Creates the shared instance on first call; because the constructor is public, an
        // instance built with new would have its own separate tables.
        if (_Instance == null)
        {
            _Instance = new AssetsManager();
        }
        return _Instance;
    }

	/// <summary>
	/// Scene-start coroutine: maps each bundle name for the scene to its subfolder, purges earlier
	/// caches, then downloads each listed bundle not already held in any table. An unknown scene
	/// name leaves the map empty, so nothing is purged or loaded. It must be driven as a coroutine
	/// and yields once per download.
	/// </summary>
	public static IEnumerator LoadAssetBundle(string _SceneName)
	{
		//获取UIAtlas的全名列表
		Dictionary<string, string> assetBundleDic = new Dictionary<string, string>();

		// Values are subfolders later joined as root + folder + "/" + name + ".unity3d", so
		// LoginUIAtlas becomes root + "ui/LoginUIAtlas.unity3d". A case must not list a key twice,
		// since Dictionary.Add throws on a duplicate.
		switch (_SceneName)
		{
		case "Login":
			assetBundleDic.Add("LoginUIAtlas", "ui");
			assetBundleDic.Add("bgm_login", "sound");
			assetBundleDic.Add("sfx_button_1", "sound");
			assetBundleDic.Add("sfx_button_2", "sound");
			break;
		case "MainUI":
			assetBundleDic.Add("NAtlas", "ui");
			assetBundleDic.Add("MainWindow", "ui");
			assetBundleDic.Add("BaseUIAtlas", "ui");
			assetBundleDic.Add("CardUIAtlas", "ui");
			assetBundleDic.Add("CardFrameUIAtlas", "ui");
			assetBundleDic.Add("EquipCardUIAtlas", "ui");
			assetBundleDic.Add("ItemIcon01Atlas", "img/item");
			assetBundleDic.Add("bgm_main", "sound");
			assetBundleDic.Add("sfx_button_1", "sound");
			assetBundleDic.Add("sfx_button_2", "sound");
			assetBundleDic.Add("sfx_miaow", "sound");
			assetBundleDic.Add("sfx_girl_ymd", "sound");
			assetBundleDic.Add("sfx_axjl", "sound");
			assetBundleDic.Add("sfx_collect_gem", "sound");
			assetBundleDic.Add("sfx_new_msg", "sound");
			assetBundleDic.Add("bgm_bingo", "sound");
			assetBundleDic.Add("bgm_bingo1", "sound");
			assetBundleDic.Add("sfx_bingo_ligh", "sound");
			assetBundleDic.Add("sfx_bingo_luck", "sound");
			assetBundleDic.Add("sfx_bingo_new", "sound");
			assetBundleDic.Add("sfx_bingo_poker", "sound");
			break;
		case "PVPScene":
			assetBundleDic.Add("MatchVsBgAtlas", "ui");
			assetBundleDic.Add("PVPUiAtlas", "ui");
			assetBundleDic.Add("SkillUiAtlas", "ui");
			//Scene UI added..
			assetBundleDic.Add("PVP_UI", "sceneUI/PVPUI");
			//Sound added..
			assetBundleDic.Add("bgm_match", "sound");
			assetBundleDic.Add("sfx_backboard", "sound");
			assetBundleDic.Add("sfx_catch", "sound");
			assetBundleDic.Add("sfx_cheer", "sound");
			assetBundleDic.Add("sfx_crowd", "sound");
			assetBundleDic.Add("sfx_dribble", "sound");
			assetBundleDic.Add("sfx_dunk", "sound");
			assetBundleDic.Add("sfx_floor", "sound");
			assetBundleDic.Add("sfx_rim", "sound");
			assetBundleDic.Add("sfx_skill", "sound");
			assetBundleDic.Add("sfx_swish", "sound");
			assetBundleDic.Add("sfx_whistle", "sound");
			assetBundleDic.Add("sfx_collect_gem", "sound");
			//Effect added..
			assetBundleDic.Add("FX_Role_Start", "effect");
			assetBundleDic.Add("FX_Dunk_End", "effect");
			assetBundleDic.Add("FX_DunkStart_Particle_Hips", "effect");
			assetBundleDic.Add("FX_DunkStart_Particle_Head", "effect");
			assetBundleDic.Add("FX_DunkStart_Particle_Foot_Left", "effect");
			assetBundleDic.Add("FX_DunkStart_Particle_Foot_Right", "effect");
			assetBundleDic.Add("FX_DunkStart_Particle_Hand_Left", "effect");
			assetBundleDic.Add("FX_DunkStart_Particle_Hand_Right", "effect");
			assetBundleDic.Add("FX_Competition_SkillRelease_Fire", "effect");
			assetBundleDic.Add("FX_Competition_SkillRelease_Flash", "effect");
			assetBundleDic.Add("FX_Role_Crossover", "effect");
			break;
		}

		//Dictionary base assets cleanUp..
		if (assetBundleDic.Count > 0)
		{
			// Keys are copied to a list first because the Unload methods remove entries, and
			// changing a dictionary while enumerating its Keys throws.
			List<string> tempNameList = new List<string>();
			//Atlas
			foreach (string atlasName in AssetsManager.GetInstance()._atlasDic.Keys)
			{
				tempNameList.Add(atlasName);
			}
			foreach (string assetName in tempNameList)
			{
				// With the flag set every cached atlas is destroyed; without it the five shared
				// atlases named below survive and all others are destroyed.
				if (isNeedReLoadAllAssets)
				{
					AssetsManager.GetInstance().UnloadUIAtlas(assetName);
				}
				if (!isNeedReLoadAllAssets)
				{
					if (assetName == "NAtlas" || assetName == "BaseUIAtlas" ||
					    assetName == "CardUIAtlas" || assetName == "CardFrameUIAtlas" ||
					    assetName == "ItemIcon01Atlas")
						continue;
					else
						AssetsManager.GetInstance().UnloadUIAtlas(assetName);
				}
			}

			//Sound
			tempNameList = new List<string>();
			foreach (string audioName in AssetsManager.GetInstance()._audioClipDic.Keys)
			{
				tempNameList.Add(audioName);
			}
			foreach (string assetName in tempNameList)
			{
				// Sounds are purged only when GlobalSetting.deviceRAMSize is 1024 or less; on
				// larger devices every cached clip stays across scenes. The flag works as for
				// atlases, here keeping the two button sounds and the gem sound.
				if (GlobalSetting.deviceRAMSize <= 1024)
				{
					if (isNeedReLoadAllAssets)
					{
						AssetsManager.GetInstance().UnloadAudioClip(assetName);
					}
					if (!isNeedReLoadAllAssets)
					{
						if (assetName == "sfx_button_1" || assetName == "sfx_button_2" || assetName == "sfx_collect_gem")
							continue;
						else
							AssetsManager.GetInstance().UnloadAudioClip(assetName);
					}
				}
			}
			//Texture
			tempNameList = new List<string>();
			foreach (string textureName in AssetsManager.GetInstance()._textureDic.Keys)
			{
				tempNameList.Add(textureName);
			}
			foreach (string assetName in tempNameList)
			{
				// Textures are freed without any keep-list, flag or memory check.
				AssetsManager.GetInstance().UnloadTexture(assetName);
			}
			//FX
			tempNameList = new List<string>();
			foreach (string fxObjectName in AssetsManager.GetInstance()._objectDic.Keys)
			{
				tempNameList.Add(fxObjectName);
			}
			foreach (string assetName in tempNameList)
			{
				// Cached objects are likewise all freed.
				AssetsManager.GetInstance().UnloadObjectAsset(assetName);
			}
			tempNameList = null;
			// Most atlases were destroyed above already, so this pass matters mainly for kept
			// ones; UnloadUIAtlasbyUIName applies its own memory and count checks before freeing
			// each name.
			if (GlobalSetting.deviceRAMSize <= 1024)
			{
				foreach (string resoureName in ChapterDataManager.GetInstance().ToBeDestroyedList)
				{
					AssetsManager.GetInstance().UnloadUIAtlasbyUIName(resoureName);
				}
			}
			// Reset only inside the purge branch, so a scene with no list leaves the flag as it
			// was.
			AssetsManager.isNeedReLoadAllAssets = false;
		}

        foreach (string assetBundleName in assetBundleDic.Keys)
        {
            // A name present in any table, raw or extracted, is skipped, so a shared atlas kept
            // through the purge is not downloaded again.
            if (!AssetsManager.GetInstance().IsExistAssetBundle(assetBundleName) && !AssetsManager.GetInstance().IsAssetBundleLoading(assetBundleName))
            {
				// This first form is a filesystem path used only for the File.Exists check; the
				// request itself uses the URL form of whichever directory wins. LoginUIAtlas
				// always comes from the main directory even when a document copy exists.
				string strPath = define.GetLocalDocumentDirAssetsPath() + assetBundleDic[assetBundleName] + "/" + assetBundleName + ".unity3d";

				if (System.IO.File.Exists(strPath) && assetBundleName != "LoginUIAtlas")
				{
					strPath = define.GetLocalDocumentDirAssetsURLPath() + assetBundleDic[assetBundleName] + "/" + assetBundleName + ".unity3d";
				}
				else
				{
					strPath = define.GetLocalMainDirAssetsURLPath() + assetBundleDic[assetBundleName] + "/" + assetBundleName + ".unity3d";
				}

                WWW www = new WWW(strPath);

                // Suspends until the request finishes, so bundles are fetched one after another
                // rather than in parallel.
                yield return www;

				AssetBundle _assetBundle = www.assetBundle;
				// A failed download yields one more frame and is skipped without logging; later
				// Get calls for that name log their own not-found error.
				if (_assetBundle == null)
				{
					yield return null;
				}
				else
				{
					AssetsManager.GetInstance().AddAssetBundle(assetBundleName, _assetBundle);
				}

                www = null;
            }
        }

		assetBundleDic.Clear();
    }

	/// <summary>
	/// Single-bundle coroutine for a path relative to the assets root: if the name is already
	/// downloading or held in any table it ends after one frame, otherwise it marks the name,
	/// fetches, stores and unmarks it. With onlyFromMainDir true the document directory is never
	/// consulted.
	/// </summary>
	public static IEnumerator LoadAssetBundle(string assetBundleName, string fullPath, bool onlyFromMainDir = false)
	{
		if (AssetsManager.GetInstance().IsAssetBundleLoading(assetBundleName))
		{
			yield return null;
		}
		else if (AssetsManager.GetInstance().IsExistAssetBundle(assetBundleName))
		{
			yield return null;
		}
		else
		{
			// Marked before the first yield so a call started meanwhile sees it and backs off;
			// that second coroutine ends without waiting, so its caller cannot assume the bundle
			// is present when it finishes.
			AssetsManager.GetInstance()._LoadingAssetList.Add(assetBundleName);
			string strPath = define.GetLocalDocumentDirAssetsPath() + fullPath;

			if (!onlyFromMainDir && System.IO.File.Exists(strPath))
			{
				strPath = define.GetLocalDocumentDirAssetsURLPath() + fullPath;
			}
			else
			{
				strPath = define.GetLocalMainDirAssetsURLPath() + fullPath;
			}

			WWW www = new WWW(strPath);

			yield return www;

			if (www != null)
			{
				AssetBundle _assetBundle = www.assetBundle;
				if (_assetBundle == null)
				{
					yield return null;
				}
				else
				{
					AssetsManager.GetInstance().AddAssetBundle(assetBundleName, _assetBundle);
				}
				www = null;
				// Cleared whether or not a bundle came back, so a name that failed can be
				// requested again.
				AssetsManager.GetInstance()._LoadingAssetList.Remove(assetBundleName);
			}
		}
	}

	private bool IsAssetBundleLoading(string _assetBundleName)
	{
		return _LoadingAssetList.Contains(_assetBundleName);
	}

	/// <summary>
	/// True when the name is a raw bundle or already cached as an atlas, texture, audio clip,
	/// object or UI object, so the loaders skip it. The Get methods load only from a raw bundle.
	/// </summary>
	public bool IsExistAssetBundle(string _assetBundleName)
    {
		return _AssetBundleDic.ContainsKey(_assetBundleName) ||
			   _atlasDic.ContainsKey(_assetBundleName) ||
			   _textureDic.ContainsKey(_assetBundleName) ||
			   _audioClipDic.ContainsKey(_assetBundleName) ||
			   _objectDic.ContainsKey(_assetBundleName) ||
			   _uiObjectDic.ContainsKey(_assetBundleName);
    }

    /// <summary>
    /// Dictionary.Add throws if the name is already present; the loaders avoid this by checking
    /// IsExistAssetBundle first.
    /// </summary>
    public void AddAssetBundle(string _assetBundleName, AssetBundle _assetBundle)
    {
        _AssetBundleDic.Add(_assetBundleName, _assetBundle);
    }

    /// <summary>
    /// Returns the live table itself, so changes a caller makes alter the cache.
    /// </summary>
    public Dictionary<string, AssetBundle> GetAssetBundleDic()
    {
        return _AssetBundleDic;
    }

    public AssetBundle GetAssetBundle(string _assetBundleName)
    {
        if (_AssetBundleDic.ContainsKey(_assetBundleName))
        {
            return _AssetBundleDic[_assetBundleName];
        }
        else
        {
            return null;
        }
    }

    public bool RemoveAssetBundle(string _assetBundleName)
    {
        if (_AssetBundleDic.ContainsKey(_assetBundleName))
        {
            // Unload(false) frees the bundle's own data but leaves assets already loaded from it
            // alive, which is what lets the Get methods keep the extracted asset after dropping
            // the bundle.
            GetAssetBundle(_assetBundleName).Unload(false);
            return _AssetBundleDic.Remove(_assetBundleName);
        }
        return false;
    }

    private delegate void OnAssetLoadedDelegate();

    /// <summary>
    /// Unload(true) also destroys assets loaded from these bundles; bundles already removed by the
    /// Get methods are not in this table, so their cached assets are untouched here.
    /// </summary>
    public void ClearAssetBundle()
    {
        foreach (AssetBundle tempAssetBudle in _AssetBundleDic.Values)
        {
            tempAssetBudle.Unload(true);
        }
        _AssetBundleDic.Clear();
    }

    /// <summary>
    /// Cached atlas first; otherwise the atlas is extracted from the raw bundle of the same name,
    /// cached, and the bundle unloaded; if neither exists an error is logged and the sprite is left
    /// unchanged. With isOriginalSize the widget takes the width and height stored for the sprite
    /// in the atlas.
    /// </summary>
    public void SetUIAtlas(UISprite _uiSprite, string _atlasName, string _spriteName, bool isOriginalSize = false)
    {
        if (_atlasDic.ContainsKey(_atlasName))
        {
            _uiSprite.atlas = _atlasDic[_atlasName];
            _uiSprite.spriteName = _spriteName;
            if (isOriginalSize)
            {
                _uiSprite.width = _uiSprite.atlas.GetSprite(_spriteName).width;
                _uiSprite.height = _uiSprite.atlas.GetSprite(_spriteName).height;
            }
        }
        else if (_AssetBundleDic.ContainsKey(_atlasName))
        {
			if (_atlasName == "NAtlas") Debug.Log("Using NAtals Bundle");
            UIAtlas tempUIAtlas = AssetsManager.GetInstance().GetAssetBundle(_atlasName).Load(_atlasName, typeof(UIAtlas)) as UIAtlas;
            _atlasDic.Add(_atlasName, tempUIAtlas);
            // The atlas is loaded and cached before the bundle is unloaded; Unload(false) keeps
            // that loaded atlas alive.
            RemoveAssetBundle(_atlasName);
            _uiSprite.atlas = tempUIAtlas;
            _uiSprite.spriteName = _spriteName;
            if (isOriginalSize)
            {
                _uiSprite.width = _uiSprite.atlas.GetSprite(_spriteName).width;
                _uiSprite.height = _uiSprite.atlas.GetSprite(_spriteName).height;
            }
        }
        else
        {
            Debug.LogError("资源管理器中不存在UI图集资源包：" + _atlasName);
        }
    }

    /// <summary>
    /// The atlas name keys the cache and names the asset inside the bundle, while the bundle name
    /// picks the raw bundle; empty means the two match. E.g. GetUIAtlas("A", "B") returns cached
    /// "A" if present, otherwise loads "A" from bundle "B", caches it as "A" and unloads "B".
    /// </summary>
    public UIAtlas GetUIAtlas(string _atlasName, string _assetBundleName = "")
    {
        if (_assetBundleName == string.Empty)
        {
            _assetBundleName = _atlasName;
        }
        if (_atlasDic.ContainsKey(_atlasName))
        {
            return _atlasDic[_atlasName];
        }
        else if (_AssetBundleDic.ContainsKey(_assetBundleName))
        {
			if (_atlasName == "NAtlas") Debug.Log("Using NAtals Bundle");
            UIAtlas tempUIAtlas = GetAssetBundle(_assetBundleName).Load(_atlasName, typeof(UIAtlas)) as UIAtlas;
            // Whatever the cast yields, null included, is cached, so later calls return it from
            // the table without needing the bundle.
            _atlasDic.Add(_atlasName, tempUIAtlas);
           RemoveAssetBundle(_assetBundleName);
           return tempUIAtlas;
        }
        else
        {
            Debug.LogError("AssetBundle包管理器中不存在UIAtlas AssetBundle包：" + _assetBundleName);
            return null;
        }
    }

    /// <summary>
    /// Checked in order: texture cache, then the atlas cache under the same name (returning that
    /// atlas's texture without adding it to the texture cache), then the raw bundle.
    /// </summary>
    public Texture GetTexture(string _textureName, string _assetBundleName = "")
    {
        if (_assetBundleName == string.Empty)
        {
            _assetBundleName = _textureName;
        }
        if (_textureDic.ContainsKey(_textureName))
        {
            return _textureDic[_textureName];
        }
        else if (_atlasDic.ContainsKey(_textureName))
        {
            return _atlasDic[_textureName].texture;
        }
        else if (_AssetBundleDic.ContainsKey(_assetBundleName))
        {
            Texture tempTexture = AssetsManager.GetInstance().GetAssetBundle(_assetBundleName).Load(_textureName, typeof(Texture)) as Texture;

            _textureDic.Add(_textureName, tempTexture);
            RemoveAssetBundle(_assetBundleName);
            return tempTexture;
        }
        else
        {
            Debug.LogError("资源管理器中不存在Texure资源包：" + _assetBundleName);
            return null;
        }
    }

    /// <summary>
    /// Unlike the other getters this loads from the raw bundle on every call and neither caches the
    /// result nor unloads the bundle, so the bundle stays in the table and repeated calls keep
    /// working.
    /// </summary>
    public Texture2D GetTexture2D(string _texture2DName, string _assetBundleName = "")
    {
        if (_assetBundleName == string.Empty)
        {
            _assetBundleName = _texture2DName;
        }
       //Texture2D本地没有存储使用返回方法为直接加载
        if (_AssetBundleDic.ContainsKey(_assetBundleName))
        {
            Texture2D tempTexture = AssetsManager.GetInstance().GetAssetBundle(_assetBundleName).Load(_texture2DName, typeof(Texture2D)) as Texture2D;
            return tempTexture;
        }
        else
        {
            Debug.LogError("资源管理器中不存在Texture2D资源包：" + _assetBundleName);
            return null;
        }
    }

    /// <summary>
    /// Same cache-then-bundle order as GetUIAtlas; clips cached here are the ones the scene purge
    /// may destroy later.
    /// </summary>
    public AudioClip GetAudioClip(string _audioClipName, string _assetBundleName = "")
    {
        if (_assetBundleName == string.Empty)
        {
            _assetBundleName = _audioClipName;
        }
        if (_audioClipDic.ContainsKey(_audioClipName))
        {
            return _audioClipDic[_audioClipName];
        }
        else if (_AssetBundleDic.ContainsKey(_assetBundleName))
        {
            AudioClip tempAudioClip = AssetsManager.GetInstance().GetAssetBundle(_assetBundleName).Load(_audioClipName, typeof(AudioClip)) as AudioClip;
            _audioClipDic.Add(_audioClipName, tempAudioClip);
            RemoveAssetBundle(_assetBundleName);
            return tempAudioClip;
        }
        else
        {
            Debug.LogError("资源管理器中不存在AudioClip资源包：" + _assetBundleName);
            return null;
        }
    }

	/// <summary>
	/// 获取对象AssetBundle资源，不转换，返回Object
	/// </summary>
	/// <param name="_objectName">对象名称</param>
	/// <param name="_assetBundleName">资源包名称</param>
	/// <returns>对象AssetBundle资源</returns>
	public UnityEngine.Object GetObject(string _objectName, string _assetBundleName = "") 
	{
		// Loaded with type Object, so an asset of any type under that name is returned and the
		// caller does the cast.
		if (_assetBundleName == string.Empty)
		{
			_assetBundleName = _objectName;
		}
		if (_objectDic.ContainsKey(_objectName))
		{
			return _objectDic[_objectName];
		}
		else if (_AssetBundleDic.ContainsKey(_assetBundleName))
		{
			UnityEngine.Object tempObject = AssetsManager.GetInstance().GetAssetBundle(_assetBundleName).Load(_objectName, typeof(UnityEngine.Object));

			_objectDic.Add(_objectName, tempObject);
			RemoveAssetBundle(_assetBundleName);
			return tempObject;
		}
		else
		{
			Debug.LogError("资源管理器中不存在Object资源包：" + _assetBundleName);
			return null;
		}
	}

    /// <summary>
    /// 获取UIObject AssetBundle资源，返回GameObject
    /// </summary>
    /// <param name="_uiObjectName">UIObject名称</param>
    /// <param name="_assetBundleName">资源包名称</param>
    /// <returns>UIObject AssetBundle资源</returns>
    public GameObject GetUIObject(string _uiObjectName, string _assetBundleName = "")
    {
        // Returns the cached prefab asset itself, not an instance; UnloadUIObjectAsset destroys it
        // for every holder at once.
        if (_assetBundleName == string.Empty)
        {
            _assetBundleName = _uiObjectName;
        }
        if (_uiObjectDic.ContainsKey(_uiObjectName))
        {
            return _uiObjectDic[_uiObjectName];
        }
        else if (_AssetBundleDic.ContainsKey(_assetBundleName))
        {
            GameObject tempUIObject = AssetsManager.GetInstance().GetAssetBundle(_assetBundleName).Load(_uiObjectName, typeof(GameObject)) as GameObject;
            _uiObjectDic.Add(_uiObjectName, tempUIObject);
            RemoveAssetBundle(_assetBundleName);
            return tempUIObject;
        }
        else
        {
            Debug.LogError("资源管理器中不存在UI GameObject资源包：" + _assetBundleName);
            return null;
        }
    }

    //判断是否存在UIAtlas
    public bool IsExistUIAtlas(string _atlasName)
    {
        if (_atlasDic.ContainsKey(_atlasName))
        {
            return true;
        }
        return false;
    }

    //卸载UIAtlas
    public void UnloadUIAtlas(string _atlasName)
    {
        if (_atlasDic.ContainsKey(_atlasName))
        {
            UIAtlas tempUIAtlas = _atlasDic[_atlasName];
            _atlasDic.Remove(_atlasName);
            // DestroyImmediate with allowDestroyingAssets true destroys the asset object;
            // references held elsewhere then read as destroyed, which AtlasManager's table detects
            // so it asks this manager again.
            UnityEngine.Object.DestroyImmediate(tempUIAtlas, true);
        }
    }

    //判断是否存在Texture
    public bool IsExistTexture(string _textureName)
    {
        if (_textureDic.ContainsKey(_textureName))
        {
            return true;
        }
        return false;
    }

    //卸载Texture
    public void UnloadTexture(string _textureName)
    {
        if (_textureDic.ContainsKey(_textureName))
        {
            Texture tempTexture = _textureDic[_textureName];
            _textureDic.Remove(_textureName);
            UnityEngine.Object.DestroyImmediate(tempTexture, true);
        }
    }

    //判断是否存在AudioClip
    public bool IsExistAudioClip(string _audioClipName)
    {
        if (_audioClipDic.ContainsKey(_audioClipName))
        {
            return true;
        }
        return false;
    }

    //卸载AudioClip
    public void UnloadAudioClip(string _audioClipName)
    {
        if (_audioClipDic.ContainsKey(_audioClipName))
        {
            AudioClip tempAudioClip = _audioClipDic[_audioClipName];
            _audioClipDic.Remove(_audioClipName);
            UnityEngine.Object.DestroyImmediate(tempAudioClip, true);
        }
    }

	/// <summary>
	/// 判断是否存在对象AssetBundle资源
	/// </summary>
	/// <param name="_objName">对象名称</param>
	/// <returns>判断结果</returns>
	public bool IsExistObjectAsset(string _objName)
	{
		if (_objectDic.ContainsKey(_objName))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 卸载对象AssetBundle资源
	/// </summary>
	/// <param name="_objName">对象名称</param>
	public void UnloadObjectAsset(string _objName)
	{
		if (_objectDic.ContainsKey(_objName))
		{
			UnityEngine.Object tempObj = _objectDic[_objName];
			_objectDic.Remove(_objName);
			UnityEngine.Object.DestroyImmediate(tempObj, true);
		}
	}

    /// <summary>
    /// 判断是否存在UIObject AssetBundle资源
    /// </summary>
    /// <param name="_uiName">UIObject名称</param>
    /// <returns>判断结果</returns>
    public bool IsExistUIObjectAsset(string _uiName)
    {
        if (_uiObjectDic.ContainsKey(_uiName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 卸载UIObject AssetBundle资源
    /// </summary>
    /// <param name="_uiName">UIObject名称</param>
    public void UnloadUIObjectAsset(string _uiName)
    {
        if (_uiObjectDic.ContainsKey(_uiName))
        {
            GameObject tempUIObj = _uiObjectDic[_uiName];
            _uiObjectDic.Remove(_uiName);
            UnityEngine.Object.DestroyImmediate(tempUIObj, true);
        }
    }


    /// <summary>
    /// Copies the keys first because UnloadUIObjectAsset removes entries during the pass; only
    /// Login_UI and LoadingUI survive.
    /// </summary>
    public void UnloadUIObjectAssetsExceptLoginUI()
    {
        List<string> tempNameList = new List<string>();
        foreach (string uiName in AssetsManager.GetInstance()._uiObjectDic.Keys)
        {
            tempNameList.Add(uiName);
        }
        foreach (string assetName in tempNameList)
        {
            if (assetName == "Login_UI" || assetName == "LoadingUI")
            {
                continue;
            }
            else
            {
                UnloadUIObjectAsset(assetName);
            }
        }
    }
 
    /// <summary>
    /// Frees the named atlas when GlobalSetting.deviceRAMSize is 512 or less, or on larger devices
    /// once 15 or more atlases are cached; e.g. at 768 with 14 cached nothing happens, with 15 the
    /// atlas is destroyed. A name not in the cache is ignored.
    /// </summary>
    public void UnloadUIAtlasbyUIName(string _atlasName)
    {
        if (GlobalSetting.deviceRAMSize <= 512)
        {
            if (_atlasDic.ContainsKey(_atlasName))
            {
                UIAtlas tempUIAtlas = _atlasDic[_atlasName];
                _atlasDic.Remove(_atlasName);
                UnityEngine.Object.DestroyImmediate(tempUIAtlas, true);
            }
        }
        else
        {
            if(_atlasDic.Count >= 15)
            {
                if (_atlasDic.ContainsKey(_atlasName))
                {
                    UIAtlas tempUIAtlas = _atlasDic[_atlasName];
                    _atlasDic.Remove(_atlasName);
                    UnityEngine.Object.DestroyImmediate(tempUIAtlas, true);
                }
            }
        }
    }
}
