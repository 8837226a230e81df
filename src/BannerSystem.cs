/*
 * Displays a randomly chosen, clickable banner image. The list of images and product IDs comes
 * from a text file that is downloaded when the stored time block differs from the current one, and
 * read from a local copy otherwise. Start picks one of two paths. GetBannerInfo downloads the file
 * and each image through GetImgFile, caching the images as base64 PNG text; LoadLocalBannerInfo
 * rebuilds the same data from those files. Both fill bannerList and set ready, which Show requires
 * before it sizes and displays a banner. Update then handles taps on the close button and on the
 * banner itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using System;
using System.IO;

public class BannerSystem : MonoBehaviour {
    class BannerInfo
    {
        public string img;
        public string productID;
        public Texture2D texture;
    }

    List<BannerInfo> bannerList = new List<BannerInfo>();
    public int width;
    public int height;
    public GameObject image;
    public GameObject close;
    public Camera camera;
    
    /// <summary>
    /// Stays -1 until Show picks a banner, and Update ignores clicks on the image while it is -1.
    /// </summary>
    int currentBannerIndex = -1;
    public string url = "https://banners.example/bannersetup/banner.txt";

    /// <summary>
    /// Set only after bannerList has been filled, so Show never runs on a half-built list.
    /// </summary>
    bool ready = false;

    [SerializeField] bool UseClose = true;
    [SerializeField] bool AlwaysOn = true;

    /// <summary>
    /// Callback passed to Show; Update invokes it whenever the banner is hidden by a click.
    /// </summary>
    System.Action closeCB = null;
    // Use this for initialization
    void Start()
    {
        image.SetActive(false);
        close.SetActive(false);
        ready = false;

        // The stored value is a block number, not seconds: seconds since 2000-01-01 divided by
        // 21600, as written by SaveBannerTime.
        int lastSec = PlayerPrefs.GetInt("BannerInfo", 0);
        DateTime date = DateTime.Now.ToLocalTime();
        TimeSpan timeSpan = date - new DateTime(2000, 1, 1, 0, 0, 0, 0).ToLocalTime();
        int timeNowSec = (int)timeSpan.TotalSeconds;
        timeNowSec = timeNowSec / 21600;

        // A different block means the cache is stale or missing, so the file is fetched again;
        // otherwise the cached file and images are used.
        if (timeNowSec != lastSec)
        {
            StartCoroutine(GetBannerInfo());
        }
        else
           StartCoroutine(LoadLocalBannerInfo());
    }

    // Update is called once per frame
    void Update()
    {
        if (image.activeSelf == false)
            return;
        if (Input.GetMouseButtonDown(0) && camera != null)
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders within 1000 units of the camera can register a click.
            if (Physics.Raycast(ray, out hit, 1000))
            {
                if (hit.collider != null)
                {
                    if (hit.collider.gameObject == close)
                    {
                        image.SetActive(false);
                        close.SetActive(false);
                        if(closeCB!= null)
                            closeCB();
                    }
                    // With AlwaysOn false, a tap on the banner hides it before opening the store
                    // page, the same way the close button does.
                    if (hit.collider.gameObject == image && currentBannerIndex >-1)
                    {
                        if(!AlwaysOn)
                        {
                            image.SetActive(false);
                            close.SetActive(false);
                            if(closeCB!= null)
                                closeCB();
                        }
                        Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", bannerList[currentBannerIndex].productID));
                        SendUnityEvent(bannerList[currentBannerIndex].productID, bannerList[currentBannerIndex].img);
                    }
                }
            }
        }

    }

    IEnumerator GetBannerInfo()
    {
        WWW www = new WWW(url);
        yield return www;

        // On a download error, bannerList and the saved time are left untouched, so the next Start
        // tries the network again.
        if(www.isDone && string.IsNullOrEmpty(www.error))
        {
            bannerList.Clear();
            string[] lines = www.text.Split('\n');

            int useBanner = 0;
			// The first line is a flag; anything other than the integer 1 writes a cache
			// containing just "1", and no banners are shown.
			if(!int.TryParse(lines[0], out useBanner))
            {
                writeStringToFile("1\n", "bannerinfo.txt");
                SaveBannerTime();
            }
			else if(useBanner!= 1)
            {
                writeStringToFile("1\n", "bannerinfo.txt");
                SaveBannerTime();
            }
            else
			{
				// After the flag, lines alternate between an image URL and a product ID. For
				// ["1","a.png","p1","b.png","p2"], i=1 adds entry 0, i=2 sets entry (2-1)/2=0's
				// ID, i=3 adds entry 1, and i=4 sets entry 1's ID. Blank lines are skipped but
				// still count toward i.
				for (int i = 1; i < lines.Length; ++i)
				{
					lines[i] = lines[i].Replace("\r", string.Empty);
					if(lines[i].Length>0)
					{
						if((i-1)%2 == 0)
						{
							BannerInfo info = new BannerInfo();
							info.img = lines[i];
							bannerList.Add(info);

							// Each image is downloaded before the next line is read, so the list
							// is complete with textures when ready is set.
							yield return StartCoroutine(GetImgFile(info));
						}
						else
						{
							bannerList[(i-1)/2].productID = lines[i];
						}
					}
				}
				writeStringToFile(www.text, "bannerinfo.txt");
				SaveBannerTime();
				ready = true;
			}


        }
        www.Dispose();
        // When ready is still false, Show(null) returns without displaying anything.
        if(AlwaysOn)
            Show(null);
    }

    IEnumerator GetImgFile(BannerInfo info)
    {
        WWW www = new WWW(info.img);
        yield return www;

        if (www.isDone == true)
        {
            info.texture = www.texture;
        
            // The cache file name is the text after the last '/' in the image URL;
            // LoadLocalBannerInfo derives the same name to find it.
            string filename = info.img.Substring(info.img.LastIndexOf("/") + 1);
            byte[] bytes = info.texture.EncodeToPNG();
            string base64String = Convert.ToBase64String(bytes);
            writeStringToFile(base64String, filename);
        }
        www.Dispose();
    }

    IEnumerator LoadLocalBannerInfo()
    {
        string data = readStringFromFile("bannerinfo.txt");
        string[] lines = data.Split('\n');

        int useBanner = 0;
		// Returns without setting ready, so Show keeps reporting not ready and calls its callback
		// immediately.
		if(!int.TryParse (lines [0], out useBanner))
            yield break;
		if(useBanner!= 1)
            yield break;
        else
        {
            for (int i = 1; i < lines.Length; ++i)
            {
                lines[i] = lines[i].Replace("\r", string.Empty);
                if(lines[i].Length == 0)
                    continue;
                if((i-1)%2 == 0)
                {
                    BannerInfo info = new BannerInfo();
                    info.img = lines[i];
                    bannerList.Add(info);

                    string filename = info.img.Substring(info.img.LastIndexOf("/") + 1);
                    string base64 = readStringFromFile(filename);
                    byte[] bytes = Convert.FromBase64String(base64);
                    // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded
                    // image.
                    info.texture = new Texture2D(1, 1);
                    info.texture.LoadImage(bytes);
                }
                else
                {
                    bannerList[(i-1)/2].productID = lines[i];
                }
            }
            ready = true;
            if(AlwaysOn)
                Show(null);
        }
    }

    public void Show(System.Action closeCallback)
    {
        // If nothing is loaded, the caller's callback runs at once, so callers waiting for a close
        // are not left hanging.
        if(!ready)
        {
            if(closeCallback != null)
                closeCallback();
            
            return;
        }
        closeCB = closeCallback;
        
        if(bannerList.Count == 0)
            return;

        for(int i = 0;i < bannerList.Count;++i)
        {
        }

        int index = UnityEngine.Random.Range(0, bannerList.Count);
        currentBannerIndex = index;

        Rect rect = new Rect(0, 0, bannerList[index].texture.width, bannerList[index].texture.height);
        image.GetComponent<SpriteRenderer>().sprite = Sprite.Create(bannerList[index].texture, rect, new Vector2(0.5f, 0.5f), 100);

        // The scale maps texture pixels to the configured width and height. For width 600 and a
        // 300-pixel texture, x=2.
        float x = (float)width / bannerList[index].texture.width;
        float y = (float)height / bannerList[index].texture.height;
        image.transform.localScale = new Vector3(x, y, 1f);
        // Collider size is given in local units and is scaled along with the sprite. In the
        // example, 600/100/2 = 3 local units become 6 world units, matching the sprite's 300 px at
        // 100 per unit times 2.
        image.GetComponent<BoxCollider>().size = new Vector3(width / 100f * (1f/x), height / 100f * (1f/y), 1f);
        image.SetActive(true);
        if(UseClose)
            close.SetActive(true);        
    }

    public void writeStringToFile(string str, string filename)
    {
        string path = pathForDocumentsFile(filename);
        // FileMode.Create replaces any existing file with the same name.
        FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
        StreamWriter sw = new StreamWriter(file);
        sw.Write(str);
        sw.Close();
        file.Close();
    }

    /// <summary>
    /// Returns null when the file does not exist.
    /// </summary>
    public string readStringFromFile(string filename)
    {
        string path = pathForDocumentsFile(filename);
        if(File.Exists(path))
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(file);
            string result = sr.ReadToEnd();
            sr.Close();
            file.Close();
            return result;
        }
        return null;
    }

    public string pathForDocumentsFile( string filename )
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Drops the last five characters of dataPath and then the last path segment, and puts
            // files in a Documents folder under what remains.
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return System.IO.Path.Combine(System.IO.Path.Combine(path, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string path = Application.persistentDataPath;
            // On Android and other platforms, files go in the parent directory of the chosen
            // application path.
            path = path.Substring(0, path.LastIndexOf('/'));
            return System.IO.Path.Combine(path, filename);
        }
        else
        {
            string path = Application.dataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return System.IO.Path.Combine(path, filename);
        }
    }

    void SaveBannerTime()
    {
        DateTime date = DateTime.Now.ToLocalTime();
        TimeSpan timeSpan = date - new DateTime(2000, 1, 1, 0, 0, 0, 0).ToLocalTime();
        int timeNowSec = (int)timeSpan.TotalSeconds;
        timeNowSec = timeNowSec/21600;
        PlayerPrefs.SetInt("BannerInfo", timeNowSec);
        PlayerPrefs.Save();
    }

    void SendUnityEvent(string url, string img)
    {
        string eventName = "clickBanner";
        
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The "url" key carries the product ID passed in by Update.
        parameters.Add("url", url);   
        parameters.Add("img", img);   

        
        Analytics.CustomEvent(eventName, parameters);   
    }

}
