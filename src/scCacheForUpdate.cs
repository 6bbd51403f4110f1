/*
 * Lazily creates a persistent GameObject that records Time.frameCount in its Awake and in each
 * Update. The static FrameCount returns that recorded value once the Instance getter has run, and
 * the live Time.frameCount before that.
 */
using UnityEngine;

public class scCacheForUpdate : MonoBehaviour {


	static bool instantiated = false;
	static scCacheForUpdate _instance = null;
	
	public static scCacheForUpdate Instance
	{
		get
		{
			if (_instance == null)
			{
				// The flag is only set here, so a component added any other way still makes
				// FrameCount fall back to Time.frameCount.
				instantiated = true;
				GameObject go = new GameObject("CacheForUpdate");
				_instance = go.AddComponent<scCacheForUpdate>();
				
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	void Awake()
	{
		Refresh();
    }

    void Refresh()
    {
        frameCount = Time.frameCount;
    }

	
	static int frameCount;
	public static int FrameCount
	{
        // The cached value can lag the live frame count by one frame, depending on script order.
        get { return instantiated ? frameCount : Time.frameCount; }
	}
	
	void Update()
	{
        Refresh();
	}

}
